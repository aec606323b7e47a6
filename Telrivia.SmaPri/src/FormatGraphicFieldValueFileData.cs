using System.Xml;

namespace Telrivia.SmaPri
{
	/// <summary>
	/// 図形フィールド値情報のファイルデータを保存する為のクラス
	/// </summary>
	/// <seealso cref="FormatFieldValueFileData"/>
	/// <seealso cref="GraphicFieldValue"/>
	internal sealed class FormatGraphicFieldValueFileData : FormatFieldValueFileData
	{
		/// <summary>
		/// 要素名「図形フィールド値」
		/// </summary>
		public const string ElementNameRoot = "graphicFieldValue";
		/// <summary>
		/// 初期化
		/// </summary>
		public FormatGraphicFieldValueFileData()
		{
		}
		/// <summary>
		/// 複製
		/// </summary>
		/// <returns>複製されたインスタンス</returns>
		public override object Clone()
		{
			// Adds no fields of its own, so the base copy is complete.
			FormatGraphicFieldValueFileData result = (FormatGraphicFieldValueFileData)base.Clone();
			return result;
		}
		/// <summary>
		/// 読み込み
		/// </summary>
		/// <param name="reader">リーダー</param>
		/// <returns>ファイルデータ</returns>
		public static FormatGraphicFieldValueFileData Read(XmlReader reader)
		{
			FormatGraphicFieldValueFileData fileData = new FormatGraphicFieldValueFileData();
			if (!reader.IsStartElement(ElementNameRoot))
			{
				throw new XmlException();
			}
			// Attributes come from the shared field-value base; only the element name differs.
			fileData.ReadRootAttributes(reader);
			reader.MoveToElement();
			// Any content is discarded, leaving the reader after the end tag.
			reader.ReadElementContentAsString();	//IgnoreElementXml
			return fileData;
		}
	}
}
