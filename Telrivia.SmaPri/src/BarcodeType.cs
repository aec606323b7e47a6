namespace Telrivia.SmaPri
{
	/// <summary>
	/// バーコードの種類を定義したリテラルです。
	/// </summary>
	public enum BarcodeType
	{
		/// <summary>
		/// Nw-7
		/// </summary>
		Nw7 = 0,

		/// <summary>
		/// Code39
		/// </summary>
		Code39 = 1,

		/// <summary>
		/// Itfです。
		/// </summary>
		Itf = 2,

		/// <summary>
		/// EAN13です。
		/// </summary>
		Ean13 = 3,

		/// <summary>
		/// EAN13価格付きです。
		/// </summary>
		Ean13Price = 4,

		/// <summary>
		/// EAN8です。
		/// </summary>
		Ean8 = 5,

		/// <summary>
		/// UPC-Aです。
		/// </summary>
		UpcA = 6,

		/// <summary>
		/// UPC-Eです。
		/// </summary>
		UpcE = 7,

		/// <summary>
		/// Code128 コード種別 A
		/// </summary>
		Code128A = 8,

		/// <summary>
		/// GS1-128
		/// </summary>
		Gs1_128 = 9,

		/// <summary>
		/// QRコード Model2
		/// </summary>
		Qr2 = 10,

		/// <summary>
		/// Code128 コード種別 B
		/// </summary>
		Code128B = 13,
		
		/// <summary>
		/// Code128 コード種別 C
		/// </summary>
		Code128C = 14,
		
		/// <summary>
		/// GS1データバー
		/// </summary>
		Gs1DataBar = 15
	}
}
