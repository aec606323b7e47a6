/*
 * Managed copy of the Win32 LOGFONT structure for native calls; sequential layout keeps the field
 * order, and lfFaceName is marshaled inline as a fixed 32-character Unicode buffer.
 */
using System;
using System.Runtime.InteropServices;

namespace Telrivia.SmaPri.Drawing
{
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	public struct LOGFONT
	{
		public int lfHeight; 
		public int lfWidth; 
		public int lfEscapement; 
		public int lfOrientation; 
		public int lfWeight; 
		public Byte lfItalic; 
		public Byte lfUnderline; 
		public Byte lfStrikeOut; 
		public Byte lfCharSet; 
		public Byte lfOutPrecision; 
		public Byte lfClipPrecision; 
		public Byte lfQuality; 
		public Byte lfPitchAndFamily; 

		[ MarshalAs( UnmanagedType.ByValTStr, SizeConst = 32 ) ]
		public string	lfFaceName;
	}
}
