/*
 * Seven character-class options, DontCare first, with implicit values zero to six.
 */
namespace Telrivia.SmaPri
{
	public enum CharacterCheckType
	{
		DontCare,

		Numeric,

		AlphaSymbolic,

		Kana,

		AlphaNumericSymbolic,

		KanaNumeric,

		KanaAlphaSymbolic,
	}
}
