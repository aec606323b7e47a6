/*
 * Parses a display XML element into an ordered list of display-line definitions and can deep-copy
 * the result. Read checks that the reader is on the root start tag, then walks its children. Each
 * displayLine start tag goes to FormatDisplayLineFileData.Read, and every other node is stepped
 * past. The reader is left after the root's end tag. Lines exposes the collected list read-only,
 * and Clone gives the copy its own list of cloned lines.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Telrivia.SmaPri
{
    /// <summary>
    /// 簡易ビューアの表示書式ファイル定義ノード
    /// </summary>
    internal sealed class FormatDisplayFileData : ICloneable
    {
        /// <summary>
        /// このノードのルートエレメント名
        /// </summary>
        public const string ElementNameRoot = "display";

        /// <summary>
        /// Display lines in document order; Read appends to this list and Clone gives the copy a
        /// separate list.
        /// </summary>
        private List<FormatDisplayLineFileData> mLines;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public FormatDisplayFileData()
        {
            mLines = new List<FormatDisplayLineFileData>();
        }

        #region ICloneable メンバ

        /// <summary>
        /// クローン
        /// </summary>
        public object Clone()
        {
            FormatDisplayFileData ret;

            // MemberwiseClone alone would leave the copy sharing this list, so a new list is built
            // below. Each line is cloned and null entries stay null, so every position matches the
            // original.
            ret = (FormatDisplayFileData)this.MemberwiseClone();
            if (mLines != null)
            {
                ret.mLines = new List<FormatDisplayLineFileData>();
                foreach (FormatDisplayLineFileData data in mLines)
                {
                    FormatDisplayLineFileData cash;
                    if (data == null)
                    {
                        cash = null;
                    }
                    else
                    {
                        cash = (FormatDisplayLineFileData)data.Clone();
                    }
                    ret.mLines.Add(cash);
                }
            }
            return ret;
        }

        #endregion

        /// <summary>
        /// 行情報
        /// </summary>
        public IList<FormatDisplayLineFileData> Lines
        {
            // Each get wraps the live list in a new read-only view. Later changes to the list show
            // through the view, but Add or Remove on the view throws NotSupportedException.
            get { return mLines.AsReadOnly(); }
        }

        /// <summary>
        /// 指定リーダーから読み込む
        /// </summary>
        public static FormatDisplayFileData Read(XmlReader reader)
        {
            FormatDisplayFileData ret = new FormatDisplayFileData();

            // 現在地がルートでなければならない
            if (reader.IsStartElement(ElementNameRoot) == false)
            {
                // IsStartElement first skips whitespace and comments via MoveToContent, so the
                // reader may sit just before the root. Any other element ends the parse with an
                // XmlException that has no message.
                throw new XmlException();
            }

            // An empty display element has no end tag, so a single Read moves past it and the
            // result has zero lines.
            if (reader.IsEmptyElement)
            {
                reader.Read();
            }
            else
            {
                // Consumes the start tag; the loop below runs until the matching end tag or the
                // end of input.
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
                            case "displayLine":
                                {
                                    // The child parser consumes the whole displayLine element,
                                    // including its end tag, so the reader is already on the next
                                    // node here.
                                    FormatDisplayLineFileData displayLineFileData = FormatDisplayLineFileData.Read(reader);
                                    ret.mLines.Add(displayLineFileData);
                                }
                                break;

                            default:
                                // An unknown element is stepped into, not skipped whole, so its
                                // children pass through this loop too; a displayLine nested inside
                                // it is still collected.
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
                            // Text, end tags of child elements and other non-start nodes are
                            // passed over one node at a time.
                            reader.Read();
                        }
                    }
                }

                // Consumes the root end tag so the caller continues after it; if the loop stopped
                // at end of input instead, this throws XmlException.
                reader.ReadEndElement();
            }
            return ret;
        }
    }
}
