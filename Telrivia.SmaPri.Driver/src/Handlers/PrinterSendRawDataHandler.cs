using System;

namespace Telrivia.SmaPri.Driver.Handlers
{
    /// <summary>
    /// プリンタに送るデータを扱います。
    /// </summary>
    internal static class PrinterSendRawDataHandler
    {
        /// <summary>
        /// Base64文字列をバイト配列に変換します。
        /// </summary>
        /// <exception cref="FormatException">Base64文字列ではありません。</exception>
        public static byte[] ToByteArrayFromBase64String(string value)
        {
            // Invalid Base64 throws FormatException, which the callers turn into a parameter
            // error.
            return Convert.FromBase64String(value);
        }
    }
}
