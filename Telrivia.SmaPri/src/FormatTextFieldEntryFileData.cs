/*
 * Holds the definition of a text field read from a textFieldEntry XML element: a fixed text, the
 * settings and default value of an input text, and a list of copy-field entries. Read checks the
 * root start tag and lets the inherited ReadRootAttributes handle the root's attributes. It then
 * walks the children: fixedText sets the fixed value, inputText is handled by ReadInputText,
 * copyText is handled by ReadCopyText, and other nodes are passed over. Clone extends the base
 * copy by giving the copy its own list of cloned copy fields. Every string setting starts empty,
 * not null.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Telrivia.SmaPri
{
    /// <summary>
    /// テキストフィールドの書式ファイル定義ノード
    /// </summary>
	internal sealed class FormatTextFieldEntryFileData : FormatFieldEntryFileData
	{
        /// <summary>
        /// このノードのルートエレメント名
        /// </summary>
        public const string ElementNameRoot = "textFieldEntry";

        private const string ElementNameFixedText = "fixedText";
        private const string ElementNameInputText = "inputText";
        private const string AttributeNameInputLength = "length";
        private const string AttributeNameInputCharacterCheck = "characterCheck";
        private const string AttributeNameInputLengthCheck = "lengthCheck";
        private const string AttributeNameInputName = "name";
        private const string ElementNameCopyText = "copyText";

        /// <summary>
        /// Text of the fixedText child; empty when that child is absent.
        /// </summary>
        private string mFixedValue;
        private int mInputLength;
        private string mInputCharacterCheck;
        private string mInputLengthCheck;
        private string mInputName;
        /// <summary>
        /// Comes from the text content of the inputText element, not from an attribute.
        /// </summary>
        private string mInputDefaultValue;

        /// <summary>
        /// Copy-field entries gathered from every copyText child, in document order.
        /// </summary>
        private List<FormatCopyFieldFileData> mCopyFields;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public FormatTextFieldEntryFileData()
        {
            mFixedValue = string.Empty;
            mInputCharacterCheck = string.Empty;
            mInputLengthCheck = string.Empty;
            mInputName = string.Empty;
            mInputDefaultValue = string.Empty;
            mCopyFields = new List<FormatCopyFieldFileData>();
        }

        /// <summary>
        /// 拡張したClone実装である
        /// </summary>
        public override object Clone()
        {
            // The cast relies on base.Clone producing a FormatTextFieldEntryFileData. The
            // copy-field list is then rebuilt so the two objects do not share it, and null entries
            // stay null.
            FormatTextFieldEntryFileData ret = (FormatTextFieldEntryFileData)base.Clone();

            if (mCopyFields != null)
            {
                ret.mCopyFields = new List<FormatCopyFieldFileData>();
                foreach (FormatCopyFieldFileData data in mCopyFields)
                {
                    FormatCopyFieldFileData cash;
                    if (data == null)
                    {
                        cash = null;
                    }
                    else
                    {
                        cash = (FormatCopyFieldFileData)data.Clone();
                    }
                    ret.mCopyFields.Add(cash);
                }
            }
            return ret;
        }

        /// <summary>
        /// 固定文字列
        /// </summary>
        public string FixedValue
        {
            get { return mFixedValue; }
        }

        /// <summary>
        /// 入力可能な文字列の長さ
        /// </summary>
        public int InputLength
        {
            get { return mInputLength; }
        }

        /// <summary>
        /// 入力可能な文字列の文字種
        /// </summary>
        public string InputCharacterCheck
        {
            get { return mInputCharacterCheck; }
        }

        /// <summary>
        /// 入力可能な文字列の長さチェック方法
        /// </summary>
        public string InputLengthCheck
        {
            get { return mInputLengthCheck; }
        }

        /// <summary>
        /// 入力項目の名前
        /// </summary>
        public string InputName
        {
            get { return mInputName; }
        }

        /// <summary>
        /// 入力項目の初期値
        /// </summary>
        public string InputDefaultValue
        {
            get { return mInputDefaultValue; }
        }

        /// <summary>
        /// 複写すべきデータ
        /// </summary>
        public IList<FormatCopyFieldFileData> CopyFields
        {
            // Returns the list object this instance holds, so changes made through it affect this
            // instance.
            get { return mCopyFields; }
        }

        /// <summary>
        /// リーダから読みとる
        /// </summary>
        public static FormatTextFieldEntryFileData Read(XmlReader reader)
        {
            FormatTextFieldEntryFileData ret = new FormatTextFieldEntryFileData();

            // 現在地がルートでなければならない
            if (reader.IsStartElement(ElementNameRoot) == false)
            {
                throw new XmlException();
            }

            // Taken before ReadRootAttributes is called, so it describes the root element itself
            // wherever that call leaves the reader.
            bool emptyFlag = reader.IsEmptyElement;
            ret.ReadRootAttributes(reader);
            if (emptyFlag)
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
                            case ElementNameFixedText:
                                ret.mFixedValue = reader.ReadElementContentAsString();
                                break;

                            case ElementNameInputText:
                                ret.ReadInputText(reader);
                                break;

                            case ElementNameCopyText:
                                ret.ReadCopyText(reader);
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
                // Consumes the textFieldEntry end tag; throws XmlException if the loop ended at
                // end of input.
                reader.ReadEndElement();
            }
            return ret;
        }

        private void ReadInputText(XmlReader reader)
        {
            if (reader.IsStartElement(ElementNameInputText) == false)
            {
                throw new XmlException();
            }

            if (reader.HasAttributes)
            {
                // Only the four known attributes are kept. length must parse as an int; if it
                // fails, InputLength keeps its previous value, which is 0 by default.
                for (bool check = reader.MoveToFirstAttribute(); check; check = reader.MoveToNextAttribute())
                {
                    switch (reader.LocalName)
                    {
                        case AttributeNameInputLength:
                            try
                            {
                                // Example: length="8" gives 8. With length="eight",
                                // ReadContentAsInt throws and the exception is dropped.
                                mInputLength = reader.ReadContentAsInt();
                            }
                            catch (Exception)
                            {
                                // 捨てる
                            }
                            break;

                        case AttributeNameInputCharacterCheck:
                            mInputCharacterCheck = reader.ReadContentAsString();
                            break;

                        case AttributeNameInputLengthCheck:
                            mInputLengthCheck =reader.ReadContentAsString();
                            break;

                        case AttributeNameInputName:
                            mInputName = reader.ReadContentAsString();
                            break;

                        default:
                            // 捨てる
                            break;
                    }
                }
            }
            // Returns from the attributes to the element so its content can be read.
            reader.MoveToElement();

            // Consumes the whole inputText element. For example, an inputText with length="8",
            // name="code" and text ABC gives InputLength 8, InputName "code" and InputDefaultValue
            // "ABC". Child elements inside it make this throw XmlException.
            mInputDefaultValue = reader.ReadElementContentAsString();
        }

        private void ReadCopyText(XmlReader reader)
        {
            if (reader.IsStartElement(ElementNameCopyText) == false)
            {
                throw new XmlException();
            }

            // An empty copyText adds nothing; Read moves past it and the method returns.
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }
            reader.ReadStartElement(ElementNameCopyText);

            // エレメントの直下が「EndElement」ではないことは保障されている
            while (
                (
                    (reader.NodeType != XmlNodeType.EndElement)
                    || (reader.Name != ElementNameCopyText)
                )
                && !reader.EOF
                )
            {
                if (reader.IsStartElement())
                {
                    switch (reader.Name)
                    {
                        case "copyField":
                            {
                                FormatCopyFieldFileData copyFieldFileData = FormatCopyFieldFileData.Read(reader);
                                // Entries are appended, so several copyText elements all add to
                                // one list.
                                mCopyFields.Add(copyFieldFileData);
                            }
                            break;

                        default:
                            // Unknown elements are stepped into, so a copyField nested inside one
                            // is still collected.
                            reader.Read();
                            break;
                    }
                }
                else
                {
                    if ((reader.NodeType == XmlNodeType.EndElement) && (reader.Name == ElementNameCopyText))
                    {
                        // 既にreader.MoveToContent()しているので、ここには来ない
                    }
                    else if (!reader.EOF)
                    {
                        reader.Read();
                    }
                }
            }
            // Consumes the copyText end tag, leaving the reader after it for the caller's loop.
            reader.ReadEndElement();
        }
	}
}
