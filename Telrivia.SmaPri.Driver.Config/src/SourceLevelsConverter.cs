using System.Diagnostics;

namespace Telrivia.SmaPri.Driver.Config
{
    /// <summary>
    /// ログ出力レベルと表示名を変換します。
    /// </summary>
    public static class SourceLevelsConverter
    {
        /// <summary>
        /// Each index pairs a level in sLevels with its name in sNames, so both arrays must keep
        /// the same length and order.
        /// </summary>
        private static readonly SourceLevels[] sLevels = { SourceLevels.Off, SourceLevels.Critical, SourceLevels.Error, SourceLevels.Warning, SourceLevels.Information, SourceLevels.Verbose, SourceLevels.All };
        private static readonly string[] sNames = { "出力しない", "重大なエラー", "エラー", "警告", "情報", "詳細", "すべて" };

        public static string ConvertToString(SourceLevels value)
        {
            int index = System.Array.IndexOf(sLevels, value);
            // Values not in the table fall back to the enum name instead of throwing.
            return (index < 0) ? value.ToString() : sNames[index];
        }

        public static SourceLevels ConvertFromString(string text, SourceLevels defaultValue)
        {
            int index = System.Array.IndexOf(sNames, text);
            return (index < 0) ? defaultValue : sLevels[index];
        }
    }
}
