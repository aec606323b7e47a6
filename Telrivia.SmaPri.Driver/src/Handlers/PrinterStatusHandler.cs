using Telrivia.Printers;

namespace Telrivia.SmaPri.Driver.Handlers
{
    /// <summary>
    /// プリンタの状態を扱います。
    /// </summary>
    internal static class PrinterStatusHandler
    {
        /// <summary>
        /// プリンタの状態を表示文字列 ("オンライン状態 (状態詳細)") で返します。
        /// </summary>
        public static string GetStatusMessage(PrinterStatus status)
        {
            // A null status means the printer never answered. A fixed message is returned instead
            // of "online (detail)".
            if (status == null)
            {
                return Strings.ErrorMessages.NoPrinterResponse;
            }
            return EnumDisplayStringsAttribute.GetDisplayString(status.OnlineStatus)
                + " (" + EnumDisplayStringsAttribute.GetDisplayString(status.DetailStatus) + ")";
        }
    }
}
