using Telrivia.SmaPri.Utility;

namespace Telrivia.SmaPri.Driver.Config
{
    /// <summary>
    /// プリンタ機種と表示名を変換します。
    /// </summary>
    public static class PrinterTypeConverter
    {
        /// <summary>
        /// Order must match the PrinterType numeric values, because both methods convert by array
        /// index.
        /// </summary>
        private static readonly string[] sNames = { "モバイルプリンタ", "Printer3インターフェース", "Printer4.1インターフェース(Printer4I-1PORT)" };

        public static string ConvertToString(PrinterType value)
        {
            // A value outside the array throws IndexOutOfRangeException.
            return sNames[(int)value];
        }

        public static PrinterType ConvertFromString(string text, PrinterType defaultValue)
        {
            int index = System.Array.IndexOf(sNames, text);
            return (index < 0) ? defaultValue : (PrinterType)index;
        }
    }
}
