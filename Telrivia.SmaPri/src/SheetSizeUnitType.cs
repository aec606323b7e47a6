/*
 * Internal sheet-size unit: Dot is 0 and Mm is 1.
 */
namespace Telrivia.SmaPri
{
	internal enum SheetSizeUnitType
	{
		Dot = 0,
		Mm = 1
	}
}
