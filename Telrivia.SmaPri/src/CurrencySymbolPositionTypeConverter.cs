/*
 * Maps a stored currency-symbol position to the enum, accepting either the name or its digit code
 * and ignoring case.
 */
using System;

namespace Telrivia.SmaPri
{
	internal static class CurrencySymbolPositionTypeConverter
	{
		internal static CurrencySymbolPositionType ValueOfFileData(string s)
		{
			CurrencySymbolPositionType result;
			// Each value may be written by name or by digit, so "PREFIX" and "1" both give Prefix.
			if ((string.Compare(s, "noSymbol", StringComparison.OrdinalIgnoreCase) == 0) || (string.Compare(s, "0", StringComparison.OrdinalIgnoreCase) == 0))
			{
				result = CurrencySymbolPositionType.NoSymbol;
			}
			else if ((string.Compare(s, "prefix", StringComparison.OrdinalIgnoreCase) == 0) || (string.Compare(s, "1", StringComparison.OrdinalIgnoreCase) == 0))
			{
				result = CurrencySymbolPositionType.Prefix;
			}
			else if ((string.Compare(s, "suffix", StringComparison.OrdinalIgnoreCase) == 0) || (string.Compare(s, "2", StringComparison.OrdinalIgnoreCase) == 0))
			{
				result = CurrencySymbolPositionType.Suffix;
			}
			else
			{
				// Any other text, including null or empty, falls back to NoSymbol instead of
				// throwing.
				result = CurrencySymbolPositionType.NoSymbol;
			}
			return result;
		}
	}
}
