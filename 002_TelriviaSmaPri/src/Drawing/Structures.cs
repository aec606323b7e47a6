// structures DrawTextW (user32.dll) depends on (gdi32.dll)
namespace Telrivia.SmaPri.Drawing
{
	/// <summary>
	/// Graphics Mode
	/// </summary>
	public enum GraphicsModeTypes
	{
		/// <summary>
		/// GM_ADVANCED is needed for world transforms on text.
		/// </summary>
		GM_COMPATIBLE = 1,
		GM_ADVANCED = 2,
	}

	/// <summary>
	/// Mapping Modes
	/// </summary>
	public enum MappingMode
	{
		/// <summary>
		/// MM_TEXT maps one logical unit to one device pixel, with y increasing downward.
		/// </summary>
		MM_TEXT = 1,
		MM_LOMETRIC = 2,
		MM_HIMETRIC = 3,
		MM_LOENGLISH = 4,
		MM_HIENGLISH = 5,
		MM_TWIPS = 6,
		MM_ISOTROPIC = 7,
		MM_ANISOTROPIC = 8,
	}
}
