/*
 * Two ways ConvertToMonochrome turns brightness into black or white.
 */
namespace Telrivia.SmaPri
{
	internal enum BinarizationMethodType
	{
		Threshold,
		ErrorDiffusion
	}
}
