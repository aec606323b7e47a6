/*
 * Reads a speedSettings XML element into its substitutionString and defaultValue attributes and
 * two lists built from its command and speed child elements. Read checks the start element, reads
 * the attributes, and then walks the children, handing each command or speed element to that
 * type's own Read. Clone copies both lists item by item, so a copy shares no entries with the
 * original. Outside the class the lists are reachable only through read-only views.
 */
namespace Telrivia.SmaPri
{
    using System;
    using System.Collections.Generic;
    using System.Xml;

    /// <summary>
    /// 速度設定を表すクラスです。
    /// </summary>
    internal sealed class FormatSpeedSettingsFileData : ICloneable
    {
        /// <summary>
        /// 要素名称
        /// </summary>
        public const string ElementNameRoot = "speedSettings";

        /// <summary>
        /// 置き換え文字属性の名称
        /// </summary>
        private const string AttributeNameSubstitutionString = "substitutionString";

        /// <summary>
        /// 標準値属性の名称
        /// </summary>
        private const string AttributeNameDefaultValue = "defaultValue";

        /// <summary>
        /// 置き換え文字
        /// </summary>
        private string mSubstitutionString;

        /// <summary>
        /// 標準値
        /// </summary>
        private string mDefaultValue;

        /// <summary>
        /// 命令のリスト
        /// </summary>
        private List<FormatCommandFileData> mCommands;

        /// <summary>
        /// 速度のリスト
        /// </summary>
        private List<FormatSpeedFileData> mSpeeds;

        /// <summary>
        /// 速度設定の新しいインスタンスを初期化します。
        /// </summary>
        public FormatSpeedSettingsFileData()
        {
            // Absent attributes and children leave empty strings and empty lists, never null.
            this.mSubstitutionString = string.Empty;
            this.mDefaultValue = string.Empty;
            this.mCommands = new List<FormatCommandFileData>();
            this.mSpeeds = new List<FormatSpeedFileData>();
        }

        /// <summary>
        /// このインスタンスのコピーである新しいオブジェクトを作成します。
        /// </summary>
        /// <returns>
        /// このインスタンスのコピーである新しいオブジェクト。
        /// </returns>
        public object Clone()
        {
            // Each list is rebuilt from clones of its items, keeping null items as null, so
            // changing a copy's entries leaves the original untouched.
            FormatSpeedSettingsFileData result = (FormatSpeedSettingsFileData)base.MemberwiseClone();
            if (null != this.mCommands)
            {
                result.mCommands = new List<FormatCommandFileData>();
                foreach (FormatCommandFileData item in this.mCommands)
                {
                    FormatCommandFileData clone = (null == item) ? null : (FormatCommandFileData)item.Clone();
                    result.mCommands.Add(clone);
                }
            }
            if (null != this.mSpeeds)
            {
                result.mSpeeds = new List<FormatSpeedFileData>();
                foreach (FormatSpeedFileData item in this.mSpeeds)
                {
                    FormatSpeedFileData clone = (null == item) ? null : (FormatSpeedFileData)item.Clone();
                    result.mSpeeds.Add(clone);
                }
            }
            return result;
        }

        /// <summary>
        /// 置き換え文字を取得します。
        /// </summary>
        public string SubstitutionString
        {
            get { return this.mSubstitutionString; }
        }

        /// <summary>
        /// 標準値を取得します。
        /// </summary>
        public string DefaultValue
        {
            get { return this.mDefaultValue; }
        }

        public IList<FormatCommandFileData> Commands
        {
            // AsReadOnly wraps the live list, so callers see later additions but cannot add or
            // remove entries themselves.
            get { return this.mCommands.AsReadOnly(); }
        }

        public IList<FormatSpeedFileData> Speeds
        {
            get { return this.mSpeeds.AsReadOnly(); }
        }

        /// <summary>
        /// XML から速度設定を読み込みます。
        /// </summary>
        /// <param name="reader">フォーマットファイルを読み込む <see cref="System.Xml.XmlReader"/> オブジェクト。</param>
        /// <returns>読み込んだ <see cref="FormatSpeedSettingsFileData"/> オブジェクト。</returns>
        /// <exception cref="System.Xml.XmlException">解析エラー。</exception>
        public static FormatSpeedSettingsFileData Read(XmlReader reader)
        {
            FormatSpeedSettingsFileData result = new FormatSpeedSettingsFileData();

            // IsStartElement first skips whitespace and comments; any other element or node type
            // throws XmlException.
            if (!reader.IsStartElement(FormatSpeedSettingsFileData.ElementNameRoot))
            {
                throw new XmlException();
            }

            // Captured before the attributes are read, because reading them leaves the reader on
            // an attribute node, where IsEmptyElement is false.
            bool isEmpty = reader.IsEmptyElement;
            result.ReadRootAttributes(reader);
            if (isEmpty)
            {
                // For an empty element a single Read moves past it.
                reader.Read();
            }
            else
            {
                reader.ReadStartElement(FormatSpeedSettingsFileData.ElementNameRoot);

                // Loops until the end tag named speedSettings or the end of input, whichever comes
                // first.
                while (!(reader.NodeType == XmlNodeType.EndElement && reader.Name == FormatSpeedSettingsFileData.ElementNameRoot) && !reader.EOF)
                {
                    if (reader.IsStartElement())
                    {
                        switch (reader.Name)
                        {
                            case "command":
                                // These Read methods have to consume their whole child element; if
                                // one left the reader where it was, the loop would not advance.
                                FormatCommandFileData commandFileData = FormatCommandFileData.Read(reader);
                                result.mCommands.Add(commandFileData);
                                break;
                            case "speed":
                                FormatSpeedFileData speedFileData = FormatSpeedFileData.Read(reader);
                                result.mSpeeds.Add(speedFileData);
                                break;
                            default:
                                // An unknown element is not skipped as a whole: Read steps into
                                // it, so its children are still visited and any command or speed
                                // element nested inside is read as well.
                                reader.Read();
                                break;
                        }
                    }
                    else if (!(reader.NodeType == XmlNodeType.EndElement && reader.Name == FormatSpeedSettingsFileData.ElementNameRoot) && !reader.EOF)
                    {
                        reader.Read();
                    }
                }

                // Consumes the closing tag; at the end of input this throws XmlException.
                reader.ReadEndElement();
            }

            return result;
        }

        /// <summary>
        /// ルート要素の属性を読み込みます。
        /// </summary>
        /// <param name="reader">読み込み対象の XML プロパティ リーダー。</param>
        private void ReadRootAttributes(XmlReader reader)
        {
            if (reader.HasAttributes)
            {
                // Attributes are matched by local name, unknown ones are ignored, and both values
                // are taken as raw strings without checks.
                for (bool hasAttribute = reader.MoveToFirstAttribute(); hasAttribute; hasAttribute = reader.MoveToNextAttribute())
                {
                    switch (reader.LocalName)
                    {
                        case AttributeNameSubstitutionString:
                            this.mSubstitutionString = reader.ReadContentAsString();
                            break;
                        case AttributeNameDefaultValue:
                            this.mDefaultValue = reader.ReadContentAsString();
                            break;
                        default:
                            break;
                    }
                }
            }
        }
    }
}
