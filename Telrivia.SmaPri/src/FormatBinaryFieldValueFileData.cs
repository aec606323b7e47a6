/*
 * Holds one binaryFieldValue element of a print format file. Read checks the element name and
 * fills length and filling through ReadRootAttributes, after the base class has read its own
 * attributes. It then hands any nested sequenceFieldValue child to
 * FormatSequenceFieldValueFileData.Read. Values are read-only once loaded, and Clone gives the
 * copy a separately cloned sequence value.
 */
using System;

namespace Telrivia.SmaPri
{
	/// <summary>
	/// 印字フォーマットファイルのバイナリ型フィールドの値フレームデータを保持するクラスです。
	/// </summary>
	sealed class FormatBinaryFieldValueFileData : FormatFieldValueFileData
	{
		public const string ElementNameRoot = "binaryFieldValue";

		private const string AttributeNameLength = "length";
		private const string AttributeNameFilling = "filling";

		/// <summary>
		/// Stays 0 when the length attribute is missing or is not an integer.
		/// </summary>
		private int mLength;
		private string mFilling;
		private FormatSequenceFieldValueFileData mSequenceFieldValue;

		/// <summary>
		/// インスタンスを初期化するコンストラクタです。
		/// </summary>
		public FormatBinaryFieldValueFileData()
		{
			// Starts empty rather than null, so Filling is a string even when the file has no
			// filling attribute.
			mFilling = string.Empty;
		}

		/// <summary>
		/// オブジェクトを複製します。
		/// </summary>
		/// <returns>複製したオブジェクト。</returns>
		public override object Clone()
		{
			FormatBinaryFieldValueFileData obj = (FormatBinaryFieldValueFileData)base.Clone();
			// With no nested sequence value, the clone keeps whatever base.Clone gave it.
			if (mSequenceFieldValue != null)
			{
				obj.mSequenceFieldValue = (FormatSequenceFieldValueFileData)mSequenceFieldValue.Clone();
			}
			return obj;
		}

		#region プロパティ
		/// <summary>
		/// 長さを取得します。
		/// </summary>
		public int Length { get { return mLength; } }
		/// <summary>
		/// 余白文字を取得します。
		/// </summary>
		public string Filling { get { return mFilling; } }

		/// <summary>
		/// 連番フィールドの値フレームを取得します。
		/// </summary>
		public FormatSequenceFieldValueFileData SequenceFieldValue { get { return mSequenceFieldValue; } }
		#endregion

		/// <summary>
		/// オブジェクトを読み込みます。
		/// </summary>
		/// <param name="reader"><see cref="System.Xml.XmlReader"/> 。</param>
		/// <returns></returns>
		public static FormatBinaryFieldValueFileData Read(System.Xml.XmlReader reader)
		{
			FormatBinaryFieldValueFileData obj = new FormatBinaryFieldValueFileData();
			if (!reader.IsStartElement(ElementNameRoot))
			{
				throw new System.Xml.XmlException();
			}
			// Taken before the attributes are read, because reading them leaves the reader on an
			// attribute node, where IsEmptyElement no longer describes the element.
			bool isEmptyElement = reader.IsEmptyElement;
			(obj as FormatBinaryFieldValueFileData).ReadRootAttributes(reader);
			if (isEmptyElement)
			{
				// A self-closing element has no children or end tag, so one Read moves past it.
				reader.Read();
			}
			else
			{
				// ReadStartElement brings the reader back from the last attribute to the element
				// and steps into its content.
				reader.ReadStartElement(ElementNameRoot);
				while (!(reader.NodeType == System.Xml.XmlNodeType.EndElement && reader.Name == ElementNameRoot) && !reader.EOF)
				{
					if (reader.IsStartElement())
					{
						switch (reader.Name)
						{
							case "sequenceFieldValue":
								obj.mSequenceFieldValue = FormatSequenceFieldValueFileData.Read(reader);
								break;
							default:
								// Unknown child elements are stepped into one node at a time
								// rather than skipped whole, so this same loop walks their inner
								// nodes.
								reader.Read();
								break;
						}
					}
					else if (!(reader.NodeType == System.Xml.XmlNodeType.EndElement && reader.Name == ElementNameRoot))
					{
						// The EOF check stops a truncated document from calling Read past its end;
						// the loop condition then ends on EOF.
						if (!reader.EOF)
						{
							reader.Read();
						}
					}
				}
				// Consumes the closing binaryFieldValue tag.
				reader.ReadEndElement();
			}
			return obj;
		}

		/// <summary>
		/// i-ReadでXmlReaderのルート要素に存在する属性それぞれを読み込みます。
		/// </summary>
		/// <param name="reader">この<see cref="Telrivia.SmaPri.FormatBinaryFieldValueFileData"/>に関連づけられている<see cref="System.Xml.XmlReader"/>です。</param>
		/// <exception cref="ArgumentNullException">If parameter reader is null.</exception>
		protected override void ReadRootAttributes(System.Xml.XmlReader reader)
		{
			base.ReadRootAttributes(reader);
			if (reader.HasAttributes)
			{
				for (bool valid = reader.MoveToFirstAttribute(); valid; valid = reader.MoveToNextAttribute())
				{
					// Attributes are matched by local name, and any not listed here, including
					// those the base reads, are skipped.
					switch (reader.LocalName)
					{
						case AttributeNameLength:
							// A length that is not an integer is ignored, leaving mLength as it
							// was.
							try
							{
								// 整数 int
								mLength = reader.ReadContentAsInt();
							}
							catch
							{ }
							break;
						case AttributeNameFilling:
							// 文字列 string
							mFilling = reader.ReadContentAsString();
							break;
						default:
							break;
					}
				}
			}
		}
	}
}
