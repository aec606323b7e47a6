/*
 * Wraps one row of a table file, exposing its registration number, string value and graphic file
 * name. The row keeps the path of the table file it came from. GraphicFileName uses that path's
 * directory to turn the row's relative graphic name into a full path.
 */
using System;
using System.IO;
using System.Diagnostics.CodeAnalysis;

using Telrivia.SmaPri.Strings;

namespace Telrivia.SmaPri
{
    /// <summary>
    /// 表ファイルの行バージョン 1.00であるクラスを表すクラスです。
    /// </summary>
    public class TableRow : ICloneable
    {
        #region フィールド

            private TableRowFileData                        mFileData;
            /// <summary>
            /// Path of the table file that the row belongs to; only GraphicFileName uses it.
            /// </summary>
            private String                                  mTablePathName;

        #endregion

        #region コンストラクタ

            internal TableRow(TableRowFileData fileData, String tablePathName)
            {
                mFileData               = fileData;
                mTablePathName          = tablePathName;
            }


        #endregion

        #region インターフェイス実装

            #region ICloneable

                /// <summary>
                /// この型が実装する Clone メソッドをオーバーライドします。
                /// </summary>
                /// <returns>生成したオブジェクトが返る点に注意してください。</returns>
                public virtual object Clone()
                {
                    // The file data is cloned so the copy has its own instance; the path string is
                    // shared, as a string cannot change.
                    TableRow clone=(TableRow)MemberwiseClone();

                    if (mFileData != null)
                    {
                        clone.mFileData           = (TableRowFileData)mFileData.Clone();
                    }

                    return clone;
                }

            #endregion

        #endregion

        #region プロパティ

            /// <summary>
            /// 連番を取得します。
            /// </summary>
            public Int32 RegistrationNumber
            {
                get
                {
                    Int32 result = mFileData.RegistrationNumber;
                    return result;
                }
            }
            /// <summary>
            /// 固定値を取得します。
            /// </summary>
            public String StringValue
            {
                get
                {
                    String result = mFileData.Value;
                    return result;
                }
            }
            /// <summary>
            /// グラフィックファイル名を取得します。
            /// </summary>
            public String GraphicFileName
            {
                get
                {
                    //--- グラフィックファイル名 ---

                    String buffer = mFileData.GraphicFileName;

                    //ファイル名なし？
                    if (String.IsNullOrEmpty(buffer) || String.IsNullOrEmpty(mTablePathName))
                    {
                        // Returns null when the row has no graphic name or the table path is
                        // unknown, since then there is nothing to resolve against.
                        return null;
                    }
                    //相対パスなので、絶対パスに変換
                    else
                    {
                        //プラットホーム識別子に置き換える
                        if (Path.DirectorySeparatorChar != '/')
                        {
                            // Stored names use '/', which is converted to the platform separator
                            // before combining.
                            buffer = buffer.Replace('/', Path.DirectorySeparatorChar);
                        }

                        String dirPath = Path.GetDirectoryName(mTablePathName);

                        if (String.IsNullOrEmpty(dirPath))
                        {
                            // A table path without a directory part leaves the name relative,
                            // unchanged apart from its separators.
                            return buffer;
                        }
                        else
                        {
                            // For table C:\p\t.xml and graphic img/a.bmp on Windows, this gives
                            // C:\p\img\a.bmp. Path.Combine returns a rooted graphic name as it is.
                            return Path.Combine(dirPath, buffer);
                        }
                    }
                }
            }

        #endregion
    }
}
