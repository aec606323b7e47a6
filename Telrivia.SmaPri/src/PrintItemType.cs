namespace Telrivia.SmaPri
{
	/// <summary>
	/// スマプリ印字書式の印字項目の種類を定義したリテラルです。
	/// </summary>
	public enum PrintItemType
	{
		/// <summary>
		/// 不明・判定不能な印字項目です。
		/// </summary>
		Unknown = -1,
		
		/// <summary>
		/// 文字列です。
		/// </summary>
		Text = 0,

		/// <summary>
		/// バーコードまたは二次元コードです。
		/// </summary>
		Barcode = 1,

		/// <summary>
		/// 価格です。
		/// </summary>
		Price = 2,

		/// <summary>
		/// 日付時間です。
		/// </summary>
		DateTime = 3,
		
		/// <summary>
		/// 連番です。
		/// </summary>
		Sequence = 4,

		/// <summary>
		/// 画像です。
		/// </summary>
		Graphic = 5,

		/// <summary>
		/// 罫線です。
		/// </summary>
		Line = 6,

		/// <summary>
		/// 枠線です。
		/// </summary>
		Frame = 7,

		/// <summary>
		/// 表枠です。
		/// </summary>
		Table = 8,

		/// <summary>
		/// サブコマンドです。
		/// </summary>
		Command = 9
	}
}
