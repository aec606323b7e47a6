/*
 * Maps the text of a length-check setting to a LengthCheckType value. Each of four values is
 * accepted as a name or as a digit, and anything else falls back to DontCare.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Telrivia.SmaPri
{
    /// <summary>
    /// 読込長さチェック方法Enum文字列操作クラス
    /// </summary>
    internal static class LengthCheckTypeConverter
    {
        #region メソッド

            #region カスタマイズ

                /// <summary>
                /// プロジェクトファイルで指定する値から、Enum値を取得します。
                /// </summary>
                /// <param name="s">プロジェクトファイルに記載された文字列</param>
                /// <returns>Enum値</returns>
                internal static LengthCheckType ValueOfFileData(string s)
                {
                    //文字列を検査し、無効な場合は、規定値としての「なし」を返す

                    LengthCheckType retval;

                    //なし(大文字小文字無視で比較します。)
                    if (String.Compare(s, "dontCare", comparisonType: StringComparison.OrdinalIgnoreCase) == 0
                        || String.Compare(s, "0", comparisonType: StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        // Names and digits are compared case-insensitively with ordinal rules, so
                        // DONTCARE and dontcare both match. Surrounding spaces are not trimmed, so
                        // " 0" falls through to the default.
                        retval = LengthCheckType.DontCare;
                    }

                    //完了(大文字小文字無視で比較します。)
                    else if (String.Compare(s, "completion", comparisonType: StringComparison.OrdinalIgnoreCase) == 0
                        || String.Compare(s, "1", comparisonType: StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        // For example, "COMPLETION" and "1" both give Completion.
                        retval = LengthCheckType.Completion;
                    }

                    //入力必須(大文字小文字無視で比較します。)
                    else if (String.Compare(s, "inputRequired", comparisonType: StringComparison.OrdinalIgnoreCase) == 0
                        || String.Compare(s, "2", comparisonType: StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        retval = LengthCheckType.InputRequired;
                    }

                    //0文字入力拒否(大文字小文字無視で比較します。)
                    else if (String.Compare(s, "noZeroInput", comparisonType: StringComparison.OrdinalIgnoreCase) == 0
                        || String.Compare(s, "3", comparisonType: StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        retval = LengthCheckType.NoZeroInput;
                    }

                    //それ以外は、規定値としての「なし」
                    else
                    {
                        // A null input matches none of the comparisons, since String.Compare
                        // orders null before any string, so it also gets DontCare. Unknown names
                        // and digits such as "4" get DontCare as well.
                        retval = LengthCheckType.DontCare;
                    }

                    //値を返す

                    return retval;
                }

            #endregion

        #endregion
    }
}
