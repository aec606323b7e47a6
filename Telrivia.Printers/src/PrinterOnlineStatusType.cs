namespace Telrivia.Printers
{
    /// <summary>
    /// プリンターオンラインステータス
    /// </summary>
    public enum PrinterOnlineStatusType
    {
        /// <summary>
        /// オフライン
        /// </summary>
        Offline,

        /// <summary>
        /// オンライン
        /// </summary>
        Online,

        /// <summary>
        /// エラー
        /// </summary>
        Error,
    }
}
