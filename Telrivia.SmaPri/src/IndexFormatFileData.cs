/*
 * Holds one format entry of the index: an ID, a name, a search name, a search barcode and a file
 * path. The constructor is private, so instances come only from Read or Clone. Read takes the
 * first four values from attributes of a format element and the file path from its text content.
 * Missing attributes leave empty strings or 0.
 */
using System;
using System.Xml;
 
using Telrivia.SmaPri.Strings;

namespace Telrivia.SmaPri
{
	/// <summary>
	/// 索引データの1書式情報を含んだデータ
	/// </summary>
	sealed class IndexFormatFileData : ICloneable
	{
		public const string ElementNameRoot = "format";
		private const string AttributeNameIdNumber = "idNumber";
		private const string AttributeNameName = "name";
		private const string AttributeNameSearchName = "searchName";
		private const string AttributeNameSearchBarcode = "searchBarcode";

		/// <summary>
		/// 索引データの1書式情報を含んだデータ
		/// </summary>
		private IndexFormatFileData()
		{
			this.mName = string.Empty;
			this.mSearchName = string.Empty;
			this.mSearchBarcode = string.Empty;
			this.mFilePathName = string.Empty;
		}

		/// <summary>
		/// クローン
		/// </summary>
		/// <returns></returns>
		public object Clone()
		{
			// All fields are ints or strings, so the memberwise copy is independent of the
			// original.
			IndexFormatFileData result = (IndexFormatFileData)this.MemberwiseClone();

			return result;
		}

		/// <summary>
		/// 書式データと対応するID No.
		/// </summary>
		public int IdNumber
		{
			get
			{
				return this.mIdNumber;
			}
		}
		int mIdNumber;

		/// <summary>
		/// 書式名
		/// </summary>
		public string Name
		{
			get
			{
				return this.mName;
			}
		}
		string mName;

		/// <summary>
		/// フレンドリーサーチ名
		/// </summary>
		public string SearchName
		{
			get
			{
				return this.mSearchName;
			}
		}
		string mSearchName;

		/// <summary>
		/// フレンドリーサーチバーコード
		/// </summary>
		public string SearchBarcode
		{
			get
			{
				return this.mSearchBarcode;
			}
		}
		string mSearchBarcode;

		/// <summary>
		/// ファイル名
		/// </summary>
		public string FilePathName
		{
			get
			{
				return this.mFilePathName;
			}
		}
		string mFilePathName;

		/// <summary>
		/// XMLファイルの主データ要素を読み込み、結果を値として返す
		/// </summary>
		/// <param name="reader"></param>
		/// <returns></returns>
		public static IndexFormatFileData Read(XmlReader reader)
		{
			// The name is checked before an instance is created, so a wrong element throws without
			// building a result.
			if(!reader.IsStartElement(ElementNameRoot))
			{
				throw new XmlException();
			}

			IndexFormatFileData result = new IndexFormatFileData();

			#region 属性
			if(reader.HasAttributes)
			{
				for(bool movedToNextAttribute = reader.MoveToFirstAttribute(); movedToNextAttribute; movedToNextAttribute = reader.MoveToNextAttribute())
				{
					switch(reader.LocalName)
					{
					case AttributeNameIdNumber:
						try
						{
							// A non-integer idNumber leaves IdNumber at 0, which cannot be told
							// apart from an explicit 0.
							result.mIdNumber = reader.ReadContentAsInt();
						}
						catch
						{
							// エラーになると、書式を順序で特定する必要が出てくるので、
							// 例外があった場合を記録しても何もしない。
						}
						break;
					case AttributeNameName:
						result.mName = reader.ReadContentAsString();
						break;
					case AttributeNameSearchName:
						result.mSearchName = reader.ReadContentAsString();
						break;
					case AttributeNameSearchBarcode:
						result.mSearchBarcode = reader.ReadContentAsString();
						break;
					}
				}
			}
			#endregion

			reader.MoveToElement();
			// The text between the tags becomes the file path exactly as written, and <format/>
			// gives an empty path. Afterwards the reader sits after the element.
			result.mFilePathName = reader.ReadElementContentAsString();

			return result;
		}
	}
}
