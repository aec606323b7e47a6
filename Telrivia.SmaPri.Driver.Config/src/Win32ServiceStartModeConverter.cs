namespace Telrivia.SmaPri.Driver.Config
{
    /// <summary>
    /// スタートアップの種類と表示名を変換します。
    /// </summary>
    public static class Win32ServiceStartModeConverter
    {
        /// <summary>
        /// Order must match the Win32ServiceStartMode values, from Unknown at 0 to Disabled at 5,
        /// because conversion is by index.
        /// </summary>
        private static readonly string[] sNames = { "不明", "ブート", "システム", "自動", "手動", "無効" };

        public static string ConvertToString(Win32ServiceStartMode value)
        {
            return sNames[(int)value];
        }

        public static Win32ServiceStartMode ConvertFromString(string text, Win32ServiceStartMode defaultValue)
        {
            int index = System.Array.IndexOf(sNames, text);
            return (index < 0) ? defaultValue : (Win32ServiceStartMode)index;
        }
    }
}
