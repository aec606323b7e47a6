/*
 * Parses a positionCorrectionSettings XML element into a list of commands plus one horizontal and
 * one vertical position-correction entry, and can deep-copy the result. Read checks the root start
 * tag and walks its children. Each command element goes to FormatCommandFileData.Read, each
 * correction element goes to FormatPositionCorrectionFileData.Read along with its own element
 * name, and other nodes are passed over. The constructor creates empty correction entries, so both
 * correction properties are non-null even when the XML has no such elements.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Telrivia.SmaPri
{
    /// <summary>
    /// 座標補正設定ノード
    /// </summary>
	internal sealed class FormatPositionCorrectionSettingsFileData : ICloneable
	{
        /// <summary>
        /// このノードのルートエレメント名
        /// </summary>
        public const string ElementNameRoot = "positionCorrectionSettings";

        private const string ElementNameHorizontalPositionCorrection = "horizontalPositionCorrection";
        private const string ElementNameVerticalPositionCorrection = "verticalPositionCorrection";

        /// <summary>
        /// Commands in document order; Read appends one entry per command element.
        /// </summary>
        private List<FormatCommandFileData> mCommands;
        /// <summary>
        /// Each correction entry is replaced whole when its element is read; if the element appears
        /// twice, the later one wins.
        /// </summary>
        private FormatPositionCorrectionFileData mHorizontalPositionCorrection;
        private FormatPositionCorrectionFileData mVerticalPositionCorrection;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public FormatPositionCorrectionSettingsFileData()
        {
            mCommands = new List<FormatCommandFileData>();
            mHorizontalPositionCorrection = new FormatPositionCorrectionFileData();
            mVerticalPositionCorrection = new FormatPositionCorrectionFileData();
        }

        /// <summary>
        /// クローン
        /// </summary>
        public object Clone()
        {
            FormatPositionCorrectionSettingsFileData ret;

            // MemberwiseClone alone would leave the copy sharing the list and both correction
            // objects, so each is replaced by a copy below. Null list entries stay null, which
            // keeps positions unchanged.
            ret = (FormatPositionCorrectionSettingsFileData)this.MemberwiseClone();
            if (mCommands != null)
            {
                ret.mCommands = new List<FormatCommandFileData>();
                foreach (FormatCommandFileData data in mCommands)
                {
                    FormatCommandFileData cash;
                    if (data == null)
                    {
                        cash = null;
                    }
                    else
                    {
                        cash = (FormatCommandFileData)data.Clone();
                    }
                    ret.mCommands.Add(cash);
                }
            }
            if (mHorizontalPositionCorrection != null)
            {
                ret.mHorizontalPositionCorrection =
                    (FormatPositionCorrectionFileData)mHorizontalPositionCorrection.Clone();
            }
            if (mVerticalPositionCorrection != null)
            {
                ret.mVerticalPositionCorrection =
                    (FormatPositionCorrectionFileData)mVerticalPositionCorrection.Clone();
            }

            return ret;
        }

        /// <summary>
        /// コマンド情報
        /// </summary>
        public IList<FormatCommandFileData> Commands
        {
            // Returns the list object this instance holds, not a read-only view, so changes made
            // through it affect this instance.
            get { return mCommands; }
        }

        /// <summary>
        /// 横座標の補正情報
        /// </summary>
        public FormatPositionCorrectionFileData HorizontalPositionCorrection
        {
            get { return mHorizontalPositionCorrection; }
        }

        /// <summary>
        /// 縦座標の補正情報
        /// </summary>
        public FormatPositionCorrectionFileData VerticalPositionCorrection
        {
            get { return mVerticalPositionCorrection; }
        }

        /// <summary>
        /// 指定リーダーから読み込む
        /// </summary>
        public static FormatPositionCorrectionSettingsFileData Read(System.Xml.XmlReader reader)
        {
            FormatPositionCorrectionSettingsFileData ret = new FormatPositionCorrectionSettingsFileData();

            // 現在地がルートでなければならない
            if (reader.IsStartElement(ElementNameRoot) == false)
            {
                throw new XmlException();
            }

            // An empty element has no children, so the default entries from the constructor are
            // kept.
            if (reader.IsEmptyElement)
            {
                reader.Read();
            }
            else
            {
                reader.ReadStartElement(ElementNameRoot);

                // エレメントの直下が「EndElement」ではないことは保障されている
                while (
                    (
                        (reader.NodeType != XmlNodeType.EndElement)
                        || (reader.Name != ElementNameRoot)
                    )
                    && !reader.EOF
                    )
                {
                    if (reader.IsStartElement())
                    {
                        switch (reader.Name)
                        {
                            case "command":
                                {
                                    FormatCommandFileData commandFileData = FormatCommandFileData.Read(reader);
                                    ret.mCommands.Add(commandFileData);
                                }
                                break;

                            case ElementNameHorizontalPositionCorrection:
                                // Both axes are read by FormatPositionCorrectionFileData.Read,
                                // which receives the name of the element it is to read.
                                ret.mHorizontalPositionCorrection = FormatPositionCorrectionFileData.Read(reader, ElementNameHorizontalPositionCorrection);
                                break;

                            case ElementNameVerticalPositionCorrection:
                                ret.mVerticalPositionCorrection = FormatPositionCorrectionFileData.Read(reader, ElementNameVerticalPositionCorrection);
                                break;

                            default:
                                // Unknown elements are stepped into, so their children are still
                                // examined by this loop.
                                reader.Read();
                                break;
                        }
                    }
                    else
                    {
                        if ((reader.NodeType == XmlNodeType.EndElement) && (reader.Name == ElementNameRoot))
                        {
                            // 既にreader.MoveToContent()しているので、ここには来ない
                        }
                        else if (!reader.EOF)
                        {
                            reader.Read();
                        }
                    }
                }
                // Consumes the root end tag; throws XmlException if the loop ended at end of
                // input.
                reader.ReadEndElement();
            }
            return ret;
        }
	}
}
