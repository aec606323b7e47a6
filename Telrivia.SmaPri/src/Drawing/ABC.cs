namespace Telrivia.SmaPri.Drawing
{
	/// <summary>
	/// abc
	/// </summary>
	/// <remarks>
	///typedef struct _ABC {
	///	int	abcA;
	///	UINT	abcB;
	///	int	abcC;
	///} ABC,  * LPABC;
	/// </remarks>
	public struct ABC
	{
		/// <summary>
		/// Mirrors the Win32 ABC glyph widths; field order and types must match for marshaling.
		/// </summary>
		public int abcA;
		public uint abcB;
		public int abcC;
	}
}
