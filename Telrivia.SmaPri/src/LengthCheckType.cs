/*
 * Four public length-check modes, DontCare first, with implicit values 0 to 3.
 */
namespace Telrivia.SmaPri
{
	public enum LengthCheckType
	{
		DontCare,

		Completion,

		InputRequired,

		NoZeroInput
	}
}
