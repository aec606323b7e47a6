/*
 * Reads one tableFieldEntry element of a format file into an object that extends
 * FormatFieldEntryFileData. Read validates the root name and lets ReadRootAttributes collect the
 * base-class attributes and the table ID. It then walks the children, handing inputTable to
 * ReadInputTable and referenceTable to ReadReferenceTable and stepping over anything else until
 * the closing tag. Each helper leaves the reader after its element, which is where the loop needs
 * to continue.
 */
using System.Xml;
 
using Telrivia.SmaPri.Strings;

namespace Telrivia.SmaPri
{
	sealed class FormatTableFieldEntryFileData : FormatFieldEntryFileData
	{
		public const string ElementNameRoot = "tableFieldEntry";
		private const string AttributeNameTableIdNumber = "tableIdNumber";

		private const string ElementNameInputTable = "inputTable";
		private const string AttributeNameInputLengthCheck = "lengthCheck";
		private const string AttributeNameInputName = "name";
		private const string AttributeNameInputIdNumber = "idNumber";
		
		private const string ElementNameReferenceTable = "referenceTable";
		private const string AttributeNameReferenceFieldIdNumber = "referenceFieldIdNumber";

		public FormatTableFieldEntryFileData()
		{
			// The three strings start empty so their getters do not return null when the matching
			// child element or attribute is absent.
			this.mInputLengthCheck = this.mInputName = this.mInputDefaultValue = string.Empty;
		}

		/// <summary>
		/// クローン
		/// </summary>
		/// <returns></returns>
		public override object Clone()
		{
			FormatTableFieldEntryFileData result = (FormatTableFieldEntryFileData)base.Clone();

			return result;
		}

		/// <summary>
		/// このテーブルのID No.
		/// </summary>
		public int TableIdNumber
		{
			get
			{
				return this.mTableIdNumber;
			}
		}
		int mTableIdNumber;

		/// <summary>
		/// 設定文字列長チェックの設定
		/// </summary>
		public string InputLengthCheck
		{
			get
			{
				return this.mInputLengthCheck;
			}
		}
		string mInputLengthCheck;

		/// <summary>
		/// 入力テーブルの名前
		/// </summary>
		public string InputName
		{
			get
			{
				return this.mInputName;
			}
		}
		string mInputName;

		/// <summary>
		/// 入力テーブルのID No.
		/// </summary>
		public int InputIdNumber
		{
			get
			{
				return this.mInputIdNumber;
			}
		}
		int mInputIdNumber;

		/// <summary>
		/// 入力テーブルの既定値
		/// </summary>
		public string InputDefaultValue
		{
			get
			{
				return this.mInputDefaultValue;
			}
		}
		string mInputDefaultValue;

		/// <summary>
		/// 参照先フィールドのID No.
		/// </summary>
		public int ReferenceFieldIdNumber
		{
			get
			{
				return this.mReferenceFieldIdNumber;
			}
		}
		int mReferenceFieldIdNumber;

		/// <summary>
		/// XMLファイルの主データ要素を読み込み、結果を値として返す
		/// </summary>
		/// <param name="reader"></param>
		/// <returns></returns>
		public static FormatTableFieldEntryFileData Read(XmlReader reader)
		{
			FormatTableFieldEntryFileData result = new FormatTableFieldEntryFileData();

			if(!reader.IsStartElement(ElementNameRoot))
			{
				throw new XmlException();
			}

			// This is captured before the attributes are read, because once the reader sits on an
			// attribute IsEmptyElement reports false. An empty element also has no end tag to wait
			// for.
			bool isEmptyElement = reader.IsEmptyElement;

			result.ReadRootAttributes(reader);

			if(isEmptyElement)
			{
				reader.Read();
			}
			else
			{
				// ReadStartElement first moves the reader from the last attribute back to the
				// element, then consumes the start tag so the loop begins at the first child node.
				reader.ReadStartElement(ElementNameRoot);

				while(!((reader.NodeType == XmlNodeType.EndElement) && (reader.Name == ElementNameRoot)) && !reader.EOF)
				{
					if(reader.IsStartElement())
					{
						// If inputTable or referenceTable appears more than once, each later one
						// overwrites the fields set by the earlier one.
						switch(reader.Name)
						{
						case ElementNameInputTable:
							result.ReadInputTable(reader);
							break;
						case ElementNameReferenceTable:
							result.ReadReferenceTable(reader);
							break;
						default:
							// Read only steps into an unrecognised element, so this loop also
							// visits its children. An inputTable nested inside an unknown element
							// is therefore still read.
							reader.Read();
							break;
						}
					}
					else
					{
						// IsStartElement may have skipped whitespace onto the closing root tag, so
						// the check is repeated here to stop before Read moves past that tag.
						if((reader.NodeType == XmlNodeType.EndElement) && (reader.Name == ElementNameRoot))
						{
							break;
						}
						if(!reader.EOF)
						{
							reader.Read();
						}
					}
				}

				// Consumes the closing root tag. If the loop ended at EOF instead, this call
				// throws an XmlException.
				reader.ReadEndElement();
			}

			return result;
		}

		protected override void ReadRootAttributes(XmlReader reader)
		{
			base.ReadRootAttributes(reader);

			#region 属性
			if(reader.HasAttributes)
			{
				for(bool movedToNextAttribute = reader.MoveToFirstAttribute(); movedToNextAttribute; movedToNextAttribute = reader.MoveToNextAttribute())
				{
					switch(reader.LocalName)
					{
					case AttributeNameTableIdNumber:
						try
						{
							this.mTableIdNumber = reader.ReadContentAsInt();
						}
						catch
						{
							// エラーになると、書式を順序で特定する必要が出てくるので、
							// 例外があった場合を記録しても何もしない。
						}
						break;
					}
				}
			}
			#endregion
		}

		private void ReadInputTable(XmlReader reader)
		{
			if(!reader.IsStartElement(ElementNameInputTable))
			{
				throw new XmlException();
			}

			#region 属性
			if(reader.HasAttributes)
			{
				for(bool movedToNextAttribute = reader.MoveToFirstAttribute(); movedToNextAttribute; movedToNextAttribute = reader.MoveToNextAttribute())
				{
					switch(reader.LocalName)
					{
					case AttributeNameInputLengthCheck:
						this.mInputLengthCheck = reader.ReadContentAsString();
						break;
					case AttributeNameInputName:
						this.mInputName = reader.ReadContentAsString();
						break;
					case AttributeNameInputIdNumber:
						try
						{
							this.mInputIdNumber = reader.ReadContentAsInt();
						}
						catch
						{
							// エラーになると、書式を順序で特定する必要が出てくるので、
							// 例外があった場合を記録しても何もしない。
						}
						break;
					}
				}
			}
			#endregion

			reader.MoveToElement();

			// The element text becomes the default input value, and <inputTable/> gives an empty
			// string. The call also moves the reader past the element.
			this.mInputDefaultValue = reader.ReadElementContentAsString();
		}

		private void ReadReferenceTable(XmlReader reader)
		{
			if(!reader.IsStartElement(ElementNameReferenceTable))
			{
				throw new XmlException();
			}

			#region 属性
			if(reader.HasAttributes)
			{
				for(bool movedToNextAttribute = reader.MoveToFirstAttribute(); movedToNextAttribute; movedToNextAttribute = reader.MoveToNextAttribute())
				{
					switch(reader.LocalName)
					{
					case AttributeNameReferenceFieldIdNumber:
						try
						{
							this.mReferenceFieldIdNumber = reader.ReadContentAsInt();
						}
						catch
						{
							// エラーになると、書式を順序で特定する必要が出てくるので、
							// 例外があった場合を記録しても何もしない。
						}
						break;
					}
				}
			}
			#endregion

			reader.MoveToElement();
			// Any text in referenceTable is discarded; this call only advances the reader past the
			// element.
			reader.ReadElementContentAsString();

		}
	}
}
