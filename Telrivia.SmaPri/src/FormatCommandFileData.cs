using System;
using System.Xml;

namespace Telrivia.SmaPri
{
	/// <summary>
	/// FormatCommandFileData
	/// </summary>
	internal sealed class FormatCommandFileData : FormatPrintItemFileData
	{

		//------------------------------------------------------------------------------
		#region Definition of Public Constant Members
		//------------------------------------------------------------------------------


		/// <summary>
		/// Element name of root
		/// </summary>
		public const string ElementNameRoot = "command";


		#endregion
		//------------------------------------------------------------------------------
		#region Definition of Private Constant Members
		//------------------------------------------------------------------------------


		// Element name/attribute name of XML
		private const string AttributeNameType = "type";	// string


		#endregion
		//------------------------------------------------------------------------------
		#region Definition of Private Members
		//------------------------------------------------------------------------------


		// command type ("header","print" or "footer")
		private string mType;

		// command string
		private string mCommand;


		#endregion
		//==============================================================================
		#region Constructor and Destructor / デストラクタ
		//==============================================================================


		/// <summary>
		/// FormatCommandFileData constructor
		/// </summary>
		private FormatCommandFileData()
		{
			// Empty strings, so Type and Command are never null. An empty Type maps to Print in
			// CommandTypeConverter.
			mType = string.Empty;
			mCommand = string.Empty;
		}


		#endregion
		//==============================================================================
		#region Overriden Public Methods
		//==============================================================================


		/// <summary>
		/// FormatCommand(contents of setting for command)Creates a clone.
		/// </summary>
		/// <returns>Object which is copy of format command contents</returns>
		public override object Clone()
		{
			// A base copy is enough, because the only extra fields are immutable strings.
			FormatCommandFileData ret = (FormatCommandFileData)base.Clone();
			return ret;
		}


		#endregion
		//==============================================================================
		#region Properties
		//==============================================================================


		/// <summary>
		/// Gets command type.
		/// <para>
		/// ("header","print" or "footer")
		/// </para>
		/// </summary>
		public string Type
		{
			// The raw attribute text. Command.Type converts it, and any unknown text becomes
			// Print.
			get { return mType; }
		}

		/// <summary>
		/// Command string.
		/// </summary>
		public string Command
		{
			get { return mCommand; }
		}
		#endregion
		//==============================================================================
		#region Public Methods
		//==============================================================================

		/// <summary>
		/// フォーマットコマンドファイル設定を読み込む
		/// </summary>
		/// <param name="reader"></param>
		/// <returns>The format command file setting that was read.</returns>
		public static FormatCommandFileData Read(XmlReader reader)
		{
			FormatCommandFileData ret = new FormatCommandFileData();

			// Precondition: the reader must stand on a command start tag. After the attributes are
			// read, the reader is moved back to the element, because the content cannot be read
			// from an attribute node.
			if (!reader.IsStartElement(ElementNameRoot))
			{
				throw new XmlException();
			}

			// Attribute Read
			ret.ReadRootAttributes(reader);

			// Move from atribute to element
			reader.MoveToElement();

			// プリントコマンドを読み込む
			ret.mCommand = reader.ReadElementContentAsString();

			// The reader now stands after the element. The command is its text content, empty for
			// <command/>. Child elements inside command make the content read throw XmlException.
			return ret;
		}


		#endregion




		#region Private Methods


		/// <summary>
		/// Read the root attributes.
		/// </summary>
		/// <param name="reader"></param>
		override protected void ReadRootAttributes(XmlReader reader)
		{

			// Base also carries out Attribute Read
			base.ReadRootAttributes(reader);

			// Attribute Read
			if (reader.HasAttributes)
			{
				bool hasNext;
				// Leaves the reader on the last attribute, which is why Read calls MoveToElement
				// afterwards.
				for (hasNext = reader.MoveToFirstAttribute(); hasNext; hasNext = reader.MoveToNextAttribute())
				{

					switch (reader.LocalName)
					{
						case AttributeNameType:
							this.mType = reader.ReadContentAsString();
							break;
					}
				}
			}
		}

		#endregion
		
	}
}
