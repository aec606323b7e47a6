namespace Telrivia.SmaPri.Drawing
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;
	using System.Text;
	using System.Drawing;
	using System.Drawing.Text;


    /// <summary>
    /// TrueTypeフォントを使った描画を処理するクラス
    /// </summary>
    internal class FontDrawing : IDisposable
    {
		/// <summary>
		/// Internal variable.
		/// </summary>
		private const int MM_MAX_NUMAXES = 16;

		/// <summary>
		/// Internal variable.
		/// </summary>
		private static Dictionary<string, int> mFontFileCollection = new Dictionary<string, int>();


        /// <summary>
        /// 宣言
        /// </summary>
        /// <param name="testChar">対象の文字</param>
        /// <returns>テスト結果</returns>
        [DllImport("Kernel32.dll", CharSet = CharSet.Unicode)]
        protected static extern int IsDBCSLeadByte(byte testChar);


		/// <summary>
		/// Internal structures.
		/// </summary>
		protected struct DESIGNVECTOR
		{
			/// <summary>
			/// Internal variable.
			/// </summary>
			private UInt32 dvReserved;

			/// <summary>
			/// Internal variable.
			/// </summary>
			private UInt32 dvNumAxes;

			/// <summary>
			/// Internal variable.
			/// </summary>
			private d dvValues;

			/// <summary>
			/// Internal structures.
			/// </summary>
			[StructLayout(LayoutKind.Sequential, Size = sizeof(int) * MM_MAX_NUMAXES)]
			[UnsafeValueType]
			public struct d
			{
				/// <summary>
				/// Internal variable.
				/// </summary>
				public int FixedElementField;
			}
		}

		/// <summary>
		/// Internal variables.
		/// </summary>
		[Flags]
		protected enum FontCharacteristics : uint
		{
			/// <summary>
			/// Internal variable.
			/// </summary>
			FR_PRIVATE = 0x10,

			/// <summary>
			/// Internal variable.
			/// </summary>
			FR_NOT_ENUM = 0x20,
		}

		/// <summary>
		/// Internal variable.
		/// </summary>
		[DllImport("Gdi32.dll", CharSet = CharSet.Unicode)]
		protected static extern unsafe bool RemoveFontResourceEx(string lpszFilename, FontCharacteristics fl, DESIGNVECTOR* pdv);


		/// <summary>
		/// 描画先の画像データ
		/// </summary>
		private System.Drawing.Bitmap mBitmap;
        /// <summary>
        /// フォントファイル情報
        /// </summary>
        private System.IO.FileInfo mFontFile;
		/// <summary>
		/// Internal variable.
		/// </summary>
		private System.Drawing.Text.PrivateFontCollection mFontCollection;
		/// <summary>
		/// Internal variable.
		/// </summary>
		private float mTextSize;
		/// <summary>
		/// Internal variable.
		/// </summary>
		private float mTextScaleX;
		/// <summary>
		/// Internal variable.
		/// </summary>
		private HorizontalAlignmentType mHorizontalAlignment;
		/// <summary>
		/// Internal variable.
		/// </summary>
		private VerticalAlignmentType mVerticalAlignment;
        /// <summary>
        /// 文字ピッチ
        /// </summary>
        private float mCharacterPitch;
        /// <summary>
        /// 行送りピッチ
        /// </summary>
        private float mLineFeedPitch;
        /// <summary>
        /// ブロック文字の行の最大バイト数
        /// </summary>
        private int mMaxByteCountPerLine;
		/// <summary>
		/// オートリターン時の文字列エンコード
		/// </summary>
		private Encoding mEncoding;
		/// <summary>
		/// オートリターンが有効なのかのフラグ
		/// </summary>
        private bool mCharacterWrap;
        /// <summary>
        /// オートリターンの改行キャラクタ
        /// </summary>
        private string mLineFeedableCharacters;
        /// <summary>
        /// 太字フラグ
        /// </summary>
        private bool mBold;
        /// <summary>
        /// 斜体フラグ
        /// </summary>
        private bool mItalic;
        /// <summary>
        /// アンダーラインフラグ
        /// </summary>
        private bool mUnderline;
        /// <summary>
        /// 取り消し線フラグ
        /// </summary>
        private bool mStrikethrough;
		/// <summary>
		/// Internal variable.
		/// </summary>
		private bool mDisposed;


		/// <summary>
		/// Initializes a new instance of the <see cref="FontDrawing"/> class.
		/// </summary>
		/// <param name="width">The width.</param>
		/// <param name="height">The height.</param>
		public FontDrawing(int width, int height)
		{
			// メンバ変数初期化
			mBitmap = new System.Drawing.Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
			mTextScaleX = 1f;
			mHorizontalAlignment = HorizontalAlignmentType.AlignLeft;
			mVerticalAlignment = VerticalAlignmentType.AlignTop;
			// Empty means only newlines split lines when wrapping.
			mLineFeedableCharacters = string.Empty;
		}

		/// <summary>
		/// Finalizes an instance of the <see cref="FontDrawing"/> class.
		/// </summary>
		~FontDrawing()
		{
			this.Dispose(false);
		}

		/// <summary>
		/// Releases unmanaged and - optionally - managed resources.
		/// </summary>
		public void Dispose()
		{
			// このクラスによって使用されているすべてのリソースを解放します。
			this.Dispose(true);

			// 指定したオブジェクトのファイナライズをガベージ コレクションで実行しないようにします。
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Releases unmanaged and - optionally - managed resources.
		/// </summary>
		/// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
		protected virtual void Dispose(bool disposing)
		{
			if (!this.mDisposed)
			{
				if (disposing)
				{
					if (mFontCollection != null)
					{
						mFontCollection.Dispose();
						mFontCollection = null;
					}
					if (mFontFile != null)
					{
						string file = mFontFile.FullName;

						// The count map is static and shared by all instances, so every access
						// locks on it.
						lock (mFontFileCollection)
						{
							if (mFontFileCollection.ContainsKey(file))
							{
								mFontFileCollection[file]--;
							}
						}
					}
				}

				// Runs on both paths, including the finalizer, and releases every font file whose
				// count has reached zero, from any instance. On the finalizer path this instance's
				// count is not decremented, so its own file stays registered.
				RemoveFontResources();
			}

			this.mDisposed = true;
		}

		/// <summary>
		/// Removes the font resources.
		/// </summary>
		/// <returns>Call result.</returns>
		public static unsafe bool RemoveFontResources()
		{
			bool res = true;
			List<string> removeFiles;

			lock (mFontFileCollection)
			{
				removeFiles = new List<string>();

				// Only files that no instance still counts (zero or below) are released, with
				// FR_PRIVATE.
				foreach (KeyValuePair<string, int> pair in mFontFileCollection)
				{
					if (pair.Value <= 0)
					{
						bool ret = RemoveFontResourceEx(pair.Key, FontCharacteristics.FR_PRIVATE, null);

						// Names are collected and removed after the loop because a Dictionary
						// cannot change while it is enumerated. An entry is dropped even when its
						// release failed.
						removeFiles.Add(pair.Key);

						// The result is false if any release failed, and true when nothing needed
						// releasing.
						res = res ? ret : false;
					}
				}

				foreach (string name in removeFiles)
				{
					mFontFileCollection.Remove(name);
				}
			}

			return res;
		}


        /// <summary>
        /// 描画先の横幅
        /// </summary>
        public int Width
        {
            get
            {
                return this.mBitmap.Width;
            }
        }
        /// <summary>
        /// 描画先の高さ
        /// </summary>
        public int Height
        {
            get
            {
                return this.mBitmap.Height;
            }
        }

		/// <summary>
		/// Gets or sets the font file.
		/// </summary>
		/// <value>The font file.</value>
		public FileInfo FontFile
		{
			get
			{
				return mFontFile;
			}
			set
			{
				if (mDisposed)
				{
					throw new ObjectDisposedException(typeof(FontDrawing).FullName);
				}
				// The old file's count drops before the new one is counted, so assigning the same
				// file again leaves its count unchanged. The old file is not released here; that
				// waits for the next RemoveFontResources call.
				if (mFontFile != null)
				{
					lock (mFontFileCollection)
					{
						string file = mFontFile.FullName;
						if (mFontFileCollection.ContainsKey(file))
						{
							mFontFileCollection[file]--;
						}
					}
				}

				mFontFile = value;

				if (mFontCollection != null)
				{
					mFontCollection.Dispose();
				}

				mFontCollection = new PrivateFontCollection();

				lock (mFontFileCollection)
				{
					string file = mFontFile.FullName;
					// Loading and counting happen under one lock, so a concurrent
					// RemoveFontResources cannot release a zero-count entry between them.
					mFontCollection.AddFontFile(file);

					if (mFontFileCollection.ContainsKey(file))
					{
						mFontFileCollection[file]++;
					}
					else
					{
						mFontFileCollection[file] = 1;
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the size of the text.
		/// </summary>
		/// <value>The size of the text.</value>
		public float TextSize
		{
			get
			{
				return mTextSize;
			}
			set
			{
				mTextSize = value;
			}
		}

        /// <summary>
        /// 横方向 文字倍率
        /// </summary>
        public float TextScaleX
        {
            get
            {
                return mTextScaleX;
            }
            set
            {
                mTextScaleX = value;
            }
        }

		/// <summary>
		/// Gets or sets the horizontal alignment.
		/// </summary>
		/// <value>The horizontal alignment.</value>
		public HorizontalAlignmentType HorizontalAlignment
		{
			get
			{
				return mHorizontalAlignment;
			}
			set
			{
				mHorizontalAlignment = value;
			}
		}

		/// <summary>
		/// Gets or sets the vertical alignment.
		/// </summary>
		/// <value>The vertical alignment.</value>
		public VerticalAlignmentType VerticalAlignment
		{
			get
			{
				return mVerticalAlignment;
			}
			set
			{
				mVerticalAlignment = value;
			}
		}

		/// <summary>
		/// Gets the max byte count per line.
		/// </summary>
		/// <value>
		/// The max byte count per line.
		/// </value>
		public int MaxByteCountPerLine
		{
			get
			{
				return mMaxByteCountPerLine;
			}
		}

		/// <summary>
		/// Gets the encoding.
		/// </summary>
		/// <value>
		/// The encoding.
		/// </value>
		public Encoding Encoding
		{
			get
			{
				return mEncoding;
			}
		}

        /// <summary>
        /// 文字ピッチ
        /// </summary>
        public float CharacterPitch
        {
            get
            {
                return mCharacterPitch;
            }
            set
            {
                mCharacterPitch = value;
            }
        }

		/// <summary>
		/// Sets the max byte count per line.
		/// </summary>
		/// <param name="maxByteCountPerLine">The max byte count per line.</param>
		/// <param name="encoding">The encoding.</param>
		public void SetMaxByteCountPerLine(int maxByteCountPerLine, Encoding encoding)
		{
			// A limit of zero or less turns off byte trimming during wrapping.
			mMaxByteCountPerLine = maxByteCountPerLine;
			mEncoding = encoding;
		}

		/// <summary>
		/// Gets or sets a value indicating whether [character wrap].
		/// </summary>
		/// <value>
		///   <c>true</c> if [character wrap]; otherwise, <c>false</c>.
		/// </value>
		public bool CharacterWrap
		{
			get
			{
				return mCharacterWrap;
			}
			set
			{
				mCharacterWrap = value;
			}
		}

		/// <summary>
		/// Gets or sets the line feedable characters.
		/// </summary>
		/// <value>The line feedable characters.</value>
		public string LineFeedableCharacters
		{
			get
			{
				return mLineFeedableCharacters;
			}
			set
			{
				mLineFeedableCharacters = value;
			}
		}

        /// <summary>
        /// 行送りピッチ
        /// </summary>
        public float LineFeedPitch
        {
            get
            {
                return mLineFeedPitch;
            }
            set
            {
                mLineFeedPitch = value;
            }
        }

        /// <summary>
        /// 太字
        /// </summary>
        public bool Bold
        {
            get
            {
                return mBold;
            }
            set
            {
                mBold = value;
            }
        }

        /// <summary>
        /// 斜体
        /// </summary>
        public bool Italic
        {
            get
            {
                return mItalic;
            }
            set
            {
                mItalic = value;
            }
        }

        /// <summary>
        /// アンダーライン
        /// </summary>
        public bool Underline
        {
            get
            {
                return mUnderline;
            }
            set
            {
                mUnderline = value;
            }
        }

        /// <summary>
        /// 取り消し線
        /// </summary>
        public bool Strikethrough
        {
            get
            {
                return mStrikethrough;
            }
            set
            {
                mStrikethrough = value;
            }
        }

		/// <summary>
		/// Draws the text.
		/// </summary>
		/// <param name="text">The text.</param>
		public void DrawText(string text)
		{
			Rectangle rect = new Rectangle(0, 0, this.Width, this.Height);

			using (Graphics g = Graphics.FromImage(mBitmap))
			{
				// The bitmap is cleared to white, so each call replaces the previous drawing.
				g.FillRectangle(Brushes.White, rect);

				using (DCText dcText = new DCText(g))
				{
					TextFormat horzFormat;
					TextFormat vertFormat;
					string drawText;

					LOGFONT logFont = this.GetLogFont();

					// A width of 0 lets GDI choose the font's natural width, which is measured
					// next as the base for horizontal scaling.
					logFont.lfWidth = 0;

					dcText.Font = logFont;
					dcText.AdditionalLineFeedPitch = 0;
                    dcText.UseLogicalHeight = false;
                    dcText.UseNormalWidth = false;

					// 文字倍率 1:100 = サイズ:指定値
					float scale = this.TextScaleX;

					// lfWidth = 0 とした時の標準幅を取得
					if (scale != 1f)
					{
						// Pitches are zeroed before measuring the average character size.
						dcText.TextCharacterExtra = 0;
						dcText.LineFeedPitch = 0;
						Size size = dcText.GetAverageCharacterSize();

						// 横幅を補正
						logFont.lfWidth = (int)Math.Round(size.Width * scale, 0, MidpointRounding.AwayFromZero);
						// The font is set again with the scaled width. An average of 10 with scale
						// 1.5 gives 15, and with scale 0.25 gives 2.5, rounded away from zero to
						// 3.
						dcText.Font = logFont;
					}

                    // Pitches round half away from zero, so 2.5 becomes 3 and -2.5 becomes -3.
                    dcText.TextCharacterExtra = (int)Math.Round(this.CharacterPitch, 0, MidpointRounding.AwayFromZero);
                    dcText.LineFeedPitch = (int)Math.Round(this.LineFeedPitch, 0, MidpointRounding.AwayFromZero);

					switch (this.HorizontalAlignment)
					{
						case HorizontalAlignmentType.AlignCenter:
							horzFormat = TextFormat.DT_CENTER;
							break;
						case HorizontalAlignmentType.AlignRight:
							horzFormat = TextFormat.DT_RIGHT;
							break;
						case HorizontalAlignmentType.AlignEven:
							horzFormat = TextFormat.DT_EVENPITCH;
							break;
						default:
							horzFormat = TextFormat.DT_TOP;
							break;
					}

					switch (this.VerticalAlignment)
					{
						case VerticalAlignmentType.AlignCenter:
							vertFormat = TextFormat.DT_VCENTER;
							break;
						case VerticalAlignmentType.AlignBottom:
							vertFormat = TextFormat.DT_BOTTOM;
							break;
						default:
							vertFormat = TextFormat.DT_TOP;
							break;
					}

					// CRLF is replaced before a lone CR, so a CRLF pair becomes one newline, not
					// two.
					text = text.Replace("\r\n", "\n");
					text = text.Replace('\r', '\n');

					TextFormat format = horzFormat | vertFormat;
					// With wrap on, lines are broken here beforehand. With it off, DT_NOCLIP lets
					// text run past the image bounds.
					if (this.CharacterWrap)
					{
						format |= TextFormat.DT_WORDBREAK | TextFormat.DT_EDITCONTROL;
						drawText = this.EditAutoReturn(text, dcText);
					}
					else
					{
						format |= TextFormat.DT_NOCLIP;
						drawText = text;
					}

					Point margin = new Point();

					dcText.DrawText(drawText, rect, format, margin);
				}
			}
		}

		/// <summary>
		/// Gets the graphic command.
		/// </summary>
		/// <returns>The graphic command.</returns>
		public byte[] GetGraphicCommand()
		{
			int width = mBitmap.Width;
			int height = mBitmap.Height;

			GraphicCommand graphicCommand = new GraphicCommand(width, height);

			// フォントは白描画型
			// 白部分を透過させて、黒部分以外が色を変えられるようにしている
			using (System.Drawing.Bitmap transBitmap = Bitmap2.TransformFormatByThreshold(mBitmap))
			using (Bitmap2 transBitmap2 = new Bitmap2(transBitmap))
			{
				// Every pixel of the thresholded copy goes to the command in row order, so the
				// result reflects whatever the last DrawText left in the bitmap.
				for (int y = 0; y < height; y++)
				{
					for (int x = 0; x < width; x++)
					{
						Color color = transBitmap2.GetPixel(x, y);

						int argb = Telrivia.SmaPri.Bitmap.GetIntColor(color.A,
								color.R,
								color.G,
								color.B);

						graphicCommand.SetPixel(x, y, argb);
					}
				}
			}

			byte[] commandByte = graphicCommand.GetCommand();

			return commandByte;
		}

		/// <summary>
		/// Gets the log font.
		/// </summary>
		/// <returns>Log font.</returns>
		private LOGFONT GetLogFont()
		{
			LOGFONT logFont;

			FontStyle style = FontStyle.Regular;

			if (this.Bold)
			{
				style |= FontStyle.Bold;
			}
			if (this.Italic)
			{
				style |= FontStyle.Italic;
			}
			if (this.Underline)
			{
				style |= FontStyle.Underline;
			}
			if (this.Strikethrough)
			{
				style |= FontStyle.Strikeout;
			}

			// FontFile must be set first. The first family of the private collection supplies the
			// face name, and the style bits are read back from the created font.
			using (System.Drawing.Font font = new System.Drawing.Font(mFontCollection.Families[0], this.TextSize, style, GraphicsUnit.Pixel))
			{
				// A negative height asks GDI for the character height rather than the cell height.
				// The size rounds half away from zero with a minimum of 1, so 12.5 gives -13 and
				// 0.3 gives -1.
				logFont.lfHeight = -Math.Max((int)Math.Round(this.TextSize, 0, MidpointRounding.AwayFromZero), 1);
				logFont.lfWidth = 0;
				logFont.lfEscapement = 0;
				logFont.lfOrientation = 0;

				bool isBold = (font.Style & FontStyle.Bold) == FontStyle.Bold;
				if (isBold)
				{
					logFont.lfWeight = (int)LogFontWeight.FW_BOLD;
				}
				else
				{
					logFont.lfWeight = (int)LogFontWeight.FW_NORMAL;
				}

				bool isItalic = (font.Style & FontStyle.Italic) == FontStyle.Italic;
				if (isItalic)
				{
					logFont.lfItalic = 1;
				}
				else
				{
					logFont.lfItalic = 0;
				}

				bool isUnderline = (font.Style & FontStyle.Underline) == FontStyle.Underline;
				if (isUnderline)
				{
					logFont.lfUnderline = 1;
				}
				else
				{
					logFont.lfUnderline = 0;
				}

				bool isStrikeOut = (font.Style & FontStyle.Strikeout) == FontStyle.Strikeout;
				if (isStrikeOut)
				{
					logFont.lfStrikeOut = 1;
				}
				else
				{
					logFont.lfStrikeOut = 0;
				}

				logFont.lfCharSet = (byte)LogFontCharSet.DEFAULT_CHARSET;
				logFont.lfOutPrecision = (byte)LogFontOutPrecision.OUT_TT_PRECIS;
				logFont.lfClipPrecision = (byte)LogFontClipPrecision.CLIP_DEFAULT_PRECIS;
				logFont.lfQuality = (byte)LogFontQuality.NONANTIALIASED_QUALITY;
				logFont.lfPitchAndFamily = (byte)((byte)LogFontPitch.DEFAULT_PITCH | (byte)LogFontFamily.FF_DONTCARE);
				logFont.lfFaceName = font.Name;
			}

			return logFont;
		}

		/// <summary>
		/// 改行テキスト変更
		/// </summary>
		/// <param name="text">変換前文字列</param>
		/// <param name="dcText">テキスト描画クラス</param>
		/// <returns>変換後文字列</returns>
		private string EditAutoReturn(string text, DCText dcText)
		{
			// 指定された文字列で分割
			IList<string> outputLines = this.SplitFeedableLines(text, this.LineFeedableCharacters);

			// 改行用
			Rectangle rect = new Rectangle(0, 0, this.Width, this.Height);

			// バイト数オーバーを改行
			int maxCount = this.MaxByteCountPerLine;
			
			// ピッチ補正
			bool isWrap = this.CharacterWrap;
			Math.Round(this.CharacterPitch, 0, MidpointRounding.AwayFromZero);
			Math.Round(this.LineFeedPitch, 0, MidpointRounding.AwayFromZero);

			// Pieces split at feedable characters are joined back into one line while they still
			// fit. An over-long line is cut, and its tail becomes the next piece, which is itself
			// joined or cut on the next pass.
			for (int i = 0; i < outputLines.Count; i++)
			{
				// 現在変換中の行が\nで終わっていなかった場合
				bool isContLine = false;

				// 最終行は実行しないようにする
				if (!outputLines[i].EndsWith("\n", StringComparison.Ordinal)
					&& i < outputLines.Count - 1)
				{
					isContLine = true;

					// 折り返し設定をしている場合の処理
					if (isWrap)
					{
						// 文字列の横サイズ取得
						Size size1 = dcText.GetTextExtent(outputLines[i]);
						Size size2 = dcText.GetTextExtent(outputLines[i + 1]);

						// 結合サイズが枠サイズより大きい場合
						int textSize = size1.Width + size2.Width;
						// The frame width is checked against the sum of the two extents measured
						// apart, not the extent of the joined string.
						if (textSize > rect.Width)
						{
							isContLine = false;
						}
					}

					// バイト数最大値がある場合の処理
					if (maxCount > 0)
					{
						// 現在行と結合予定の行バイト数集計
						Encoding encode = this.Encoding ?? Encoding.Default;
						int count1 = encode.GetByteCount(outputLines[i]);
						int count2 = encode.GetByteCount(outputLines[i + 1]);

						if (count1 + count2 > maxCount)
						{
							isContLine = false;
						}
					}
				}
				else
				{
					isContLine = false;
				}

				// 次の行と結合
				if (isContLine)
				{
					// After joining, stepping back lets the same line take further pieces until
					// one no longer fits.
					outputLines[i] += outputLines[i + 1];
                    outputLines.RemoveAt(i + 1);

                    // 再度現在行が結合できるかチェック
                    i--;
                    continue;
                }

				string tempLine = outputLines[i];

				// バイト数設定がある場合の折り返し処理
				if (maxCount > 0)
				{
					tempLine = this.TrimByte(tempLine, maxCount);
				}

				// テキスト本体による折り返し処理
				if (isWrap)
				{
					tempLine = this.FitStringWidth(tempLine, rect, dcText);
				}

				// 途切れたエリアを次行に送る
				if (tempLine.Length < outputLines[i].Length)
				{
					// The cut-off tail is inserted right after this line, so it is trimmed by
					// bytes and width again on the next pass.
					outputLines.Insert(i + 1, outputLines[i].Substring(tempLine.Length));
					outputLines[i] = tempLine;
				}
			}

			string editText = string.Empty;
			int outputLinesCount = outputLines.Count;

			// 末行は改行しない
			for (int i = 0; i < outputLinesCount; i++)
			{
				editText += outputLines[i];

				// 取扱中の文字列の最後が"\n"で終わっていなかった場合で
				// 最終行以外は改行
				bool endCr = editText.EndsWith("\n", StringComparison.Ordinal);

				// A newline is added between lines unless the text built so far already ends in
				// one. The last line gets none.
				if (!endCr && i < outputLinesCount - 1)
				{
					editText += "\n";
				}
			}

			return editText;
		}

		/// <summary>
		/// 指定された文字列で分割して分割した文字が含まれた配列を返す
		/// </summary>
		/// <param name="text">対象文字列</param>
		/// <param name="feedableChars">改行指定文字</param>
		/// <returns>文字列配列</returns>
		protected IList<string> SplitFeedableLines(string text, string feedableChars)
		{
			List<string> output = new List<string>();

			// A newline always splits, in addition to the given characters, and each piece keeps
			// its delimiter at its end. Example: with feedable "," the text "a,b\nc" gives "a,",
			// "b\n", "c". An empty text gives an empty list, and a trailing delimiter leaves no
			// empty last piece.
			string addStr = feedableChars + "\n";
			char[] charList = addStr.ToCharArray();

			int start = 0;
			int delim = text.IndexOfAny(charList, start);

			// 改行文字が１個以上見つかる間繰り返す
			while (delim >= 0)
			{
				// 見つかった地点までの文字列を抜き出す
				output.Add(text.Substring(start, delim - start + 1));

				// 見つかった地点の後を検索開始地点にする
				start = delim + 1;

				if (start >= text.Length)
				{
					// 文字列がエンドポイントに到達したら終わり
					delim = -1;
				}
				else
				{
					// 残りの文字列のなかに改行文字があるか検索する
					delim = text.IndexOfAny(charList, start);
				}
			}

			// 見つからなくなったら残りをすべて入れる
			if (start < text.Length)
			{
				output.Add(text.Substring(start));
			}

			return output;
		}

		/// <summary>
		/// Fits the width of the string.
		/// </summary>
		/// <param name="text">The text.</param>
		/// <param name="rectField">The rect field.</param>
		/// <param name="dcText">The dc text.</param>
		/// <returns>Fixed string.</returns>
		protected string FitStringWidth(string text, Rectangle rectField, DCText dcText)
		{
            Math.Round(this.CharacterPitch, 0, MidpointRounding.AwayFromZero);
            Math.Round(this.LineFeedPitch, 0, MidpointRounding.AwayFromZero);

			string output;

			// 全文字数
			int numText = text.Length;

			int wrapPos = -1;
			int i = 0;

			// Grows a prefix one character at a time, taking a surrogate pair as one, and stops at
			// the index of the first character that makes the prefix wider than the field.
			// Example: three characters 10 wide in a 25 wide field overflow at index 2, so two are
			// kept.
			while (i < numText && wrapPos < 0)
			{
				// ｻﾛｹﾞｰﾄﾍﾟｱﾓｰﾄﾞ
				bool isSurrogateMode;

				if (i + 1 < numText)
				{
					isSurrogateMode = char.IsSurrogatePair(text[i], text[i + 1]);
				}
				else
				{
					isSurrogateMode = false;
				}

				string childText;

				if (isSurrogateMode)
				{
					childText = text.Substring(0, i + 2);
				}
				else
				{
					childText = text.Substring(0, i + 1);
				}

				Size size1 = dcText.GetTextExtent(childText);

				// 終点超えチェック
				if (size1.Width > rectField.Width)
				{
					// wrapPos is the start of a character or pair, so the cut never splits a
					// surrogate pair.
					wrapPos = i;
				}

				if (isSurrogateMode)
				{
					i += 2;
				}
				else
				{
					i++;
				}
			}


			// 超過位置検知
			if (wrapPos >= 0)
			{
				// サロゲートペア文字が含まれている場合
				bool isSurrogate;

				if (text.Length > 1)
				{
					isSurrogate = char.IsSurrogatePair(text[0], text[1]);
				}
				else
				{
					isSurrogate = false;
				}

				// At least the first character, both halves if it is a pair, is kept even when it
				// alone is wider than the field.
				if (isSurrogate)
				{
					wrapPos = Math.Max(wrapPos, 2);
				}
				else
				{
					wrapPos = Math.Max(wrapPos, 1);
				}

				// ｺｰﾄﾞに合わせて超過位置文字列を取得
				output = text.Substring(0, wrapPos);
			}
			else
			{
				output = text;
			}

			return output;
		}

		/// <summary>
		/// 指定バイト数と同じバイト文字列で返す
		/// </summary>
		/// <param name="str">対象文字列</param>
		/// <param name="byteCount">指定バイト数</param>
		/// <returns>文字列</returns>
		public string TrimByte(string str, int byteCount)
		{
			string output;

			// With no encoding set this falls back to Encoding.Default. IsDBCSLeadByte tests bytes
			// against the system default ANSI code page, whichever encoding produced them.
			Encoding encode = this.Encoding;
			if (encode == null)
			{
				encode = Encoding.Default;
			}

			byte[] srcByte = encode.GetBytes(str);

			// A string within the limit is returned as it is, without a round trip through the
			// encoding.
			if (srcByte.Length > byteCount)
			{
				if (byteCount > 0)
				{
					// With a limit of 1, a double-byte first character is kept whole as 2 bytes
					// rather than cut in half or dropped.
					if (byteCount == 1)
					{
						if (IsDBCSLeadByte(srcByte[0]) != 0)
						{
							byteCount = 2;
						}
					}
					else
					{
						int characterByte = 0;
						bool shortage = false;

						// Walks whole characters by lead byte and stops before a double-byte
						// character whose trail byte would pass the limit. Example: a limit of 5
						// with two single-byte characters followed by two double-byte ones keeps 4
						// bytes.
						while (characterByte < byteCount && !shortage)
						{
							// 全角文字の開始位置かチェック
							if (IsDBCSLeadByte(srcByte[characterByte]) != 0)
							{
								// 2バイト領域の場合、
								// 1Byte文字足りない場合は切り捨てないと
								// 文字化けしてしまうので切り捨てる。
								if (characterByte + 1 >= byteCount)
								{
									shortage = true;
								}
								else
								{
									characterByte += 2;
								}
							}
							else
							{
								characterByte++;
							}
						}

						byteCount = characterByte;
					}
				}
				else
				{
					// A zero or negative limit on a string that has any bytes yields an empty
					// string.
					byteCount = 0;
				}

				if (byteCount > 0)
				{
					// コード変換して変わる可能性があるため、元となる文字コードで変換する。
					output = encode.GetString(srcByte, 0, byteCount);
				}
				else
				{
					output = string.Empty;
				}
			}
			else
			{
				output = str;
			}

			return output;
		}
	}
}
