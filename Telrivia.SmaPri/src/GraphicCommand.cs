/*
 * Builds a monochrome image in memory, one bit per dot, and wraps it in an ESC G B command. The
 * constructor sizes the buffer from the dot dimensions, SetPixel sets the bit for each dark pixel,
 * and GetCommand prefixes the buffer with three-digit width and height byte counts. Pixels must be
 * set before GetCommand is called, because the command copies the buffer as it is at that moment.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;

using System.IO;

namespace Telrivia.SmaPri
{
    /// <summary>
    /// ビットマップを白黒変換し、グラフィックデータ転送コマンドの2値コマンドに変換します。
    /// </summary>
    internal class GraphicCommand
    {
        /// <summary>
        /// 幅と高さを指定して、コマンドを作成します。
        /// </summary>
        /// <param name="width">幅(ドット)</param>
        /// <param name="height">高さ(ドット)</param>
        public GraphicCommand(Int32 width, Int32 height)
        {
            this.mWidth = width;
            this.mHeight = height;

            Int32 widthBytes = this.WidthBytes;
            Int32 heightBytes = this.HeightBytes;
            // Rows are padded to whole bytes, and the row count to a multiple of 8. For width 10
            // and height 10, WidthBytes and HeightBytes are both 2, giving 2 × 2 × 8 = 32 bytes:
            // 16 rows of 2 bytes, with the extra rows staying 0.
            this.mCommandData = new Byte[widthBytes * heightBytes * 8];
        }
        /// <summary>
        /// 指定した位置の画素を設定します。暗い色の場合、黒として設定します。
        /// </summary>
        /// <param name="x">横位置</param>
        /// <param name="y">縦位置</param>
        /// <param name="color">色</param>
        public void SetPixel(Int32 x, Int32 y, Int32 color)
        {
            // Pixels outside the width or height are ignored, so padding bits and padding rows are
            // never set.
            if (x < 0 || this.mWidth <= x) { return; }
            if (y < 0 || this.mHeight <= y) { return; }

            Int32 lightness = Bitmap.GetLightness(color);
            // Only pixels with a lightness below 128 are marked; all others stay 0.
            if (lightness < 128)
            {
                Int32 xBytes = x / 8;
                // The leftmost pixel of a byte uses the highest bit. For x = 9 the byte is 1 and
                // the bit is 7 - 1 = 6, giving mask 0x40. At y = 3, with 2 bytes per row, the
                // index is 3 × 2 + 1 = 7.
                Int32 xBits  = 7 - (x % 8);
                Byte mask    = (Byte)(1 << xBits);

                Int32 widthBytes = this.WidthBytes;
                Int32 index = y * widthBytes + xBytes;

                Byte data = mCommandData[index];
                data |= mask;
                mCommandData[index] = data;
            }

        }
        /// <summary>
        /// 作成したイメージをコマンドとして取得します。
        /// </summary>
        /// <returns>コマンドデータ</returns>
        public Byte[] GetCommand()
        {
            // A zero width or height gives an empty buffer, which is returned without the command
            // header.
            if (this.mCommandData.Length <= 0)
            {
                return this.mCommandData;
            }

            using (MemoryStream stream = new MemoryStream())
            {
                //<ESC>GB___ ___コマンド
                stream.WriteByte(0x1b);
                stream.WriteByte((Byte)'G');
                stream.WriteByte((Byte)'B');
                //横方向バイト数
                {
                    Int32 widthBytes = this.WidthBytes;
                    // Counts are written as at least three ASCII digits with leading zeros; for
                    // example, 2 becomes 002.
                    String widthBytesText = widthBytes.ToString("D3");
                    Byte[] widthBytesData = Encoding.ASCII.GetBytes(widthBytesText);
                    stream.Write(widthBytesData, 0, widthBytesData.Length);
                }
                //縦方向バイト数
                {
                    Int32 heightBytes = this.HeightBytes;
                    String heightBytesText = heightBytes.ToString("D3");
                    Byte[] heightBytesData = Encoding.ASCII.GetBytes(heightBytesText);
                    stream.Write(heightBytesData, 0, heightBytesData.Length);
                }

                //作成したイメージ
                stream.Write(this.mCommandData, 0, this.mCommandData.Length);

                // The returned array holds the header followed by the image row by row, top to
                // bottom, padding rows included.
                return stream.ToArray();
            }
        }
        /// <summary>
        /// 横方向のバイト数を取得します。
        /// </summary>
        protected Int32 WidthBytes
        {
            get
            {
                // Rounds up to whole bytes: 10 dots give 10 / 8 = 1, plus 1 for the remainder, so
                // 2.
                Int32 retval = this.mWidth / 8;
                if ((this.mWidth % 8) > 0) { retval++; }

                return retval;
            }
        }
        /// <summary>
        /// 縦方向のバイト数を取得します。
        /// </summary>
        protected Int32 HeightBytes
        {
            get
            {
                Int32 retval = this.mHeight / 8;
                if ((this.mHeight % 8) > 0) { retval++; }

                return retval;
            }
        }

        #region フィールド

        private Int32 mWidth;
        private Int32 mHeight;
        private Byte[] mCommandData;

        #endregion
    }
}
