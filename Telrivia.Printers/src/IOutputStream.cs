namespace Telrivia.Printers
{
    /// <summary>
    /// アウトプットストリーム
    /// </summary>
    interface IOutputStream
    {
        /// <summary>
        /// ストリームにバイト列を書き込む。
        /// </summary>
        /// <param name="buffer">バッファー</param>
        /// <param name="offset">オフセット</param>
        /// <param name="count">長さ</param>
        void Write(byte[] buffer, int offset, int count);
    }
}
