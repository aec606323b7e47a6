/*
 * Three check-digit choices with explicit values: NoAction, Generation, CheckInput.
 */
namespace Telrivia.SmaPri
{
	public enum CheckDigitBehaviorType
	{
		NoAction = 0,

		Generation = 1,

		CheckInput = 2
	}
}
