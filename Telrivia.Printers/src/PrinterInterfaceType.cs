namespace Telrivia.Printers
{
    /// <summary>
    /// プリンターインターフェイスタイプ
    /// </summary>
    public enum PrinterInterfaceType
    {
        /// <summary>
        /// Bluetooth
        /// </summary>
        Bluetooth = 0,

        /// <summary>
        /// TCP/IP
        /// </summary>
        TcpIp = 1,

        /// <summary>
        /// USB
        /// </summary>
        Usb = 2,
    }
}
