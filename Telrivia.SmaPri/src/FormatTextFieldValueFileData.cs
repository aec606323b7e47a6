/*
 * Builds a text field value from a textFieldValue XML element. Read checks the element name and
 * lets ReadRootAttributes pick up the base-class attributes plus length, filling and quantity. It
 * then walks the children and hands each known one to its own type's static Read. The reader must
 * sit on the element's start tag and is left just past its end tag, or past the element itself
 * when it is empty. Fields are set only inside this class, by Read and ReadRootAttributes, and
 * Clone deep-copies the three nested settings objects.
 */
using System.Xml;

namespace Telrivia.SmaPri
{
    internal sealed class FormatTextFieldValueFileData : FormatFieldValueFileData
    {
        #region フィールド
        /// <summary>
        /// Element name that Read requires at the reader's current position.
        /// </summary>
        public const string ElementNameRoot = "textFieldValue";
        private const string AttributeNameLength = "length";
        private const string AttributeNameFilling = "filling";
        private const string AttributeNameQuantity = "quantity";

        /// <summary>
        /// Stays 0 when the length attribute is missing or is not a valid integer.
        /// </summary>
        private int mLength;
        /// <summary>
        /// Empty string until a filling attribute is read; any text is accepted as it is.
        /// </summary>
        private string mFilling; //省略可能表現
        /// <summary>
        /// False when the quantity attribute is missing or is not an XML boolean such as true,
        /// false, 1 or 0.
        /// </summary>
        private bool mIsQuantity;
        /// <summary>
        /// These three stay null unless the matching child element appears; a repeated child
        /// replaces the earlier one.
        /// </summary>
        private FormatSequenceFieldValueFileData mSequenceFieldValue;
        private FormatCharacterWrapSettingsFileData mCharacterWrapSettings;
        private FormatFontDrawingSettingsFileData mFontDrawingSettings;
        #endregion

        #region 初期化
        public FormatTextFieldValueFileData()
        {
            this.mFilling = string.Empty;
        }

        public override object Clone()
        {
            // Each non-null child object is cloned into the copy, so the two instances do not
            // share it.
            FormatTextFieldValueFileData a = (FormatTextFieldValueFileData)base.Clone();
            if (this.mSequenceFieldValue != null)
            {
                a.mSequenceFieldValue = (FormatSequenceFieldValueFileData)this.mSequenceFieldValue.Clone();
            }

            if (this.mCharacterWrapSettings != null)
            {
                a.mCharacterWrapSettings = (FormatCharacterWrapSettingsFileData)this.mCharacterWrapSettings.Clone();
            }

            if (this.mFontDrawingSettings != null)
            {
                a.mFontDrawingSettings = (FormatFontDrawingSettingsFileData)this.mFontDrawingSettings.Clone();
            }


            return a;
        }


        #endregion

        #region プロパティ

        public int Length
        {
            get { return this.mLength; }
        }


        public string Filling
        {//省略可能表現
            get { return this.mFilling; }
        }



        public bool IsQuantity
        {
            get { return this.mIsQuantity; }
        }


        public FormatSequenceFieldValueFileData SequenceFieldValue
        {
            get { return this.mSequenceFieldValue; }
        }

        public FormatCharacterWrapSettingsFileData CharacterWrapSettings
        {
            get { return this.mCharacterWrapSettings; }
        }

        public FormatFontDrawingSettingsFileData FontDrawingSettings
        {
            get { return this.mFontDrawingSettings; }
        }
        #endregion

        #region メソッド

        static public FormatTextFieldValueFileData Read(XmlReader reader)
        {
            FormatTextFieldValueFileData me = new FormatTextFieldValueFileData();

            if (!reader.IsStartElement(ElementNameRoot))
            {
                //ここでこのエレメント名はマッチしてない、エレメントを送り立ててもしょうがないのでまた例外を発送する
                throw new System.Xml.XmlException();
            }

            // Captured before the attributes are read because IsEmptyElement reports false once
            // the reader has moved onto an attribute.
            bool empty = reader.IsEmptyElement;
            me.ReadRootAttributes(reader);

            if (empty)
            {
                //empty要素の場合はこれ以上ノードはないので終了
                reader.Read();
            }
            else
            {

                // ReadStartElement first returns the reader from the last attribute to the
                // element, then steps onto its first child node.
                reader.ReadStartElement(ElementNameRoot);
                // Runs until this element's own end tag or the end of input; text, comments and
                // other end tags are skipped one node at a time.
                while ((reader.NodeType != XmlNodeType.EndElement || reader.Name != ElementNameRoot) && !reader.EOF)
                {
                    if (reader.IsStartElement())
                    {
                        //このままこのエレメントの中身についてもいろいろ
                        switch (reader.Name)
                        {
                            case FormatSequenceFieldValueFileData.ElementNameRoot:
                                me.mSequenceFieldValue = FormatSequenceFieldValueFileData.Read(reader);

                                break;
                            case FormatCharacterWrapSettingsFileData.ElementNameRoot:
                                me.mCharacterWrapSettings = FormatCharacterWrapSettingsFileData.Read(reader);

                                break;
                            case FormatFontDrawingSettingsFileData.ElementNameRoot:
                                me.mFontDrawingSettings = FormatFontDrawingSettingsFileData.Read(reader);
                                break;
                            // An unrecognized start tag is consumed with one Read only, so its
                            // content is then walked by this same loop.
                            default:
                                //関連のないものならスルーする
                                reader.Read();
                                break;
                        }
                    }
                    else if (reader.NodeType == XmlNodeType.EndElement && reader.Name == ElementNameRoot)
                    {
                        //ここでreadStartElementで読んだ後のEndElementだということになるのでreadしない
                        break;
                    }
                    else if (!reader.EOF)
                    {
                        //ここでこのエレメントの下にネストしているものではないということになるので捨てている
                        reader.Read();
                    }
                }
                // Leaves the reader on the node after the closing tag.
                reader.ReadEndElement();
            }

            return me;
        }



        #endregion

        /// <summary>
        /// Walks every attribute of the current element after the base class has taken its own;
        /// unknown names are ignored. For example, length="abc" leaves Length at 0, and
        /// quantity="1" sets IsQuantity to true.
        /// </summary>
        protected override void ReadRootAttributes(XmlReader reader)
        {
            //基底クラスのプロパティ
            base.ReadRootAttributes(reader);

            //個別のプロパティ
            if (reader.HasAttributes)
            {
                for (bool b = reader.MoveToFirstAttribute(); b; b = reader.MoveToNextAttribute())
                {
                    switch (reader.LocalName)
                    {
                        case AttributeNameLength:
                            try
                            {
                                this.mLength = reader.ReadContentAsInt();
                            }
                            catch
                            {
                            }
                            break;
                        case AttributeNameFilling:
                            this.mFilling = reader.ReadContentAsString();

                            break;
                        case AttributeNameQuantity:
                            try
                            {
                                this.mIsQuantity = reader.ReadContentAsBoolean();
                            }
                            catch
                            {
                                this.mIsQuantity = false;
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
        }
    }
}
