/*
 * Internal rounding modes with explicit values 0 through 3.
 */
namespace Telrivia.SmaPri
{
	internal enum RoundingMethodType
	{
		RoundDown = 0,
		RoundUp = 1,
		RoundedNearest = 2,
		RoundUpFirstDecimalPlace = 3
	}
}
