/*
 * Reads a format's speed element, taking its value attribute as a decimal and its text content as
 * the setting string. For example, <speed value="4.5">High</speed> gives 4.5 and "High".
 */
using System;
using System.Xml;

namespace Telrivia.SmaPri
{
	/// <summary>
	/// フォーマットの印刷速度情報のファイルデータを保存する為のクラス
	/// </summary>
	/// <seealso cref="Format.mSpeed"/>
	internal sealed class FormatSpeedFileData : ICloneable
	{
		public const string ElementNameRoot = "speed";

		private const string AttributeNameValue = "value";

		private decimal mValue;

		private string mSettingValue;
		/// <summary>
		/// 初期化
		/// </summary>
		public FormatSpeedFileData()
		{
			// Empty rather than null until Read fills it.
			this.mSettingValue = string.Empty;
		}
		/// <summary>
		/// 複製
		/// </summary>
		/// <returns>複製されたインスタンス</returns>
		public object Clone()
		{
			FormatSpeedFileData result = (FormatSpeedFileData)MemberwiseClone();
			return result;
		}
		/// <summary>
		/// コントロールメンバ「印刷速度値」の値
		/// </summary>
		public decimal Value
		{
			get { return this.mValue; }
		}
		/// <summary>
		/// コントロールメンバ「印刷速度」の設定値
		/// </summary>
		public string SettingValue
		{
			get { return this.mSettingValue; }
		}
		/// <summary>
		/// 読み込み
		/// </summary>
		/// <param name="reader">リーダー</param>
		/// <returns>ファイルデータ</returns>
		public static FormatSpeedFileData Read(XmlReader reader)
		{
			FormatSpeedFileData fileData = new FormatSpeedFileData();
			if (!reader.IsStartElement(ElementNameRoot))
			{
				throw new XmlException();
			}
			if (reader.HasAttributes)
			{
				for (bool ret = reader.MoveToFirstAttribute(); ret; ret = reader.MoveToNextAttribute())
				{
					string name;
					switch (name = reader.LocalName)
					{
						case AttributeNameValue:
							// An unparsable value is ignored and leaves 0, as when the attribute
							// is missing.
							try { fileData.mValue = reader.ReadContentAsDecimal(); } catch { }
							break;
					}
				}
			}
			// Returns from the last attribute to the element so its text can be read. Reading the
			// text also moves the reader past the end tag.
			reader.MoveToElement();
			fileData.mSettingValue = reader.ReadElementContentAsString();
			return fileData;
		}
	}
}
