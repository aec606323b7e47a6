/*
 * Parses one dateTimeFieldEntry XML element into a data object whose values are exposed only
 * through read-only properties. Read first checks the start tag and notes whether it is empty. It
 * then reads the root attributes, first through the base class and then here. For a non-empty
 * element it walks the children up to the matching end tag, handing four known child elements to
 * private readers; each reader takes that child's attributes and text and leaves the reader past
 * the child. Malformed numbers and booleans do not stop parsing, and unknown attributes are
 * ignored.
 */
using System.Xml;
namespace Telrivia.SmaPri
{
	// <dateTimeFieldEntry> 要素
	internal sealed class FormatDateTimeFieldEntryFileData : FormatFieldEntryFileData
	{
		/// <summary>
		/// Every string field starts as empty rather than null, and the int and bool fields keep
		/// their defaults of 0 and false. An entry whose attributes or child elements are missing
		/// therefore still reports usable values.
		/// </summary>
		public FormatDateTimeFieldEntryFileData()
		{
			mFormat = string.Empty;
			mName = string.Empty;
			mFilling = string.Empty;
			mHourFilling = string.Empty;
			mMinuteFilling = string.Empty;
			mFixedAdditionalValueUnit = string.Empty;
			mFixedAdditionalValue = string.Empty;
			mCopyAdditionalValueUnit = string.Empty;
			mAlternativeText = string.Empty;
			mAnotherFieldFormat = string.Empty;
			mAnotherFieldFilling = string.Empty;
			mAnotherFieldHourFilling = string.Empty;
			mAnotherFieldMinuteFilling = string.Empty;
		}

		/// <summary>
		/// Adds no copying of its own: the result is whatever the base Clone returns, cast to this
		/// type. That object must already be a FormatDateTimeFieldEntryFileData carrying these
		/// fields, or the cast throws InvalidCastException.
		/// </summary>
		public override object Clone()
		{
			FormatDateTimeFieldEntryFileData fc = (FormatDateTimeFieldEntryFileData)base.Clone();

			return fc;
		}

		// データ
		public string Format {get {return mFormat;}}
		public int EraAdditionalValue {get {return mEraAdditionalValue;}}
		public string Name {get {return mName;}}
		public string Filling {get {return mFilling;}}
		public string HourFilling {get {return mHourFilling;}}
		public string MinuteFilling {get {return mMinuteFilling;}}
		public bool RealTimePrinting {get {return mRealTimePrinting;}}
		public bool Display {get {return mDisplay;}}
		public string FixedAdditionalValueUnit {get {return mFixedAdditionalValueUnit;}}
		public bool FixedAdditionalValueInput {get {return mFixedAdditionalValueInput;}}
		public int FixedAdditionalValueIdNumber {get {return mFixedAdditionalValueIdNumber;}}
		public string FixedAdditionalValue {get {return mFixedAdditionalValue;}}
		public string CopyAdditionalValueUnit {get {return mCopyAdditionalValueUnit;}}
		public bool CopyAdditionalValueInput {get {return mCopyAdditionalValueInput;}}
		public int CopyAdditionalValueIdNumber {get {return mCopyAdditionalValueIdNumber;}}
		public int CopyAdditionalValueCopyFieldIdNumber {get {return mCopyAdditionalValueCopyFieldIdNumber;}}
		public bool AlternativeTextEnabled {get {return mAlternativeTextEnabled;}}
		public string AlternativeText {get {return mAlternativeText;}}
		public int AnotherFieldIdNumber {get {return mAnotherFieldIdNumber;}}
		public string AnotherFieldFormat {get {return mAnotherFieldFormat;}}
		public string AnotherFieldFilling {get {return mAnotherFieldFilling;}}
		public string AnotherFieldHourFilling {get {return mAnotherFieldHourFilling;}}
		public string AnotherFieldMinuteFilling {get {return mAnotherFieldMinuteFilling;}}

		/// <summary>
		/// Expects the reader on the dateTimeFieldEntry start tag and throws XmlException
		/// otherwise; IsStartElement skips any whitespace or comments before it. Returns with the
		/// reader on the node after the whole element.
		/// </summary>
		public static FormatDateTimeFieldEntryFileData Read(XmlReader reader)
		{
			FormatDateTimeFieldEntryFileData self = new FormatDateTimeFieldEntryFileData();

			// <dateTimeFieldEntry> 要素？
			if (!reader.IsStartElement(ElementNameRoot))
			{
				// 要素がない
				throw new XmlException();
			}

			// Captured before the attributes are read, because once the reader sits on an
			// attribute node IsEmptyElement reports false whatever the element looks like.
			bool emptyElement = reader.IsEmptyElement;

			// 属性 ("format", "eraAdditionalValue", "name", "filling", "hourFilling", "minuteFilling", "realTimePrinting", "display")
			self.ReadRootAttributes(reader);

			if (emptyElement)
			{
				// 空要素
				reader.Read();	// 次の要素 or テキストへ
			}
			else
			{
				// データの開始
				reader.ReadStartElement(ElementNameRoot);	// 次の要素へ

				// データ
				while (
					(reader.NodeType != XmlNodeType.EndElement || reader.Name != ElementNameRoot)
					&& !reader.EOF)
				{
					// Each known child is consumed whole by its reader, which leaves the reader on
					// the following node, so the loop does not step forward again after it.
					if (reader.IsStartElement())
					{
						// Matches on the qualified Name, so a child written with a namespace
						// prefix falls to default. The default branch only steps into an unknown
						// element, so its descendants are still visited by this loop, and one with
						// a known name would be read. A known child that appears twice overwrites
						// the values taken from the first.
						switch (reader.Name)
						{
							case ElementNameFixedDateTimeAdditionalValue:
								self.ReadFixedDateTimeAdditionalValue(reader);
								break;
							case ElementNameCopyDateTimeAdditionalValue:
								self.ReadCopyDateTimeAdditionalValue(reader);
								break;
							case ElementNameDateTimeAlternativeText:
								self.ReadDateTimeAlternativeText(reader);
								break;
							case ElementNameDateTimeAnotherField:
								self.ReadDateTimeAnotherField(reader);
								break;
							default:
								reader.Read();	// 次へ
								break;
						} // switch
					} // if
					else if (reader.NodeType != XmlNodeType.EndElement
						|| reader.Name != ElementNameRoot)
					{
						// テキスト、EOF 以外（かつ </dateTimeFieldEntry> 以外）
						if (!reader.EOF)
						{
							// IsStartElement above calls MoveToContent, which can skip whitespace
							// or comments and land on the closing tag or on end of input. The
							// closing-tag and EOF tests are therefore repeated before stepping
							// forward.
							reader.Read();	// 次の要素へ
						}
					}
				} // while

				// データの終了
				reader.ReadEndElement();	// 次の要素へ
			}

			// An entry is returned only when its closing tag was found, because ReadEndElement
			// above throws XmlException at end of input.
			return self;
		}

		// 属性
		protected override void ReadRootAttributes(XmlReader reader)
		{
			// The base attributes are read first; the loop below visits every attribute again and
			// ignores names it does not handle.
			base.ReadRootAttributes(reader);

			if (reader.HasAttributes)
			{
				// The loop ends on the last attribute without calling MoveToElement. Read carries
				// on from there, since Read and ReadStartElement both work from an attribute
				// position.
				for (bool next = reader.MoveToFirstAttribute(); next; next = reader.MoveToNextAttribute())
				{
					switch (reader.LocalName)
					{
						case AttributeNameFormat:
							mFormat = reader.ReadContentAsString();
							break;
						// A value that is not a valid integer is swallowed and leaves
						// mEraAdditionalValue as it was, so eraAdditionalValue="x" gives 0. Failed
						// booleans below are instead reset to false explicitly.
						case AttributeNameEraAdditionalValue:
							try
							{
								mEraAdditionalValue = reader.ReadContentAsInt();
							}
							catch
							{
							}
							break;
						case AttributeNameName:
							mName = reader.ReadContentAsString();
							break;
						case AttributeNameFilling:
							mFilling = reader.ReadContentAsString();
							break;
						case AttributeNameHourFilling:
							mHourFilling = reader.ReadContentAsString();
							break;
						case AttributeNameMinuteFilling:
							mMinuteFilling = reader.ReadContentAsString();
							break;
						case AttributeNameRealTimePrinting:
							try
							{
								// ReadContentAsBoolean accepts the XML Schema forms "true",
								// "false", "1" and "0"; any other value, such as "yes", lands in
								// the catch and gives false.
								mRealTimePrinting = reader.ReadContentAsBoolean();
							}
							catch
							{
								mRealTimePrinting = false;
							}
							break;
						case AttributeNameDisplay:
							try
							{
								mDisplay = reader.ReadContentAsBoolean();
							}
							catch
							{
								mDisplay = false;
							}
							break;
					} // switch
				} // for
			} // if
		}

		// <fixedDateTimeAdditionalValue> 要素
		private void ReadFixedDateTimeAdditionalValue(XmlReader reader)
		{
			// <fixedDateTimeAdditionalValue> 要素
			if (!reader.IsStartElement(ElementNameFixedDateTimeAdditionalValue))
			{
				// 要素がない
				throw new XmlException();
			}

			// 属性 ("unit", "input", "idNumber")
			if (reader.HasAttributes)
			{
				// The attribute names unit, input and idNumber are shared with
				// copyDateTimeAdditionalValue. They are told apart only by which child reader is
				// running.
				for (bool next = reader.MoveToFirstAttribute(); next; next = reader.MoveToNextAttribute())
				{
					switch (reader.LocalName)
					{
						case AttributeNameFixedAdditionalValueUnit:
							mFixedAdditionalValueUnit = reader.ReadContentAsString();
							break;
						case AttributeNameFixedAdditionalValueInput:
							try
							{
								mFixedAdditionalValueInput = reader.ReadContentAsBoolean();
							}
							catch
							{
								mFixedAdditionalValueInput = false;
							}
							break;
						case AttributeNameFixedAdditionalValueIdNumber:
							try
							{
								mFixedAdditionalValueIdNumber = reader.ReadContentAsInt();
							}
							catch
							{
							}
							break;
					} // switch
				} // for
			} // if

			// データ
			reader.MoveToElement();	// 要素に移動
			// Moving back to the element is needed because ReadElementContentAsString throws when
			// the reader sits on an attribute. The call returns the text, or empty for a
			// self-closing element, and throws XmlException if the element holds child elements.
			mFixedAdditionalValue = reader.ReadElementContentAsString();	// テキストを読み取り、次の要素へ
		}

		// <copyDateTimeAdditionalValue> 要素
		private void ReadCopyDateTimeAdditionalValue(XmlReader reader)
		{
			// <copyDateTimeAdditionalValue> 要素
			if (!reader.IsStartElement(ElementNameCopyDateTimeAdditionalValue))
			{
				// 要素がない
				throw new XmlException();
			}

			// 属性 ("unit", "input", "idNumber", "copyFieldIdNumber")
			if (reader.HasAttributes)
			{
				for (bool next = reader.MoveToFirstAttribute(); next; next = reader.MoveToNextAttribute())
				{
					switch (reader.LocalName)
					{
						case AttributeNameCopyAdditionalValueUnit:
							mCopyAdditionalValueUnit = reader.ReadContentAsString();
							break;
						case AttributeNameCopyAdditionalValueInput:
							try
							{
								mCopyAdditionalValueInput = reader.ReadContentAsBoolean();
							}
							catch
							{
								mCopyAdditionalValueInput = false;
							}
							break;
						case AttributeNameCopyAdditionalValueIdNumber:
							try
							{
								mCopyAdditionalValueIdNumber = reader.ReadContentAsInt();
							}
							catch
							{
							}
							break;
						case AttributeNameCopyAdditionalValueCopyFieldIdNumber:
							try
							{
								mCopyAdditionalValueCopyFieldIdNumber = reader.ReadContentAsInt();
							}
							catch
							{
							}
							break;
					} // switch
				} // for
			} // if

			// データ
			reader.MoveToElement();	// 要素に移動
			// The text is read only to consume the element and move past it; its value is
			// discarded and only the attributes are kept.
			reader.ReadElementContentAsString();	// テキストを読み取り、次の要素へ
		}

		// <dateTimeAlternativeText> 要素
		private void ReadDateTimeAlternativeText(XmlReader reader)
		{
			// <dateTimeAlternativeText> 要素
			if (!reader.IsStartElement(ElementNameDateTimeAlternativeText))
			{
				// 要素がない
				throw new XmlException();
			}

			// 属性 ("enabled")
			if (reader.HasAttributes)
			{
				for (bool next = reader.MoveToFirstAttribute(); next; next = reader.MoveToNextAttribute())
				{
					switch (reader.LocalName)
					{
						case AttributeNameAlternativeTextEnabled:
							try
							{
								mAlternativeTextEnabled = reader.ReadContentAsBoolean();
							}
							catch
							{
								mAlternativeTextEnabled = false;
							}
							break;
					} // switch
				} // for
			} // if

			// データ
			reader.MoveToElement();	// 要素に移動
			// The text is stored whether or not enabled is true; the flag and the text are kept
			// separately.
			mAlternativeText = reader.ReadElementContentAsString();	// テキストを読み取り、次の要素へ
		}

		// <dateTimeAnotherField> 要素
		private void ReadDateTimeAnotherField(XmlReader reader)
		{
			// <dateTimeAnotherField> 要素
			if (!reader.IsStartElement(ElementNameDateTimeAnotherField))
			{
				// 要素がない
				throw new XmlException();
			}

			// 属性 ("idNumber", "format", "filling", "hourFilling", "minuteFilling")
			if (reader.HasAttributes)
			{
				for (bool next = reader.MoveToFirstAttribute(); next; next = reader.MoveToNextAttribute())
				{
					switch (reader.LocalName)
					{
						case AttributeNameAnotherFieldIdNumber:
							try
							{
								mAnotherFieldIdNumber = reader.ReadContentAsInt();
							}
							catch
							{
							}
							break;
						case AttributeNameAnotherFieldFormat:
							mAnotherFieldFormat = reader.ReadContentAsString();
							break;
						case AttributeNameAnotherFieldFilling:
							mAnotherFieldFilling = reader.ReadContentAsString();
							break;
						case AttributeNameAnotherFieldHourFilling:
							mAnotherFieldHourFilling = reader.ReadContentAsString();
							break;
						case AttributeNameAnotherFieldMinuteFilling:
							mAnotherFieldMinuteFilling = reader.ReadContentAsString();
							break;
					} // switch
				} // for
			} // if

			// データ
			reader.MoveToElement();	// 要素に移動
			// As with copyDateTimeAdditionalValue, the text is consumed and dropped; only the
			// attributes reach the fields.
			reader.ReadElementContentAsString();	// テキストを読み取り、次の要素へ
		}

		/// <summary>
		/// Attribute names are matched against LocalName and are case-sensitive, so a prefixed
		/// "format" still matches while "Format" does not.
		/// </summary>
		private const string AttributeNameFormat = "format";
		private const string AttributeNameEraAdditionalValue = "eraAdditionalValue";
		private const string AttributeNameName = "name";
		private const string AttributeNameFilling = "filling";
		private const string AttributeNameHourFilling = "hourFilling";
		private const string AttributeNameMinuteFilling = "minuteFilling";
		private const string AttributeNameRealTimePrinting = "realTimePrinting";
		private const string AttributeNameDisplay = "display";

		private const string ElementNameFixedDateTimeAdditionalValue = "fixedDateTimeAdditionalValue";
		private const string AttributeNameFixedAdditionalValueUnit = "unit";
		private const string AttributeNameFixedAdditionalValueInput = "input";
		private const string AttributeNameFixedAdditionalValueIdNumber = "idNumber";

		/// <summary>
		/// Each child element has its own constants even where the strings repeat those of the
		/// fixed element, so one element's names can change without affecting the other.
		/// </summary>
		private const string ElementNameCopyDateTimeAdditionalValue = "copyDateTimeAdditionalValue";
		private const string AttributeNameCopyAdditionalValueUnit = "unit";
		private const string AttributeNameCopyAdditionalValueInput = "input";
		private const string AttributeNameCopyAdditionalValueIdNumber = "idNumber";
		private const string AttributeNameCopyAdditionalValueCopyFieldIdNumber = "copyFieldIdNumber";

		private const string ElementNameDateTimeAlternativeText = "dateTimeAlternativeText";
		private const string AttributeNameAlternativeTextEnabled = "enabled";

		private const string ElementNameDateTimeAnotherField = "dateTimeAnotherField";
		private const string AttributeNameAnotherFieldIdNumber = "idNumber";
		private const string AttributeNameAnotherFieldFormat = "format";
		private const string AttributeNameAnotherFieldFilling = "filling";
		private const string AttributeNameAnotherFieldHourFilling = "hourFilling";
		private const string AttributeNameAnotherFieldMinuteFilling = "minuteFilling";

		/// <summary>
		/// Compared against the qualified Name, both by IsStartElement and by the end-tag test in
		/// Read's loop.
		/// </summary>
		public const string ElementNameRoot = "dateTimeFieldEntry";

		/// <summary>
		/// These fields are set only while parsing, by ReadRootAttributes and the child readers;
		/// the class exposes them through getters alone.
		/// </summary>
		private string mFormat;
		private int mEraAdditionalValue;
		private string mName;
		private string mFilling;
		private string mHourFilling;
		private string mMinuteFilling;
		private bool mRealTimePrinting;
		private bool mDisplay;
		private string mFixedAdditionalValueUnit;
		private bool mFixedAdditionalValueInput;
		private int mFixedAdditionalValueIdNumber;
		private string mFixedAdditionalValue;
		private string mCopyAdditionalValueUnit;
		private bool mCopyAdditionalValueInput;
		private int mCopyAdditionalValueIdNumber;
		private int mCopyAdditionalValueCopyFieldIdNumber;
		private bool mAlternativeTextEnabled;
		private string mAlternativeText;
		private int mAnotherFieldIdNumber;
		private string mAnotherFieldFormat;
		private string mAnotherFieldFilling;
		private string mAnotherFieldHourFilling;
		private string mAnotherFieldMinuteFilling;
	}
}
