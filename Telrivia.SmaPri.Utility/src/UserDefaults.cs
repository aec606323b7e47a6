/*
 * Keeps settings shared by the service and the settings tool as string values under one
 * HKEY_LOCAL_MACHINE key. Every property opens the key on each access and uses the built-in
 * default table when the key or value is missing, and also, for numbers and booleans, when the
 * stored text does not parse. Upgrade writes defaults for missing values, and SetParameter maps
 * configuration parameter names to typed setters. Writes store text and create the key if needed,
 * which requires rights to change HKEY_LOCAL_MACHINE.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using Microsoft.Win32;

namespace Telrivia.SmaPri.Utility
{
    /// <summary>
    /// サービスと設定ツールが共有する設定値です。
    /// </summary>
    /// <remarks>
    /// HKEY_LOCAL_MACHINE\SOFTWARE\TELRIVIA\SmaPri Driver に保存します。値は読み書きのたびに
    /// レジストリを開くので、ほかのプロセスが保存した値もすぐに読めます。
    /// </remarks>
    public class UserDefaults
    {
        private const string KeyName = @"SOFTWARE\TELRIVIA\SmaPri Driver";

        /// <summary>
        /// The class has no instance fields, so this one shared instance carries no state of its
        /// own.
        /// </summary>
        private static readonly UserDefaults sStandardUserDefaults = new UserDefaults();

        // 名前と既定値
        private static readonly string[,] sDefaults =
        {
            { "PrinterType", "Status3" },
            { "DestinationType", "Bluetooth" },
            { "PrinterDriverName", "" },
            { "BluetoothDeviceAddress", "" },
            { "BluetoothDeviceFilterEnabled", "False" },
            { "BluetoothDeviceFilterString", "TELRIVIA" },
            { "MultiItemSending", "False" },
            { "TcCharacterEnabled", "True" },
            { "CrcEnabled", "False" },
            { "ReceiveTimeout", "10000" },
            { "ServerProtocol", "HTTP" },
            { "ServerPort", "8080" },
            { "ConfigPort", "8088" },
            { "LogLevel", "Information" },
            { "ImportSettingsFileLocation", "" },
            { "RestrictionPrinterSettingsEnabled", "False" },
            { "RestrictionPrinterSwitchingEnabled", "False" },
        };

        /// <summary>
        /// 共有の設定値を取得します。
        /// </summary>
        public static UserDefaults StandardUserDefaults
        {
            get { return sStandardUserDefaults; }
        }

        /// <summary>
        /// インポートする設定ファイルの既定の場所です。
        /// </summary>
        public static string DefaultImportSettingsFileLocation
        {
            get
            {
                // Points to settings.ini in the same CommonApplicationData subfolder that the
                // service uses for its data.
                return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                    "TELRIVIA"), Path.Combine("SmaPri Driver", "settings.ini"));
            }
        }

        /// <summary>
        /// 以前のバージョンが保存した設定を引き継ぎ、保存されていない値には既定値を保存します。
        /// </summary>
        public void Upgrade()
        {
            // CreateSubKey opens the key or creates it; only absent values are written, so
            // existing ones, even unparsable ones, are kept.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(KeyName))
            {
                for (int i = 0; i < sDefaults.GetLength(0); i++)
                {
                    // An existing empty string counts as present and is not replaced.
                    if (key.GetValue(sDefaults[i, 0]) == null)
                    {
                        key.SetValue(sDefaults[i, 0], sDefaults[i, 1]);
                    }
                }
            }
        }

        /// <summary>
        /// 名前 (SetConfiguration のパラメータ名から "__" を除いたもの) を指定して設定値を保存します。
        /// </summary>
        /// <exception cref="ArgumentException">名前または値が正しくありません。</exception>
        /// <exception cref="FormatException">値の形式が正しくありません。</exception>
        public void SetParameter(string name, string value)
        {
            // Names match exactly and case-sensitively; ten are accepted, and any other name,
            // including the server and log settings, throws ArgumentException.
            switch (name)
            {
                case "printer_type":
                    // ParseEnum ignores case and rejects numbers that are not defined members.
                    this.PrinterType = ParseEnum<PrinterType>(value);
                    break;
                case "printer_interface_type":
                    this.DestinationType = ParseEnum<DestinationType>(value);
                    break;
                case "printer_driver_name":
                    this.PrinterDriverName = value;
                    break;
                case "bluetooth_device_address":
                    this.BluetoothDeviceAddress = value;
                    break;
                case "bluetooth_device_filter_enabled":
                    // bool.Parse accepts "true" or "false" in any case and throws FormatException
                    // for other text.
                    this.BluetoothDeviceFilterEnabled = bool.Parse(value);
                    break;
                case "bluetooth_device_filter_string":
                    this.BluetoothDeviceFilterString = value;
                    break;
                case "multi_item_sending":
                    this.MultiItemSending = bool.Parse(value);
                    break;
                case "tc_character_enabled":
                    this.TcCharacterEnabled = bool.Parse(value);
                    break;
                case "crc_enabled":
                    this.CrcEnabled = bool.Parse(value);
                    break;
                case "receive_timeout":
                    // Parsed with the invariant culture: "10000" stores 10000, "1e4" throws
                    // FormatException, and values beyond the int range throw OverflowException.
                    this.ReceiveTimeout = int.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture);
                    break;
                default:
                    throw new ArgumentException(name, "name");
            }
        }

        public PrinterType PrinterType
        {
            // Unlike the boolean and numeric getters, an unparsable stored value throws here
            // instead of falling back to the default.
            get { return ParseEnum<PrinterType>(Get("PrinterType")); }
            set { Set("PrinterType", value.ToString()); }
        }

        public DestinationType DestinationType
        {
            get { return ParseEnum<DestinationType>(Get("DestinationType")); }
            set { Set("DestinationType", value.ToString()); }
        }

        public string PrinterDriverName
        {
            get { return Get("PrinterDriverName"); }
            set { Set("PrinterDriverName", value); }
        }

        public string BluetoothDeviceAddress
        {
            get { return Get("BluetoothDeviceAddress"); }
            set { Set("BluetoothDeviceAddress", value); }
        }

        public bool BluetoothDeviceFilterEnabled
        {
            get { return GetBoolean("BluetoothDeviceFilterEnabled"); }
            set { Set("BluetoothDeviceFilterEnabled", value.ToString()); }
        }

        public string BluetoothDeviceFilterString
        {
            get { return Get("BluetoothDeviceFilterString"); }
            set { Set("BluetoothDeviceFilterString", value); }
        }

        public bool MultiItemSending
        {
            get { return GetBoolean("MultiItemSending"); }
            set { Set("MultiItemSending", value.ToString()); }
        }

        public bool TcCharacterEnabled
        {
            get { return GetBoolean("TcCharacterEnabled"); }
            set { Set("TcCharacterEnabled", value.ToString()); }
        }

        public bool CrcEnabled
        {
            get { return GetBoolean("CrcEnabled"); }
            set { Set("CrcEnabled", value.ToString()); }
        }

        /// <summary>プリンタ応答タイムアウト [ms] (保存されている文字列)</summary>
        public string ReceiveTimeoutString
        {
            // The raw stored text, so a value can be shown even when it does not parse as a
            // number.
            get { return Get("ReceiveTimeout"); }
        }

        /// <summary>プリンタ応答タイムアウト [ms]</summary>
        public int ReceiveTimeout
        {
            get { return GetInt32("ReceiveTimeout"); }
            // Written with the invariant culture so that GetInt32 reads it back the same way on
            // any locale.
            set { Set("ReceiveTimeout", value.ToString(CultureInfo.InvariantCulture)); }
        }

        /// <summary>HTTPサーバのプロトコル ("HTTP" または "HTTPS")</summary>
        public string ServerProtocolString
        {
            get { return Get("ServerProtocol"); }
            set { Set("ServerProtocol", value); }
        }

        /// <summary>HTTPサーバのポート番号 (保存されている文字列)</summary>
        public string ServerPortString
        {
            get { return Get("ServerPort"); }
            set { Set("ServerPort", value); }
        }

        /// <summary>HTTPサーバのポート番号</summary>
        public int ServerPort
        {
            // No setter here; ServerPortString writes the text.
            get { return GetInt32("ServerPort"); }
        }

        /// <summary>設定ツールがサービスに要求を送る、localhost の HTTP ポート番号</summary>
        public int ConfigPort
        {
            // Read-only in this class; it stays at the default 8088 unless another writer changes
            // the stored value.
            get { return GetInt32("ConfigPort"); }
        }

        public SourceLevels LogLevel
        {
            // Case is ignored, so "warning" reads as SourceLevels.Warning.
            get { return ParseEnum<SourceLevels>(Get("LogLevel")); }
            set { Set("LogLevel", value.ToString()); }
        }

        public string ImportSettingsFileLocation
        {
            get { return Get("ImportSettingsFileLocation"); }
            set { Set("ImportSettingsFileLocation", value); }
        }

        public bool RestrictionPrinterSettingsEnabled
        {
            get { return GetBoolean("RestrictionPrinterSettingsEnabled"); }
            set { Set("RestrictionPrinterSettingsEnabled", value.ToString()); }
        }

        public bool RestrictionPrinterSwitchingEnabled
        {
            get { return GetBoolean("RestrictionPrinterSwitchingEnabled"); }
            set { Set("RestrictionPrinterSwitchingEnabled", value.ToString()); }
        }

        private static T ParseEnum<T>(string value)
        {
            // Enum.Parse also accepts numeric text, so "99" can parse to an unnamed value, which
            // the IsDefined check then rejects.
            object result = Enum.Parse(typeof(T), value, true);
            if (!Enum.IsDefined(typeof(T), result))
            {
                throw new ArgumentException(value, "value");
            }
            return (T)result;
        }

        private static string GetDefault(string name)
        {
            // Linear search of the table; it returns null for an unknown name, but every name the
            // properties use is in the table.
            for (int i = 0; i < sDefaults.GetLength(0); i++)
            {
                if (sDefaults[i, 0] == name)
                {
                    return sDefaults[i, 1];
                }
            }
            return null;
        }

        private static string Get(string name)
        {
            // OpenSubKey gives null when the key does not exist yet, for example before Upgrade
            // has run, and the defaults are then used. Opening the key on every call means values
            // saved by another process are seen at once.
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(KeyName))
            {
                object value = (key == null) ? null : key.GetValue(name);
                // A value that is not a string is turned into text with ToString.
                return (value == null) ? GetDefault(name) : value.ToString();
            }
        }

        private static bool GetBoolean(string name)
        {
            bool value;
            // Text other than "True" or "False" in any case, such as "yes", reads as the default.
            return bool.TryParse(Get(name), out value) ? value : bool.Parse(GetDefault(name));
        }

        private static int GetInt32(string name)
        {
            int value;
            // For example, a stored "abc" for ServerPort reads as 8080.
            return int.TryParse(Get(name), NumberStyles.Integer, CultureInfo.InvariantCulture, out value)
                ? value : int.Parse(GetDefault(name), CultureInfo.InvariantCulture);
        }

        private static void Set(string name, string value)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(KeyName))
            {
                // Null is stored as an empty string, which then reads back as a present value, not
                // as the default.
                key.SetValue(name, value ?? string.Empty);
            }
        }
    }
}
