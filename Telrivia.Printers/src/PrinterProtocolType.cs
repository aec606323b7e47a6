namespace Telrivia.Printers
{
    /// <summary>
    /// プリンタプロトコルタイプ
    /// </summary>
    public enum PrinterProtocolType
    {
        /// <summary>
        /// Status3
        /// </summary>
        Status3 = 0,

        /// <summary>
        /// Status3Lapin
        /// </summary>
        Status3Lapin = 1,

        /// <summary>
        /// Status4
        /// </summary>
        Status4 = 2,
    }
}
