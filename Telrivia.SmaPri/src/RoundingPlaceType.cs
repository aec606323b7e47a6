namespace Telrivia.SmaPri
{
	/// <summary>
	/// 日付価格計算の端数処理の単位を定義したリテラルです。
	/// </summary>
	internal enum RoundingPlaceType
	{
		/// <summary>
		/// 10の位
		/// </summary>
		TensPlace = 0,

		/// <summary>
		/// 1の位
		/// </summary>
		OnesPlace = 1,

		/// <summary>
		/// 小数点第1位
		/// </summary>
		OnePlaceOfDecimals = 2,

		/// <summary>
		/// 小数点第2位
		/// </summary>
		TwoPlacesOfDecimals = 3,

		/// <summary>
		/// 小数点第3位
		/// </summary>
		ThreePlacesOfDecimals = 4
	}
}
