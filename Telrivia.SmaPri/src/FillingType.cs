/*
 * Four internal fill choices: none, left or right with spaces, right with zeros.
 */
namespace Telrivia.SmaPri
{
	internal enum FillingType
	{
		NotFill,
		AlignLeftWithSpace,
		AlignRightWithSpace,
		AlignRightWithZero
	}
}
