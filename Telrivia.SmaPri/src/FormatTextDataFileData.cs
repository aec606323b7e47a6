/*
 * Reads one textData element into an object that extends FormatPrintItemFileData. It takes the
 * base class's attributes, a type attribute, and the element's text content as the value. Both
 * strings start empty, so a missing attribute or an empty element yields "" rather than null.
 */
using System;
using System.Xml;
 
using Telrivia.SmaPri.Strings;

namespace Telrivia.SmaPri
{
	sealed class FormatTextDataFileData : FormatPrintItemFileData
	{
		public const string ElementNameRoot = "textData";
		private const string AttributeNameType = "type";

		public FormatTextDataFileData()
		{
			this.mType = string.Empty;
			this.mTextData = string.Empty;
		}

		/// <summary>
		/// クローン
		/// </summary>
		/// <returns></returns>
		public override object Clone()
		{
			FormatTextDataFileData result = (FormatTextDataFileData)base.Clone();

			return result;
		}

		/// <summary>
		/// 文字列の値使用区分
		/// </summary>
		public string Type
		{
			get
			{
				return this.mType;
			}
		}
		string mType;

		/// <summary>
		/// 文字列の値
		/// </summary>
		public string TextData
		{
			get
			{
				return this.mTextData;
			}
		}
		string mTextData;

		/// <summary>
		/// XMLファイルの主データ要素を読み込み、結果を値として返す
		/// </summary>
		/// <param name="reader"></param>
		/// <returns></returns>
		public static FormatTextDataFileData Read(XmlReader reader)
		{
			FormatTextDataFileData result = new FormatTextDataFileData();

			if(!reader.IsStartElement(ElementNameRoot))
			{
				throw new XmlException();
			}

			// This runs before the text is read, because reading the content moves the reader past
			// the element and its attributes.
			result.ReadRootAttributes(reader);

			reader.MoveToElement();
			result.mTextData = reader.ReadElementContentAsString();

			return result;
		}

		/// <summary>
		/// ルート要素の属性を読み取る処理
		/// </summary>
		/// <param name="reader"></param>
		protected override void ReadRootAttributes(XmlReader reader)
		{
			// The base class reads its own attributes first. This second pass over the same
			// attributes picks out only type.
			base.ReadRootAttributes(reader);

			#region 属性
			if(reader.HasAttributes)
			{
				for(bool movedToNextAttribute = reader.MoveToFirstAttribute(); movedToNextAttribute; movedToNextAttribute = reader.MoveToNextAttribute())
				{
					switch(reader.LocalName)
					{
					case AttributeNameType:
						this.mType = reader.ReadContentAsString();
						break;
					}
				}
			}
			#endregion
		}
	}
}
