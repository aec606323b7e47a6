/*
 * Reads a position-correction element, whose name the caller passes in, into a substitution
 * string, a minimum value and a maximum value. Read takes the three attributes and then consumes
 * the whole element. The properties are read-only, and Clone is a plain member copy.
 */
using System;
using System.Xml;

namespace Telrivia.SmaPri
{
	/// <summary>
	/// フォーマットの位置補正情報のファイルデータを保存する為のクラス
	/// </summary>
	/// <seealso cref="Format.mPositionCorrection"/>
	internal sealed class FormatPositionCorrectionFileData : ICloneable
	{
		/// <summary>
		/// 属性名「置換文字列」
		/// </summary>
		private const string AttributeNameSubstitutionString = "substitutionString";
		/// <summary>
		/// 属性名「最小値」
		/// </summary>
		private const string AttributeNameMinValue = "minValue";
		/// <summary>
		/// 属性名「最大値」
		/// </summary>
		private const string AttributeNameMaxValue = "maxValue";
		/// <summary>
		/// 置換文字列
		/// </summary>
		private string mSubstitutionString;
		/// <summary>
		/// 最小値
		/// </summary>
		private int mMinValue;
		/// <summary>
		/// 最大値
		/// </summary>
		private int mMaxValue;
		/// <summary>
		/// 初期化
		/// </summary>
		public FormatPositionCorrectionFileData()
		{
			// The substitution string is empty, not null, when the attribute is absent.
			this.mSubstitutionString = string.Empty;
		}
		/// <summary>
		/// 複製
		/// </summary>
		/// <returns>複製されたインスタンス</returns>
		public object Clone()
		{
			// A member copy is enough, because the fields are a string, which cannot change, and
			// two ints.
			FormatPositionCorrectionFileData result = (FormatPositionCorrectionFileData)MemberwiseClone();
			return result;
		}
		/// <summary>
		/// コントロールメンバ「置換文字列」の値
		/// </summary>
		public string SubstitutionString
		{
			get { return this.mSubstitutionString; }
		}
		/// <summary>
		/// お客様の補正値の最小値(mm単位) 
		/// </summary>
		public int MinValue
		{
			get { return this.mMinValue; }
		}
		/// <summary>
		/// お客様の補正値の最大値(mm単位)
		/// </summary>
		public int MaxValue
		{
			get { return this.mMaxValue; }
		}
		/// <summary>
		/// 読み込み
		/// </summary>
		/// <param name="reader">リーダー</param>
		/// <param name="rootElementName">ルート要素名</param>
		/// <returns>ファイルデータ</returns>
		public static FormatPositionCorrectionFileData Read(XmlReader reader, string rootElementName)
		{
			FormatPositionCorrectionFileData fileData = new FormatPositionCorrectionFileData();
			// The root element name is a parameter, so the same reading logic serves elements with
			// different names.
			if (!reader.IsStartElement(rootElementName))
			{
				throw new XmlException();
			}
			if (reader.HasAttributes)
			{
				for (bool ret = reader.MoveToFirstAttribute(); ret; ret = reader.MoveToNextAttribute())
				{
					switch (reader.LocalName)
					{
						case AttributeNameSubstitutionString:
							fileData.mSubstitutionString = reader.ReadContentAsString();
							break;
						case AttributeNameMinValue:
							// An unparsable value is skipped and leaves 0, the same as a missing
							// attribute.
							try { fileData.mMinValue = reader.ReadContentAsInt(); } catch { }
							break;
						case AttributeNameMaxValue:
							try { fileData.mMaxValue = reader.ReadContentAsInt(); } catch { }
							break;
					}
				}
			}
			// The reader sits on the last attribute. Moving back to the element lets
			// ReadElementContentAsString consume it through its end tag, and any text content is
			// discarded.
			reader.MoveToElement();
			reader.ReadElementContentAsString();
			return fileData;
		}
	}
}
