/*
 * Converts bitmaps to 1-bit black-and-white images and gives pixel access to an existing 1-bit
 * bitmap. A Bitmap2 locks its bitmap as 1bpp indexed and copies the pixel bits into a managed byte
 * array. GetPixel, SetPixel and Fill all work on that copy, and the bits are written back and the
 * lock released only on Dispose through IDisposable, so the bitmap should not be used before then.
 * The static TransformFormatBy methods lock a source as 24bpp RGB and read each pixel as a Color.
 * They choose black or white by a fixed brightness threshold, by SetPixel's lightness rule with an
 * error check, or by error diffusion, writing through a Bitmap2 in a using block.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace Telrivia.SmaPri.Drawing
{
	using Bitmap = System.Drawing.Bitmap;

	public class Bitmap2 : IDisposable
	{
		#region プロパティ

		public enum BinarizationMethodTypes
		{
			Threshold,
			ErrorDiffusion,
		}

		#endregion

		#region フィールド

		bool	mDisposed;
		Bitmap	mBitmap;
		BitmapData	mBitmapData;
		/// <summary>
		/// Managed copy of every locked row, top row first whatever the sign of the stride; each
		/// byte holds eight pixels, leftmost in the highest bit.
		/// </summary>
		byte[]	mBytesData;
		/// <summary>
		/// True when palette entry 0 is not black: a clear bit then means white and a set bit
		/// black, while false means a clear bit is black.
		/// </summary>
		bool mReverseBit;

		#endregion

		#region コンストラクタ

		public Bitmap2(Bitmap bitmap)
		{
			this.mDisposed = false;

			this.mBitmap = bitmap;

			Rectangle lockRectangle = new Rectangle(0, 0, this.mBitmap.Width, this.mBitmap.Height);
			// Requests the pixels as read-write 1bpp indexed bits; the lock stays held until
			// Dispose(true) releases it.
			this.mBitmapData = this.mBitmap.LockBits(lockRectangle, ImageLockMode.ReadWrite, PixelFormat.Format1bppIndexed);

			IntPtr scanHead = GetScanHead(this.mBitmapData);
			// Height times the absolute stride covers every row including padding, so one copy
			// from the lowest address found by GetScanHead takes the whole block.
			this.mBytesData = new Byte[this.mBitmapData.Height * Math.Abs(this.mBitmapData.Stride)];
			Marshal.Copy(scanHead, this.mBytesData, 0, this.mBytesData.Length);

			// 白黒（黒白）反転判定
			this.mReverseBit = ! (this.mBitmap.Palette.Entries[0].ToArgb() == Color.Black.ToArgb());
		}

		/// <summary>
		/// Passing false skips the write-back and unlock, so edits made since construction never
		/// reach the bitmap.
		/// </summary>
		~Bitmap2()
		{
			// ファイナライザから呼び出された場合は、falseを渡す。
			this.Dispose(false);

		}

		#endregion

		#region メソッド

		#region IDisposable

		void IDisposable.Dispose()
		{
			// Dispose()から呼び出された場合は、trueを渡す。
			this.Dispose(true);

			// ファイナライザの呼出しを抑止
			// ファイナライズされると、小さい数字のバーコードが途切れる現象が発生していたため、対策を行う
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Disposeパターンの実装(派生クラスでオーバーライドする場合は、このメソッドを呼び出すこと)
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			// この時点で、disposingがfalseのときは、
			// ファイナライザから呼び出さ写れた場合なので、
			// マネージリソースの解放処理は必要ない。

			// このオブジェクトで保持する全てのアンマネージリソースについて、
			// 以下のように解放処理を記述する。
			// 解放処理

			if (!this.mDisposed)
			{
				// Copies the edited bits back over the locked memory before unlocking; any
				// exception from UnlockBits is swallowed.
				if (disposing && this.mBitmapData != null)
				{
					IntPtr scanHead = Bitmap2.GetScanHead(this.mBitmapData);
					Marshal.Copy(this.mBytesData, 0, scanHead, this.mBytesData.Length);
					try
					{
						this.mBitmap.UnlockBits(this.mBitmapData);
					}
					catch
					{
					}
				}
			}

			// Set on every call, so a later Dispose does nothing more.
			this.mDisposed = true;
		}

		#endregion
		

		public void Fill(Color color)
		{
			byte blackPixel;
			byte whitePixel;

			if (this.mReverseBit)
			{
				blackPixel = 0xFF;
				whitePixel = 0x00;
			}
			else
			{
				blackPixel = 0x00;
				whitePixel = 0xFF;
			}

			byte fillBits;
			int lightness = Bitmap2.GetLightness(color);
			// Lightness below 128 fills with the black byte; every byte, padding included, gets
			// the same value, so eight pixels change per byte.
			if (lightness < 128)
			{
				fillBits = blackPixel;
			}
			else
			{
				fillBits = whitePixel;
			}
			int length = this.mBytesData.Length;
			for (int index = 0; index < length; index++)
			{
				this.mBytesData[index] = fillBits;
			}
		}

		public Color GetPixel(int x, int y)
		{
			int index;

			int stride = this.mBitmapData.Stride;
			if (stride < 0)
			{
				// A negative stride means a bottom-up bitmap, where row y lies Height - y - 1 rows
				// above the lowest address, which is where the buffer starts.
				index = (this.mBitmapData.Height - y - 1) * Math.Abs(stride);
			}
			else
			{
				index = y * stride;
			}
			index += (x / 8);

			byte uint8Value = this.mBytesData[index];

			byte test = 0x01;
			// Pixel x is bit 7 - x % 8 of its byte; for x = 10 that is byte 1 with mask 0x20.
			test <<= 7 - (x % 8);

			Color color;
			if ((uint8Value & test) == 0)
			{
				if (this.mReverseBit)
				{
					color = Color.White;
				}
				else
				{
					color = Color.Black;
				}
			}
			else
			{
				if (this.mReverseBit)
				{
					color = Color.Black;
				}
				else
				{
					color = Color.White;
				}
			}
			return color;
		}

		public float SetPixel(int x, int y, Color color)
		{
			int index;
			int error;

			int stride = this.mBitmapData.Stride;
			if (stride < 0)
			{
				index = (this.mBitmapData.Height - y - 1) * Math.Abs(stride);
			}
			else
			{
				index = y * stride;
			}
			index += (x / 8);

			byte uint8Value = this.mBytesData[index];

			byte test = 0x01;
			test <<= 7 - (x % 8);

			int lightness = Bitmap2.GetLightness(color);
			if (lightness < 128)
			{
				if (this.mReverseBit)
				{
					uint8Value |= test;
				}
				else
				{
					uint8Value = (byte)(uint8Value & ~test);
				}
				// Error is the lightness lost by rounding down to black, and below it the negative
				// gap to white; lightness 100 returns 100 / 255 ≈ 0.39, lightness 200 returns (200
				// - 255) / 255 ≈ -0.22.
				error = lightness;
			}
			else
			{
				if (this.mReverseBit)
				{
					uint8Value = (byte)(uint8Value & ~test);
				}
				else
				{
					uint8Value |= test;
				}
				error = lightness - 255;
			}
			this.mBytesData[index] = uint8Value;

			return ((float)error / 255.0f);
		}

		#endregion

		#region クラスメソッド

		public static int GetLightness(Color color)
		{
			int maxLightness = 0;
			maxLightness = Math.Max(maxLightness, (int)color.B);
			maxLightness = Math.Max(maxLightness, (int)color.G);
			maxLightness = Math.Max(maxLightness, (int)color.R);
			int minLightness = 255;
			minLightness = Math.Min(minLightness, (int)color.B);
			minLightness = Math.Min(minLightness, (int)color.G);
			minLightness = Math.Min(minLightness, (int)color.R);
			// HSL lightness, the integer mean of the largest and smallest channel; pure red (255,
			// 0, 0) gives 127, so Fill and SetPixel treat it as black.
			int lightness = (minLightness + maxLightness) / 2;

			return lightness;
		}

		/// <summary>
		/// 輝度 (BT.601) を取得する
		/// http://en.wikipedia.org/wiki/YCbCr 
		/// http://en.wikipedia.org/wiki/Luminance 
		/// </summary>
		private static int GetBrightnessInt(Color color)
		{
			// The weights sum to 1000, so results run from 0 for black to 255000 for white.
			int brightness = 299 * color.R + 587 * color.G + 114 * color.B;
			return brightness;
		}

		/// <summary>
		/// 自動しきい値アルゴリズムによりモノクロ化する
		/// </summary>
		private static Bitmap TransformFormatByAutomatic(Bitmap bitmap)
		{
			// New 1-bit bitmap.
			Bitmap output = new Bitmap(bitmap.Width, bitmap.Height, PixelFormat.Format1bppIndexed);

			// Plock the whole image.
			Rectangle lockRectangle = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
			// The source is read as 24bpp RGB, so GetPixelFrom24BppBitmapData can assume three
			// bytes per pixel.
			BitmapData bitmapData = bitmap.LockBits(lockRectangle, ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);

			try
			{
				IntPtr scanHead = Bitmap2.GetScanHead(bitmapData);
				Byte[] bytesData = new Byte[bitmapData.Height * Math.Abs(bitmapData.Stride)];
				Marshal.Copy(scanHead, bytesData, 0, bytesData.Length);

				float error = 0;
				// Dither.
				using (Bitmap2 output2 = new Bitmap2(output))
				{
					// SetPixel picks each bit by lightness, and the absolute error it returns is
					// summed over all pixels.
					for (int x = 0; x < bitmap.Width; x++)
					{
						for (int y = 0; y < bitmap.Height; y++)
						{
							Color pixel = Bitmap2.GetPixelFrom24BppBitmapData(bitmapData, bytesData, x, y);
							float err = output2.SetPixel(x, y, pixel);
							error += Math.Abs(err);
						}
					}
				}

				// If the mean absolute error per pixel reaches 0.05, the result is disposed and
				// null returned; a 100 x 100 image fails once the sum reaches 500.
				if (error >= bitmap.Width * bitmap.Height * 0.05)
				{
					output.Dispose();
					output = null;
				}
			}
			finally
			{
				bitmap.UnlockBits(bitmapData);
			}
			return output;
		}

		public static Bitmap TransformFormatByThreshold(Bitmap bitmap)
		{
			// New 1-bit bitmap.
			Bitmap output = new Bitmap(bitmap.Width, bitmap.Height, PixelFormat.Format1bppIndexed);

			// Plock the whole image.
			Rectangle lockRectangle = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
			BitmapData bitmapData = bitmap.LockBits(lockRectangle, ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);

			try
			{
				IntPtr scanHead = Bitmap2.GetScanHead(bitmapData);
				Byte[] bytesData = new Byte[bitmapData.Height * Math.Abs(bitmapData.Stride)];
				Marshal.Copy(scanHead, bytesData, 0, bytesData.Length);

				// 0x1F4 * 0xFF is 127500, half the 255000 maximum of GetBrightnessInt, so pixels
				// below mid brightness turn black.
				const int threshold = 0x1F4 * 0xFF;

				// Dither.
				using (Bitmap2 output2 = new Bitmap2(output))
				{
					for (int x = 0; x < bitmap.Width; x++)
					{
						for (int y = 0; y < bitmap.Height; y++)
						{
							Color pixel = Bitmap2.GetPixelFrom24BppBitmapData(bitmapData, bytesData, x, y);
							int brightness = Bitmap2.GetBrightnessInt(pixel);
							Color color;
							if (brightness < threshold)
							{
								color = Color.Black;
							}
							else
							{
								color = Color.White;
							}
							output2.SetPixel(x, y, color);
						}
					}

				}
			}
			finally
			{
				bitmap.UnlockBits(bitmapData);
			}

			return output;
		}

		public static Bitmap TransformFormatByErrorDiffusion(Bitmap bitmap)
		{
			// New 1-bit bitmap.
			Bitmap output = new Bitmap(bitmap.Width, bitmap.Height, PixelFormat.Format1bppIndexed);

			// Plock the whole image.
			Rectangle lockRectangle = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
			BitmapData bitmapData = bitmap.LockBits(lockRectangle, ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);

			try
			{
				int width = bitmapData.Width;
				int height = bitmapData.Height;

				IntPtr scanHead = Bitmap2.GetScanHead(bitmapData);
				Byte[] bytesData = new Byte[height * Math.Abs(bitmapData.Stride)];
				Marshal.Copy(scanHead, bytesData, 0, bytesData.Length);

				const float THRESHOLD = 0x1F4 * 0xFF;

				// Each entry starts as a pixel's brightness and gains error pushed from processed
				// neighbours; indexed x + y * width.
				int[] errors = new int[height * width];
				for (int x = 0; x < width; x++)
				{
					for (int y = 0; y < height; y++)
					{
						Color pixel = Bitmap2.GetPixelFrom24BppBitmapData(bitmapData, bytesData, x, y);
						errors[x + y * width] = Bitmap2.GetBrightnessInt(pixel);
					}
				}

				// Dither.
				using (Bitmap2 output2 = new Bitmap2(output))
				{
					// Columns form the outer loop and rows the inner one, so the pixels still
					// ahead are lower rows of this column and the whole next column.
					for (int x = 0; x < width; x++)
					{
						for (int y = 0; y < height; y++)
						{
							Color color;
							int error;
							int oldPixel = errors[x + y * width];

							if (oldPixel < THRESHOLD)
							{
								color = Color.Black;
								error = oldPixel;
							}
							else
							{
								color = Color.White;
								error = oldPixel - 1 * 255 * 1000;
							}

							// At odd x and odd y with a mid-gray value (between 85000 and 170000),
							// if the pixel above differs from the new color while the top-left
							// pixel matches the one above and the left pixel matches the new
							// color, the two vertical pixels swap colors; x and y are at least 1
							// here, so those neighbours exist.
							if (y % 2 == 1 && x % 2 == 1)
							{
								if (oldPixel > 1 * 255 * 1000 / 3 * 1 && oldPixel < 1 * 255 * 1000 / 3 * 2)
								{
									Color output2Pixel = output2.GetPixel(x, y - 1);
									if (color != output2Pixel)
									{
										Color output2PixelLeft = output2.GetPixel(x - 1, y - 1);
										Color output2Pixelup = output2.GetPixel(x - 1, y);
										if (output2PixelLeft == output2Pixel && output2Pixelup == color)
										{
											output2.SetPixel(x, y - 1, color);
											color = output2Pixel;
										}
									}
								}
							}

							output2.SetPixel(x, y, color);

							// Error goes 7/16 to the next row of this column and 3/16, 5/16 and
							// 1/16 to the previous, same and next rows of the next column,
							// skipping edges; integer division truncates, so error 120000 passes
							// 52500 down.
							if (y + 1 < height)
							{
								errors[x + (y + 1) * width] += error * 7 / 16;
							}
							if (x + 1 < width)
							{
								if ((y - 1) >= 0)
								{
									errors[x + 1 + (y - 1) * width] += error * 3 / 16;
								}

								errors[x + 1 + y * width] += error * 5 / 16;
								if (y + 1 < height)
								{
									errors[x + 1 + (y + 1) * width] += error * 1 / 16;
								}
							}
						}
					}
				}
			}
			finally
			{
				bitmap.UnlockBits(bitmapData);
			}

			return output;
		}

		private static IntPtr GetScanHead(BitmapData bitmapData)
		{
			IntPtr scanHead;
			int stride = bitmapData.Stride;
			if (stride < 0)
			{
				// A bottom-up bitmap's Scan0 points at the top row, the highest address, so the
				// lowest lies Height - 1 strides below; Height 4 and Stride -100 give Scan0 - 300.
				scanHead = new IntPtr(bitmapData.Scan0.ToInt64() - (bitmapData.Height - 1) * Math.Abs(stride));
			}
			else
			{
				scanHead = bitmapData.Scan0;
			}
			return scanHead;
		}

		private static Color GetPixelFrom24BppBitmapData(BitmapData bitmapData, Byte[] bytesData, int x, int y)
		{
			int index;
			int stride = bitmapData.Stride;
			if (stride < 0)
			{
				index = (bitmapData.Height - y - 1) * Math.Abs(stride);
			}
			else
			{
				index = y * stride;
			}
			// Each 24bpp pixel is stored blue, green, red, so red is the third byte.
			index += x * 3;
			Color color = Color.FromArgb(bytesData[index + 2], bytesData[index + 1], bytesData[index]);

			return color;
		}

		#endregion
	}
}
