/*
 * Reads a position, a substitution string and a length from the attributes of one element whose
 * name the caller supplies, so the same method serves differently named elements of a format file.
 * Unparseable numbers are ignored and stay 0, and the element's text is discarded.
 */
using System;
using System.Xml;
 
using Telrivia.SmaPri.Strings;

namespace Telrivia.SmaPri
{
	sealed class FormatVariablePositionFileData : ICloneable
	{
		private const string AttributeNamePosition = "position";
		private const string AttributeNameSubstitutionString = "substitutionString";
		private const string AttributeNameLength = "length";

		public FormatVariablePositionFileData()
		{
			this.mSubstitutionString = string.Empty;
		}

		/// <summary>
		/// クローン
		/// </summary>
		/// <returns></returns>
		public object Clone()
		{
			// The fields are ints or an immutable string, so the memberwise copy shares nothing
			// changeable with the original.
			FormatVariablePositionFileData result = (FormatVariablePositionFileData)this.MemberwiseClone();

			return result;
		}

		/// <summary>
		/// 値置換する先端位置のオフセットバイト位置
		/// </summary>
		public int Position
		{
			get
			{
				return this.mPosition;
			}
		}
		int mPosition;

		/// <summary>
		/// 置き換え文字列
		/// </summary>
		public string SubstitutionString
		{
			get
			{
				return this.mSubstitutionString;
			}
		}
		string mSubstitutionString;

		/// <summary>
		/// 置き換え文字列の文字数
		/// </summary>
		public int Length
		{
			get
			{
				return this.mLength;
			}
		}
		int mLength;

		/// <summary>
		/// XMLファイルの主データ要素を読み込み、結果を値として返す
		/// </summary>
		/// <param name="reader"></param>
		/// <returns></returns>
		public static FormatVariablePositionFileData Read(XmlReader reader, string rootElementName)
		{
			FormatVariablePositionFileData result = new FormatVariablePositionFileData();

			// Throws unless the reader, after skipping whitespace and comments, is on a start tag
			// with the name passed in.
			if(!reader.IsStartElement(rootElementName))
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
					case AttributeNamePosition:
						try
						{
							// For position="abc" the exception is swallowed and Position stays 0,
							// the same value an explicit position="0" gives.
							result.mPosition = reader.ReadContentAsInt();
						}
						catch
						{
							// エラーになると、様式設定を順序で特定する必要が出てくるので、
							// 例外があった場合を記録しても何もしない。
						}
						break;
					case AttributeNameSubstitutionString:
						result.mSubstitutionString = reader.ReadContentAsString();
						break;
					case AttributeNameLength:
						try
						{
							result.mLength = reader.ReadContentAsInt();
						}
						catch
						{
							// エラーになると、様式設定を順序で特定する必要が出てくるので、
							// 例外があった場合を記録しても何もしない。
						}
						break;
					}
				}
			}
			#endregion

			// Returns from the attribute to the element and then skips past it, so the caller
			// continues at the next node.
			reader.MoveToElement();
			reader.ReadElementContentAsString();

			return result;
		}
	}
}
