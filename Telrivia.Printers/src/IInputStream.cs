namespace Telrivia.Printers
{
    /// <summary>
    /// インプットストリーム
    /// </summary>
    interface IInputStream
    {
        /// <summary>
        /// ストリームからバイト列を読み込む。
        /// </summary>
        /// <param name="buffer">バッファー</param>
        /// <param name="offset">オフセット</param>
        /// <param name="count">長さ</param>
        /// <returns>読み取れたバイト数</returns>
        int Read(byte[] buffer, int offset, int count);
    }
}
