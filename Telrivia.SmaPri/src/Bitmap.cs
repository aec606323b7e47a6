/*
 * Holds a palette-based or true-color raster in memory, loads and saves it in the uncompressed
 * Windows BMP layout, and resamples or binarizes it. Pixels live in one byte array per row, Stride
 * bytes long, kept in the row order of the file, so a positive height means bottom-up rows and a
 * negative one top-down. GetPixel and SetPixel map coordinates onto those rows and go through the
 * shared palette for 1, 4 and 8 bit images. Scale and ConvertToMonochrome read the source through
 * GetScaledPixel, which blends four neighbouring pixels, and write into a new Bitmap; Save writes
 * headers, palette and rows back in the order Load reads them.
 */
using System;
using System.Drawing;
using System.IO;
using System.Collections.Generic;

namespace Telrivia.SmaPri
{
	/// <summary>
	/// 単色または16色ビットマップを表すためのクラスです。
	/// </summary>
	internal class Bitmap
	{
		int mWidth;
		/// <summary>
		/// Signed row count as in the BMP header: positive means mData is stored bottom-up,
		/// negative means top-down; Height returns the magnitude.
		/// </summary>
		int mHeight;
		/// <summary>
		/// Bits per pixel; only 1, 4, 8, 24 and 32 are handled, and any other value makes GetPixel
		/// and SetPixel throw InvalidOperationException.
		/// </summary>
		int mBitCount;
		/// <summary>
		/// Palette colors as AARRGGBB ints; pixel values in 1, 4 and 8 bit images are indexes into
		/// it, and SetPixel appends unseen colors in first-use order.
		/// </summary>
		List<int> mColorPalette;
		/// <summary>
		/// One array per row, each Stride bytes long, in the order the rows appear in the file.
		/// </summary>
		List<byte[]> mData;

		#region コンストラクタ

		/// <summary>
		/// 新規インスタンスを生成します。
		/// </summary>
		public Bitmap()
		{
			// Size and bit count stay zero here; Load sets them and adds the palette and rows
			// after calling this constructor.
			mColorPalette = new List<int>();
			mData = new List<byte[]>();
		}

		/// <summary>
		/// 指定されたサイズ・ビット数で新規インスタンスを生成します。
		/// </summary>
		/// <param name="width">画像の幅をピクセル数で指定します。</param>
		/// <param name="height">画像の高さをピクセル数で指定します。</param>
		/// <param name="bitCount">1ピクセルあたりの色数を表すビット数を1,4,8,24,32のいずれかで指定します。</param>
		/// <param name="baseColor">抹消で塗りつぶす基本色を指定します。</param>
		public Bitmap(int width, int height, int bitCount, int baseColor)
		{
			mWidth = width;
			mHeight = height;
			mBitCount = bitCount;

			mColorPalette = new List<int>();
			mData = new List<byte[]>();
			// ラスターデータ格納用の1次元配列を生成。
			int h = this.Height;
			int s = this.Stride;
			// Rows must exist before the fill below, since SetPixel indexes into mData.
			for (int i = 0; i < h; i++)
			{
				byte[] data = new byte[s];
				mData.Add(data);
			}
			for (int y = 0; y < h; y++)
			{
				for (int x = 0; x < mWidth; x++)
				{
					// For 1, 4 and 8 bit images the first call appends baseColor as palette entry
					// 0, so every pixel starts at index 0; for 24 and 32 bits the color bytes are
					// written directly.
					SetPixel(x, y, baseColor);
				}
			}
		}

		#endregion

		#region プロパティ

		/// <summary>
		/// 画像の幅を取得します。
		/// </summary>
		public int Width
		{
			get { return mWidth; }
		}

		/// <summary>
		/// 画像の高さを取得します。
		/// </summary>
		public int Height
		{
			get { return Math.Abs(mHeight); }
		}

		/// <summary>
		/// ラスターデータの１ラインあたりのバイト数を取得します。
		/// </summary>
		private int Stride
		{
			// Rounds the bits of one row up to a multiple of 32 so each row is 4-byte aligned.
			// Example: 10 pixels at 1 bit is 10 bits, 10 / 32 * 4 = 0, and the remainder adds 4,
			// giving 4 bytes; 5 pixels at 24 bits is 120 bits, 12 bytes plus 4 for the remainder,
			// giving 16.
			get
			{
				// ライン単位のビット数を求める。
				int bits = mBitCount * mWidth;
				// ライン単位のバイト数を求める。
				int stride = bits / 32 * 4;
				if (bits % 32 > 0)
				{
					stride = stride + 4;
				}
				return stride;
			}
		}

		#endregion

		#region ピクセル操作メソッド

		/// <summary>
		/// 指定された座標のピクセルの色を取得します。
		/// </summary>
		/// <param name="x">X座標を指定します。</param>
		/// <param name="y">Y座標を指定します。</param>
		/// <returns>指定された座標のピクセルの色を返します。</returns>
		public int GetPixel(int x, int y)
		{
			byte[] data;
			// Bottom-up storage puts row y at mHeight - y - 1, so with height 3 row 0 is mData[2];
			// top-down storage uses y directly.
			if (mHeight > 0)
			{
				data = mData[mHeight - y - 1];
			}
			else
			{
				data = mData[y];
			}

			int index;
			int color;
			switch (mBitCount)
			{
				case 1:
					{
						// Eight pixels per byte, leftmost in the highest bit: x = 10 reads byte 1
						// at shift 5.
						int offset = x / 8;
						int shift = 7 - (x % 8);
						byte v = data[offset];
						index = (v >> shift) & 1;
						color = 0;
						break;
					}
				case 4:
					{
						// Two pixels per byte, even x in the high nibble and odd x in the low
						// nibble.
						int offset = x / 2;
						int shift = 1 - (x % 2);
						byte v = data[offset];
						index = ((v >> (shift * 4)) & 0xf);
						color = 0;
						break;
					}
				case 8:
					{
						index = data[x] & 0xff;
						color = 0;
						break;
					}
				case 24:
					{
						index = -1;
						// True-color rows store blue, green, red per pixel; 24-bit colors come
						// back with alpha 0.
						color = GetIntColor(0, data[x * 3 + 2], data[x * 3 + 1], data[x * 3 + 0]);
						break;
					}
				case 32:
					{
						index = -1;
						color = GetIntColor(data[x * 4 + 3], data[x * 4 + 2], data[x * 4 + 1], data[x * 4 + 0]);
						break;
					}
				default:
					throw new InvalidOperationException();
			}
			// Indexed formats look the index up in the palette; an index past the palette's end
			// yields 0.
			if (index >= 0)
			{
				if (index < mColorPalette.Count)
				{
					color = mColorPalette[index];
				}
				else
				{
					color = 0;
				}
			}
			return color;
		}

		/// <summary>
		/// 倍率合成後、指定された座標のピクセルの色を取得します。
		/// </summary>
		protected int GetScaledPixel(int horizontalScaleFactor1000, int verticalScaleFactor1000, int x, int y)
		{
			// Maps the destination pixel back to source space in thousandths of a pixel: with
			// factor 2000 (2.0x) and x = 3, dX = 1500, so left = 1 and dx = 500, half way to pixel
			// 2. A factor of 0 throws DivideByZeroException.
			int dX = (int)(((long)x) * 1000000 / horizontalScaleFactor1000);
			int dY = (int)(((long)y) * 1000000 / verticalScaleFactor1000);

			int left = dX / 1000;
			int top = dY / 1000;
			int right = left + 1;
			int bottom = top + 1;
			int dx = Math.Max(dX - left * 1000, 0);
			int dy = Math.Max(dY - top * 1000, 0);

			int height = Height;
			// Neighbours past the right or bottom edge are clamped to the last pixel, so edge
			// pixels repeat instead of indexing outside the rows.
			left = Math.Min(Math.Max(left, 0), mWidth - 1);
			top = Math.Min(Math.Max(top, 0), height - 1);
			right = Math.Min(right, mWidth - 1);
			bottom = Math.Min(bottom, height - 1);

			int c0 = GetPixel(left, top);
			int c1 = GetPixel(right, top);
			int c2 = GetPixel(left, bottom);
			int c3 = GetPixel(right, bottom);

			int ret = 0;
			// Bilinear blend done separately on each byte of the color, alpha included, with
			// weights in thousandths.
			for (int shift = 0; shift < 32; shift += 8)
			{
				int v0 = (c0 >> shift) & 0xff;
				int v1 = (c1 >> shift) & 0xff;
				int v2 = (c2 >> shift) & 0xff;
				int v3 = (c3 >> shift) & 0xff;
				int t = v0 * (1000 - dx) + v1 * dx;
				int b = v2 * (1000 - dx) + v3 * dx;
				int v = t * (1000 - dy) + b * dy;
				// The blend is scaled by 1000 × 1000, so adding half of that rounds to nearest;
				// the largest sum, 255,000,000 plus 500,000, still fits in an int.
				v = (v + 500000) / 1000000;
				ret |= ((v & 0xff) << shift);
			}
			return ret;
		}

		/// <summary>
		/// 指定された座標のピクセルに、指定された色を設定します。
		/// </summary>
		/// <param name="x">X座標を指定します。</param>
		/// <param name="y">Y座標を指定します。</param>
		/// <param name="color">AARRGGBB形式で指定された色を指定します。</param>
		public void SetPixel(int x, int y, int color)
		{
			byte[] data;

			// Linear search for an existing palette entry; only the indexed formats below use the
			// result.
			int index = -1;
			int max = mColorPalette.Count;
			for (int i = 0; i < max; i++)
			{
				int c = mColorPalette[i];
				if (color == c)
				{
					index = i;
					break;
				}
			}
			if (mHeight > 0)
			{
				data = mData[mHeight - y - 1];
			}
			else
			{
				data = mData[y];
			}

			switch (mBitCount)
			{
				case 1:
					{
						// A new color is appended only while the palette has room for the format
						// (2, 16 or 256 entries); beyond that IndexOutOfRangeException is thrown
						// and the pixel is left unchanged.
						if (index < 0)
						{
							if (mColorPalette.Count >= 2)
							{
								throw new IndexOutOfRangeException();
							}
							mColorPalette.Add(color);
							index = mColorPalette.Count - 1;
						}
						int offset = x / 8;
						int shift = 7 - (x % 8);
						byte v = data[offset];
						// Clears this pixel's bit, then ORs in the index, leaving the other seven
						// pixels of the byte intact.
						v = (byte)((v & (~(1 << shift))) | (index << shift));
						data[offset] = v;
						break;
					}
				case 4:
					{
						if (index < 0)
						{
							if (mColorPalette.Count >= 16)
							{
								throw new IndexOutOfRangeException();
							}
							mColorPalette.Add(color);
							index = mColorPalette.Count - 1;
						}
						int offset = x / 2;
						int shift = 1 - (x % 2);
						byte v = data[offset];
						v = (byte)((v & (~(15 << (shift * 4)))) | (index << (shift * 4)));
						data[offset] = v;
						break;
					}
				case 8:
					{
						if (index < 0)
						{
							if (mColorPalette.Count >= 256)
							{
								throw new IndexOutOfRangeException();
							}
							mColorPalette.Add(color);
							index = mColorPalette.Count - 1;
						}
						data[x] = (byte)index;
						break;
					}
				case 24:
					{
						// Stored as blue, green, red, the byte order GetPixel reads back; alpha is
						// dropped for 24 bits.
						data[x * 3 + 0] = (byte)((color >> 0) & 0xff);
						data[x * 3 + 1] = (byte)((color >> 8) & 0xff);
						data[x * 3 + 2] = (byte)((color >> 16) & 0xff);
						break;
					}
				case 32:
					{
						data[x * 4 + 0] = (byte)((color >> 0) & 0xff);
						data[x * 4 + 1] = (byte)((color >> 8) & 0xff);
						data[x * 4 + 2] = (byte)((color >> 16) & 0xff);
						data[x * 4 + 3] = (byte)((color >> 24) & 0xff);
						break;
					}
				default:
					throw new InvalidOperationException();
			}
		}

		/// <summary>
		/// HSL lightness: the mean of the largest and smallest RGB channel, alpha ignored. For red
		/// 255, green 128, blue 0 it gives (0 + 255) / 2 = 127.
		/// </summary>
		public static int GetLightness(int color)
		{
			int b = (color >> 0) & 0xff;
			int g = (color >> 8) & 0xff;
			int r = (color >> 16) & 0xff;
			int max = 0;
			max = Math.Max(max, b);
			max = Math.Max(max, g);
			max = Math.Max(max, r);
			int min = 255;
			min = Math.Min(min, b);
			min = Math.Min(min, g);
			min = Math.Min(min, r);
			int ret = (min + max) / 2;
			return ret;
		}

		/// <summary>
		/// Weighted brightness 299·R + 587·G + 114·B, ranging from 0 to 255000 for white;
		/// ConvertToMonochrome's threshold and error terms use this scale.
		/// </summary>
		private static int GetBrightnessInt(int color)
		{
			int b = (color >> 0) & 0xff;
			int g = (color >> 8) & 0xff;
			int r = (color >> 16) & 0xff;
			int dir = (299 * r + 587 * g + 114 * b);
			return dir;
		}

		#endregion

		#region 画像変換・操作メソッド

		/// <summary>
		/// 指定されたビットマップファイルを読み込み、インスタンスを生成します。
		/// </summary>
		/// <param name="pathName">ビットマップファイルのパス名を指定します。</param>
		/// <returns>生成された Bitmap のインスタンスを返します。</returns>
		public static Bitmap Load(string pathName)
		{
			Bitmap ret;
			// The file is opened read-only and closed once Load(Stream) returns or throws.
			using (FileStream fileStream = new FileStream(pathName, FileMode.Open, FileAccess.Read))
			{
				ret = Load(fileStream);
			}
			return ret;
		}

		/// <summary>
		/// 指定された入力ストリームからビットマップを読み込み、インスタンスを生成します。
		/// </summary>
		/// <param name="inputStream">指定されたストリームから Bitmap クラスのインスタンスを生成します。</param>
		/// <returns>生成された Bitmap のインスタンスを返します。</returns>
		public static Bitmap Load(Stream inputStream)
		{
			int clipInfoSize;
			int headerSize;

			Bitmap ret = new Bitmap();
			// 基本ビットマップファイル情報(14バイト)を読み込む。
			byte[] fileInfo = new byte[14];
			// Every read below must return the full requested count; a short read, a missing BM
			// signature or an inconsistent field raises IOException.
			int fileInfoReadSize = inputStream.Read(fileInfo, 0, fileInfo.Length);
			if (fileInfoReadSize != fileInfo.Length)
			{
				throw new IOException();
			}
			if (fileInfo[0] != 0x42)
			{
				throw new IOException();
			}
			if (fileInfo[1] != 0x4d)
			{
				throw new IOException();
			}
			// The value at offset 10 of the file header is where pixel data starts in the file; it
			// is checked against the header and palette sizes below.
			int size = BytesToInteger(fileInfo, 10);
			// クリップ情報(4バイト)を読み込む。
			byte[] clipInfoSizeData = new byte[4];
			int clipInfoSizeReadSize = inputStream.Read(clipInfoSizeData, 0, clipInfoSizeData.Length);
			if (clipInfoSizeReadSize != clipInfoSizeData.Length)
			{
				throw new IOException();
			}
			clipInfoSize = BytesToInteger(clipInfoSizeData, 0);
			// clipInfoSize is the info header's own length from its first four bytes; it must
			// cover at least the fields read below, through the bit count at 14 and 15, and fit
			// before the pixel data offset.
			if (clipInfoSize < 16 || clipInfoSize > size - fileInfo.Length)
			{
				throw new IOException();
			}
			// On seekable streams, a header longer than the remaining data is rejected before its
			// buffer is allocated.
			if (inputStream.CanSeek && clipInfoSize - clipInfoSizeData.Length > inputStream.Length - inputStream.Position)
			{
				throw new IOException();
			}
			// ビットマップデータ情報(40バイト～)を読み込む。
			byte[] header = new byte[clipInfoSize];
			// The four length bytes are copied in front so offsets in header match the info header
			// layout: width at 4, height at 8, bit count at 14.
			Array.Copy(clipInfoSizeData, 0, header, 0, clipInfoSizeData.Length);
			int headerReadSize = inputStream.Read(header, clipInfoSizeData.Length, header.Length - clipInfoSizeData.Length);
			if (headerReadSize != header.Length - clipInfoSizeData.Length)
			{
				throw new IOException();
			}
			ret.mWidth = BytesToInteger(header, 4);
			ret.mHeight = BytesToInteger(header, 8);
			ret.mBitCount = BytesToShort(header, 14);
			// Width must be positive; height may be negative for top-down rows, but not zero or
			// int.MinValue, whose magnitude does not fit in Height.
			if (ret.mWidth <= 0 || ret.mHeight == 0 || ret.mHeight == int.MinValue)
			{
				throw new IOException();
			}
			switch (ret.mBitCount)
			{
				case 1:
				case 4:
				case 8:
				case 24:
				case 32:
					break;
				default:
					throw new IOException();
			}
			// Guards the int multiplication in Stride so the bits of one row cannot overflow.
			if ((long)ret.mBitCount * ret.mWidth > int.MaxValue - 31)
			{
				throw new IOException();
			}
			// The compression field is checked only when the header reaches it, and any nonzero
			// value is rejected.
			if (20 < header.Length)
			{
				int compressType = BytesToInteger(header, 16);
				if (compressType != 0)
				{
					throw new IOException();
				}
			}
			// headerSize is taken from the color-count field at offset 32 and used as the number
			// of palette entries; a header too short for that field counts as zero.
			if (36 < header.Length)
			{
				headerSize = BytesToInteger(header, 32);
			}
			else
			{
				headerSize = 0;
			}
			// A count of 0 means a full palette for indexed formats, 2, 16 or 256 entries;
			// true-color images then read no palette.
			if (headerSize == 0)
			{
				if (ret.mBitCount <= 8)
				{
					headerSize = 1 << ret.mBitCount;
				}
			}
			// 想定したバイト数と比較して正しいかチェック。

			if (headerSize < 0)
			{
				throw new IOException();
			}
			// Pixel data must start right after header and palette: for a 40-byte header and 2
			// colors the offset must be 14 + 40 + 8 = 62.
			if ((long)size != (long)fileInfo.Length + header.Length + (long)headerSize * 4)
			{
				throw new IOException();
			}

			// パレットデータ(ヘッダサイズ×４バイト)を読み込む。
			byte[] color = new byte[4];
			for (int i = 0; i < headerSize; i++)
			{
				int colorReadSize = inputStream.Read(color, 0, color.Length);
				if (colorReadSize != color.Length)
				{
					throw new IOException();
				}
				// Each entry is stored blue, green, red, reserved and becomes an AARRGGBB int.
				int c = GetIntColor(color);
				ret.mColorPalette.Add(c);
			}

			// アライメントサイズを求める。
			int stride = ret.Stride;
			// ラスターデータを読み込む。
			int height = ret.Height;
			// Seekable streams must hold enough bytes for all rows before any row is read.
			if (inputStream.CanSeek && (long)stride * height > inputStream.Length - inputStream.Position)
			{
				throw new IOException();
			}
			// Rows are kept in file order; GetPixel and SetPixel handle bottom-up versus top-down
			// through the sign of mHeight.
			for (int i = 0; i < height; i++)
			{
				byte[] buffer = new byte[stride];
				int read = inputStream.Read(buffer, 0, buffer.Length);
				if (read != buffer.Length)
				{
					throw new IOException();
				}
				ret.mData.Add(buffer);
			}
			return ret;
		}

		/// <summary>
		/// 指定されたビットマップファイルの内容を読み込み、インスタンスを生成します。
		/// </summary>
		/// <param name="bitmapFileData">ビットマップファイルの内容を指定します。</param>
		/// <returns>生成された Bitmap のインスタンスを返します。</returns>
		public static Bitmap Load(byte[] bitmapFileData)
		{
			// Parses a whole BMP file held in memory through Load(Stream).
			Bitmap ret;
			//MemoryStream の取得・解放・Bitmapインスタンス取得はusingブロック内で行う
			using (MemoryStream ms = new MemoryStream(bitmapFileData))
			{
				ret = Load(ms);
			}
			return ret;
		}

		/// <summary>
		/// 指定された倍率で拡大／縮小した画像を生成します。
		/// </summary>
		/// <param name="horizontalScaleFactor">水平上の倍率を指定します。</param>
		/// <param name="verticalScaleFactor">垂直上の倍率を指定します。</param>
		/// <returns>生成された Bitmap のインスタンスを返します。</returns>
		public Bitmap Scale(float horizontalScaleFactor, float verticalScaleFactor)
		{
			// Output size is truncated toward zero and the result is always 24-bit, filled with
			// color 0 before every pixel is overwritten; the height keeps the sign of mHeight, so
			// a top-down source gives a top-down result.
			int width = (int)(mWidth * horizontalScaleFactor);
			int height = (int)(mHeight * verticalScaleFactor);
			Bitmap ret = new Bitmap(width, height, 24, 0);
			// Factors become thousandths by truncation here, whereas ConvertToMonochrome rounds
			// them.
			int h1000 = (int)(horizontalScaleFactor * 1000);
			int v1000 = (int)(verticalScaleFactor * 1000);
			int m = Math.Abs(height);
			for (int y = 0; y < m; y++)
			{
				for (int x = 0; x < width; x++)
				{
					int c = GetScaledPixel(h1000, v1000, x, y);
					ret.SetPixel(x, y, c);
				}
			}
			return ret;
		}

		/// <summary>
		/// 必要サイズで単色化した画像を設定位置設定で生成します。
		/// </summary>
		/// <param name="width">画像の幅を指定します。</param>
		/// <param name="height">画像の高さを指定します。</param>
		/// <param name="horizontalScaleFactor">水平の拡大率を指定します。</param>
		/// <param name="verticalScaleFactor">垂直の拡大率を指定します。</param>
		/// <param name="horizontalAlignment">水平の設定位置を指定します。</param>
		/// <param name="verticalAlignment">垂直の設定位置を指定します。</param>
		/// <param name="binarizationMethod">2値化の方法を指定します。</param>
		/// <returns>生成された Bitmap のインスタンスを返します。</returns>
		public Bitmap ConvertToMonochrome(int width, int height, float horizontalScaleFactor, float verticalScaleFactor, HorizontalAlignmentType horizontalAlignment, VerticalAlignmentType verticalAlignment, BinarizationMethodType binarizationMethod)
		{
			int sX;
			int sY;
			// Factors are rounded to thousandths: 1.5 becomes 1500.
			int h1000 = (int)(horizontalScaleFactor * 1000 + 0.5f);
			int v1000 = (int)(verticalScaleFactor * 1000 + 0.5f);

			// Scaled source size, rounded and clipped to the target: a 40-pixel-wide image at 1.5
			// gives (40 × 1500 + 500) / 1000 = 60.
			int w = (mWidth * h1000 + 500) / 1000;
			w = Math.Min(w, width);
			int h = (Math.Abs(mHeight * v1000) + 500) / 1000;
			h = Math.Min(h, height);

			// Offsets place the scaled image in the target; for width 100 and w 60, centering
			// gives sX = 20 and right alignment 40. AlignEven and unknown values fall to the
			// default of 0.
			switch (horizontalAlignment)
			{
				case HorizontalAlignmentType.AlignLeft:
					{
						sX = 0;
						break;
					}
				case HorizontalAlignmentType.AlignCenter:
					{
						sX = (width - w) / 2;
						break;
					}
				case HorizontalAlignmentType.AlignRight:
					{
						sX = width - w;
						break;
					}
				default:
					{
						sX = 0;
						break;
					}
			}
			switch (verticalAlignment)
			{
				case VerticalAlignmentType.AlignTop:
					{
						sY = 0;
						break;
					}
				case VerticalAlignmentType.AlignCenter:
					{
						sY = (height - h) / 2;
						break;
					}
				case VerticalAlignmentType.AlignBottom:
					{
						sY = height - h;
						break;
					}
				default:
					{
						sY = 0;
						break;
					}
			}

			int black = Bitmap.GetIntColor(0, 0, 0, 0);
			int white = Bitmap.GetIntColor(0, 255, 255, 255);

			// The white fill makes white palette index 0; black becomes index 1 on its first
			// SetPixel, so the 1-bit palette holds at most these two entries.
			Bitmap ret = new Bitmap(width, height, 1, white);
			// Error buffers indexed by row: pc1 carries error into the current column and pc2
			// collects error for the next one, because the scan runs column by column.
			int[] pc1 = new int[h];
			int[] pc2 = new int[h];
			// Midpoint of the 0 to 255000 brightness scale.
			float l = 127500;
			for (int x = 0; x < w; x++)
			{
				// Starting a column moves the collected errors into pc1 and clears pc2 for the
				// next column.
				Array.Copy(pc2, 0, pc1, 0, h);
				Array.Clear(pc2, 0, pc2.Length);
				for (int y = 0; y < h; y++)
				{
					int c = GetScaledPixel(h1000, v1000, x, y);
					int d = GetBrightnessInt(c);
					int g = d + pc1[y];
					int nc;
					int err;
					if (g < l)
					{
						nc = black;
						err = g;
					}
					else
					{
						nc = white;
						err = g - 255000;
					}
					int xx = x + sX;
					int yy = y + sY;
					if ((0 <= xx && xx < width) && (0 <= yy && yy < height))
					{
						// On odd rows and columns of a mid-gray pixel, brightness strictly between
						// 85000 and 170000, if the row above in this 2×2 block is one color and
						// the current row the other, the right column is swapped so the block
						// becomes diagonal. Only output pixels change; the error values stay as
						// computed.
						if (y % 2 == 1 && x % 2 == 1 && 85000 < d && d < 170000)
						{
							// アイランド防止
							int c1 = ret.GetPixel(xx, yy - 1);
							if (nc != c1)
							{
								int c2 = ret.GetPixel(xx - 1, yy - 1);
								int c3 = ret.GetPixel(xx - 1, yy);
								if (c2 == c1 && c3 == nc)
								{
									ret.SetPixel(xx, yy - 1, nc);
									nc = c1;
								}
							}
						}
						ret.SetPixel(xx, yy, nc);
					}

					// Floyd–Steinberg weights turned for a column scan: 7/16 to the next pixel
					// down in this column, and 3/16, 5/16 and 1/16 to the previous, same and next
					// row of the next column. Threshold mode skips this, so each pixel is judged
					// on its own brightness.
					if (binarizationMethod == BinarizationMethodType.ErrorDiffusion)
					{
						if (y + 1 < h)
						{
							pc1[y + 1] += err * 7 / 16;
						}
						if (y - 1 >= 0)
						{
							pc2[y - 1] += err * 3 / 16;
						}
						pc2[y] += err * 5 / 16;
						if (y + 1 < h)
						{
							pc2[y + 1] += err / 16;
						}
					}
				}
			}
			return ret;
		}

		/// <summary>
		/// 指定されたストリームにビットマップを出力します。
		/// </summary>
		/// <param name="stream">出力先のストリームを指定します。</param>
		public void Save(Stream stream)
		{
			// Empty images write nothing at all; top-down ones keep their negative height.
			if (mHeight != 0 && mWidth > 0)
			{
				// File layout: 14-byte file header, 40-byte info header, 4 bytes per palette
				// entry, then the rows exactly as stored.
				byte[] fileInfo = new byte[14];
				byte[] bitmapData = new byte[40];
				int s = 0;
				s = s + fileInfo.Length;
				s = s + bitmapData.Length;
				s = s + mColorPalette.Count * 4;
				int imageSize = 0;
				foreach (byte[] buffer in mData)
				{
					imageSize = imageSize + buffer.Length;
				}
				// s is the pixel data offset and size the whole file: a 1-bit, 2-color image 10 ×
				// 3 writes s = 14 + 40 + 8 = 62 and size = 62 + 3 × 4 = 74.
				int size = s + imageSize;

				// BM
				fileInfo[0] = 0x42;
				fileInfo[1] = 0x4d;
				// total file size
				IntegerToBytes(size, fileInfo, 2);
				// total offset size
				IntegerToBytes(s, fileInfo, 10);
				// The file header goes out before the info header, the order Load reads them.
				stream.Write(fileInfo, 0, fileInfo.Length);
				// Header
				IntegerToBytes(bitmapData.Length, bitmapData, 0);
				// width
				IntegerToBytes(mWidth, bitmapData, 4);
				// height
				IntegerToBytes(mHeight, bitmapData, 8);
				// planes
				ShortToBytes((short)1, bitmapData, 12);
				// bit count
				ShortToBytes((short)mBitCount, bitmapData, 14);
				// compress type
				IntegerToBytes(0, bitmapData, 16);
				// image size
				IntegerToBytes(imageSize, bitmapData, 20);
				// width/meter
				IntegerToBytes(0, bitmapData, 24);
				// height/meter
				IntegerToBytes(0, bitmapData, 28);
				// color count
				IntegerToBytes(mColorPalette.Count, bitmapData, 32);
				// important color count
				IntegerToBytes(0, bitmapData, 36);
				stream.Write(bitmapData, 0, bitmapData.Length);
				// The color count written at offset 32 equals the palette length, so Load reads
				// back exactly this many entries whenever it is nonzero.
				foreach (int c in mColorPalette)
				{
					byte[] color = GetByteArrayColor(c);
					stream.Write(color, 0, color.Length);
				}
				// Rows go out in stored order, which is the file order Load read them in.
				foreach (byte[] buffer in mData)
				{
					stream.Write(buffer, 0, buffer.Length);
				}
			}
		}

		#endregion

		#region ユーティリティメソッド群

		/// <summary>
		/// Takes bytes in blue, green, red, alpha order, as in a BMP palette entry.
		/// </summary>
		protected static int GetIntColor(byte[] color)
		{
			int c = GetIntColor(color[3], color[2], color[1], color[0]);
			return c;
		}

		/// <summary>
		/// Packs channels into AARRGGBB; GetIntColor(0, 255, 255, 255) is white, 0x00FFFFFF.
		/// </summary>
		public static int GetIntColor(byte a, byte r, byte g, byte b)
		{
			int ret = 0;
			ret |= (b & 0xff);
			ret |= ((g << 8) & 0xff00);
			ret |= ((r << 16) & 0xff0000);
			ret |= ((a << 24) & unchecked((int)0xff000000));
			return ret;
		}

		/// <summary>
		/// Inverse of GetIntColor(byte[]): blue, green, red, alpha bytes.
		/// </summary>
		protected static byte[] GetByteArrayColor(int color)
		{
			return new byte[] {
				(byte)(color >> 0 & 0xff),
				(byte)(color >> 8 & 0xff),
				(byte)(color >> 16 & 0xff),
				(byte)(color >> 24 & 0xff)
			};
		}

		protected static short BytesToShort(byte[] bytes, int start)
		{
			short ret = 0;
			ret |= (short)(bytes[start++] & 0xff);
			ret |= (short)((bytes[start++] << 8) & 0xff00);
			return ret;
		}

		/// <summary>
		/// Little-endian 32-bit read, as in BMP headers; BytesToShort reads 16 bits the same way.
		/// </summary>
		protected static int BytesToInteger(byte[] bytes, int start)
		{
			int ret = 0;
			ret |= (bytes[start++] & 0xff);
			ret |= ((bytes[start++] << 8) & 0xff00);
			ret |= ((bytes[start++] << 16) & 0xff0000);
			ret |= ((bytes[start++] << 24) & unchecked((int)0xff000000));
			return ret;
		}

		protected static void ShortToBytes(short value, byte[] bytes, int start)
		{
			bytes[start++] = (byte)(value & 0xff);
			bytes[start++] = (byte)((value >> 8) & 0xff);
		}

		/// <summary>
		/// Little-endian 32-bit write, the inverse of BytesToInteger.
		/// </summary>
		protected static void IntegerToBytes(int value, byte[] bytes, int start)
		{
			bytes[start++] = (byte)(value & 0xff);
			bytes[start++] = (byte)((value >> 8) & 0xff);
			bytes[start++] = (byte)((value >> 16) & 0xff);
			bytes[start++] = (byte)((value >> 24) & 0xff);
		}

		#endregion
	}
}
