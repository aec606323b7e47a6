/*
 * Public screen choices with explicit values 0 to 2, NotSpecified last.
 */
namespace Telrivia.SmaPri
{
	public enum ReturningScreenType
	{
		FormatSelectionScreen = 0,

		FirstFieldEntryScreen = 1,

		NotSpecified = 2
	}
}
