/*
 * Win32 constants and structures for text drawing, mapping modes, graphics modes, stretching,
 * raster operations and text metrics. The enums carry the native numeric values so they can be
 * passed straight to native calls, and the structs use sequential layout so their fields line up
 * with the native definitions.
 */
using System;
using System.Runtime.InteropServices;

// structures DrawTextW (user32.dll) depends on (gdi32.dll)
namespace Telrivia.SmaPri.Drawing
{
	/// <summary>
	/// Graphics Mode
	/// </summary>
	public enum GraphicsModeTypes
	{
		GM_COMPATIBLE = 1,
		GM_ADVANCED = 2,
	}

	/// <summary>
	/// Mapping Modes
	/// </summary>
	public enum MappingMode
	{
		MM_TEXT = 1,
		MM_LOMETRIC = 2,
		MM_HIMETRIC = 3,
		MM_LOENGLISH = 4,
		MM_HIENGLISH = 5,
		MM_TWIPS = 6,
		MM_ISOTROPIC = 7,
		MM_ANISOTROPIC = 8,
	}

	/// <summary>
	/// TA_NOUPDATECP, TA_LEFT and TA_TOP all share 0, so zero means every default at once;
	/// TA_CENTER (6) contains the TA_RIGHT bit and TA_BASELINE (24) the TA_BOTTOM bit, so
	/// HasFlag(TA_RIGHT) is also true for TA_CENTER.
	/// </summary>
	[Flags]
	public enum TextAlignTypes : uint
	{
		TA_NOUPDATECP = 0,
		TA_UPDATECP = 1,
		TA_LEFT = 0,
		TA_RIGHT = 2,
		TA_CENTER = 6,
		TA_TOP = 0,
		TA_BOTTOM = 8,
		TA_BASELINE = 24,
	}

	[Flags]
	public enum TextFormat : uint
	{
		DT_TOP = 0x00000000,
		DT_LEFT = 0x00000000,
		DT_CENTER = 0x00000001,
		DT_RIGHT = 0x00000002,
		DT_VCENTER = 0x00000004,
		DT_BOTTOM = 0x00000008,
		DT_WORDBREAK = 0x00000010,
		DT_SINGLELINE = 0x00000020,
		DT_NOCLIP = 0x00000100,
		DT_EDITCONTROL = 0x00002000,
		/// <summary>文字を均等に割り付ける (Win32 にはない、このライブラリ独自の指定)</summary>
		DT_EVENPITCH = 0x01000000,
	}

	public enum StretchBltModes
	{
		BLACKONWHITE = 1,
		WHITEONBLACK = 2,
		COLORONCOLOR = 3,
		HALFTONE = 4,
	}

	public enum RasterOperationCode : uint
	{
		SRCCOPY = 0x00CC0020,
		SRCPAINT = 0x00EE0086,
		SRCAND = 0x008800C6,
		SRCINVERT = 0x00660046,
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct SIZE
	{
		public int cx;
		public int cy;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct RECT
	{
		public int left;
		public int top;
		public int right;
		public int bottom;
	}

	/// <summary>
	/// CharSet.Unicode makes the four char fields 2-byte characters, matching the wide-character
	/// form of the native structure.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public struct TEXTMETRIC
	{
		public int tmHeight;
		public int tmAscent;
		public int tmDescent;
		public int tmInternalLeading;
		public int tmExternalLeading;
		public int tmAveCharWidth;
		public int tmMaxCharWidth;
		public int tmWeight;
		public int tmOverhang;
		public int tmDigitizedAspectX;
		public int tmDigitizedAspectY;
		public char tmFirstChar;
		public char tmLastChar;
		public char tmDefaultChar;
		public char tmBreakChar;
		public byte tmItalic;
		public byte tmUnderlined;
		public byte tmStruckOut;
		public byte tmPitchAndFamily;
		public byte tmCharSet;
	}
}
