/*
 * Converts a returning-screen string from a format file to a ReturningScreenType. It accepts
 * either a name or a numeric code and ignores case.
 */
using System;

namespace Telrivia.SmaPri
{
	static class ReturningScreenTypeConverter
	{
		/// <summary>
		/// 書式ファイルに記述された文字列から戻り画面を読み取る。
		/// </summary>
		/// <param name="s">文字列「戻り画面」</param>
		/// <returns>戻り画面</returns>
		internal static ReturningScreenType ValueOfFileData(string s)
		{
			// NotSpecified is the fallback, so null, "3" or an unknown name give the same result
			// as "notSpecified" or "2". The third branch therefore only repeats the default.
			var result = ReturningScreenType.NotSpecified;

			if((string.Compare(s, "formatSelectionScreen", StringComparison.OrdinalIgnoreCase) == 0) ||
				(string.Compare(s, "0", StringComparison.OrdinalIgnoreCase) == 0))
			{
				result = ReturningScreenType.FormatSelectionScreen;
			}
			else if((string.Compare(s, "firstFieldEntryScreen", StringComparison.OrdinalIgnoreCase) == 0) ||
				(string.Compare(s, "1", StringComparison.OrdinalIgnoreCase) == 0))
			{
				result = ReturningScreenType.FirstFieldEntryScreen;
			}
			else if((string.Compare(s, "notSpecified", StringComparison.OrdinalIgnoreCase) == 0) ||
				(string.Compare(s, "2", StringComparison.OrdinalIgnoreCase) == 0))
			{
				result = ReturningScreenType.NotSpecified;
			}

			return result;
		}
	}
}
