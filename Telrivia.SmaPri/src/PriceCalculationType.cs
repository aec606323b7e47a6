/*
 * Internal price calculation modes with explicit values 0 through 3.
 */
namespace Telrivia.SmaPri
{
	internal enum PriceCalculationType
	{
		NoCalculation = 0,
		TaxIncluded = 1,
		TaxExcluded = 2,
		DiscountPercent = 3,
	}
}
