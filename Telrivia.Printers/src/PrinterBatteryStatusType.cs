namespace Telrivia.Printers
{
    /// <summary>
    /// プリンターバッテリーステータス
    /// </summary>
    public enum PrinterBatteryStatusType
    {
        /// <summary>
        /// 正常。
        /// </summary>
        Normal,

        /// <summary>
        /// 残量少ない。
        /// </summary>
        NearEnd,

        /// <summary>
        /// 異常。
        /// </summary>
        Error,
    }
}
