/*
 * Answers project-level questions for a caller that holds only this finder: the project's
 * directory, resolution, auto-ejection-cut flag and maximum height, plus lookups of tables, font
 * files and font info by id. Every member forwards to the Index given at construction. Each one
 * checks for a null index first and returns a fixed fallback in that case: null for the directory
 * and the lookups, 0 for the numbers, and true for AutoEjectionCut.
 */
using System;
using System.Diagnostics.CodeAnalysis;

using System.IO;

using Telrivia.SmaPri.Strings;

namespace Telrivia.SmaPri
{
    /// <summary>
    /// 対象に登録されているプロジェクトから関連アイテムを検索するためのクラスです。
    /// </summary>
    /// <remarks>
    /// <para>
    /// 例えば、フィールド値で使用する表の具象化ファイルを対象に登録されているプロジェクトから検索します。
    /// </para>
    /// </remarks>
    internal class ProjectItemFinder
    {
        #region フィールド

            /// <summary>
            /// Set once by the constructor and may be null; every member checks it before use.
            /// </summary>
            private Index mIndex;

        #endregion

        #region プロパティ

            /// <summary>
            /// 対象が属しているディレクトリのパス情報を取得します。
            /// </summary>
            public String DirectoryPath
            {
                get
                {
                    String path;
                    if (mIndex == null)
                    {
                        path = null;
                    }
                    else
                    {
                        path = mIndex.PathName;
                    }

                    //親ディレクトリパス
                    String retval;
                    // A null index and an empty index path are both reported as null.
                    if (String.IsNullOrEmpty(path))
                    {
                        retval = null;
                    }
                    else
                    {
                        // Returns the index file's own directory, for example C:\p for
                        // C:\p\INDEX.XML; GetDirectoryName gives null for a root path.
                        retval = Path.GetDirectoryName(path);
                    }
                    return retval;
                }
            }
            /// <summary>
            /// 解像度を取得します。
            /// </summary>
            public Int32 Resolution
            {
                get
                {
                    Int32 retval;
                    if (mIndex == null)
                    {
                        // A result of 0 stands in for no project here and in MaxHeight, so callers
                        // cannot tell it apart from an index that reports 0.
                        retval = 0;
                    }
                    else
                    {
                        retval = mIndex.Resolution;
                    }
                    return retval;
                }
            }
            /// <summary>
            /// 自動切断機能値出力の有無を取得します。
            /// </summary>
            public Boolean AutoEjectionCut
            {
                get
                {
                    Boolean retval;
                    if (mIndex == null)
                    {
                        // Unlike the numeric fallbacks, this flag defaults to true when there is
                        // no project.
                        retval = true;
                    }
                    else
                    {
                        retval = mIndex.AutoEjectionCut;
                    }
                    return retval;
                }
            }
            /// <summary>
            /// 最大印字長を取得します。
            /// </summary>
            public Int32 MaxHeight
            {
                get
                {
                    Int32 retval;
                    if (mIndex == null)
                    {
                        retval = 0;
                    }
                    else
                    {
                        retval = mIndex.MaxHeight;
                    }
                    return retval;
                }
            }

        #endregion

        #region コンストラクタ

            /// <summary>
            /// 対象プロジェクトを指定して、ファインダーを作成します。
            /// </summary>
            /// <param name="index">対象プロジェクト</param>
            public ProjectItemFinder(Index index)
            {
                // There is no null check: a null index is allowed and makes every member return
                // its fallback.
                mIndex = index;
            }

        #endregion

        #region メソッド

            /// <summary>
            /// IDより表の具象化ファイルを検索します。
            /// </summary>
            /// <param name="idNumber">検索するID</param>
            /// <returns>見つかった表</returns>
            /// <remarks>
            /// <para>
            /// 対象プロジェクトがない場合、値「null」を返します。
            /// </para>
            /// </remarks>
            public Table FindTable(Int32 idNumber)
            {
                Table retval;
                if (mIndex == null)
                {
                    retval = null;
                }
                else
                {
                    // The id lookup is done by the index, and its result is returned unchanged.
                    retval = mIndex.GetTableByIdNumber(idNumber);
                }
                return retval;
            }
            /// <summary>
            /// IDより可視フォントファイルの場所を検索します。
            /// </summary>
            /// <param name="idNumber">検索するID</param>
            /// <returns>フォントファイル。対象プロジェクトがない場合は、値「null」を返します。</returns>
            public FileInfo FindFontFile(Int32 idNumber)
            {
                FileInfo retval;
                if (mIndex == null)
                {
                    retval = null;
                }
                else
                {
                    retval = mIndex.GetFontFileByIdNumber(idNumber);
                }
                return retval;
            }
            /// <summary>
            /// IDより、可視フォント情報を取得します。
            /// </summary>
            /// <param name="idNumber">ID</param>
            /// <returns>情報を返します。info が存在しなければ、値「null」を返します。</returns>
            public EmbeddedFontInfo FindFontInfo(Int32 idNumber)
            {
                EmbeddedFontInfo retval = null;

                if (mIndex != null)
                {
                    // A linear search of the index's fonts that returns the first entry with the
                    // id, so with duplicate ids the earliest wins; the result stays null when none
                    // matches.
                    foreach (EmbeddedFontInfo element in mIndex.Fonts)
                    {
                        if (element.IdNumber == idNumber)
                        {
                            retval = element;
                            break;
                        }
                    }

                }

                return retval;
            }

        #endregion
    }
}
