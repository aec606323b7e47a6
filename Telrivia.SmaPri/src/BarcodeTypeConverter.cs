/*
 * Maps a barcode-type string from a format file to a BarcodeType value. The method tests the input
 * against pairs of accepted spellings, a name and a decimal code, using ordinal case-insensitive
 * comparison, and returns the first match in a fixed order. Anything unmatched falls back to
 * Ean13, so unknown or null input does not throw.
 */
using System;

namespace Telrivia.SmaPri
{
	static class BarcodeTypeConverter
	{
		/// <summary>
		/// 書式ファイルに記述された文字列からバーコード種別を読み取る。
		/// </summary>
		/// <param name="s">文字列バーコード種別</param>
		/// <returns>バーコード種別</returns>
		internal static BarcodeType ValueOfFileData(string s)
		{
			// Ean13 is both the fallback and the value for "EAN13" or "3", so null, an empty
			// string, " 1" with a leading space (no trimming is done), or a code with no branch
			// such as "11" or "12" all come back as Ean13.
			var result = BarcodeType.Ean13;

			// Each branch accepts either the name or the numeric code, and case is ignored: "nw-7"
			// and "NW-7" both give Nw7, but "NW7" without the hyphen does not match.
			if((string.Compare(s, "NW-7", StringComparison.OrdinalIgnoreCase) == 0) ||
				(string.Compare(s, "0", StringComparison.OrdinalIgnoreCase) == 0))
			{
				result = BarcodeType.Nw7;
			}
			else if((string.Compare(s, "CODE39", StringComparison.OrdinalIgnoreCase) == 0) ||
				(string.Compare(s, "1", StringComparison.OrdinalIgnoreCase) == 0))
			{
				result = BarcodeType.Code39;
			}
			else if((string.Compare(s, "ITF", StringComparison.OrdinalIgnoreCase) == 0) ||
				(string.Compare(s, "2", StringComparison.OrdinalIgnoreCase) == 0))
			{
				result = BarcodeType.Itf;
			}
			else if((string.Compare(s, "EAN13", StringComparison.OrdinalIgnoreCase) == 0) ||
				(string.Compare(s, "3", StringComparison.OrdinalIgnoreCase) == 0))
			{
				result = BarcodeType.Ean13;
			}
			else if((string.Compare(s, "EAN13Price", StringComparison.OrdinalIgnoreCase) == 0) ||
				(string.Compare(s, "4", StringComparison.OrdinalIgnoreCase) == 0))
			{
				result = BarcodeType.Ean13Price;
			}
			else if((string.Compare(s, "EAN8", StringComparison.OrdinalIgnoreCase) == 0) ||
				(string.Compare(s, "5", StringComparison.OrdinalIgnoreCase) == 0))
			{
				result = BarcodeType.Ean8;
			}
			else if((string.Compare(s, "UPC-A", StringComparison.OrdinalIgnoreCase) == 0) ||
				(string.Compare(s, "6", StringComparison.OrdinalIgnoreCase) == 0))
			{
				result = BarcodeType.UpcA;
			}
			else if((string.Compare(s, "UPC-E", StringComparison.OrdinalIgnoreCase) == 0) ||
				(string.Compare(s, "7", StringComparison.OrdinalIgnoreCase) == 0))
			{
				result = BarcodeType.UpcE;
			}
			else if((string.Compare(s, "CODE128_A", StringComparison.OrdinalIgnoreCase) == 0) ||
				(string.Compare(s, "8", StringComparison.OrdinalIgnoreCase) == 0))
			{
				result = BarcodeType.Code128A;
			}
			else if((string.Compare(s, "GS1-128", StringComparison.OrdinalIgnoreCase) == 0) ||
				(string.Compare(s, "9", StringComparison.OrdinalIgnoreCase) == 0))
			{
				result = BarcodeType.Gs1_128;
			}
			else if((string.Compare(s, "QR2", StringComparison.OrdinalIgnoreCase) == 0) ||
				(string.Compare(s, "10", StringComparison.OrdinalIgnoreCase) == 0))
            {
                result = BarcodeType.Qr2;
			}
			else if ((string.Compare(s, "CODE128_B", StringComparison.OrdinalIgnoreCase) == 0) ||
				(string.Compare(s, "13", StringComparison.OrdinalIgnoreCase) == 0))
			{
				result = BarcodeType.Code128B;
			}
			else if ((string.Compare(s, "CODE128_C", StringComparison.OrdinalIgnoreCase) == 0) ||
				(string.Compare(s, "14", StringComparison.OrdinalIgnoreCase) == 0))
			{
				result = BarcodeType.Code128C;
			}
			else if((string.Compare(s, "GS1-DataBar", StringComparison.OrdinalIgnoreCase) == 0) ||
				(string.Compare(s, "15", StringComparison.OrdinalIgnoreCase) == 0))
			{
				result = BarcodeType.Gs1DataBar;
			}

			return result;
		}
	}
}
