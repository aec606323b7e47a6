// enumerations DrawTextW (user32.dll)depends on (gdi32.dll)
namespace Telrivia.SmaPri.Drawing
{
	/// <summary>
	/// LOGFONT charSet values
	/// </summary>
	public enum LogFontCharSet : byte
	{
		/// <summary>
		/// Byte values passed to the native lfCharSet field; they must match the Win32 constants
		/// exactly.
		/// </summary>
		ANSI_CHARSET = 0,
		DEFAULT_CHARSET = 1,
		SYMBOL_CHARSET = 2,
		SHIFTJIS_CHARSET = 128,
		HANGEUL_CHARSET = 129,
		GB2312_CHARSET = 134,
		CHINESEBIG5_CHARSET = 136,
		OEM_CHARSET = 255,
		JOHAB_CHARSET = 130,
		HEBREW_CHARSET = 177,
		ARABIC_CHARSET = 178,
		GREEK_CHARSET = 161,
		TURKISH_CHARSET = 162,
		VIETNAMESE_CHARSET = 163,
		THAI_CHARSET = 222,
		EASTEUROPE_CHARSET = 238,
		RUSSIAN_CHARSET = 204,
		MAC_CHARSET = 77,
		BALTIC_CHARSET = 186,
	}

	/// <summary>
	/// LOGFONT clipPrecision values 
	/// </summary>
	public enum LogFontClipPrecision : byte
	{
		// lower nibble 
		CLIP_DEFAULT_PRECIS = 0,
		CLIP_CHARACTER_PRECIS = 1,
		CLIP_STROKE_PRECIS = 2,
		/// <summary>
		/// Mask for the precision held in the low nibble; the flags below live in the high nibble
		/// and can be ORed with it.
		/// </summary>
		CLIP_MASK = 0xf,

		// higher nibble 
		CLIP_LH_ANGLES = (1 << 4),
		CLIP_TT_ALWAYS = (2 << 4),
		CLIP_DFA_DISABLE = (4 << 4),
		CLIP_EMBEDDED = (8 << 4),
	}

	/// <summary>
	/// LOGFONT families
	/// </summary>
	public enum LogFontFamily : byte
	{
		/// <summary>
		/// Family values sit in the high nibble so they can be ORed with a LogFontPitch to form
		/// lfPitchAndFamily.
		/// </summary>
		FF_DONTCARE = (0 << 4), // Don't care or don't know.
		FF_ROMAN = (1 << 4), // Variable stroke width, serifed.
		FF_SWISS = (2 << 4), // Variable stroke width, sans-serifed.
		FF_MODERN = (3 << 4), // Constant stroke width, serifed or sans-serifed.
		FF_SCRIPT = (4 << 4), // Cursive, etc.
		FF_DECORATIVE = (5 << 4), // Old English, etc.
	}

	/// <summary>
	/// LOGFONT outPrecision values
	/// </summary>
	public enum LogFontOutPrecision : byte
	{
		/// <summary>
		/// Values for LOGFONT lfOutPrecision, which controls how GDI matches the requested font.
		/// </summary>
		OUT_DEFAULT_PRECIS = 0,
		OUT_STRING_PRECIS = 1,
		OUT_CHARACTER_PRECIS = 2,
		OUT_STROKE_PRECIS = 3,
		OUT_TT_PRECIS = 4,
		OUT_DEVICE_PRECIS = 5,
		OUT_RASTER_PRECIS = 6,
		OUT_TT_ONLY_PRECIS = 7,
		OUT_OUTLINE_PRECIS = 8,
		OUT_SCREEN_OUTLINE_PRECIS = 9,
		OUT_PS_ONLY_PRECIS = 10,
	}

	/// <summary>
	/// LOGFONT pitchAndFamily pitches 
	/// Note: low two bits specify the pitch for a font. Other bits specify the font's family.
	/// </summary>
	public enum LogFontPitch : byte
	{
		/// <summary>
		/// Pitch uses the low two bits of lfPitchAndFamily, e.g. FIXED_PITCH | FF_MODERN = 0x31.
		/// </summary>
		DEFAULT_PITCH = 0,
		FIXED_PITCH = 1,
		VARIABLE_PITCH = 2,
	}

	/// <summary>
	/// LOGFONT pitchAndFamily quality flags
	/// </summary>
	public enum LogFontQuality : byte
	{
		/// <summary>
		/// Values for LOGFONT lfQuality; the ClearType values need GDI support for ClearType.
		/// </summary>
		DEFAULT_QUALITY = 0,
		DRAFT_QUALITY = 1,
		PROOF_QUALITY = 2,
		NONANTIALIASED_QUALITY = 3,
		ANTIALIASED_QUALITY = 4,
		CLEARTYPE_QUALITY = 5,
		CLEARTYPE_NATURAL_QUALITY = 6,
	}

	/// <summary>
	/// LOGFONT weight values
	/// </summary>
	public enum LogFontWeight : int
	{
		/// <summary>
		/// Duplicate names share values, so an enum value can print under either alias.
		/// </summary>
		FW_DONTCARE = 0,
		FW_THIN = 100,
		FW_EXTRALIGHT = 200,
		FW_ULTRALIGHT = 200,
		FW_LIGHT = 300,
		FW_NORMAL = 400,
		FW_REGULAR = 400,
		FW_MEDIUM = 500,
		FW_SEMIBOLD = 600,
		FW_DEMIBOLD = 600,
		FW_BOLD = 700,
		FW_EXTRABOLD = 800,
		FW_ULTRABOLD = 800,
		FW_HEAVY = 900,
		FW_BLACK = 900,
	}

	/// <summary>
	/// Background modes
	/// </summary>
	public enum BackgroundMode
	{
		/// <summary>
		/// Values for SetBkMode.
		/// </summary>
		TRANSPARENT = 1,
		OPAQUE = 2
	}
}
