namespace Telrivia.SmaPri
{
	/// <summary>
	/// 日付時間の加算単位を定義したリテラルです。
	/// </summary>
	/// <remarks>
	///    0 = 加算しない、1 = 年、2 = 月、3 = 日、4 = 時間
	/// </remarks>
	internal enum DateTimeAdditionalValueUnitType
	{
		/// <summary>
		/// Unit for a date offset; NoAddition leaves it unchanged.
		/// </summary>
		NoAddition = 0,
		Year = 1,
		Month = 2,
		Day = 3,
		Hour = 4,
	}
}
