/*
 * Read-only view of a print speed item with no state of its own: each property casts the base
 * FileData to FormatSpeedFileData and returns its field on every get.
 */
namespace Telrivia.SmaPri
{
	/// <summary>
	/// 印字の「印字速度」を表すクラスです。
	/// </summary>
	public class Speed : FormatItem
	{
		internal Speed(FormatSpeedFileData fileData, FormatItemFinder formatFinder, ProjectItemFinder projectFinder)
			: base(fileData, formatFinder, projectFinder)
		{ }
		
		/// <summary>
		/// データのクローンを生成します。
		/// </summary>
		/// <returns>クローンを格納した新しいオブジェクト。</returns>
		public override object Clone()
		{
			Speed retval = (Speed)base.Clone();
			return retval;
		}

		/// <summary>
		/// プリンタシステムレジスタ値を取得します。
		/// </summary>
		public string SettingValue
		{
			get
			{
				// Returned as the file's text without conversion; Value gives the speed separately
				// as a decimal.
				FormatSpeedFileData fileData = (FormatSpeedFileData)FileData;
				string retval = fileData.SettingValue;
				return retval;
			}
		}

		/// <summary>
		/// 印字速度値を取得します。
		/// </summary>
		public decimal Value
		{
			get
			{
				FormatSpeedFileData fileData = (FormatSpeedFileData)FileData;
				decimal retval = fileData.Value;
				return retval;
			}
		}
	}
}
