namespace Telrivia.SmaPri.Utility
{
    /// <summary>
    /// プリンタ形態
    /// </summary>
    public enum PrinterType
    {
        /// <summary>
        /// モバイルプリンタ
        /// </summary>
        Mobile,

        /// <summary>
        /// Printer3インターフェース
        /// </summary>
        Status3,

        /// <summary>
        /// Printer4.1インターフェース(Printer4I-1PORT)
        /// </summary>
        Status4_1Port,
    }
}
