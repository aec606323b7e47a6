using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Telrivia.SmaPri
{
	/// <summary>
	/// FormatBinaryFieldEntryFileData
	/// </summary>
	internal sealed class FormatBinaryFieldEntryFileData : FormatFieldEntryFileData
	{

		//------------------------------------------------------------------------------
		#region Definition of Public Constant Members
		//------------------------------------------------------------------------------


		/// <summary>
		/// Element name of root which included binary field entry
		/// </summary>
		public const string ElementNameRoot = "binaryFieldEntry";


		#endregion
		//------------------------------------------------------------------------------
		#region Definition of Private Constant Members
		//------------------------------------------------------------------------------


		// Element name/attribute name of XML
		private const string ElementNameFixedBinary = "fixedBinary";	// string :Fixed value [hex]
		/// <summary>
		/// Holds a list of copyField child elements, which ReadCopyBinary collects into
		/// mCopyFields.
		/// </summary>
		private const string ElementNameCopyBinary = "copyBinary";


		#endregion
		//------------------------------------------------------------------------------
		#region Definition of Private Members
		//------------------------------------------------------------------------------


		private byte[] mFixedValue;	// The fixed value
		private List<FormatCopyFieldFileData> mCopyFields;	// List of the copy field data


		#endregion
		//==============================================================================
		#region Constructor and Destructor / デストラクタ
		//==============================================================================


		/// <summary>
		/// FormatBinaryFieldEntryFileData constructor
		/// </summary>
		public FormatBinaryFieldEntryFileData()
		{
			// Starts as an empty array, not null, so FixedValue stays usable when fixedBinary is
			// missing or its content cannot be read.
			mFixedValue = new byte[0];
			mCopyFields = new List<FormatCopyFieldFileData>();
		}


		#endregion
		//==============================================================================
		#region Overriden Public Methods
		//==============================================================================
		/// <summary>
		/// Gets the copy of the current instance.
		/// </summary>
		/// <returns>The copy of the current instance.</returns>
		public override object Clone()
		{
			// The copy-field list is rebuilt so the clone and the original do not share entries;
			// null entries stay null in the copy.
			FormatBinaryFieldEntryFileData ret = (FormatBinaryFieldEntryFileData)base.Clone();

			if (mCopyFields != null)
			{
				ret.mCopyFields = new List<FormatCopyFieldFileData>();
				foreach (FormatCopyFieldFileData o in mCopyFields)
				{
					FormatCopyFieldFileData copyField = o == null ? null : (FormatCopyFieldFileData)o.Clone();
					ret.mCopyFields.Add(copyField);
				}
			}

			return ret;
		}

		#endregion
		//==============================================================================
		#region Properties
		//==============================================================================


		/// <summary>
		/// Gets the fixed value.
		/// </summary>
		/// <value>The fixed value.</value>
		public byte[] FixedValue
		{
			get { return mFixedValue; }
		}


		/// <summary>
		/// Gets the copy fields.
		/// </summary>
		/// <value>The copy fields.</value>
		public IList<FormatCopyFieldFileData> CopyFields
		{
			// A read-only wrapper over the live list: callers cannot add to it, but later
			// additions made by the reader still show through it.
			get { return mCopyFields.AsReadOnly(); }
		}


		#endregion
		//==============================================================================
		#region Public Methods
		//==============================================================================

		/// <summary>
		/// Reads the format binary field entry metadata.
		/// </summary>
		/// <param name="reader">The reader.</param>
		/// <returns>The binary field entry that was read.</returns>
		public static FormatBinaryFieldEntryFileData Read(XmlReader reader)
		{

			FormatBinaryFieldEntryFileData ret = new FormatBinaryFieldEntryFileData();

			if (!reader.IsStartElement(ElementNameRoot))
			{
				throw new XmlException();
			}

			// Taken before the attributes are read, because on an attribute node IsEmptyElement
			// reports false and an empty element would then be mistaken for one with content.
			bool isEmpty = reader.IsEmptyElement;

			// Read root attributes
			ret.ReadRootAttributes(reader);

			if (isEmpty)
			{
				// Steps past the empty element itself; only its attributes are kept.
				reader.Read();
			}
			else
			{
				// Read elements
				reader.ReadStartElement(ElementNameRoot);
				// Repeat loop until come EndElement of the self and EOF state
				while ((!((reader.NodeType == XmlNodeType.EndElement) && (reader.Name == ElementNameRoot))) && (!reader.EOF))
				{

					// The element but not EndElement proceeds
					if (reader.IsStartElement())
					{
						switch (reader.Name)
						{
							case ElementNameFixedBinary:	// Fixed value [hex]
								// Any failure while decoding the hex is ignored, and FixedValue
								// keeps its previous value, which is the empty array by default.
								try
								{
									using (MemoryStream ms = new MemoryStream())
									{
										byte[] buf = new byte[1024];
										// Reads in 1024-byte chunks until the call returns 0, then
										// stops on the node after the end tag. Two hex digits give
										// one byte, so "0A1B" gives the bytes 0x0A and 0x1B.
										int cnt = reader.ReadElementContentAsBinHex(buf, 0, buf.Length);
										while (cnt > 0)
										{
											ms.Write(buf, 0, cnt);
											cnt = reader.ReadElementContentAsBinHex(buf, 0, buf.Length);
										}
										ret.mFixedValue = ms.ToArray();
									}
								}

								catch
								{
								}

								break;

							case ElementNameCopyBinary: // Copy Binary 
								ret.ReadCopyBinary(reader);
								break;

							default:
								// Unknown elements are stepped one node at a time, so their
								// children also pass through this loop.
								reader.Read();
								break;
						}
					}
					else if ((!((reader.NodeType == XmlNodeType.EndElement) && (reader.Name == ElementNameRoot))) && (!reader.EOF))
					{
						// Text, whitespace and comments between child elements are skipped one
						// node at a time.
						reader.Read();
					}
				}
				// Consumes the closing tag. If the loop stopped at EOF instead, this throws
				// XmlException.
				reader.ReadEndElement();

			}
			return ret;

		}




		#endregion
		//==============================================================================
		#region Private Methods
		//==============================================================================


		private void ReadCopyBinary(XmlReader reader)
		{
			// Precondition: the reader must stand on a copyBinary start tag.
			if (!reader.IsStartElement(ElementNameCopyBinary))
			{
				throw new XmlException();
			}

			// Whether the element is a empty element
			if (reader.IsEmptyElement)
			{
				// An empty copyBinary adds no copy fields.
				reader.Read();
				return;
			}

			// Read elements
			reader.ReadStartElement(ElementNameCopyBinary);
			// Repeat loop until it come EndElement of the self and EOF state
			while ((!((reader.NodeType==XmlNodeType.EndElement)&&(reader.Name==ElementNameCopyBinary)))&&(!reader.EOF))
			{
				// The element but not EndElement proceeds
				if (reader.IsStartElement())
				{
					switch (reader.Name)
					{
						case FormatCopyFieldFileData.ElementNameRoot:	//CopyField
							FormatCopyFieldFileData fileData = FormatCopyFieldFileData.Read(reader);
							// Copy fields are appended in document order. A repeated copyBinary
							// adds to the same list rather than replacing it.
							mCopyFields.Add(fileData);
							break;
						default:
							reader.Read();	// Read next element
							break;
					}
				}
				else if ((!((reader.NodeType == XmlNodeType.EndElement) && (reader.Name == ElementNameCopyBinary))) && (!reader.EOF))
				{
					reader.Read();
				}
			}
			// Consumes the closing copyBinary tag.
			reader.ReadEndElement();
		}

		#endregion

	}


}
