using System;
using System.Xml;

namespace Telrivia.SmaPri
{
	/// <summary>
	/// TableRowFileData
	/// </summary>
	internal sealed class TableRowFileData : ICloneable
	{

		//==============================================================================
		#region Definition of Public Constant Members
		//==============================================================================


		/// <summary>
		/// Element name of root which included table row file data
		/// </summary>
		public const string ElementNameRoot = "row";


		#endregion
		//==============================================================================
		#region Definition of Private Constant Members
		//==============================================================================


		// Element name/attribute name of XML
		private const string ElementNameRegistrationNumber = "registrationNumber";	// integer : Registration number
		private const string ElementNameValue = "value";	// Character string	: Value
		private const string ElementNameGraphicFileName = "graphicFileName";	// Character string	: Graphic image file name


		#endregion
		//==============================================================================
		#region Definition of Private Members
		//==============================================================================


		private int mRegistrationNumber;
		private string mValue;
		private string mGraphicFileName;


		#endregion
		//==============================================================================
		#region Constructor and Destructor / デストラクタ
		//==============================================================================


		/// <summary>
		/// TableRowFileData constructor
		/// </summary>
		public TableRowFileData()
		{
			// Empty strings rather than null, so Value and GraphicFileName are usable when their
			// elements are absent. RegistrationNumber stays 0 in that case.
			mValue = string.Empty;
			mGraphicFileName = string.Empty;
		}

		#endregion
		//==============================================================================
		#region Public Methods
		//==============================================================================

		/// <summary>
		/// Gets the copy of the current instance.
		/// </summary>
		/// <returns>The copy of the current instance.</returns>
		public object Clone()
		{
			// A memberwise copy is a full copy here, because the fields are an int and immutable
			// strings.
			TableRowFileData ret = (TableRowFileData)this.MemberwiseClone();
			return ret;
		}
		#endregion
		//==============================================================================
		#region Properties
		//==============================================================================

		/// <summary>
		/// Gets the registration number.
		/// </summary>
		/// <value>The registration number.</value>
		public int RegistrationNumber
		{
			get { return mRegistrationNumber; }
		}

		/// <summary>
		/// Gets the value.
		/// </summary>
		/// <value>The value.</value>
		public string Value
		{
			get { return mValue; }
		}

		/// <summary>
		/// Gets the graphic file name.
		/// </summary>
		/// <value>The graphic file name.</value>
		public string GraphicFileName
		{
			get { return mGraphicFileName; }
		}

		#endregion
		//==============================================================================
		#region Public Methods
		//==============================================================================

		/// <summary>
		/// Reads the table row file data for an XML metadata file.
		/// </summary>
		/// <param name="reader">The metadata file reader.</param>
		/// <returns>The table row file data that was read.</returns>
		public static TableRowFileData Read(XmlReader reader)
		{
			TableRowFileData ret = new TableRowFileData();

			// Precondition: the reader must stand on a row start tag. Otherwise this throws
			// XmlException.
			if (!reader.IsStartElement(ElementNameRoot))
			{
				throw new XmlException();
			}

			// Whether the element is a empty element
			if (reader.IsEmptyElement)
			{
				// An empty row yields the defaults: number 0 and empty strings.
				reader.Read();
			}
			else
			{
				// Read elements
				reader.ReadStartElement(ElementNameRoot);
				// Repeat loop until it come EndElement of the self and EOF state
				while ((!((reader.NodeType == XmlNodeType.EndElement) && (reader.Name == ElementNameRoot))) && (!reader.EOF))
				{

					// The element but not EndElement proceeds
					if (reader.IsStartElement())
					{
						switch (reader.Name)
						{
							case ElementNameRegistrationNumber:	// Registration number
								// A value that is not an integer is ignored, and
								// RegistrationNumber keeps 0 or an earlier value.
								try
								{
									ret.mRegistrationNumber = reader.ReadElementContentAsInt();
								}

								catch
								{
								}
								break;

							case ElementNameValue:	// Value
								// Each read moves past the child's end tag. If a child element
								// repeats, the last one wins.
								ret.mValue = reader.ReadElementContentAsString();
								break;

							case ElementNameGraphicFileName:	// Graphic image file name
								ret.mGraphicFileName = reader.ReadElementContentAsString();
								break;

							default:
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
				// Consumes the closing row tag. If the loop stopped at EOF, this throws
				// XmlException.
				reader.ReadEndElement();

			}

			return ret;
		}


		#endregion
	}
}
