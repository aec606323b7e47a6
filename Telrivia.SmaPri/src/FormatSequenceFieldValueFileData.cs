/*
 * Extends the field-value file data with two integers read from attributes of a sequenceFieldValue
 * element: a start position and a length. Read checks the element and then calls
 * ReadRootAttributes, where the base class reads its own attributes before this class reads these
 * two. The element is then consumed. Numbers that cannot be parsed are ignored and leave the value
 * at 0.
 */
using System;
using System.Diagnostics.CodeAnalysis;

using System.Xml;

namespace Telrivia.SmaPri
{
    /// <summary>
    /// 具現化した印字項目｢シーケンス値｣のVersion 1.20であるクラスを表すクラスです。
    /// </summary>
    /// <remarks>
    /// <para>1つの具現化した印字項目｢シーケンス値｣のVersion 1.20情報を表します。</para>
    /// </remarks>
    internal sealed class FormatSequenceFieldValueFileData : FormatFieldValueFileData
    {
        #region イベント
        #endregion

        #region 定数
                #region 要素名

                    /// <summary>
                    /// Public so the element can be matched by name outside this class; Read
                    /// rejects any other element.
                    /// </summary>
                    public const string ElementNameRoot = "sequenceFieldValue";

                #endregion

                #region 属性名
                    /// <summary>
                    /// Matched against LocalName, so a namespace prefix is ignored.
                    /// </summary>
                    private const string AttributeNameStartPosition         ="startPosition";
                    private const string AttributeNameLength                ="length";
                #endregion

        #endregion

        #region フィールド

            #region 具現化した印字項目｢シーケンス値｣のVersion 1.20

                /// <summary>印字項目｢シーケンス値｣のVersion 1.20である要素が持つ先頭位置を表します。</summary>
                private Int32 mStartPosition;
                /// <summary>印字項目｢シーケンス値｣のVersion 1.20である要素が持つ長さを表します。</summary>
                private Int32 mLength;


            #endregion
        #endregion

        #region プロパティ
        #endregion

        #region コンストラクタ

            #region 印字項目｢シーケンス値｣のVersion 1.20

                /// <summary>
                /// コンストラクタ
                /// </summary>
                public FormatSequenceFieldValueFileData()
                {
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
                public override object Clone()
                {
                    // Nothing is copied here beyond the base clone. The cast requires base.Clone
                    // to return an object of this runtime type, and the two integer fields need no
                    // deep copy.
                    FormatSequenceFieldValueFileData clone = (FormatSequenceFieldValueFileData)base.Clone();
                    return clone;
                }

            #endregion

        #endregion

        #region メソッド

            #region 読み込み

                /// <summary>
                /// XmlReaderから、具現化した印字項目｢シーケンス値｣のVersion 1.20を読み込みます。
                /// </summary>
                /// <param name="reader">XmlReader</param>
                /// <returns>読み込んだ印字項目｢シーケンス値｣のVersion 1.20</returns>
                public static FormatSequenceFieldValueFileData Read(XmlReader reader)
                {
                    FormatSequenceFieldValueFileData retval = new FormatSequenceFieldValueFileData();

                    //入力検査

                    if (!reader.IsStartElement(ElementNameRoot))
                    {
                        // Thrown without a message when the current content node is not a
                        // sequenceFieldValue start tag.
                        throw new XmlException();
                    }

                    //属性の読み込み
                    retval.ReadRootAttributes(reader);

                    // Reading attributes leaves the reader on an attribute, so it is moved back to
                    // the element before the element is consumed.
                    reader.MoveToElement();                                     //ContentAsString を取得するために移動する
                    // The text is discarded; the call only advances the reader past the element so
                    // the caller continues at the next node.
                    reader.ReadElementContentAsString();

                    return retval;
                }

                /// <summary>
                /// XmlReaderから、書式定義ファイルのシーケンス値のVersion 1.20の要素の属性情報を読み込みます。
                /// </summary>
                /// <param name="reader">XmlReader</param>
                protected override void ReadRootAttributes(XmlReader reader)
                {
                    // The base attributes are read first. The loop below starts again from the
                    // first attribute, wherever the base call left the reader.
                    base.ReadRootAttributes(reader);

                    if (reader.HasAttributes)
                    {
                        //属性移動
                        for (bool result = reader.MoveToFirstAttribute(); result; result = reader.MoveToNextAttribute())
                        {
                            //属性解析
                            switch (reader.LocalName)
                            {
                                // StartPosition and Length stay 0 when the attribute is missing or
                                // not an integer, for example length="abc".
                                case AttributeNameStartPosition:
                                    try
                                    {
                                        this.mStartPosition = reader.ReadContentAsInt();
                                    }
                                    catch
                                    {
                                        //フォーマット警告
                                    }
                                    break;
                                case AttributeNameLength:
                                    try
                                    {
                                        this.mLength = reader.ReadContentAsInt();
                                    }
                                    catch
                                    {
                                        //フォーマット警告
                                    }
                                    break;
                                // Other attributes, including those handled by the base call, are
                                // ignored here.
                                default:
                                    break;
                            }
                        }
                    }
                }

            #endregion

        #endregion

        #region アクセサ
            #region プロパティ

                /// <summary>
                /// 印字項目｢シーケンス値｣のVersion 1.20である要素が持つ先頭位置を取得します。
                /// </summary>
                public Int32 StartPosition      { get { return this.mStartPosition; } }
                /// <summary>
                /// 印字項目｢シーケンス値｣のVersion 1.20である要素が持つ長さを取得します。
                /// </summary>
                public Int32 Length             { get { return this.mLength; } }

            #endregion
        #endregion
    }
}
