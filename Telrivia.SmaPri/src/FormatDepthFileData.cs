/*
 * Holds the text content of one depth element as a string. Read checks that the reader is on that
 * element, takes its whole text as SettingValue, and leaves the reader after the element.
 */
using System;
using System.Diagnostics.CodeAnalysis;

using System.Xml;

namespace Telrivia.SmaPri
{
    /// <summary>
    /// 具現化した印字項目「相対印字位置」のVersion 1.20であるクラスを表すクラスです。
    /// </summary>
    /// <remarks>
    /// <para>1つの具現化した印字項目「相対印字位置」のVersion 1.20情報を表します。</para>
    /// </remarks>
    internal sealed class FormatDepthFileData : ICloneable
    {
        #region イベント
        #endregion

        #region 定数

            #region 要素名

                /// <summary>
                /// The element has no attributes; only this name is checked.
                /// </summary>
                public const string ElementNameRoot = "depth";

            #endregion

        #endregion

        #region フィールド

            #region 具現化した印字項目「相対印字位置」のVersion 1.20

                /// <summary>印字項目「相対印字位置」のVersion 1.20である要素が持つ設定値を表します。</summary>
                private String mSettingValue;

            #endregion
        #endregion

        #region プロパティ
        #endregion

        #region コンストラクタ

            #region 印字項目「相対印字位置」のVersion 1.20

                /// <summary>
                /// コンストラクタ
                /// </summary>
                public FormatDepthFileData()
                {
                    // Starts empty so SettingValue is non-null even when Read has not filled it.
                    this.mSettingValue=String.Empty;
                }

            #endregion

        #endregion

        #region デストラクタ
        #endregion

        #region インターフェイス実装

            #region ICloneable

                /// <summary>
                /// オブジェクトの複製を作成する
                /// </summary>
                /// <returns>複製</returns>
                public object Clone()
                {
                    // A shallow copy suffices because the only field is an immutable string.
                    FormatDepthFileData clone = (FormatDepthFileData)MemberwiseClone();
                    return clone;
                }

            #endregion

        #endregion

        #region メソッド

            #region 読み込み

                /// <summary>
                /// XmlReaderから、具現化した印字項目「相対印字位置」のVersion 1.20を読み込みます。
                /// </summary>
                /// <param name="reader">XmlReader</param>
                /// <returns>読み込んだ印字項目「相対印字位置」のVersion 1.20</returns>
                public static FormatDepthFileData Read(XmlReader reader)
                {
                    FormatDepthFileData retval = new FormatDepthFileData();

                    //入力検査

                    if (!reader.IsStartElement(ElementNameRoot))
                    {
                        // Thrown without a message when the current content node is not a depth
                        // start tag.
                        throw new XmlException();
                    }

                    //属性はない

                    //ファイル読み込み

                    reader.MoveToElement();                     //ContentAsString を取得するために移動する
                    // The whole text becomes the setting value without parsing, and an empty
                    // element gives an empty string. The reader ends up past the end tag, and
                    // child elements cause an XmlException.
                    retval.mSettingValue=reader.ReadElementContentAsString();

                    return retval;
                }
            #endregion

        #endregion

        #region アクセサ

            #region プロパティ

                /// <summary>
                /// 印字項目「相対印字位置」のVersion 1.20である要素が持つ設定値を取得します。
                /// </summary>
                public String SettingValue { get { return this.mSettingValue; } }

            #endregion

        #endregion
    }
}
