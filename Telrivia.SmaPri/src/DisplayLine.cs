/*
 * Turns one display-line definition into printable text. The fixed text from the line's file data
 * becomes a byte buffer, and the current value of the field it refers to is fetched through
 * FieldValue using the inherited finders. That value's bytes are copied over the buffer at the
 * configured position and length, and the bytes become a string again. IsValueSet asks the same
 * field for its raw value string and reports whether one could be produced. LineNumber and both
 * value paths cast FileData to FormatDisplayLineFileData, so they depend on FileData holding that
 * type.
 */
using System;
using System.Diagnostics.CodeAnalysis;

using Telrivia.SmaPri.Strings;

namespace Telrivia.SmaPri
{
    /// <summary>
    /// 書式定義ファイルの印字表示内容のVersion 1.20であるクラスを表すクラスです。
    /// </summary>
    /// <remarks>
    /// <para>具現化した印字項目の配列を表します。</para>
    /// </remarks>
    public class DisplayLine : FormatItem
    {
        #region イベント
        #endregion

        #region 定数
        #endregion

        #region フィールド
        #endregion

        #region プロパティ
        #endregion

        #region コンストラクタ

            #region 書式定義ファイルの印字表示内容のVersion 1.20

                /// <summary>
                /// この型のインスタンスを生成するときに実行する初期化処理を行います。
                /// </summary>
                /// <param name="fileData">この型が表す先頭データ</param>
                /// <param name="formatFinder">書式定義情報</param>
                /// <param name="projectFinder">プロジェクト情報</param>
                internal DisplayLine(FormatDisplayLineFileData fileData, FormatItemFinder formatFinder,ProjectItemFinder projectFinder)
                    : base(fileData, formatFinder,projectFinder)
                {
                }

            #endregion

        #endregion

        #region デストラクタ
        #endregion

        #region インターフェイス実装

            #region ICloneable

                /// <summary>
                /// 型が実装する Clone メソッドをオーバーライドします。
                /// </summary>
                /// <returns>生成したオブジェクトが返る点に注意してください。</returns>
                public override object Clone()
                {
                    // オブジェクトを複製する
                    DisplayLine retval=(DisplayLine)base.Clone();
                    // No fields are declared here, so the base clone is returned as is; the cast
                    // only checks that base.Clone produced a DisplayLine.
                    return retval;

                }

            #endregion

        #endregion

        #region メソッド
        #endregion

        #region アクセサ

            #region プロパティ

                /// <summary>
                /// 書式定義ファイルの印字表示内容のVersion 1.20である要素が持つ行番号を取得します。
                /// </summary>
                public Int32 LineNumber
                {
                    get
                    {
                        // The cast throws InvalidCastException if FileData holds any other type.
                        FormatDisplayLineFileData fileData = (FormatDisplayLineFileData)this.FileData;
                        Int32 result=fileData.LineNumber;

                        return result;
                    }
                }
                /// <summary>
                /// 属性値が存在するならば真を、しないならば偽を取得します。
                /// </summary>
                public Boolean IsValueSet
                {
                    get
                    {
                        Boolean retval;

                        FormatDisplayLineFileData fileData = (FormatDisplayLineFileData)this.FileData;
                        Int32 fieldIdNumber = fileData.FieldIdNumber;
                        FormatItemFinder formatFinder = this.FormatFinder;
                        ProjectItemFinder projectFinder = this.ProjectFinder;
                        // A new FieldValue is built on every read, so the answer reflects the
                        // field at the moment of the call.
                        FieldValue fieldValue = new FieldValue(fieldIdNumber, formatFinder, projectFinder, null);

                        // Any exception from GetFieldValueString is treated as no value, so this
                        // part of the getter does not throw.
                        try
                        {
                            String buffer = fieldValue.GetFieldValueString();
                            // Only a null string counts as unset; an empty string still yields
                            // true.
                            retval = (buffer != null);
                        }
                        catch
                        {
                            retval = false;
                        }

                        return retval;
                    }
                }

            #endregion

        #endregion

        #region カスタマイズ

            #region メソッド

                /// <summary>
                /// 現状のデータを、書式定義通りの文字列として取得します。
                /// </summary>
                /// <returns>書式定義通りの印字表示内容</returns>
                public String GetDisplayString()
                {
                    try
                    {

                        //------------------------------
                        //
                        //  印字データを文字列として取得
                        //
                        //------------------------------

                        String retval;

                        //--- 固定値 ---

                        FormatDisplayLineFileData fileData = (FormatDisplayLineFileData)this.FileData;
                        // The fixed text is the template that the field value is written into.
                        // Position and length are applied to the encoded bytes, not to characters,
                        // which is why the work below is done on byte arrays.
                        String line = fileData.FixedText;
                        Byte[] bline = GetBytes(line);

                        //--- 値 ---

                        //フィールド値

                        Int32              fieldIdNumber = fileData.FieldIdNumber;
                        FormatItemFinder   formatFinder  = this.FormatFinder;
                        ProjectItemFinder  projectFinder = this.ProjectFinder;
                        FieldValue         fieldValue    = new FieldValue(fieldIdNumber,formatFinder,projectFinder,null);
                        // This path uses the print form of the value, while IsValueSet checks the
                        // raw field value string.
                        String             valueString   = fieldValue.GetPrintValueString();

                        Byte[] bbuffer;
                        // A missing value becomes an empty byte array so the copy below still has
                        // a valid source.
                        if (valueString == null)
                        {
                            bbuffer = new Byte[0];
                        }
                        else
                        {
                            bbuffer = GetBytes(valueString);
                        }

                        //--- 値を挿入 ---

                        Int32 position = fileData.FieldPosition - 1;
                        Int32 length = fileData.FieldLength;
                        // FieldPosition is treated as 1-based. A position before the start is
                        // clamped to 0, and the part that falls before the start is cut from the
                        // length. For example, FieldPosition 0 with FieldLength 5 gives position
                        // -1, then length 4 at position 0; FieldPosition -2 gives position -3,
                        // then length 2.
                        if (position < 0)
                        {
                            length += position;
                            position = 0;
                        }
                        // A length of zero or less skips the copy and leaves the fixed text
                        // unchanged; this includes a length fully consumed by the clamp above.
                        if (0 < length)
                        {
                            // The array returned by CopyBytes replaces bline, so it is this result
                            // that is converted back to a string.
                            bline = CopyBytes(bbuffer, 0, bline, position, length,FillingType.NotFill);
                        }

                        //--- 文字列化 ---

                        retval = GetString(bline);

                        //値を返す
                        return retval;

                    }
                    catch (FieldValueException)
                    {
                        // A FieldValueException passes through unchanged, and throw; keeps its
                        // original stack.
                        throw;
                    }
                    catch (Exception ex)
                    {
                        // Any other failure in the steps above is wrapped with the same message
                        // and the original as inner exception, so callers see only
                        // FieldValueException from this method.
                        FieldValueException fex = new FieldValueException(ex.Message,ex);
                        throw fex;
                    }
                }

            #endregion

        #endregion
    }
}
