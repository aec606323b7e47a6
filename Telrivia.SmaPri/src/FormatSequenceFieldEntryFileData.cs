/*
 * Parses one sequenceFieldEntry element of the data file into get-only settings for a sequence
 * field. The start tag's attributes give range, copies, direction, step and retention, while child
 * elements supply a fixed value, an input sequence with its own attributes and default text, and a
 * list of copy fields. Read is the entry point: it hands the attributes to ReadRootAttributes,
 * then walks the children and dispatches them to ReadInputSequence, ReadCopySequence or a direct
 * content read. An unparsable number leaves the field at its prior value, so constructor defaults
 * survive bad data.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Telrivia.SmaPri {
    /// <summary>
    /// プリンタドライバから渡されるデータファイルの連番フィールドデータを格納するクラスです。
    /// </summary>
    internal sealed class FormatSequenceFieldEntryFileData : FormatFieldEntryFileData {

        /// <summary>
        /// Read requires this start tag at the current position, and its end tag stops Read's child
        /// loop.
        /// </summary>
        public const String ElementNameRoot = "sequenceFieldEntry";

        /// <summary>
        /// Attribute names are matched against the reader's LocalName in a case-sensitive switch,
        /// so a prefixed attribute still matches but "MinValue" does not.
        /// </summary>
        private const String AttributeNameMinValue        = "minValue";
        private const String AttributeNameMaxValue        = "maxValue";
        private const String AttributeNameNumberOfCopies  = "numberOfCopies";
        private const String AttributeNameDirection       = "direction";
        private const String AttributeNameAdditionalValue = "additionalValue";
        private const String AttributeNameRetention       = "retention";

        private const String ElementNameFixedSequence     = "fixedSequence";
        private const String ElementNameInputSequence     = "inputSequence";
        private const String AttributeNameInputLength     = "length";
        private const String AttributeNameInputName       = "name";
        private const String AttributeNameInputProtection = "protection";

        private const String ElementNameCopySequence      = "copySequence";

        /// <summary>
        /// Both stay 0 when the attribute is missing or fails to parse; a value too large for Int64
        /// makes ReadContentAsLong throw, the exception is swallowed and the field keeps 0.
        /// </summary>
        private Int64              mMinValue;
        private Int64              mMaxValue;
        private Int32              mNumberOfCopies;
        /// <summary>
        /// Kept as the raw attribute text with no validation.
        /// </summary>
        private String             mDirection;
        private Int32              mAdditionalValue;
        private Boolean            mRetention;

        /// <summary>
        /// Text of the last fixedSequence element; a repeated element overwrites it.
        /// </summary>
        private String             mFixedValue;
        /// <summary>
        /// Set only by ReadInputSequence; without an inputSequence element these keep 0, empty
        /// strings and false.
        /// </summary>
        private Int32              mInputLength;
        private String             mInputName;
        private Boolean            mProtection;
        private String             mInputDefaultValue;

        /// <summary>
        /// Filled in document order from every copySequence element and exposed only through a
        /// read-only wrapper.
        /// </summary>
        private List<FormatCopyFieldFileData> mCopyFields;

        /// <summary>
        /// Sets the values that survive missing or unparsable data: one copy, a step of 1, empty
        /// strings rather than null, and an empty copy-field list.
        /// </summary>
        public FormatSequenceFieldEntryFileData() {
            this.mNumberOfCopies = 1;
            this.mDirection = String.Empty;
            this.mAdditionalValue = 1;
            this.mFixedValue = String.Empty;
            this.mInputName = String.Empty;
            this.mInputDefaultValue = String.Empty;
            this.mCopyFields = new List<FormatCopyFieldFileData>();
        }

        public override Object Clone() {
            FormatSequenceFieldEntryFileData obj = (FormatSequenceFieldEntryFileData)base.Clone();

            // 複写フィールド情報をコピー
            if (this.mCopyFields != null) {
                // A fresh list means adding to or clearing one object's list cannot change the
                // other's; each element is cloned through its own Clone, and null entries stay
                // null.
                obj.mCopyFields = new List<FormatCopyFieldFileData>();
                foreach (FormatCopyFieldFileData field in this.mCopyFields) {
                    obj.mCopyFields.Add(field == null ? null : (FormatCopyFieldFileData)field.Clone());
                }
            }

            return obj;
        }

        /// <summary>
        /// 連番の最小値を取得します。
        /// </summary>
        public Int64 MinValue { get { return this.mMinValue; } }

        /// <summary>
        /// 連番の最大値を取得します。
        /// </summary>
        public Int64 MaxValue { get { return this.mMaxValue; } }

        /// <summary>
        /// 連番を同じ値で印字する枚数を取得します。
        /// </summary>
        public Int32 NumberOfCopies { get { return this.mNumberOfCopies; } }

        /// <summary>
        /// 連番の方向を取得します。
        /// </summary>
        public String Direction { get { return this.mDirection; } }

        /// <summary>
        /// 連番の加算量を取得します。
        /// </summary>
        public Int32 AdditionalValue { get { return this.mAdditionalValue; } }

        /// <summary>
        /// 保存情報のオン/オフを取得します。
        /// </summary>
        public Boolean Retention { get { return this.mRetention; } }


        /// <summary>
        /// 固定値連番の連番データを取得します。
        /// </summary>
        public String FixedValue { get { return this.mFixedValue; } }


        /// <summary>
        /// 入力値連番の入力桁数を取得します。
        /// </summary>
        public Int32 InputLength { get { return this.mInputLength; } }

        /// <summary>
        /// 入力値連番の入力ガイドメッセージを取得します。
        /// </summary>
        public String InputName { get { return this.mInputName; } }

        /// <summary>
        /// 入力値連番のプロテクトオン/オフを取得します。
        /// </summary>
        public Boolean Protection { get { return this.mProtection; } }
        
        /// <summary>
        /// 入力値連番の初期値を取得します。
        /// </summary>
        public String InputDefaultValue { get { return this.mInputDefaultValue; } }

        /// <summary>
        /// 複写情報の一覧を取得します。
        /// </summary>
        public IList<FormatCopyFieldFileData> CopyFields { get { return this.mCopyFields.AsReadOnly(); } }

        /// <summary>
        /// XMLから読み込みます。
        /// </summary>
        public static FormatSequenceFieldEntryFileData Read(XmlReader reader) {
            FormatSequenceFieldEntryFileData entry = new FormatSequenceFieldEntryFileData();
            // IsStartElement first skips whitespace and comments; if the reader is then not on a
            // sequenceFieldEntry start tag, a bare XmlException is thrown.
            if (!reader.IsStartElement(FormatSequenceFieldEntryFileData.ElementNameRoot)) { throw new XmlException(); }
            // Captured before the attributes are read, because ReadRootAttributes leaves the
            // reader on an attribute node, where IsEmptyElement no longer describes the element.
            Boolean isEmpty = reader.IsEmptyElement;

            entry.ReadRootAttributes(reader);
            // A self-closing sequenceFieldEntry has no end tag, so one Read moves past it and only
            // the attribute values are returned.
            if (isEmpty) { reader.Read(); return entry; }

            // ReadStartElement moves from the attribute back to the element and consumes its start
            // tag, leaving the reader on the first child node.
            reader.ReadStartElement(FormatSequenceFieldEntryFileData.ElementNameRoot);
            // Loops until the matching end tag; a truncated document leaves through the EOF check,
            // and ReadEndElement after the loop then throws.
            while (reader.NodeType != XmlNodeType.EndElement || reader.Name != FormatSequenceFieldEntryFileData.ElementNameRoot) {
                if (reader.EOF) { break; }
                if (reader.IsStartElement()) {
                    switch (reader.Name) {
                        case ElementNameFixedSequence:
                            // Returns the element's text and moves past its end tag; the element
                            // must not contain child elements.
                            entry.mFixedValue = reader.ReadElementContentAsString();
                            break;
                        case ElementNameInputSequence:
                            entry.ReadInputSequence(reader);
                            break;
                        case ElementNameCopySequence:
                            entry.ReadCopySequence(reader);
                            break;
                        // An unknown element advances by one node only, so the loop steps into its
                        // children and still dispatches any recognised element nested inside it.
                        default:
                            reader.Read();
                            break;
                    }
                }
                else if (reader.NodeType != XmlNodeType.EndElement || reader.Name != FormatSequenceFieldEntryFileData.ElementNameRoot) {
                    if (!reader.EOF) { reader.Read(); }
                }
            }
            // Consumes the closing tag so the caller continues at the following sibling.
            reader.ReadEndElement();
            return entry;
        }

        /// <summary>
        /// ルート要素の属性値を読み込みます。
        /// </summary>
        protected override void ReadRootAttributes(XmlReader reader) {
            // Runs the base handling first, then visits every attribute and uses only the names
            // handled below; any other attribute is ignored.
            base.ReadRootAttributes(reader);
            if (reader.HasAttributes) {
                // The loop leaves the reader on the last attribute, which is why Read captures
                // IsEmptyElement beforehand.
                for (Boolean ret = reader.MoveToFirstAttribute(); ret; ret = reader.MoveToNextAttribute()) {
                    switch (reader.LocalName) {
                        case AttributeNameMinValue:
                            try { this.mMinValue = reader.ReadContentAsLong(); } catch { }
                            break;
                        case AttributeNameMaxValue:
                            try { this.mMaxValue = reader.ReadContentAsLong(); } catch { }
                            break;
                        case AttributeNameNumberOfCopies:
                            // A failed parse keeps the default, so numberOfCopies="abc" stays 1,
                            // while numberOfCopies="0" is stored as 0 with no range check.
                            try { this.mNumberOfCopies = reader.ReadContentAsInt(); } catch { }
                            break;
                        case AttributeNameDirection:
                            this.mDirection = reader.ReadContentAsString();
                            break;
                        case AttributeNameAdditionalValue:
                            try { this.mAdditionalValue = reader.ReadContentAsInt(); } catch { }
                            break;
                        case AttributeNameRetention:
                            try { this.mRetention = reader.ReadContentAsBoolean(); } catch { this.mRetention = false; }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// 入力値連番を読み込みます。
        /// </summary>
        private void ReadInputSequence(XmlReader reader) {
            // Throws XmlException unless the reader is on an inputSequence start tag.
            if (!reader.IsStartElement(FormatSequenceFieldEntryFileData.ElementNameInputSequence)) { throw new XmlException(); }
            if (reader.HasAttributes) {
                for (Boolean ret = reader.MoveToFirstAttribute(); ret; ret = reader.MoveToNextAttribute()) {
                    switch (reader.LocalName) {
                        case AttributeNameInputLength:
                            // A failed parse leaves the input length at its prior value, while a
                            // bad protection value is reset to false.
                            try { this.mInputLength = reader.ReadContentAsInt(); } catch { }
                            break;
                        case AttributeNameInputName:
                            this.mInputName = reader.ReadContentAsString();
                            break;
                        case AttributeNameInputProtection:
                            try { this.mProtection = reader.ReadContentAsBoolean(); } catch { this.mProtection = false; }
                            break;
                    }
                }
            }
            // Moves from the last attribute back to the inputSequence element so its content can
            // be read; with no attributes the reader is already there.
            reader.MoveToElement();
            // The element's text becomes the default input value, an empty element gives an empty
            // string, and the reader ends past the end tag, where Read's loop resumes.
            this.mInputDefaultValue = reader.ReadElementContentAsString();
        }

        /// <summary>
        /// 複写情報の一覧を読み込みます。
        /// </summary>
        private void ReadCopySequence(XmlReader reader) {
            // Requires a copySequence start tag; an empty copySequence is stepped over and adds
            // nothing.
            if (!reader.IsStartElement(FormatSequenceFieldEntryFileData.ElementNameCopySequence)) { throw new XmlException(); }
            if (reader.IsEmptyElement) { reader.Read(); return; }

            reader.ReadStartElement(FormatSequenceFieldEntryFileData.ElementNameCopySequence);
            // Same traversal as in Read, bounded by the copySequence end tag instead.
            while (reader.NodeType != XmlNodeType.EndElement || reader.Name != FormatSequenceFieldEntryFileData.ElementNameCopySequence) {
                if (reader.EOF) { break; }
                if (reader.IsStartElement()) {
                    switch (reader.Name) {
                        case "copyField":
                            // The reader is handed over on the copyField start tag and the result
                            // appended, so CopyFields keeps document order; a repeated
                            // copySequence adds to the same list.
                            FormatCopyFieldFileData fcf = FormatCopyFieldFileData.Read(reader);
                            this.mCopyFields.Add(fcf);
                            break;
                        default:
                            reader.Read();
                            break;
                    }
                }
                else if (reader.NodeType != XmlNodeType.EndElement || reader.Name != FormatSequenceFieldEntryFileData.ElementNameCopySequence) {
                    if (!reader.EOF) { reader.Read(); }
                }
            }
            // Consumes the copySequence end tag so Read's loop resumes at the next sibling.
            reader.ReadEndElement();
        }
    }
}
