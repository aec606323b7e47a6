/*
 * Builds the configured printer from the shared settings: a Bluetooth printer when the destination
 * is Bluetooth and an address is set, otherwise null. The protocol comes from the printer type,
 * and the CRC flag and read timeout come straight from the settings. Each property reads the
 * settings again on every access.
 */
using Telrivia.Printers;
using Telrivia.SmaPri.Utility;

namespace Telrivia.SmaPri.Driver.Printers
{
    /// <summary>
    /// 設定値からプリンタを作成します。
    /// </summary>
    internal class PrinterFactory
    {
        private UserDefaults mUserDefaults;

        public PrinterFactory(UserDefaults userDefaults)
        {
            mUserDefaults = userDefaults;
        }

        /// <summary>プリンタ形態に対応するプロトコル</summary>
        public PrinterProtocolType Protocol
        {
            get { return ToProtocol(mUserDefaults.PrinterType); }
        }

        /// <summary>CRCを使うかどうか</summary>
        public bool CrcEnabled
        {
            get { return mUserDefaults.CrcEnabled; }
        }

        /// <summary>Bluetoothプリンタのアドレス</summary>
        public string BluetoothAddress
        {
            get { return mUserDefaults.BluetoothDeviceAddress; }
        }

        /// <summary>
        /// Bluetoothプリンタを使う設定かどうか
        /// </summary>
        /// <param name="requireAddress">アドレスが設定されていることも条件にするかどうか</param>
        public bool IsBluetoothPrinterEnabled(bool requireAddress)
        {
            // With requireAddress false, a Bluetooth destination with an empty address still
            // counts as enabled.
            return mUserDefaults.DestinationType == DestinationType.Bluetooth
                && (!requireAddress || !string.IsNullOrEmpty(BluetoothAddress));
        }

        /// <summary>
        /// 設定値のプリンタを作成します。Bluetoothプリンタを使わない設定なら null を返します。
        /// </summary>
        public Printer CreatePrinter()
        {
            if (!IsBluetoothPrinterEnabled(true))
            {
                // PrinterConnection treats a null printer as no target, so its Connect then fails
                // with TargetNotSet.
                return null;
            }
            Printer printer = new BluetoothPrinter(BluetoothAddress, Protocol, CrcEnabled);
            // Timeout in ms; a stored value that is not a number yields its default.
            printer.ReadTimeout = mUserDefaults.ReceiveTimeout;
            return printer;
        }

        /// <summary>
        /// プリンタ形態に対応するプロトコルを返します。
        /// </summary>
        public static PrinterProtocolType ToProtocol(PrinterType printerType)
        {
            // Every type other than Mobile and Status4_1Port, including the default Status3, maps
            // to Status3.
            switch (printerType)
            {
                case PrinterType.Mobile:
                    return PrinterProtocolType.Status3Lapin;
                case PrinterType.Status4_1Port:
                    return PrinterProtocolType.Status4;
                default:
                    return PrinterProtocolType.Status3;
            }
        }
    }
}
