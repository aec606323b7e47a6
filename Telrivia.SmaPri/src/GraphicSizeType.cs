/*
 * Two-value public choice between Fixed and Variable graphic size.
 */
namespace Telrivia.SmaPri
{
	public enum GraphicSizeType
	{
		Fixed,

		Variable
	}
}
