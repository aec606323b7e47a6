/*
 * Parses a "format" XML element into a read-only record: root attributes become typed fields, and
 * each recognised child element is handed to the static Read of its own file-data type, whose
 * result is appended to one item list in document order. Read needs a reader on the format start
 * element; it reads the attributes first, then walks the children until the matching end element
 * or end of file, stepping over nodes it does not know. Attribute values that fail to convert are
 * swallowed, leaving the field at its earlier value. Clone gives the copy its own item list filled
 * with clones of each item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace Telrivia.SmaPri
{

	/// <summary>
	/// FormatFileData
	/// </summary>
	internal sealed class FormatFileData : XmlFormatFileData
	{

		//==============================================================================
		#region Definition of Private Constant Members
		//==============================================================================


		// Element name/attribute name of XML
		private const string ElementNameRoot = "format";
		/// <summary>
		/// Each name is compared with the attribute's LocalName, so a namespace prefix on the
		/// attribute does not stop it from matching.
		/// </summary>
		private const string AttributeNameIdNumber = "idNumber";		// integer
		private const string AttributeNameEncoding = "encoding";		// string(UTF8,BIG5)
		private const string AttributeNameTaxDiscountPercent = "taxDiscountPercent";		// decimal
		private const string AttributeNameZeroPricePrinting = "zeroPricePrinting";		// boolean
		private const string AttributeNameVariableSize = "variableSize";		// boolean
		private const string AttributeNameHeight = "height";		// int
		private const string AttributeNameWidth = "width";		// int
		private const string AttributeNameName = "name";	// character string


		#endregion
		//==============================================================================
		#region Definition of Private Members
		//==============================================================================


		private int mIdNumber;
		/// <summary>
		/// Encoding and Name start as empty strings, so a format without those attributes reports
		/// "" rather than null.
		/// </summary>
		private string mEncoding;
		/// <summary>
		/// Stays null when the attribute is absent or does not parse as a decimal, which lets
		/// callers tell "not given" apart from zero.
		/// </summary>
		private decimal? mTaxDiscountPercent;
		private bool mZeroPricePrinting;
		private bool mVariableSize;
		private int mHeight;
		private int mWidth;
		private string mName;

		/// <summary>
		/// Parsed child records in file order, typed only as ICloneable, so callers must test each
		/// item's concrete type; several elements of the same kind are all kept.
		/// </summary>
		private List<ICloneable> mItems;


		#endregion
		//==============================================================================
		#region Constructor and Destructor / デストラクタ
		//==============================================================================


		/// <summary>
		/// FormatFileData constructor
		/// </summary>
		public FormatFileData()
		{
			mEncoding = string.Empty;
			mTaxDiscountPercent = null;
			mName = string.Empty;
			mItems = new List<ICloneable>();
		}


		#endregion
		//==============================================================================
		#region Overriden Public Methods
		//==============================================================================


		/// <summary>
		/// FormatFileData内容のクローンを作る。
		/// </summary>
		/// <returns>Object which is copy of contents FormatFileData</returns>
		public override object Clone()
		{
			// Whatever base.Clone copies, mItems is replaced below with a new list so the copy and
			// the original never share one.
			FormatFileData ret = (FormatFileData)base.Clone();

			if (mItems != null)
			{
				ret.mItems = new List<ICloneable>();
				foreach (ICloneable o in mItems)
				{
					// Null entries are carried over as null, so every item keeps its position in
					// the copied list.
					ICloneable clone = (o == null) ? null : (ICloneable)o.Clone();
					ret.mItems.Add(clone);
				}
			}

			return ret;
		}


		#endregion
		//==============================================================================
		#region Properties
		//==============================================================================


		/// <summary>
		/// The registration number or sequence number
		/// </summary>
		public int IdNumber
		{
			get { return mIdNumber; }
		}

		/// <summary>
		/// The encoding type.
		/// </summary>
		public string Encoding
		{
			get { return mEncoding; }
		}

		/// <summary>
		/// Gets the tax discount percent.
		/// </summary>
		/// <value>The tax discount percent.</value>
		public decimal? TaxDiscountPercent
		{
			get { return mTaxDiscountPercent; }
		}

		/// <summary>
		/// Whether the zero price data is printed as a "zero" or a "blank".
		/// </summary>
		public bool ZeroPricePrinting
		{
			get { return mZeroPricePrinting; }
		}

		/// <summary>
		/// The variable size format flag.
		/// </summary>
		public bool VariableSize
		{
			get { return mVariableSize; }
		}

		/// <summary>
		/// The format height [mm].
		/// </summary>
		public int Height
		{
			get { return mHeight; }
		}

		/// <summary>
		/// The format width [mm].
		/// </summary>
		public int Width
		{
			get { return mWidth; }
		}

		/// <summary>
		/// The format name.
		/// </summary>
		public string Name
		{
			get { return mName; }
		}

		/// <summary>
		/// The format items.
		/// </summary>
		public IList<ICloneable> Items
		{
			// The wrapper blocks adding or removing items, but it reads the live list and hands
			// out the stored item objects themselves.
			get { return mItems.AsReadOnly(); }
		}


		#endregion
		//==============================================================================
		#region Public Methods
		//==============================================================================


		/// <summary>
		/// フォーマットファイルデータを読み込む
		/// </summary>
		/// <param name="reader">A reader for reading metadata of the format file.</param>
		/// <returns>The format file data that was read.</returns>
		public static FormatFileData Read(XmlReader reader)
		{

			FormatFileData ret = new FormatFileData();

			// IsStartElement first moves past whitespace and comments to content; anything other
			// than a format start element raises XmlException.
			if (!reader.IsStartElement(ElementNameRoot))
			{
				throw new XmlException();
			}

			// Captured before ReadRootAttributes, because that method leaves the reader on an
			// attribute, where IsEmptyElement no longer describes the element.
			bool isEmpty = reader.IsEmptyElement;

			// Attribute Read
			ret.ReadRootAttributes(reader);

			// empty element
			if (isEmpty)
			{
				// An empty element has no end tag, so one Read moves past it and the item list
				// stays empty.
				reader.Read();
			}
			else
			{
				//   Child element information Read
				reader.ReadStartElement(ElementNameRoot);

				// Until the EndElement of self and the EOF condition come, the loop is repeated.
				while ((!((reader.NodeType == XmlNodeType.EndElement) && (reader.Name == ElementNameRoot))) && (!reader.EOF))
				{

					// If it is an element except EndElement
					if (reader.IsStartElement())
					{

						// The loop only advances if each child Read moves the reader past its
						// element; the case constants come from the child types, so renaming an
						// element there changes what is matched here.
						switch (reader.Name)
						{


							// Both command kinds go into the same list; FormatCommandFileData
							// records are what Command later wraps to produce printer text.
							case FormatCommandFileData.ElementNameRoot:		// 5. command
								FormatCommandFileData cmd = FormatCommandFileData.Read(reader);
								ret.mItems.Add(cmd);
								break;

							case FormatVariableSizeCommandFileData.ElementNameRoot:		// 5. variableSizeCommand
								FormatVariableSizeCommandFileData cmd2 = FormatVariableSizeCommandFileData.Read(reader);
								ret.mItems.Add(cmd2);
								break;

							case FormatTextDataFileData.ElementNameRoot:	// 6. text data
								FormatTextDataFileData text = FormatTextDataFileData.Read(reader);
								ret.mItems.Add(text);
								break;

							case FormatBinaryDataFileData.ElementNameRoot:	// 7. binary data
								FormatBinaryDataFileData bin = FormatBinaryDataFileData.Read(reader);
								ret.mItems.Add(bin);
								break;

							case FormatSpeedSettingsFileData.ElementNameRoot:	// 8. speedSettings
								FormatSpeedSettingsFileData speed = FormatSpeedSettingsFileData.Read(reader);
								ret.mItems.Add(speed);
								break;

							case FormatDepthSettingsFileData.ElementNameRoot:	// 9. depthSettings
								FormatDepthSettingsFileData depth = FormatDepthSettingsFileData.Read(reader);
								ret.mItems.Add(depth);
								break;

							case FormatPositionCorrectionSettingsFileData.ElementNameRoot:
								FormatPositionCorrectionSettingsFileData pc = FormatPositionCorrectionSettingsFileData.Read(reader);
								ret.mItems.Add(pc);
								break;

							case FormatSheetCutSettingsFileData.ElementNameRoot:	// 11. sheetCutSettings
								FormatSheetCutSettingsFileData sheetCutSettings = FormatSheetCutSettingsFileData.Read(reader);
								ret.mItems.Add(sheetCutSettings);
								break;

							case FormatEjectionCutSettingsFileData.ElementNameRoot:	// 12. ejectionCutSettings
								FormatEjectionCutSettingsFileData ejectionCutSettings = FormatEjectionCutSettingsFileData.Read(reader);
								ret.mItems.Add(ejectionCutSettings);
								break;

							case FormatTextFieldEntryFileData.ElementNameRoot:	// 13. textFieldEntry
								FormatTextFieldEntryFileData field = FormatTextFieldEntryFileData.Read(reader);
								ret.mItems.Add(field);
								break;

							case FormatBarcodeFieldEntryFileData.ElementNameRoot:	// 14. barcodeFieldEntry
								FormatBarcodeFieldEntryFileData bfield = FormatBarcodeFieldEntryFileData.Read(reader);
								ret.mItems.Add(bfield);
								break;

							case FormatPriceFieldEntryFileData.ElementNameRoot:	// 15. priceFieldEntry
								FormatPriceFieldEntryFileData pfield = FormatPriceFieldEntryFileData.Read(reader);
								ret.mItems.Add(pfield);
								break;
							case FormatDateTimeFieldEntryFileData.ElementNameRoot:	// 16. dateTimeFieldEntry
								FormatDateTimeFieldEntryFileData dtfield = FormatDateTimeFieldEntryFileData.Read(reader);
								ret.mItems.Add(dtfield);
								break;

							case FormatSequenceFieldEntryFileData.ElementNameRoot:	// 17. sequenceFieldEntry
								FormatSequenceFieldEntryFileData csfield = FormatSequenceFieldEntryFileData.Read(reader);
								ret.mItems.Add(csfield);
								break;

							case FormatTableFieldEntryFileData.ElementNameRoot:	// 18. tableFieldEntry
								FormatTableFieldEntryFileData tfield = FormatTableFieldEntryFileData.Read(reader);
								ret.mItems.Add(tfield);
								break;

							case FormatGraphicFieldEntryFileData.ElementNameRoot:	// 19. graphicFieldEntry
								FormatGraphicFieldEntryFileData gfield = FormatGraphicFieldEntryFileData.Read(reader);
								ret.mItems.Add(gfield);
								break;

							case FormatBinaryFieldEntryFileData.ElementNameRoot:	// 20. binaryFieldEntry
								FormatBinaryFieldEntryFileData bifield = FormatBinaryFieldEntryFileData.Read(reader);
								ret.mItems.Add(bifield);
								break;

							case FormatQuantityFieldEntryFileData.ElementNameRoot:
								FormatQuantityFieldEntryFileData qtfield = FormatQuantityFieldEntryFileData.Read(reader);
								ret.mItems.Add(qtfield);
								break;

							case FormatDisplayFileData.ElementNameRoot:
								FormatDisplayFileData disp = FormatDisplayFileData.Read(reader);
								ret.mItems.Add(disp);
								break;

							case FormatTextFieldValueFileData.ElementNameRoot:		// textFieldValue
								FormatTextFieldValueFileData tfval = FormatTextFieldValueFileData.Read(reader);
								ret.mItems.Add(tfval);
								break;

							case FormatGraphicFieldValueFileData.ElementNameRoot:
								FormatGraphicFieldValueFileData gfval = FormatGraphicFieldValueFileData.Read(reader);
								ret.mItems.Add(gfval);
								break;

							case FormatBinaryFieldValueFileData.ElementNameRoot:
								FormatBinaryFieldValueFileData bifval = FormatBinaryFieldValueFileData.Read(reader);
								ret.mItems.Add(bifval);
								break;

							case FormatFieldLengthFileData.ElementNameRoot:
								FormatFieldLengthFileData lenfval = FormatFieldLengthFileData.Read(reader);
								ret.mItems.Add(lenfval);
								break;

							// An unknown element is stepped into, not skipped: Read moves to its
							// first child, so a nested element whose name matches a case above is
							// parsed as an item of this format.
							default:
								reader.Read();
								break;
						}
					}
					else if ((!((reader.NodeType == XmlNodeType.EndElement) && (reader.Name == ElementNameRoot))) && (!reader.EOF))
					{
						// Text, whitespace, comments and the end tags of stepped-into elements are
						// passed one node at a time.
						reader.Read();
					}
				}
				// Consumes the format end tag; if the loop stopped at end of file instead, this
				// throws XmlException.
				reader.ReadEndElement();


			}

			return ret;
		}


		#endregion
		//==============================================================================
		#region Protected Methods
		//==============================================================================


		/// <summary>
		/// Reads the root attributes of the XML file.
		/// </summary>
		/// <param name="reader">The XML file reader.</param>
		override protected void ReadRootAttributes(XmlReader reader)
		{

			// Base attributes are read first; this override then scans all attributes again for
			// its own names and ignores any it does not know.
			base.ReadRootAttributes(reader);

			// Attribute Read
			if (reader.HasAttributes)
			{
				bool hasNext;
				// The scan leaves the reader on the last attribute; Read's following
				// ReadStartElement moves back to the element before reading its content.
				for (hasNext = reader.MoveToFirstAttribute(); hasNext; hasNext = reader.MoveToNextAttribute())
				{

					switch (reader.LocalName)
					{
						// A value that is not an integer, for example idNumber="abc", is ignored
						// and the number stays 0.
						case AttributeNameIdNumber:	// idNumber（Registration Number）
							try
							{
								this.mIdNumber = reader.ReadContentAsInt();
							}
							catch
							{
							}
							break;

						case AttributeNameEncoding:	// encoding（Coding）
							this.mEncoding = reader.ReadContentAsString();
							break;

						// Parsed with XML number rules, so "8.5" gives 8.5 while "8,5" fails and
						// the field stays null.
						case AttributeNameTaxDiscountPercent:	// taxDiscountPercent（Tax value）
							try
							{
								this.mTaxDiscountPercent = reader.ReadContentAsDecimal();
							}
							catch
							{						
							}
							break;

						// XML boolean rules accept "true", "false", "1" and "0"; anything else,
						// such as "yes", sets the flag to false.
						case AttributeNameZeroPricePrinting:	// zeroPricePrinting（The zero price data is printed as a "zero" or a "blank".）
							try
							{
								this.mZeroPricePrinting = reader.ReadContentAsBoolean();
							}
							catch
							{
								this.mZeroPricePrinting = false;
							}
							break;

						case AttributeNameVariableSize:	// variableSize（The variable size format flag）
							try
							{
								this.mVariableSize = reader.ReadContentAsBoolean();
							}
							catch
							{
								this.mVariableSize = false;
							}
							break;

						// Height and width keep 0 when the attribute is missing or not an integer.
						case AttributeNameHeight:	// height（height）
							try
							{
								this.mHeight = reader.ReadContentAsInt();
							}
							catch
							{
							}
							break;

						case AttributeNameWidth:	// width（width）
							try
							{
								this.mWidth = reader.ReadContentAsInt();
							}
							catch
							{
							}
							break;

						// Read as plain text, so this attribute cannot fail to convert.
						case AttributeNameName:	// name
							this.mName = reader.ReadContentAsString();
							break;
					}
				}
			}
		}


		#endregion
	}
}
