// DCText.cs

using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.ComponentModel;
using Telrivia.SmaPri.Strings;


namespace Telrivia.SmaPri.Drawing {
	/// <summary>
	/// テキストを描画するためのデバイスコンテキストを扱います。
	/// </summary>
	[System.Diagnostics.CodeAnalysis.SuppressMessage(
			"Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces")]
	public class DCText : IDisposable {
		#region フィールド
		/// <summary>
		/// SetTextCharacterExtra が失敗したときの戻り値。
		/// </summary>
		private const uint CharacterExtraError = 0x80000000;

		/// <summary>
		/// Set to true at the end of Dispose, even when cleanup already ran, so a later Dispose
		/// call or the finalizer skips the handle cleanup.
		/// </summary>
		private bool mDisposed;
		/// <summary>
		/// Supplies the device context through GetHdc. Explicit disposal sets it to null. Dispose
		/// deletes the DC itself instead of releasing it when this is null.
		/// </summary>
		private Graphics mGraphics;
		/// <summary>
		/// Every native call in the class works on this handle. Each measuring and drawing method
		/// changes its mode, font, colour and spacing only for its own duration and then puts the
		/// previous values back.
		/// </summary>
		private IntPtr mhDC;
		/// <summary>
		/// Starts as a zero handle in the constructor, and Dispose passes it to DeleteObject
		/// whatever its value.
		/// </summary>
		private IntPtr mhBitmap;
		/// <summary>
		/// Holds the graphics mode returned when the constructor switched the DC to GM_ADVANCED, so
		/// that Dispose can put it back.
		/// </summary>
		private int mGraphicsModeOld;
		/// <summary>
		/// Only stored here. GetAverageCharacterSize, GetTextExtent, DrawText and CorrectFontWidth
		/// select it into the DC just for one call, so sizes come out in this mode's logical units.
		/// </summary>
		private MappingMode mMapMode;
		/// <summary>
		/// Never selected into the DC in this class. It is read to spot a rotated layout (|eM11|
		/// &lt; |eM12|), which trims measured heights by one, and to map the drawn rectangle in
		/// WorldTransformRectangle.
		/// </summary>
		private XFORM mXform;
		/// <summary>
		/// Converted to a COLORREF (0x00BBGGRR) in DrawText. Because the background mode is
		/// TRANSPARENT while drawing, it does not fill glyph cells.
		/// </summary>
		private Color mBkColor;
		private Color mTextColor;
		private TextAlignTypes mTextAlign;
		/// <summary>
		/// GDI's own character extra is set to 0 during every operation. This value is then added
		/// by hand between characters or surrogate pairs, so a pair is never split by spacing.
		/// </summary>
		private int mTextCharacterExtra;
		/// <summary>
		/// Added between consecutive lines, so it is not added after the last line.
		/// </summary>
		private int mLineFeedPitch;
		/// <summary>
		/// Added after every line, the last included, but only when the text has at least two
		/// lines.
		/// </summary>
		private int mAdditionalLineFeedPitch;
		/// <summary>
		/// When true, every measured height is replaced by |lfHeight| of the font, so each line is
		/// exactly one em tall whatever glyphs it holds.
		/// </summary>
		private bool mUseLogicalHeight;
		/// <summary>
		/// When true, line extents are measured with a normal-weight copy of the font, and the real
		/// glyphs are spread or corrected to fit those extents.
		/// </summary>
		private bool mUseNormalWidth;
		/// <summary>
		/// Stored by value. Each operation builds a fresh HFONT from it and deletes that handle
		/// before returning.
		/// </summary>
		private LOGFONT mFont;
		#endregion

		#region グラフィックスデバイスコンテキストの基本的な操作
		#region 基本的な操作
		// デバイスコンテキストのハンドルを解放
		[DllImport("Gdi32.dll", CharSet = CharSet.Unicode)]
		protected static extern bool DeleteObject(IntPtr hObject);
		[DllImport("Gdi32.dll", CharSet = CharSet.Unicode)]
		protected static extern IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj);
		[DllImport("Gdi32.dll", CharSet = CharSet.Unicode)]
		protected static extern int SetGraphicsMode(IntPtr hdc, int iMode);
		[DllImport("Gdi32.dll", CharSet = CharSet.Unicode)]
		protected static extern int SetMapMode(IntPtr hdc, int fnMapMode);
		[DllImport("Gdi32.dll", CharSet = CharSet.Unicode)]
		protected static extern int SetBkMode(IntPtr hdc, int iBkMode);
		[DllImport("Gdi32.dll", CharSet = CharSet.Unicode)]
		protected static extern int SetBkColor(IntPtr hdc, int crColor);
		[DllImport("Gdi32.dll", CharSet = CharSet.Unicode)]
		protected static extern int SetTextColor(IntPtr hdc, int crColor);
		[DllImport("Gdi32.dll", CharSet = CharSet.Unicode)]
		protected static extern uint SetTextAlign(IntPtr hdc, uint nFlags);
		/// <summary>
		/// Returns the previous character extra, or 0x80000000 on failure. That failure value is
		/// the CharacterExtraError constant checked after every call.
		/// </summary>
		[DllImport("Gdi32.dll", CharSet = CharSet.Unicode)]
		protected static extern int SetTextCharacterExtra(IntPtr hdc, int nCharExtra);
		// 座標変換
		[DllImport("Gdi32.dll", CharSet = CharSet.Unicode)]
		protected static extern unsafe bool GetWorldTransform(IntPtr hdc, XFORM* lpXform);
		[DllImport("Gdi32.dll", CharSet = CharSet.Unicode)]
		protected static extern unsafe bool ModifyWorldTransform(IntPtr hdc, XFORM* lpXform, int iMode);
		[DllImport("Gdi32.dll", CharSet = CharSet.Unicode)]
		protected static extern unsafe bool SetWorldTransform(IntPtr hdc, XFORM* lpXform);
		// 文字サイズの計算
		[DllImport("Gdi32.dll", CharSet = CharSet.Unicode)]
		protected static extern unsafe bool GetTextExtentPoint32(IntPtr hdc, char* lpString, int cbString, SIZE* lpSize);
		/// <summary>
		/// Used only to read the C width of the last character of a line, so that a negative
		/// overhang can be added to the measured width.
		/// </summary>
		[DllImport("Gdi32.dll", CharSet = CharSet.Unicode)]
		protected static extern unsafe bool GetCharABCWidths(IntPtr hdc, uint uFirstChar, uint uLastChar, ABC* lpabc);
		// テキスト描画
		[DllImport("Gdi32.dll", CharSet = CharSet.Unicode)]
		protected static extern bool SetTextJustification(IntPtr hdc, int nBreakExtra, int nBreakCount);
		[DllImport("User32.dll", CharSet = CharSet.Unicode)]
		protected static extern unsafe int DrawText(IntPtr hdc, char* lpString, int nCount, RECT* lpRect, uint uFormat);
		[DllImport("Gdi32.dll", CharSet = CharSet.Unicode)]
		protected static extern unsafe bool TextOut(IntPtr hdc, int nXStart, int nYStart, char* lpString, int cbString);
		// 二重デバイスコンテキスト
		[DllImport("Gdi32.dll", CharSet = CharSet.Unicode)]
		protected static extern IntPtr CreateCompatibleDC(IntPtr hdc);
		[DllImport("Gdi32.dll", CharSet = CharSet.Unicode)]
		protected static extern bool DeleteDC(IntPtr hdc);
		// ビットマップ描画
		[DllImport("Gdi32.dll", CharSet = CharSet.Unicode)]
		protected static extern StretchBltModes SetStretchBltMode(IntPtr hdc, StretchBltModes iStretchMode);
		[DllImport("Gdi32.dll", CharSet = CharSet.Unicode)]
		protected static extern bool StretchBlt(
				IntPtr hdcDest, int nXOriginDest, int nYOriginDest, int nWidthDest, int nHeightDest,
				IntPtr hdcSrc, int nXOriginSrc, int nYOriginSrc, int nWidthSrc, int nHeightSrc,
				RasterOperationCode dwRop);
		[DllImport("Msimg32.dll", CharSet = CharSet.Unicode)]
		protected static extern bool TransparentBlt(
				IntPtr hdcDest, int nXOriginDest, int nYOriginDest, int nWidthDest, int hHeightDest,
				IntPtr hdcSrc, int nXOriginSrc, int nYOriginSrc, int nWidthSrc, int nHeightSrc,
				uint crTransparent);
		[DllImport("Gdi32.dll", CharSet = CharSet.Unicode)]
		protected static extern bool BitBlt(
				IntPtr hdcDest, int nXDest, int nYDest, int nWidth, int nHeight,
				IntPtr hdcSrc, int nXSrc, int nYSrc, RasterOperationCode dwRop);
		#endregion

		#region フォント
		/// <summary>
		/// Raw GDI entry point. The static CreateFont(LOGFONT) overload below unpacks a LOGFONT
		/// into these arguments.
		/// </summary>
		[DllImport("Gdi32.dll", CharSet = CharSet.Unicode)]
		protected static extern unsafe IntPtr CreateFont(
				int nHeight, int nWidth, int nEscapement,
				int nOrientation, int fnWeight, uint fdwItalic,
				uint fdwUnderline, uint fdwStrikeOut, uint fdwCharSet,
				uint fdwOutputPrecision, uint fdwClipPrecision, uint fdwQuality,
				uint fdwPitchAndFamily, char* lpszFace);
		#endregion

		#region 文字サイズの計算
		[DllImport("GDI32.dll", CharSet = CharSet.Unicode)]
		protected static extern bool GetTextMetrics(IntPtr hdc, out TEXTMETRIC lptm);
		#endregion
		#endregion

		#region ライフサイクル
		/// <summary>
		/// 表示デバイスコンテキストをもとに <see cref="DCText"/> クラスの新しいインスタンスを作成します。
		/// </summary>
		/// <param name="g">グラフィックスオブジェクト。</param>
		/// <exception cref="NullReferenceException">g は null 参照です。</exception>
		public DCText(Graphics g) {
			this.mDisposed = false;
			this.mGraphics = g;
			// The HDC stays acquired from the Graphics until Dispose(true) hands it back with
			// ReleaseHdc.
			this.mhDC = this.mGraphics.GetHdc();
			this.mhBitmap = new IntPtr(0);
			this.mMapMode = MappingMode.MM_TEXT;
			this.mXform = XFORM.Default;
			this.mBkColor = Color.White;
			this.mTextColor = Color.Black;
			// TA_NOUPDATECP keeps TextOut at the coordinates it is given. The
			// character-by-character positioning in this class relies on that.
			this.mTextAlign = TextAlignTypes.TA_NOUPDATECP;
			this.mTextCharacterExtra = 0;
			this.mLineFeedPitch = 0;
			this.mAdditionalLineFeedPitch = 0;
			this.mUseLogicalHeight = false;
			this.mUseNormalWidth = false;

			// GM_ADVANCED is needed for world transforms on the DC. It stays on for the instance's
			// whole life, and the old mode is kept for Dispose.
			this.mGraphicsModeOld = SetGraphicsMode(this.mhDC, (int)GraphicsModeTypes.GM_ADVANCED);
		}
		
		/// <summary>
		/// ファイナライザです。
		/// </summary>
		~DCText() {
			// Passes false so that the finalizer never calls ReleaseHdc or clears the managed
			// Graphics reference.
			this.Dispose(false);
		}
		
		/// <summary>
		/// リソースを解放します。
		/// </summary>
		void IDisposable.Dispose() {
			this.Dispose(true);
			// After explicit disposal the finalizer has nothing left to do, so it is suppressed.
			GC.SuppressFinalize(this);
		}
		
		/// <summary>
		/// リソースを解放します。
		/// </summary>
		/// <param name="disposing">マネージリソースを含む明示的な解放の場合 true。ファイナライザからの場合は false。</param>
		protected virtual void Dispose(bool disposing) {
			// Locks on the instance so that two concurrent Dispose calls cannot both run the
			// handle cleanup.
			lock (this) {
				if (!this.mDisposed) {
					// The graphics mode is restored before the DC is released or deleted, so the
					// owner gets back the mode it had.
					SetGraphicsMode(this.mhDC, this.mGraphicsModeOld);
					
					// A null Graphics means the handle belongs to this instance and is deleted.
					// Otherwise it is handed back to its Graphics on explicit disposal.
					if (this.mGraphics == null) {
						DCText.DeleteDC(this.mhDC);
					} else if (disposing) {
						this.mGraphics.ReleaseHdc(this.mhDC);
					}
					DCText.DeleteObject(this.mhBitmap);
					
					if (disposing) {
						// Cleared only on the explicit path. A later Dispose would then take the
						// DeleteDC branch, but mDisposed already stops that from running.
						this.mGraphics = null;
					}
				}
				this.mDisposed = true;
			}
		}
		#endregion

		#region 設定
		/// <summary>
		/// マッピングモードを取得または設定します。
		/// </summary>
		public MappingMode MapMode {
			get { return this.mMapMode; }
			// Only stored. It takes effect on the next measuring or drawing call, which sets it
			// and then restores the DC's previous mode.
			set { this.mMapMode = value; }
		}
		
		/// <summary>
		/// 背景色を取得または設定します。
		/// </summary>
		public Color BkColor {
			get { return this.mBkColor; }
			set { this.mBkColor = value; }
		}
		
		/// <summary>
		/// テキスト色を取得または設定します。
		/// </summary>
		public Color TextColor {
			get { return this.mTextColor; }
			set { this.mTextColor = value; }
		}
		
		/// <summary>
		/// テキスト位置合わせオプションを取得または設定します。
		/// </summary>
		public TextAlignTypes TextAlign {
			get { return this.mTextAlign; }
			set { this.mTextAlign = value; }
		}
		
		/// <summary>
		/// テキスト文字間の隙間を取得または設定します。
		/// </summary>
		public int TextCharacterExtra {
			// Stored only. The DC's own character extra stays at 0, and this value is inserted
			// manually by the measuring and drawing loops.
			get { return this.mTextCharacterExtra; }
			set { this.mTextCharacterExtra = value; }
		}
		
		/// <summary>
		/// テキスト行間の隙間を取得または設定します。
		/// </summary>
		public int LineFeedPitch {
			get { return this.mLineFeedPitch; }
			set { this.mLineFeedPitch = value; }
		}
		
		/// <summary>
		/// テキスト段落間の隙間を取得または設定します。
		/// </summary>
		public int AdditionalLineFeedPitch {
			get { return this.mAdditionalLineFeedPitch; }
			set { this.mAdditionalLineFeedPitch = value; }
		}
		
		/// <summary>
		/// フォントの論理的なフォントサイズをテキストサイズ計算に使用するかどうかを取得または設定します。
		/// </summary>
		public bool UseLogicalHeight {
			get { return this.mUseLogicalHeight; }
			set { this.mUseLogicalHeight = value; }
		}
		
		/// <summary>
		/// フォントの細さを通常扱いのテキストサイズ計算に使用するかどうかを取得または設定します。
		/// </summary>
		public bool UseNormalWidth {
			get { return this.mUseNormalWidth; }
			set { this.mUseNormalWidth = value; }
		}
		
		/// <summary>
		/// テキスト描画に使用する論理フォントを取得または設定します。
		/// </summary>
		public LOGFONT Font {
			get { return this.mFont; }
			set { this.mFont = value; }
		}
		
		/// <summary>
		/// デバイスコンテキストの世界座標を取得または設定します。
		/// </summary>
		public XFORM Xform {
			get { return this.mXform; }
			set { this.mXform = value; }
		}
		#endregion
		
		#region テキスト情報の取得
		/// <summary>
		/// 平均文字寸法を計算します。
		/// </summary>
		/// <returns>文字寸法。</returns>
		/// <exception cref="InvalidOperationException">フォントが無効です。</exception>
		public Size GetAverageCharacterSize() {
			// Written by GetTextMetrics inside the try block. The result line after the finally
			// block is reached only when that call succeeded.
			TEXTMETRIC textMetrics;

			// フォント準備
			LOGFONT font = this.mFont;
			// A normal-weight copy is measured so that the average size does not depend on the
			// weight of a bold or thin font.
			if (this.mUseNormalWidth) {
				font.lfWeight = (int)LogFontWeight.FW_NORMAL;
			}
			// A zero handle means GDI rejected the LOGFONT, and that is reported as
			// InvalidOperationException.
			IntPtr hFont = DCText.CreateFont(font);
			if (hFont == IntPtr.Zero) {
				throw new InvalidOperationException(ExceptionMessages.DCTextInvalidFont);
			}

			// 個別設定退避・設定
			int mapModeOld = DCText.SetMapMode(this.mhDC, (int)this.mMapMode);
			int characterExtraOld = DCText.SetTextCharacterExtra(this.mhDC, 0);
			if (unchecked((uint)characterExtraOld) == CharacterExtraError) {
				throw new Win32Exception(Marshal.GetLastWin32Error());
			}

			// フォント取得
			IntPtr hFontOld = SelectObject(this.mhDC, hFont);

			// 文字寸法取得
			bool result;
			try {
				// On failure the Win32 error is thrown, but the finally block still restores the
				// font, extra and map mode, and deletes the handle.
				result = GetTextMetrics(this.mhDC, out textMetrics);
				if (!result) {
					throw new Win32Exception(Marshal.GetLastWin32Error());
				}
			} finally {
				// フォント返却
				SelectObject(this.mhDC, hFontOld);

				// 個別設定復帰
				DCText.SetTextCharacterExtra(this.mhDC, characterExtraOld);
				// Settings are restored in reverse order of setting, and the font handle is
				// deleted only after it has been deselected.
				DCText.SetMapMode(this.mhDC, mapModeOld);

				// フォント解放
				DCText.DeleteObject(hFont);
			}
			
			// 結果整形
			Size result2 = new Size(textMetrics.tmAveCharWidth, textMetrics.tmHeight - textMetrics.tmInternalLeading);

			// The height leaves out internal leading. For example, tmHeight 16 with
			// tmInternalLeading 3 gives 13, which is the character cell without accent space.
			return result2;
		}

		/// <summary>
		/// テキストサイズを計算します。
		/// </summary>
		/// <param name="text">計測する文字列。</param>
		/// <returns>テキストサイズ。</returns>
		/// <exception cref="InvalidOperationException">フォントが無効です。</exception>
		public Size GetTextExtent(string text) {
			// Stays 0×0 only if the inner call throws. Otherwise it is replaced by the measured
			// size.
			Size size = new Size(0, 0);

			// フォント準備
			LOGFONT font = this.mFont;
			if (this.mUseNormalWidth) {
				font.lfWeight = (int)LogFontWeight.FW_NORMAL;
			}
			// Measuring uses a normal-weight font when UseNormalWidth is set, like
			// GetAverageCharacterSize. DrawText instead measures with the corrected font for
			// vertical alignment.
			IntPtr hFont = DCText.CreateFont(font);
			if (hFont == IntPtr.Zero) {
				throw new InvalidOperationException(ExceptionMessages.DCTextInvalidFont);
			}

			// テキスト長取得
			try {
				// The two-argument overload selects this font itself, and the finally block
				// deletes the handle even if measuring throws.
				size = this.GetTextExtent(text, hFont);
			} finally {
				// フォント解放
				DCText.DeleteObject(hFont);
			}

			return size;
		}

		/// <summary>
		/// テキストサイズを計算します。
		/// </summary>
		/// <param name="text">計測する文字列。</param>
		/// <param name="hFont">計測に使用するフォントハンドル。</param>
		/// <returns>テキストサイズ。</returns>
		protected Size GetTextExtent(string text, IntPtr hFont) {
			// テキスト長計算
			SIZE size;
			// Accumulates the width of the widest line and the total height of all lines,
			// including pitches.
			size.cx = 0;
			size.cy = 0;

			// 変換設定退避・設定
			int mapModeOld = DCText.SetMapMode(this.mhDC, (int)this.mMapMode);
			int characterExtraOld = DCText.SetTextCharacterExtra(this.mhDC, 0);
			if (unchecked((uint)characterExtraOld) == CharacterExtraError) {
				throw new Win32Exception(Marshal.GetLastWin32Error());
			}

			// フォント取得
			IntPtr hFontOld = SelectObject(this.mhDC, hFont);
			try {
				// Only '\n' splits lines, so any '\r' stays in a line and is measured as a
				// character. Empty text still gives one empty line.
				string[] lines = text.Split('\n');
				int lineCount = lines.Length;

				// 各行
				for (int lpCount = 0; lpCount < lineCount; lpCount++) {
					// An empty line is measured as a single "\n". This gives it the font's height,
					// so blank lines are not zero-height.
					if (lines[lpCount].Length <= 0) {
						// 改行文字を入れておく
						lines[lpCount] = "\n";
					}
					
					SIZE lineSize;
					char[] lineChars = lines[lpCount].ToCharArray();
					lineSize.cx = 0;
					lineSize.cy = 0;

					int charsCount = 0;
					int charsCountOld = 0;
					// サロゲートペアを考慮した文字群列挙
					while (charsCount < lineChars.Length) {
						// With a nonzero extra, each character or surrogate pair becomes its own
						// chunk so the gap can be added between chunks. With zero extra, the whole
						// line is one chunk.
						if (this.mTextCharacterExtra != 0) {
							if ((charsCount + 1 < lineChars.Length) && Char.IsSurrogatePair(lineChars[charsCount], lineChars[charsCount + 1])) {
								// サロゲートペア
								charsCount += 2;
							} else {
								// 通常の UTF-16
								charsCount += 1;
							}
						}
						else {
							charsCount = lineChars.Length;
						}

						if (charsCount - charsCountOld > 0) {
							string measuredString = lines[lpCount].Substring(charsCountOld, charsCount - charsCountOld);
							// Only the chunk that ends the line gets its last character's negative
							// C overhang added.
							bool addLastCWidth = (charsCount >= lineChars.Length);
							// A chunk is a single character or pair whenever the extra is nonzero,
							// so the inner call adds no extra itself. The gaps come from the lines
							// below.
							Size measuredSize = DCText.GetTextExtendedExtentPoint(this.mhDC, measuredString, this.mTextCharacterExtra, addLastCWidth);
							if (this.mUseLogicalHeight) {
								// Uses |lfHeight| of mFont, not of the normal-weight copy. Both
								// copies have the same height.
								measuredSize.Height = Math.Abs(this.mFont.lfHeight);
							}
							// A transform whose |eM11| is smaller than |eM12|, such as a
							// quarter-turn rotation, takes one unit off the height, but never goes
							// below 1.
							if (Math.Abs(this.mXform.eM11) < Math.Abs(this.mXform.eM12)) {
								measuredSize.Height = Math.Max(1, measuredSize.Height - 1);
							}

							// 横は文字列を結合
							lineSize.cx += measuredSize.Width;
							// 最初以外はスペースを挿入
							if (charsCountOld > 0) {
								// For "AB" with widths 7 and 8 and extra 2, the line width is 7 +
								// 2 + 8 = 17.
								lineSize.cx += this.mTextCharacterExtra;
							}
							// 縦は最大値を採用
							lineSize.cy = Math.Max(lineSize.cy, measuredSize.Height);
						}

						// The next chunk starts where this one ended.
						charsCountOld = charsCount;
					}
					
					// 最も長い行の算出
					size.cx = Math.Max(size.cx, lineSize.cx);

					// 縦は足す
					size.cy += lineSize.cy;
					// 一番下以外は行間を指定
					if (lpCount < lineCount - 1) {
						size.cy += this.mLineFeedPitch;
					}

					// 行数が２以上で段落間隔を指定
					if (lineCount >= 2) {
						size.cy += this.mAdditionalLineFeedPitch;
					}
				}
			} finally {
				// フォント返却
				SelectObject(this.mhDC, hFontOld);

				// 変換設定復帰
				DCText.SetTextCharacterExtra(this.mhDC, characterExtraOld);
				DCText.SetMapMode(this.mhDC, mapModeOld);
			}

			return new Size(size.cx, size.cy);
		}

		/// <summary>
		/// テキストの単語の間隔を修正します。
		/// </summary>
		/// <param name="breakExtra">追加する間隔の合計。</param>
		/// <param name="breakCount">区切り文字の数。</param>
		/// <returns>成功した場合 true。</returns>
		public bool SetTextJustification(int breakExtra, int breakCount) {
			// Passes the values straight to GDI on this instance's DC. The justification stays in
			// effect for later text output on that DC until changed again.
			bool r = DCText.SetTextJustification(this.mhDC, breakExtra, breakCount);
			return r;
		}
		#endregion

		#region テキスト描画
		/// <summary>
		/// テキストを描画します。
		/// </summary>
		/// <param name="text">描画する文字列。</param>
		/// <param name="rect">描画するクライアント領域。</param>
		/// <param name="format">文字列書式。</param>
		/// <param name="displacement">偽装描画座標オフセット。</param>
		/// <returns>描画領域。</returns>
		/// <exception cref="InvalidOperationException">フォントが無効です。</exception>
		public Rectangle DrawText(string text, Rectangle rect, TextFormat format, Point displacement) {
			IntPtr hFont;
			IntPtr hFontNormal;
			Rectangle drawRect = new Rectangle(0, 0, 0, 0);

			// フォント準備
			if (this.mUseNormalWidth) {
				// The drawing font keeps its original weight, but its width and height are
				// corrected toward the normal-weight size.
				LOGFONT logFont = CorrectFontWidth(this.mFont, this.mhDC, this.mMapMode);
				hFont = DCText.CreateFont(logFont);
			} else {
				hFont = DCText.CreateFont(this.mFont);
			}

			if (hFont == IntPtr.Zero) {
				throw new InvalidOperationException(ExceptionMessages.DCTextInvalidFont);
			}
			// The normal-weight handle serves only as the measuring font in DrawTextFormat. Zero,
			// whether not needed or because creation returned zero, makes lines be measured with
			// the selected drawing font.
			if (this.mUseNormalWidth && this.mFont.lfWeight != (int)LogFontWeight.FW_NORMAL) {
				LOGFONT logFont = this.mFont;
				logFont.lfWeight = (int)LogFontWeight.FW_NORMAL;
				hFontNormal = DCText.CreateFont(logFont);
			} else {
				hFontNormal = IntPtr.Zero;
			}

			try {
				// 変換設定退避・設定
				int mapModeOld = DCText.SetMapMode(this.mhDC, (int)this.mMapMode);
				// A transparent background keeps the text from painting the rectangle behind each
				// glyph.
				int bkModeOld = DCText.SetBkMode(this.mhDC, (int)BackgroundMode.TRANSPARENT);
				// COLORREF order is 0x00BBGGRR. For example, R 0x12, G 0x34, B 0x56 gives
				// 0x00563412. The mask keeps the top byte zero.
				int backColorOld = (this.mBkColor.B << 16) | (this.mBkColor.G << 8) | this.mBkColor.R;
				backColorOld &= 0x00FFFFFF;
				int bkColorOld = DCText.SetBkColor(this.mhDC, backColorOld);
				int textColorOld = (this.mTextColor.B << 16) | (this.mTextColor.G << 8) | this.mTextColor.R;
				int foreColorOld = DCText.SetTextColor(this.mhDC, textColorOld);
				// Cleared to 0 because every character gap is added by hand from
				// mTextCharacterExtra.
				int characterExtraOld = DCText.SetTextCharacterExtra(this.mhDC, 0);
				if (unchecked((uint)characterExtraOld) == CharacterExtraError) {
					throw new Win32Exception(Marshal.GetLastWin32Error());
				}

				// フォント取得
				IntPtr hFontOld = SelectObject(this.mhDC, hFont);
				// The alignment flags are applied as given. Horizontal placement within the
				// rectangle is done by DrawTextFormat, not by these flags.
				uint textAlignOld = DCText.SetTextAlign(this.mhDC, (uint)this.mTextAlign);

				try {
					// 描画クライアント領域調整（垂直）
					rect = this.AdjustVRectangle(text, rect, format, hFont);
					// 描画
					drawRect = this.DrawTextFormat(text, rect, format, hFontNormal, displacement);
					// 描画領域を世界座標変換
					drawRect = this.WorldTransformRectangle(drawRect);
				} finally {
					// フォント返却
					SelectObject(this.mhDC, hFontOld);

					// 外部設定復帰
					SetTextCharacterExtra(this.mhDC, characterExtraOld);
					// Restored in reverse order of setting, so the caller's DC state is back
					// before the font handles are deleted.
					SetTextAlign(this.mhDC, textAlignOld);
					SetTextColor(this.mhDC, foreColorOld);
					SetBkColor(this.mhDC, bkColorOld);
					SetBkMode(this.mhDC, bkModeOld);
					SetMapMode(this.mhDC, mapModeOld);
				}
			} finally {
				// フォント解放
				DCText.DeleteObject(hFont);
				// Deleted only when created, because a zero handle means no normal-weight font was
				// made.
				if (hFontNormal != IntPtr.Zero) {
					DCText.DeleteObject(hFontNormal);
				}
			}

			return drawRect;
		}

		/// <summary>
		/// 細いサイズのフォントの幅を通常用に修正します。
		/// </summary>
		/// <param name="font">論理フォント。</param>
		/// <param name="hdc">計測用にマップモードを設定して使用するデバイスコンテキスト。</param>
		/// <param name="mapMode">計測時のマッピングモード。</param>
		/// <returns>修正されたフォント。</returns>
		protected static LOGFONT CorrectFontWidth(LOGFONT font, IntPtr hdc, MappingMode mapMode) {
			SIZE sizeThin;
			SIZE sizeNormal;
			
			LOGFONT correctFont = font;
			// A font that already has normal weight needs no correction and is returned unchanged.
			if (correctFont.lfWeight == (int)LogFontWeight.FW_NORMAL) {
				return correctFont;
			}

			// 計測文字列
			string checkString = "1234567890";
			int checkStringLength = checkString.Length;

			// フォント準備
			correctFont.lfWeight = (int)LogFontWeight.FW_NORMAL;
			// First measurement: this copy uses FW_NORMAL. Its size goes into sizeThin, so despite
			// the names, sizeThin holds the normal-weight extent.
			IntPtr hFont = DCText.CreateFont(correctFont);
			if (hFont == IntPtr.Zero) {
				throw new Win32Exception(Marshal.GetLastWin32Error());
			}
			
			// 文字列サイズ計算
			try {
				int modeOld = DCText.SetMapMode(hdc, (int)mapMode);
				int extraOld = DCText.SetTextCharacterExtra(hdc, 0);
				if (unchecked((uint)extraOld) == CharacterExtraError) {
					throw new Win32Exception(Marshal.GetLastWin32Error());
				}
				IntPtr hFontOld = SelectObject(hdc, hFont);
				// A zero previous handle means selection failed. The outer finally still deletes
				// the font, but map mode and extra are not restored on this path.
				if (hFontOld == IntPtr.Zero) {
					throw new Win32Exception(Marshal.GetLastWin32Error());
				}

				try {
					unsafe {
						fixed (char* lpString = checkString.ToCharArray()) {
							bool retV = GetTextExtentPoint32(hdc, lpString, checkString.Length, &sizeThin);
							if (retV == false) {
								throw new Win32Exception(Marshal.GetLastWin32Error());
							}
						}
					}
				} finally {
					SelectObject(hdc, hFontOld);
					SetTextCharacterExtra(hdc, extraOld);
					SetMapMode(hdc, modeOld);
				}
			} finally {
				DCText.DeleteObject(hFont);
			}
			
			// 標準太さに戻す
			correctFont.lfWeight = font.lfWeight;

			// フォント準備
			IntPtr hFont2 = DCText.CreateFont(correctFont);
			if (hFont2 == IntPtr.Zero) {
				throw new Win32Exception(Marshal.GetLastWin32Error());
			}
			
			// 文字列サイズ計算
			try {
				int modeOld = DCText.SetMapMode(hdc, (int)mapMode);
				int extraOld = DCText.SetTextCharacterExtra(hdc, 0);
				if (unchecked((uint)extraOld) == CharacterExtraError) {
					throw new Win32Exception(Marshal.GetLastWin32Error());
				}
				IntPtr hFontOld = SelectObject(hdc, hFont2);
				if (hFontOld == IntPtr.Zero) {
					throw new Win32Exception(Marshal.GetLastWin32Error());
				}

				try {
					unsafe {
						fixed (char* lpString = checkString.ToCharArray()) {
							bool retV = GetTextExtentPoint32(hdc, lpString, checkString.Length, &sizeNormal);
							if (retV == false) {
								throw new Win32Exception(Marshal.GetLastWin32Error());
							}
						}
					}
				} finally {
					SelectObject(hdc, hFontOld);
					SetTextCharacterExtra(hdc, extraOld);
					SetMapMode(hdc, modeOld);
				}
			} finally {
				DCText.DeleteObject(hFont2);
			}

			// The check string always has 10 characters, so this block always runs.
			if (checkStringLength > 0) {
				// 文字数で割ることで１文字の差分を求める
				int subWidth = (sizeNormal.cx - sizeThin.cx) / checkStringLength;
				// 求めた文字ごとの差分をもとに細いフォントの幅を修正
				if (correctFont.lfWidth != 0) {
					if (correctFont.lfWidth > 0) {
						correctFont.lfWidth -= subWidth;
					} else {
						correctFont.lfWidth += subWidth;
					}
				}

				// 細いフォントであれば高さも修正
				int subHeight = (sizeNormal.cy - sizeThin.cy);
				// The lfHeight magnitude shrinks by subHeight whatever its sign. For example, 16
				// becomes 15, and −16 becomes −15.
				if (correctFont.lfHeight > 0) {
					correctFont.lfHeight -= subHeight;
				} else {
					correctFont.lfHeight += subHeight;
				}
			}
			
			return correctFont;
		}

		/// <summary>
		/// 論理フォントからフォントハンドルを作成します。
		/// </summary>
		/// <param name="logfont">論理フォント。</param>
		/// <returns>フォントハンドル。</returns>
		protected static IntPtr CreateFont(LOGFONT logfont) {
			IntPtr hFont;
			unsafe {
				// The face name array is pinned while CreateFont reads it. A null face name throws
				// from ToCharArray before any native call.
				fixed (char* pascal = logfont.lfFaceName.ToCharArray()) {
					hFont = DCText.CreateFont(
							logfont.lfHeight, logfont.lfWidth, logfont.lfEscapement,
							logfont.lfOrientation, logfont.lfWeight, (uint)logfont.lfItalic,
							(uint)logfont.lfUnderline, (uint)logfont.lfStrikeOut, (uint)logfont.lfCharSet,
							(uint)logfont.lfOutPrecision, (uint)logfont.lfClipPrecision, (uint)logfont.lfQuality,
							(uint)logfont.lfPitchAndFamily, pascal);
				}
			}
			// Zero when GDI could not create the font. Callers check for this and throw.
			return hFont;
		}

		/// <summary>
		/// 描画クライアント領域を縦中央揃え・下揃え用に調整します。
		/// </summary>
		/// <param name="text">描画する文字列。</param>
		/// <param name="rect">調整するクライアント領域。</param>
		/// <param name="format">文字列書式。</param>
		/// <param name="hFont">計測に使用するフォントハンドル。</param>
		/// <returns>調整結果のクライアント領域。</returns>
		protected Rectangle AdjustVRectangle(string text, Rectangle rect, TextFormat format, IntPtr hFont) {
			// Only vertical centring or bottom alignment needs the text height, so top-aligned
			// text is not measured.
			if ((format & TextFormat.DT_VCENTER) != 0 || (format & TextFormat.DT_BOTTOM) != 0) {
				// Measured with the same line pitches that DrawTextFormat will use, so the
				// computed height matches the drawn height.
				Size size = this.GetTextExtent(text, hFont);
				int height = size.Height;
				// When the text is as tall as the rectangle or taller, the rectangle is returned
				// unchanged and drawing starts at its top.
				if (height < rect.Height) {
					if ((format & TextFormat.DT_VCENTER) != 0) {
						// Applies only when the text is shorter than the rectangle. Y is offset
						// from the original top. Example: top 0, height 100 and text 40 give Y 30
						// for centre or 60 for bottom, and Height becomes 40.
						rect.Y += (rect.Height - height) / 2;
					} else if ((format & TextFormat.DT_BOTTOM) != 0) {
						rect.Y += rect.Height - height;
					}
					rect.Height = height;
				}
			}

			return rect;
		}

		/// <summary>
		/// 文字列書式に合わせて描画します。
		/// </summary>
		/// <param name="text">描画する文字列。</param>
		/// <param name="drawingRectangle">描画クライアント領域。</param>
		/// <param name="textFormat">文字列書式。</param>
		/// <param name="fontHandleForExtent">計測に使用するフォントハンドル。</param>
		/// <param name="displacement">偽装描画座標オフセット。</param>
		/// <returns>描画領域。</returns>
		protected Rectangle DrawTextFormat(
				string text, Rectangle drawingRectangle,
				TextFormat textFormat, IntPtr fontHandleForExtent, Point displacement) {
			Rectangle drawRect = new Rectangle(0, 0, 0, 0);

			// 変換設定退避・設定
			int extraOld = DCText.SetTextCharacterExtra(this.mhDC, 0);
			if (unchecked((uint)extraOld) == CharacterExtraError) {
				throw new Win32Exception(Marshal.GetLastWin32Error());
			}

			try {
				string[] lines = text.Split('\n');

				int lineCount = lines.Length;

				// 各行
				for (int lpCount = 0; lpCount < lineCount; lpCount++) {
					// An empty line draws nothing and is not added to the returned rectangle. It
					// only moves the next line down.
					if (lines[lpCount].Length <= 0) {
						// 空行は改行文字の高さ分だけ進める
						Size dummy;
						if (this.mUseLogicalHeight) {
							dummy = new Size();
							dummy.Height = Math.Abs(this.mFont.lfHeight);
						} else {
							// Measured with the drawing font that DrawText selected, matching how
							// GetTextExtent treats empty lines.
							dummy = DCText.GetTextExtendedExtentPoint(this.mhDC, "\n", 0, true);
						}
						if (Math.Abs(this.mXform.eM11) < Math.Abs(this.mXform.eM12)) {
							dummy.Height = Math.Max(1, dummy.Height - 1);
						}
						drawingRectangle.Y += dummy.Height;
					} else {
						// 描画テキストのサイズ計算
						Rectangle lineRect;
						// DT_EVENPITCH spreads each character across the full rectangle width and
						// ignores left, centre and right alignment.
						if ((textFormat & TextFormat.DT_EVENPITCH) != 0) {
							// 文字ごとに均等割り付け
							lineRect = this.DrawLineTextEP(lines[lpCount], drawingRectangle, displacement);
						} else {
							// 計測用フォントで行のサイズを計算
							IntPtr hFontOld;
							// Without a measuring font, the line is measured with the selected
							// drawing font. Otherwise the measuring font is selected only for the
							// measurement.
							if (fontHandleForExtent == IntPtr.Zero) {
								hFontOld = IntPtr.Zero;
							} else {
								hFontOld = SelectObject(this.mhDC, fontHandleForExtent);
								if (hFontOld == IntPtr.Zero) {
									throw new Win32Exception(Marshal.GetLastWin32Error());
								}
							}

							Size lineSize;
							try {
								lineSize = DCText.GetTextExtendedExtentPoint(this.mhDC, lines[lpCount], this.mTextCharacterExtra, true);
							} finally {
								if (hFontOld != IntPtr.Zero) {
									// The drawing font is put back before any glyph is output.
									SelectObject(this.mhDC, hFontOld);
								}
							}
							if (this.mUseLogicalHeight) {
								lineSize.Height = Math.Abs(this.mFont.lfHeight);
							}
							if (Math.Abs(this.mXform.eM11) < Math.Abs(this.mXform.eM12)) {
								lineSize.Height = Math.Max(1, lineSize.Height - 1);
							}

							// 水平方向の位置合わせ
							int xStart;
							// Example: X 10, Width 100 and a 40-wide line give 40 for DT_CENTER
							// and 70 for DT_RIGHT. A line wider than the rectangle starts left of
							// X.
							if ((textFormat & TextFormat.DT_CENTER) != 0) {
								xStart = drawingRectangle.X + (drawingRectangle.Width - lineSize.Width) / 2;
							} else if ((textFormat & TextFormat.DT_RIGHT) != 0) {
								xStart = drawingRectangle.X + drawingRectangle.Width - lineSize.Width;
							} else {
								xStart = drawingRectangle.X;
							}

							// Without a measuring font, the line is output as is. With one, its
							// glyphs are spread over the normal-weight width, so bold and normal
							// text take the same space.
							if (fontHandleForExtent == IntPtr.Zero) {
								// 改行の無い１行分をそのまま描画
								lineRect = this.TextOut(this.mhDC, xStart, drawingRectangle.Y, lines[lpCount], displacement.X, displacement.Y);
							} else {
								// 計測用フォントの幅に合わせて均等割り付け
								Rectangle extentRect = new Rectangle(xStart, drawingRectangle.Y, lineSize.Width, lineSize.Height);
								lineRect = this.DrawLineTextEP(lines[lpCount], extentRect, displacement);
							}
						}

						// 描画領域に透過スペースを描画
						this.DrawTransparentSpaces(lineRect);

						// The first line's rectangle seeds the union, and later lines are merged
						// into it.
						if (lpCount == 0) {
							drawRect = lineRect;
						} else {
							drawRect = Rectangle.Union(drawRect, lineRect);
						}

						// 描画した高さだけ描画位置を下げる
						drawingRectangle.Y += lineRect.Height;
					}

					// 一番下以外は行間を指定
					if (lpCount < lineCount - 1) {
						// Same pitch rule as GetTextExtent, so AdjustVRectangle's height agrees
						// with the drawn layout.
						drawingRectangle.Y += this.mLineFeedPitch;
					}

					// 行数2以上で段落間隔を指定
					if (lineCount >= 2) {
						drawingRectangle.Y += this.mAdditionalLineFeedPitch;
					}
				}

				// 変換設定返却
				DCText.SetTextCharacterExtra(this.mhDC, extraOld);
			} catch {
				// 変換設定返却
				DCText.SetTextCharacterExtra(this.mhDC, extraOld);
				// The exception propagates after the character extra has been restored.
				throw;
			}

			return drawRect;
		}

		/// <summary>
		/// 文字ごとに均等割り付けて描画します。
		/// </summary>
		/// <param name="text">描画する文字列。</param>
		/// <param name="rect">描画クライアント領域。</param>
		/// <param name="displacement">偽装描画座標オフセット。</param>
		/// <returns>描画領域。</returns>
		protected Rectangle DrawLineTextEP(string text, Rectangle rect, Point displacement) {
			Rectangle drawRect = new Rectangle(0, 0, 0, 0);
			int xStart = rect.X;

			// 変換設定退避・設定
			int characterExtraOld = DCText.SetTextCharacterExtra(this.mhDC, 0);
			if (unchecked((uint)characterExtraOld) == CharacterExtraError) {
				throw new Win32Exception(Marshal.GetLastWin32Error());
			}

			// 描画クライアント領域の整列幅計算
			try {
				// Sized by UTF-16 length. A surrogate pair takes one slot, so only the first
				// charCount entries are filled.
				Size[] charSizes = new Size[text.Length];
				int charCount = 0;
				int charWidthSum = 0;
				int charMaxHeight = 0;

				for (int lpChar = 0; lpChar < text.Length; lpChar++) {
					int charLength;
					if ((lpChar + 1 < text.Length) && Char.IsSurrogatePair(text[lpChar], text[lpChar + 1])) {
						// サロゲートペア
						charLength = 2;
					} else {
						// 通常の UTF-16
						charLength = 1;
					}

					// 文字列内の各文字のサイズを算出
					string charString = text.Substring(lpChar, charLength);
					// Only the final character gets its negative C overhang added to its width.
					bool addLastCWith = (lpChar + charLength >= text.Length);
					// A single character or pair is one unit in GetTextExtendedExtentPoint, so the
					// extra argument adds nothing here.
					charSizes[charCount] = DCText.GetTextExtendedExtentPoint(this.mhDC, charString, this.mTextCharacterExtra, addLastCWith);
					if (this.mUseLogicalHeight) {
						charSizes[charCount].Height = Math.Abs(this.mFont.lfHeight);
					}
					if (Math.Abs(this.mXform.eM11) < Math.Abs(this.mXform.eM12)) {
						charSizes[charCount].Height = Math.Max(1, charSizes[charCount].Height - 1);
					}
					
					// 文字列の文字サイズを計算
					charWidthSum += charSizes[charCount].Width;
					charMaxHeight = Math.Max(charMaxHeight, charSizes[charCount].Height);

					// サロゲートペアを１文字とみなすようカウンタ調整
					charCount += 1;
					lpChar += charLength - 1;
				}

				// 均等割り付け補正値
				int subWidth = Math.Max(0, rect.Width - charWidthSum);

				// 描画クライアント領域内のテキストを均等割り付け
				int charRest = 0;
				for (int lpChar = 0; lpChar < text.Length; lpChar++) {
					int charLength;
					if ((lpChar + 1 < text.Length) && Char.IsSurrogatePair(text[lpChar], text[lpChar + 1])) {
						// サロゲートペア
						charLength = 2;
					} else {
						// 通常の UTF-16
						charLength = 1;
					}

					int characterExtra;
					// A lone character or surrogate pair is centred instead. For example, X 0,
					// Width 50 and a 10-wide glyph give xStart 20.
					if (text.Length == charLength) {
						// １文字だけなら中央に配置
						xStart = rect.X + (rect.Width - charWidthSum) / 2;
						characterExtra = 0;
					} else {
						// The remaining slack is divided among the remaining gaps. Example: a
						// slack of 7 over 3 gaps gives 2, then 5 / 2 = 2, then 3; the last
						// character gets 0.
						characterExtra = (charRest + 1 < charCount) ? (subWidth / (charCount - (charRest + 1))) : 0;
					}
					string drawText = text.Substring(lpChar, charLength);
					Rectangle eachRect = this.TextOut(this.mhDC, xStart, rect.Y, drawText, displacement.X, displacement.Y);
					if (lpChar == 0) {
						drawRect = eachRect;
					} else {
						drawRect = Rectangle.Union(drawRect, eachRect);
					}

					// 次の文字の描画位置へ進める
					if (lpChar + 1 < text.Length) {
						// Advances by the width of the character just drawn; charRest counts
						// characters, not UTF-16 units.
						xStart += charSizes[charRest].Width;
						xStart += characterExtra;

						// 割り付け残量を減らす
						subWidth -= characterExtra;
					}
					charRest++;
					lpChar += charLength - 1;
				}
			} finally {
				// 変換設定返却
				DCText.SetTextCharacterExtra(this.mhDC, characterExtraOld);
			}

			return drawRect;
		}

		/// <summary>
		/// 左端座標と現在設定をもとにテキストを描画します。
		/// </summary>
		/// <param name="hdc">描画する出力デバイスコンテキスト。</param>
		/// <param name="xStart">描画を開始する左端座標。</param>
		/// <param name="yStart">描画を開始する上端座標。</param>
		/// <param name="text">描画する文字列。</param>
		/// <param name="xDisplacement">偽装描画座標オフセット。</param>
		/// <param name="yDisplacement">偽装描画座標オフセット。</param>
		/// <returns>描画領域。</returns>
		unsafe protected Rectangle TextOut(IntPtr hdc, int xStart, int yStart, string text, int xDisplacement, int yDisplacement) {
			// Grows by each chunk's measured width. The returned rectangle covers only the text,
			// not the displaced copies.
			Rectangle drawRect = new Rectangle(xStart, yStart, 0, 0);

			// 変換設定退避・設定
			int characterExtraOld = DCText.SetTextCharacterExtra(this.mhDC, 0);
			if (unchecked((uint)characterExtraOld) == CharacterExtraError) {
				throw new Win32Exception(Marshal.GetLastWin32Error());
			}

			try {
				// サロゲートペアを考慮した文字群列挙
				char[] lineText = text.ToCharArray();
				int charsCount = 0;
				int charsCountOld = 0;
				while (charsCount < lineText.Length) {
					// Chunks are split the same way as in GetTextExtent, so drawn and measured
					// widths agree.
					if (this.mTextCharacterExtra != 0) {
						if ((charsCount + 1 < lineText.Length) && Char.IsSurrogatePair(lineText[charsCount], lineText[charsCount + 1])) {
							// サロゲートペア
							charsCount += 2;
						} else {
							// 通常の UTF-16
							charsCount += 1;
						}
					}
					else {
						charsCount = lineText.Length;
					}

					if (charsCount - charsCountOld > 0) {
						// Points into the line array at the chunk start. The length passed to
						// TextOut limits output to this chunk.
						fixed (char* lpString = &lineText[charsCountOld]) {
							int xToDraw = xStart;
							int yToDraw = yStart;

							// 負のオフセットの場合は描画開始位置をずらしておく
							if (xDisplacement < 0) {
								xToDraw -= xDisplacement;
							}
							if (yDisplacement < 0) {
								yToDraw -= yDisplacement;
							}

							// 本描画
							bool retV = DCText.TextOut(hdc, xToDraw, yToDraw, lpString, (charsCount - charsCountOld));
							if (retV == false) {
								throw new Win32Exception(Marshal.GetLastWin32Error());
							}

							// オフセット分を少しずつずらして重ね描き
							int steps = Math.Max(Math.Abs(xDisplacement), Math.Abs(yDisplacement));
							for (int step = 1; step <= steps; step++) {
								int xO = xDisplacement * step / steps;
								int yO = yDisplacement * step / steps;
								bool retO = DCText.TextOut(hdc, xToDraw + xO, yToDraw + yO, lpString, (charsCount - charsCountOld));
								if (retO == false) {
									throw new Win32Exception(Marshal.GetLastWin32Error());
								}
							}
						}

						// 描画領域の幅に加算
						string measuredString = text.Substring(charsCountOld, charsCount - charsCountOld);
						// Only the final chunk adds its last character's overhang.
						bool addLastCWidth = (charsCount >= lineText.Length);
						Size measuredSize = DCText.GetTextExtendedExtentPoint(hdc, measuredString, this.mTextCharacterExtra, addLastCWidth);
						if (this.mUseLogicalHeight) {
							measuredSize.Height = Math.Abs(this.mFont.lfHeight);
						}
						if (charsCountOld > 0) {
							// 最初以外はスペースを挿入
							drawRect.Width += this.mTextCharacterExtra;
						}
						drawRect.Width += measuredSize.Width;
						drawRect.Height = Math.Max(drawRect.Height, measuredSize.Height);

						// 次の描画位置へ進める
						xStart += measuredSize.Width + this.mTextCharacterExtra;
					}

					charsCountOld = charsCount;
				}
			} finally {
				// 変換設定返却
				DCText.SetTextCharacterExtra(this.mhDC, characterExtraOld);
			}

			return drawRect;
		}

		/// <summary>
		/// 描画した領域の幅に透過スペースを描画します。
		/// </summary>
		/// <param name="drawingRectangle">描画した領域。</param>
		unsafe protected void DrawTransparentSpaces(Rectangle drawingRectangle) {
			SIZE size;

			char[] spaceChar = new char[]{' '};
			fixed (char* lpSpace = spaceChar) {
				// Width of one space in the selected font. It sets how many spaces fit across the
				// drawn line.
				bool retV = DCText.GetTextExtentPoint32(this.mhDC, lpSpace, spaceChar.Length, &size);
				if (retV == false) {
					throw new Win32Exception(Marshal.GetLastWin32Error());
				}
			}

			// Example: a 50-wide line with 4-wide spaces gives 12 spaces, which is 48 units; the
			// remainder is not covered.
			int draws = drawingRectangle.Width / size.cx;
			if (draws > 0) {
				// スペース文字列を作成
				char[] draw = new char[draws];
				for (int lp = 0; lp < draws; lp++) {
					draw[lp] = ' ';
				}

				// 描画設定退避・設定
				int oldBkMode = DCText.SetBkMode(this.mhDC, (int)BackgroundMode.TRANSPARENT);
				try {
					fixed (char* lpSpace = draw) {
						DCText.TextOut(this.mhDC, drawingRectangle.X, drawingRectangle.Y, lpSpace, draw.Length);
					}
				} finally {
					DCText.SetBkMode(this.mhDC, oldBkMode);
				}
			}
		}

		/// <summary>
		/// 矩形を現在の座標変換で変換します。
		/// </summary>
		/// <param name="rect">世界座標で解釈する矩形。</param>
		/// <returns>デバイス座標で解釈した矩形。</returns>
		protected Rectangle WorldTransformRectangle(Rectangle rect) {
			// Only the top-left and bottom-right corners are mapped, through x' = x·eM11 + y·eM21
			// + eDx and y' = x·eM12 + y·eM22 + eDy.
			RectangleF result = new RectangleF();
			// 変換
			float x1 = rect.X * this.mXform.eM11 + rect.Y * this.mXform.eM21 + this.mXform.eDx;
			float y1 = rect.X * this.mXform.eM12 + rect.Y * this.mXform.eM22 + this.mXform.eDy;
			float x2 = rect.Right * this.mXform.eM11 + rect.Bottom * this.mXform.eM21 + this.mXform.eDx;
			float y2 = rect.Right * this.mXform.eM12 + rect.Bottom * this.mXform.eM22 + this.mXform.eDy;
			// 両端から矩形に補正
			if (x1 <= x2) {
				result.X = x1;
				result.Width = x2 - x1;
			} else {
				result.X = x2;
				result.Width = x1 - x2;
			}
			if (y1 <= y2) {
				result.Y = y1;
				result.Height = y2 - y1;
			} else {
				result.Y = y2;
				result.Height = y1 - y2;
			}

			// X, Y, Width and Height are each rounded to the nearest integer.
			return Rectangle.Round(result);
		}

		/// <summary>
		/// 文字間隔を考慮してテキスト幅を計算します。
		/// </summary>
		/// <param name="hdc">計測用のデバイスコンテキスト。</param>
		/// <param name="measuredString">計測対象の文字列。</param>
		/// <param name="characterExtra">文字間の追加サイズ。</param>
		/// <param name="addLastCWidth">行末なら true。</param>
		/// <returns>計測対象文字列のサイズ。</returns>
		unsafe protected static Size GetTextExtendedExtentPoint(IntPtr hdc, string measuredString, int characterExtra, bool addLastCWidth) {
			Size result;
			// A null or empty string gives 0×0 without touching the DC or calling GDI.
			if (String.IsNullOrEmpty(measuredString)) {
				result = new Size();
				return result;
			}

			// 個別設定退避・設定
			int characterExtraOld = DCText.SetTextCharacterExtra(hdc, 0);
			if (unchecked((uint)characterExtraOld) == CharacterExtraError) {
				throw new Win32Exception(Marshal.GetLastWin32Error());
			}
			try {
				char[] lineText = measuredString.ToCharArray();
				fixed (char* pMeasuredString = lineText) {
					// With no extra, one GDI call measures the whole string.
					if (characterExtra == 0) {
						SIZE pMeasuredSize;
						bool retV = DCText.GetTextExtentPoint32(hdc, pMeasuredString, measuredString.Length, &pMeasuredSize);
						if (retV == false) {
							throw new Win32Exception(Marshal.GetLastWin32Error());
						}
						result = new Size(pMeasuredSize.cx, pMeasuredSize.cy);
					} else {
						result = new Size();
						int rest = 0;
						// サロゲートペアを考慮した文字群列挙
						while (rest < lineText.Length) {
							int charsRest;
							// Otherwise each character or pair is measured alone. Example: "abc"
							// with widths 5, 6 and 7 and extra 2 gives 5 + 2 + 6 + 2 + 7 = 22.
							if ((rest + 1 < measuredString.Length) && Char.IsSurrogatePair(lineText[rest], lineText[rest + 1])) {
								// サロゲートペア
								charsRest = 2;
							} else {
								// 通常の UTF-16
								charsRest = 1;
							}

							SIZE size;
							bool retV = DCText.GetTextExtentPoint32(hdc, pMeasuredString + rest, charsRest, &size);
							if (retV == false) {
								throw new Win32Exception(Marshal.GetLastWin32Error());
							}

							// 最初以外はスペースを挿入
							if (rest > 0) {
								result.Width += characterExtra;
							}

							// 横は文字列を足す
							result.Width += size.cx;
							// 縦は一番長いものを採用
							result.Height = Math.Max(result.Height, size.cy);

							rest += charsRest;
						}
					}

					// Only at the end of a line does a negative C width, meaning the glyph
					// overhangs its advance, widen the result.
					if (addLastCWidth) {
						// 行末なら最後の文字の Ｃ を足す
						ABC abc;
						// The last UTF-16 unit is queried, which for a trailing surrogate pair is
						// its low surrogate.
						char lastCharacter = measuredString[measuredString.Length - 1];
						bool retV = DCText.GetCharABCWidths(hdc, lastCharacter, lastCharacter, &abc);
						if (retV == false) {
							throw new Win32Exception(Marshal.GetLastWin32Error());
						}
						if (abc.abcC < 0) {
							// Subtracting a negative C adds the overhang. For example, an abcC of
							// −2 makes the width 2 larger.
							result.Width -= abc.abcC;
						}
					}
				}
			} finally {
				// 個別設定返却
				DCText.SetTextCharacterExtra(hdc, characterExtraOld);
			}

			return result;
		}
		#endregion
	}
}
