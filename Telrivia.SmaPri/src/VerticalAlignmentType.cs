/*
 * Vertical placement ConvertToMonochrome uses to compute the top offset.
 */
namespace Telrivia.SmaPri
{
	internal enum VerticalAlignmentType
	{
		AlignTop,
		AlignCenter,
		AlignBottom
	}
}
