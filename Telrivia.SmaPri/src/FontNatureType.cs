/*
 * Bit flags for font styles that combine, with NoSelection as zero.
 */
namespace Telrivia.SmaPri
{
	[System.Flags]
	public enum FontNatureType
	{
		NoSelection = 0,
		Italic = 1,
		Underscore = 2,
		Negative = 4,
		Outlined = 8,
		Strikeout = 16,
		Bold = 32,
		Regular = 64,
		Oblique = 512
	}
}
