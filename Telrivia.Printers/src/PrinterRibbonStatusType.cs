namespace Telrivia.Printers
{
    /// <summary>
    /// プリンターリボンステータス
    /// </summary>
    public enum PrinterRibbonStatusType
    {
        /// <summary>
        /// 正常
        /// </summary>
        Normal,

        /// <summary>
        /// 残り少ない
        /// </summary>
        NearEnd,

        /// <summary>
        /// リボンエンド
        /// </summary>
        End,
    }
}
