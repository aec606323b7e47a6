/*
 * Maps a character-check setting read from a data file to a CharacterCheckType, accepting either a
 * case-insensitive name or its digit code from 0 to 6.
 */
using System;

namespace Telrivia.SmaPri {
    /// <summary>
    /// データファイルの値を CharacterCheckType に変換するクラスです。
    /// </summary>
    internal static class CharacterCheckTypeConverter {
        /// <summary>
        /// データファイルの値の文字種チェック指定を CharacterCheckType に変更します。
        /// </summary>
        internal static CharacterCheckType ValueOfFileData(String s) {
            // Each value is compared ordinally, ignoring case, against a name and a digit, so
            // "NUMERIC" and "1" both give Numeric; the digit test is plain string equality, so
            // "01" or " 1" matches nothing.
            if (String.Compare(s,           "dontCare", StringComparison.OrdinalIgnoreCase) == 0
                    || String.Compare(s, "0", StringComparison.OrdinalIgnoreCase) == 0) {
                return CharacterCheckType.DontCare;
            } else if (String.Compare(s,    "numeric", StringComparison.OrdinalIgnoreCase) == 0
                    || String.Compare(s, "1", StringComparison.OrdinalIgnoreCase) == 0) {
                return CharacterCheckType.Numeric;
            } else if (String.Compare(s,    "alphaSymbolic", StringComparison.OrdinalIgnoreCase) == 0
                    || String.Compare(s, "2", StringComparison.OrdinalIgnoreCase) == 0) {
                return CharacterCheckType.AlphaSymbolic;
            } else if (String.Compare(s,    "kana", StringComparison.OrdinalIgnoreCase) == 0
                    || String.Compare(s, "3", StringComparison.OrdinalIgnoreCase) == 0) {
                return CharacterCheckType.Kana;
            } else if (String.Compare(s,    "alphaNumericSymbolic", StringComparison.OrdinalIgnoreCase) == 0
                    || String.Compare(s, "4", StringComparison.OrdinalIgnoreCase) == 0) {
                return CharacterCheckType.AlphaNumericSymbolic;
            } else if (String.Compare(s,    "kanaNumeric", StringComparison.OrdinalIgnoreCase) == 0
                    || String.Compare(s, "5", StringComparison.OrdinalIgnoreCase) == 0) {
                return CharacterCheckType.KanaNumeric;
            } else if (String.Compare(s,    "kanaAlphaSymbolic", StringComparison.OrdinalIgnoreCase) == 0
                    || String.Compare(s, "6", StringComparison.OrdinalIgnoreCase) == 0) {
                return CharacterCheckType.KanaAlphaSymbolic;
            } else {
                // Any other input, including null or an empty string, falls through to DontCare,
                // the same result as "dontCare" or "0"; String.Compare orders null before any
                // string, so null does not throw here.
                return CharacterCheckType.DontCare;
            }
        }
    }
}
