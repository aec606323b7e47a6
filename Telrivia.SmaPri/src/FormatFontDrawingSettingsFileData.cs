/*
 * Holds the text-drawing settings read from one fontDrawingSettings element of a format file. Read
 * checks the element name, walks its attributes and parses each recognised one into a private
 * field, then moves past the element. The public properties only expose those fields, so an
 * instance does not change after Read returns. A value that is absent or fails to parse leaves the
 * field at its constructor default (zero, false, NaN or an empty string) instead of stopping the
 * read.
 */
using System;
using System.Xml;
 
using Telrivia.SmaPri.Strings;

namespace Telrivia.SmaPri
{
	sealed class FormatFontDrawingSettingsFileData : ICloneable
	{
		public const string ElementNameRoot = "fontDrawingSettings";
		private const string AttributeNameFontIdNumber = "fontIdNumber";
		private const string AttributeNameFieldHeight = "fieldHeight";
		private const string AttributeNameFieldWidth = "fieldWidth";
		private const string AttributeNameFontHeight = "fontHeight";
		private const string AttributeNameFontWidthScaleFactor = "fontWidthScaleFactor";
		private const string AttributeNameBold = "bold";
		private const string AttributeNameItalic = "italic";
		private const string AttributeNameUnderline = "underline";
		private const string AttributeNameStrikethrough = "strikethrough";
		private const string AttributeNameCharacterPitch = "characterPitch";
		private const string AttributeNameLineFeedPitch = "lineFeedPitch";
		private const string AttributeNameCharacterWrap = "characterWrap";
		private const string AttributeNameMaxByteCountPerLine = "maxByteCountPerLine";
		private const string AttributeNameLineFeedString = "lineFeedString";
		private const string AttributeNameLineFeedableCharacters = "lineFeedableCharacters";
		private const string AttributeNameHorizontalAlignment = "horizontalAlignment";
		private const string AttributeNameVerticalAlignment = "verticalAlignment";

		/// <summary>
		/// Only fields whose default should not be zero, false or null are set here: the strings
		/// start empty so their getters do not return null when an attribute is missing, and the
		/// width scale factor starts as NaN rather than 0.
		/// </summary>
		public FormatFontDrawingSettingsFileData()
		{
			this.mFontWidthScaleFactor = float.NaN;
			this.mLineFeedString = string.Empty;
			this.mLineFeedableCharacters = string.Empty;
			this.mHorizontalAlignment = string.Empty;
			this.mVerticalAlignment = string.Empty;
		}

		/// <summary>
		/// クローン
		/// </summary>
		/// <returns></returns>
		public object Clone()
		{
			// Every field is an int, float, bool or immutable string, so the memberwise copy
			// shares nothing changeable with the original.
			FormatFontDrawingSettingsFileData result = (FormatFontDrawingSettingsFileData)this.MemberwiseClone();

			return result;
		}

		/// <summary>
		/// 書体設定ID No.
		/// </summary>
		public int FontIdNumber
		{
			get
			{
				return this.mFontIdNumber;
			}
		}
		int mFontIdNumber;

		/// <summary>
		/// 高さ
		/// </summary>
		public int FieldHeight
		{
			get
			{
				return this.mFieldHeight;
			}
		}
		int mFieldHeight;

		/// <summary>
		/// 幅
		/// </summary>
		public int FieldWidth
		{
			get
			{
				return this.mFieldWidth;
			}
		}
		int mFieldWidth;

		/// <summary>
		/// 大きさ
		/// </summary>
		public int FontHeight
		{
			get
			{
				return this.mFontHeight;
			}
		}
		int mFontHeight;

		/// <summary>
		/// 倍率
		/// Default Value:NaN
		/// </summary>
		public float FontWidthScaleFactor
		{
			get
			{
				return this.mFontWidthScaleFactor;
			}
		}
		/// <summary>
		/// Stays NaN when fontWidthScaleFactor is absent or cannot be parsed as a float.
		/// </summary>
		float mFontWidthScaleFactor;

		/// <summary>
		/// 太字
		/// Default Value:なし
		/// </summary>
		public bool Bold
		{
			get
			{
				return this.mBold;
			}
		}
		bool mBold;

		/// <summary>
		/// 斜体
		/// Default Value:なし
		/// </summary>
		public bool Italic
		{
			get
			{
				return this.mItalic;
			}
		}
		bool mItalic;

		/// <summary>
		/// アンダーライン
		/// Default Value:なし
		/// </summary>
		public bool Underline
		{
			get
			{
				return this.mUnderline;
			}
		}
		bool mUnderline;

		/// <summary>
		/// 取り消し線
		/// Default Value:なし
		/// </summary>
		public bool Strikethrough
		{
			get
			{
				return this.mStrikethrough;
			}
		}
		bool mStrikethrough;

		/// <summary>
		/// 文字送り
		/// </summary>
		public int CharacterPitch
		{
			get
			{
				return this.mCharacterPitch;
			}
		}
		int mCharacterPitch;

		/// <summary>
		/// ラインフィード
		/// </summary>
		public int LineFeedPitch
		{
			get
			{
				return this.mLineFeedPitch;
			}
		}
		int mLineFeedPitch;

		/// <summary>
		/// 文字で折り返し
		/// Default Value:しない
		/// </summary>
		public bool CharacterWrap
		{
			get
			{
				return this.mCharacterWrap;
			}
		}
		bool mCharacterWrap;

		/// <summary>
		/// 指定文字数で折り返し
		/// </summary>
		public int MaxByteCountPerLine
		{
			get
			{
				return this.mMaxByteCountPerLine;
			}
		}
		/// <summary>
		/// Stays 0 when the maxByteCountPerLine attribute is absent or is not an integer.
		/// </summary>
		int mMaxByteCountPerLine;

		/// <summary>
		/// 折り返し文字
		/// </summary>
		public string LineFeedString
		{
			get
			{
				return this.mLineFeedString;
			}
		}
		/// <summary>
		/// 折り返し文字
		/// </summary>
		string mLineFeedString;

		/// <summary>
		/// 折り返し対象文字
		/// </summary>
		public string LineFeedableCharacters
		{
			get
			{
				return this.mLineFeedableCharacters;
			}
		}
		/// <summary>
		/// 折り返し対象文字
		/// </summary>
		string mLineFeedableCharacters;

		/// <summary>
		/// 横方向
		/// </summary>
		public string HorizontalAlignment
		{
			get
			{
				return this.mHorizontalAlignment;
			}
		}
		string mHorizontalAlignment;

		/// <summary>
		/// 縦方向
		/// </summary>
		public string VerticalAlignment
		{
			get
			{
				return this.mVerticalAlignment;
			}
		}
		string mVerticalAlignment;

		/// <summary>
		/// XMLファイルの主データ要素を読み込み、結果を値として返す
		/// </summary>
		/// <param name="reader"></param>
		/// <returns></returns>
		public static FormatFontDrawingSettingsFileData Read(XmlReader reader)
		{
			FormatFontDrawingSettingsFileData result = new FormatFontDrawingSettingsFileData();

			// IsStartElement first skips whitespace, comments and similar nodes. It then throws if
			// the reader is not on a start tag named fontDrawingSettings, so the caller must
			// position the reader there.
			if(!reader.IsStartElement(ElementNameRoot))
			{
				throw new XmlException();
			}

			if(reader.HasAttributes)
			{
				// Each step moves the reader onto the next attribute. Names not listed below are
				// skipped without error, and LocalName ignores any namespace prefix.
				for(bool movedToNextAttribute = reader.MoveToFirstAttribute(); movedToNextAttribute; movedToNextAttribute = reader.MoveToNextAttribute())
				{
					switch(reader.LocalName)
					{
					case AttributeNameFontIdNumber:
						try
						{
							// If the text is not an int, for example "12.5" or "", the exception
							// is swallowed and mFontIdNumber stays 0, so the read continues.
							result.mFontIdNumber = reader.ReadContentAsInt();
						}
						catch
						{
							// エラーになると、書式を順序で特定する必要が出てくるので、
							// 例外があった場合を記録しても何もしない。
						}
						break;
					case AttributeNameFieldHeight:
						try
						{
							result.mFieldHeight = reader.ReadContentAsInt();
						}
						catch
						{
							// 何もしない
						}
						break;
					case AttributeNameFieldWidth:
						try
						{
							result.mFieldWidth = reader.ReadContentAsInt();
						}
						catch
						{
							// 何もしない
						}
						break;
					case AttributeNameFontHeight:
						try
						{
							result.mFontHeight = reader.ReadContentAsInt();
						}
						catch
						{
							// 何もしない
						}
						break;
					case AttributeNameFontWidthScaleFactor:
						try
						{
							// A failed float parse keeps the NaN set by the constructor instead of
							// turning into 0.
							result.mFontWidthScaleFactor = reader.ReadContentAsFloat();
						}
						catch
						{
							// 何もしない
						}
						break;
					case AttributeNameBold:
						try
						{
							result.mBold = reader.ReadContentAsBoolean();
						}
						catch
						{
							// Setting false on failure gives the same value as an absent
							// attribute. A value such as "yes" therefore reads as not bold,
							// because only the XML boolean forms "true", "false", "1" and "0"
							// parse.
							result.mBold = false;
						}
						break;
					case AttributeNameItalic:
						try
						{
							result.mItalic = reader.ReadContentAsBoolean();
						}
						catch
						{
							result.mItalic = false;
						}
						break;
					case AttributeNameUnderline:
						try
						{
							result.mUnderline = reader.ReadContentAsBoolean();
						}
						catch
						{
							result.mUnderline = false;
						}
						break;
					case AttributeNameStrikethrough:
						try
						{
							result.mStrikethrough = reader.ReadContentAsBoolean();
						}
						catch
						{
							result.mStrikethrough = false;
						}
						break;
					case AttributeNameCharacterPitch:
						try
						{
							result.mCharacterPitch = reader.ReadContentAsInt();
						}
						catch
						{
							// 何もしない
						}
						break;
					case AttributeNameLineFeedPitch:
						try
						{
							result.mLineFeedPitch = reader.ReadContentAsInt();
						}
						catch
						{
							// 何もしない
						}
						break;
					case AttributeNameCharacterWrap:
						try
						{
							result.mCharacterWrap = reader.ReadContentAsBoolean();
						}
						catch
						{
							result.mCharacterWrap = false;
						}
						break;
					case AttributeNameMaxByteCountPerLine:
						try
						{
							result.mMaxByteCountPerLine = reader.ReadContentAsInt();
						}
						catch
						{
							// 何もしない
						}
						break;
					case AttributeNameLineFeedString:
						// String attributes are taken exactly as written, with no trimming or
						// validation.
						result.mLineFeedString = reader.ReadContentAsString();
						break;
					case AttributeNameLineFeedableCharacters:
						result.mLineFeedableCharacters = reader.ReadContentAsString();
						break;
					case AttributeNameHorizontalAlignment:
						result.mHorizontalAlignment = reader.ReadContentAsString();
						break;
					case AttributeNameVerticalAlignment:
						result.mVerticalAlignment = reader.ReadContentAsString();
						break;
					}
				}
			}

			// The attribute loop leaves the reader on the last attribute. MoveToElement returns it
			// to the element node, which ReadElementContentAsString requires.
			reader.MoveToElement();
			// Reads and discards any text content and advances past the end tag, or past the
			// element if it is empty, so the caller's reader is left on the following node. Child
			// elements inside it would make this call throw an XmlException.
			reader.ReadElementContentAsString();

			return result;
		}
	}
}
