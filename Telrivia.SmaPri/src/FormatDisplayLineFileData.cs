/*
 * Parses one displayLine XML element into a line number, a fixed text and the settings of one
 * variable field, and can copy the result. Read checks the root start tag and reads its lineNumber
 * attribute. It then walks the children: fixedText supplies the text, displayLineField supplies
 * the field id, position, length and filling from its attributes, and other nodes are passed over.
 * An integer attribute that fails to parse is dropped, and the field keeps its previous value,
 * which is zero unless set earlier. The reader ends after the element's end tag, which lets
 * FormatDisplayFileData.Read continue with the next line.
 */
using System;
using System.Xml;

namespace Telrivia.SmaPri
{
    /// <summary>
    /// 簡易ビューアの表示行書式ファイル定義ノード
    /// </summary>
    internal sealed class FormatDisplayLineFileData : ICloneable
    {
        /// <summary>
        /// このノードのルートエレメント名
        /// </summary>
        public const string ElementNameRoot = "displayLine";

        private const string AttributeNameLineNumber = "lineNumber";

        private const string ElementNameFixedText = "fixedText";

        private const string ElementNameDisplayLineField = "displayLineField";
        private const string AttributeNameFieldIdNumber = "fieldIdNumber";
        private const string AttributeNameFieldPosition = "position";
        private const string AttributeNameFieldLength = "length";
        private const string AttributeNameFieldFilling = "filling";

        /// <summary>
        /// Stays 0 when the lineNumber attribute is missing or is not an integer.
        /// </summary>
        private int mLineNumber;

        private string mFixedText;

        /// <summary>
        /// The four field settings come from the attributes of a displayLineField child. A later
        /// displayLineField overwrites an earlier one attribute by attribute, so only the
        /// attributes it carries change.
        /// </summary>
        private int mFieldIdNumber;
        private int mFieldPosition;
        private int mFieldLength;
        private string mFieldFilling;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public FormatDisplayLineFileData()
        {
            // Text values start empty rather than null, so a line without fixedText or filling
            // yields an empty string.
            mFixedText = string.Empty;
            mFieldFilling = string.Empty;
        }
        #region ICloneable メンバ

        /// <summary>
        /// クローン
        /// </summary>
        public object Clone()
        {
            // A shallow copy is enough because every field is an int or a string, and strings
            // cannot be changed in place.
            FormatDisplayLineFileData ret = (FormatDisplayLineFileData)this.MemberwiseClone();
            return ret;
        }

        #endregion

        /// <summary>
        /// 行番号
        /// </summary>
        public int LineNumber
        {
            get { return mLineNumber; }
        }

        /// <summary>
        /// 固定文字列
        /// </summary>
        public string FixedText
        {
            get { return mFixedText; }
        }

        /// <summary>
        /// 可変文字列のフィールドID
        /// </summary>
        public int FieldIdNumber
        {
            get { return mFieldIdNumber; }
        }

        /// <summary>
        /// 可変文字列のフィールド位置
        /// </summary>
        public int FieldPosition
        {
            get { return mFieldPosition; }
        }

        /// <summary>
        /// 可変文字列の表示桁数
        /// </summary>
        public int FieldLength
        {
            get { return mFieldLength; }
        }

        /// <summary>
        /// 可変文字列の表示桁数に足らない部分を埋める文字
        /// </summary>
        public string FieldFilling
        {
            get { return mFieldFilling; }
        }

        /// <summary>
        /// 指定リーダーから読み込む
        /// </summary>
        public static FormatDisplayLineFileData Read(XmlReader reader)
        {
            FormatDisplayLineFileData ret = new FormatDisplayLineFileData();

            // 現在地がルートでなければならない
            if (reader.IsStartElement(ElementNameRoot) == false)
            {
                throw new XmlException();
            }

            // The flag must be taken before ReadRootAttributes runs, because that method leaves
            // the reader on an attribute node, where IsEmptyElement reports false.
            bool emptyFlag = reader.IsEmptyElement;
            ret.ReadRootAttributes(reader);
            if (emptyFlag)
            {
                // From the attribute it was left on, Read moves past the empty element to the next
                // node.
                reader.Read();
            }
            else
            {
                // ReadStartElement first returns from the attribute to its owning element and then
                // consumes the start tag.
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
                            case ElementNameFixedText:
                                // Consumes the whole fixedText element; a second fixedText
                                // replaces the first.
                                ret.mFixedText = reader.ReadElementContentAsString();
                                break;

                            case ElementNameDisplayLineField:
                                ret.ReadDisplayLineField(reader);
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
                // Consumes the displayLine end tag; throws XmlException if the loop ended at end
                // of input.
                reader.ReadEndElement();
            }
            return ret;
        }

        private void ReadRootAttributes(XmlReader reader)
        {
            if (reader.HasAttributes)
            {
                // Attributes are matched by local name, so a namespace prefix is ignored. When the
                // loop ends, the reader is still on the last attribute.
                for (bool check = reader.MoveToFirstAttribute(); check; check = reader.MoveToNextAttribute())
                {
                    switch (reader.LocalName)
                    {
                        case AttributeNameLineNumber:
                            try
                            {
                                // Example: lineNumber="3" sets 3. With lineNumber="x",
                                // ReadContentAsInt throws, the exception is dropped and the value
                                // stays as it was.
                                mLineNumber = reader.ReadContentAsInt();
                            }
                            catch (Exception)
                            {
                                // 捨てる
                            }
                            break;

                        default:
                            // 捨てる
                            break;
                    }
                }
            }
        }

        private void ReadDisplayLineField(XmlReader reader)
        {
            // Must be called with the reader on a displayLineField start tag; anything else raises
            // XmlException.
            if (reader.IsStartElement(ElementNameDisplayLineField) == false)
            {
                throw new XmlException();
            }

            if (reader.HasAttributes)
            {
                for (bool check = reader.MoveToFirstAttribute(); check; check = reader.MoveToNextAttribute())
                {
                    switch (reader.LocalName)
                    {
                        case AttributeNameFieldIdNumber:
                            try
                            {
                                mFieldIdNumber = reader.ReadContentAsInt();
                            }
                            catch (Exception)
                            {
                                // 捨てる
                            }
                            break;

                        case AttributeNameFieldPosition:
                            try
                            {
                                mFieldPosition = reader.ReadContentAsInt();
                            }
                            catch (Exception)
                            {
                                // 捨てる
                            }
                            break;

                        case AttributeNameFieldLength:
                            try
                            {
                                mFieldLength = reader.ReadContentAsInt();
                            }
                            catch (Exception)
                            {
                                // 捨てる
                            }
                            break;

                        case AttributeNameFieldFilling:
                            // Taken as the raw attribute text, so it may be empty or hold more
                            // than one character.
                            mFieldFilling = reader.ReadContentAsString();
                            break;

                        default:
                            // 捨てる
                            break;
                    }
                }
            }
            // Returns from the attributes to the element so the next call can consume it.
            reader.MoveToElement();
            // The element's text is read and discarded; only the attributes matter. This consumes
            // the start tag, the content and the end tag, and throws XmlException if the element
            // holds child elements.
            reader.ReadElementContentAsString();
        }
    }
}
