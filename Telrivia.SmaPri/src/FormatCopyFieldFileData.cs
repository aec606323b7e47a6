/*
 * Holds one copyField element of a print format file, whose attributes give an id number, a
 * length, source and destination start positions and a filling string. Read checks the element
 * name and takes each known attribute in turn. It then returns to the element and consumes it
 * whole, so the reader ends after it. Values are read-only once loaded, and Clone returns a
 * memberwise copy.
 */
using System;

namespace Telrivia.SmaPri
{
	/// <summary>
	/// 印字フォーマットファイルの複写フィールドを保持するクラスです。
	/// </summary>
	sealed class FormatCopyFieldFileData : ICloneable
	{
		public const string ElementNameRoot = "copyField";

		private const string AttributeNameCopyFieldIdNumber = "copyFieldIdNumber";
		private const string AttributeNameLength = "length";
		private const string AttributeNameSourceStartPosition = "sourceStartPosition";
		private const string AttributeNameDestinationStartPosition = "destinationStartPosition";
		private const string AttributeNameFilling = "filling";


		#region メンバ変数
		private int mCopyFieldIdNumber;
		private int mLength;
		private int mSourceStartPosition;
		private int mDestinationStartPosition;
		private string mFilling;
		#endregion

		/// <summary>
		/// インスタンスを初期化するコンストラクタです。
		/// </summary>
		public FormatCopyFieldFileData()
		{
			// Starts empty, so Filling is never null when the attribute is absent.
			mFilling = string.Empty;
		}

		/// <summary>
		/// オブジェクトを複製します。
		/// </summary>
		/// <returns>複製したオブジェクト。</returns>
		public object Clone()
		{
			// A shallow copy is enough, since every field is an int or an immutable string.
			FormatCopyFieldFileData obj = (FormatCopyFieldFileData)MemberwiseClone();
			return obj;
		}

		#region プロパティ
		/// <summary>
		/// 複写フィールド番号を取得します。 
		/// </summary>
		public int CopyFieldIdNumber { get { return mCopyFieldIdNumber; } }
		/// <summary>
		/// 複写フィールド長を取得します。
		/// </summary>
		public int Length { get { return mLength; } }
		/// <summary>
		/// 複写元の開始位置を取得します。
		/// </summary>
		public int SourceStartPosition { get { return mSourceStartPosition; } }
		/// <summary>
		/// 複写先の開始位置を取得します。
		/// </summary>
		public int DestinationStartPosition { get { return mDestinationStartPosition; } }
		/// <summary>
		/// 余白埋め文字を取得します。
		/// </summary>
		public string Filling { get { return mFilling; } }
		#endregion

		/// <summary>
		/// オブジェクトを読み込みます。
		/// </summary>
		/// <param name="reader"><see cref="System.Xml.XmlReader"/> 。</param>
		/// <returns></returns>
		public static FormatCopyFieldFileData Read(System.Xml.XmlReader reader)
		{
			FormatCopyFieldFileData obj = new FormatCopyFieldFileData();
			if (!reader.IsStartElement(ElementNameRoot))
			{
				// Thrown when the reader, after IsStartElement skips whitespace and comments, is
				// not on a copyField start element.
				throw new System.Xml.XmlException();
			}
			if (reader.HasAttributes)
			{
				for (bool valid = reader.MoveToFirstAttribute(); valid; valid = reader.MoveToNextAttribute())
				{
					switch (reader.LocalName)
					{
						case AttributeNameCopyFieldIdNumber:
							// Non-integer values are dropped silently, so each numeric property
							// stays 0 unless its attribute parses; for example, length="abc"
							// leaves Length at 0.
							try
							{
								// 整数 int
								obj.mCopyFieldIdNumber = reader.ReadContentAsInt();
							}
							catch
							{ }
							break;
						case AttributeNameLength:
							try
							{
								// 整数 int
								obj.mLength = reader.ReadContentAsInt();
							}
							catch
							{ }
							break;
						case AttributeNameSourceStartPosition:
							try
							{
								// 整数 int
								obj.mSourceStartPosition = reader.ReadContentAsInt();
							}
							catch
							{ }
							break;
						case AttributeNameDestinationStartPosition:
							try
							{
								// 整数 int
								obj.mDestinationStartPosition = reader.ReadContentAsInt();
							}
							catch
							{ }
							break;
						case AttributeNameFilling:
							// 文字列 string
							obj.mFilling = reader.ReadContentAsString();
							break;
						default:
							break;
					}
				}
			}
			// Returns from the last attribute to the element, where ReadElementContentAsString
			// must start.
			reader.MoveToElement();
			// Reads and discards the text content and moves past the end tag; a copyField with
			// child elements makes this throw an XmlException.
			reader.ReadElementContentAsString();
			return obj;
		}
	}
}
