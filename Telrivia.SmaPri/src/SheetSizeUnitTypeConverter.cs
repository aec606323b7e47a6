/*
 * Maps a sheet-size unit from the data file to SheetSizeUnitType: "dot" or "0" gives Dot and "mm"
 * or "1" gives Mm, compared ordinally and ignoring case.
 */
using System;

namespace Telrivia.SmaPri {
    /// <summary>
    /// データファイルの値を SheetSizeUnitType に変換するクラスです。
    /// </summary>
    internal static class SheetSizeUnitTypeConverter {
        /// <summary>
        /// データファイルの値の適用単位指定を SheetSizeUnitType に変更します。
        /// </summary>
        internal static SheetSizeUnitType ValueOfFileData(String s) {
            if (String.Compare(s, "dot", StringComparison.OrdinalIgnoreCase) == 0
                    || String.Compare(s, "0", StringComparison.OrdinalIgnoreCase) == 0) {
                return SheetSizeUnitType.Dot;
            }
            else if (String.Compare(s, "mm", StringComparison.OrdinalIgnoreCase) == 0
                    || String.Compare(s, "1", StringComparison.OrdinalIgnoreCase) == 0) {
                return SheetSizeUnitType.Mm;
            }
            else {
                // Any other value, including null or empty, gives Dot, the same as an explicit
                // "dot".
                return SheetSizeUnitType.Dot;
            }
        }
    }
}
