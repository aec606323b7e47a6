namespace Telrivia.SmaPri.Utility
{
    /// <summary>
    /// 列挙式：通信形態
    /// </summary>
    public enum DestinationType
    {
        /// <summary>
        /// 通信形態Bluetooth
        /// </summary>
        Bluetooth,
        /// <summary>
        /// 通信形態WinUSB
        /// </summary>
        Driver
    }
}
