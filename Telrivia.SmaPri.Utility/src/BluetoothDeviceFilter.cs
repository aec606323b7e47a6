/*
 * Decides which Bluetooth devices appear in a list by checking whether each device name contains a
 * filter string. Settings come either from the shared user defaults or from constructor arguments,
 * and filtering applies only when it is switched on and the string is non-empty.
 */
using System;
using System.Linq;
using Telrivia.Printers;

namespace Telrivia.SmaPri.Utility
{
    /// <summary>
    /// Bluetoothデバイスリストのフィルタリング
    /// </summary>
    public class BluetoothDeviceFilter
    {
        // フィルタリングする機能のon/off
        public bool mEnabled;
        // デバイス名に含まれるかで判断
        public string mFilterString;

        public BluetoothDeviceFilter()
        {
            // Copies the stored settings once at construction, so later changes to the defaults do
            // not affect this instance.
            UserDefaults def = UserDefaults.StandardUserDefaults;
            this.mEnabled = def.BluetoothDeviceFilterEnabled;
            this.mFilterString = def.BluetoothDeviceFilterString;
        }

        public BluetoothDeviceFilter(bool enabled, string filterString)
        {
            this.mEnabled = enabled;
            this.mFilterString = filterString;
        }

        /// <summary>
        /// 稼働状態として正しい状態かどうか
        /// </summary>
        public bool Enabled
        {
            get
            {
                // A switched-on filter with a null or empty string counts as off, so every device
                // is shown.
                return this.mEnabled && !string.IsNullOrEmpty(this.mFilterString);
            }
        }

        /// <summary>
        /// フィルタ文字列を取得する
        /// </summary>
        public string FilterString
        {
            get
            {
                return this.mFilterString;
            }
        }

        /// <summary>
        /// リスト表示すべきデバイスかどうか
        /// </summary>
        /// <param name="device">判定するデバイスデータ</param>
        /// <returns>表示すべきならtrue</returns>
        public bool IsDisplayedDevice(BluetoothDevice device)
        {
            if (this.Enabled)
            {
                // While filtering is active, devices without a name are hidden because they cannot
                // match.
                if (device.Name != null)
                {
                    // Contains is an ordinal, case-sensitive substring test: filter "AB" matches
                    // "XAB1" but not "xab1".
                    return device.Name.Contains(this.mFilterString);
                }
                else
                {
                    return false;
                }
            }
            else
            {
                // フィルタリングを行わないのですべて表示
                return true;
            }
        }
    }
}
