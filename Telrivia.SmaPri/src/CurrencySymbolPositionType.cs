/*
 * Internal choice of no currency symbol, a prefix, or a suffix.
 */
namespace Telrivia.SmaPri
{
	internal enum CurrencySymbolPositionType
	{
		NoSymbol,
		Prefix,
		Suffix
	}
}
