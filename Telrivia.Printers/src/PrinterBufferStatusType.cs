namespace Telrivia.Printers
{
    /// <summary>
    /// プリンターバッファステータス
    /// </summary>
    public enum PrinterBufferStatusType
    {
        /// <summary>
        /// 正常。
        /// </summary>
        Normal,

        /// <summary>
        /// 容量が残り少ない。
        /// </summary>
        NearFull,

        /// <summary>
        /// 容量が埋まっている。
        /// </summary>
        Full,
    }
}
