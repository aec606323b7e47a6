/*
 * Horizontal placement; ConvertToMonochrome treats AlignEven like AlignLeft through its default
 * case.
 */
namespace Telrivia.SmaPri
{
	internal enum HorizontalAlignmentType
	{
		AlignLeft,
		AlignCenter,
		AlignRight,
		AlignEven
	}
}
