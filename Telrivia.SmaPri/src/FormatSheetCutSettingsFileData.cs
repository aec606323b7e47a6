/*
 * Holds one sheetCutSettings element: a substitution string and two integers from its attributes,
 * plus the command elements it contains, in document order. Read checks the element and records
 * whether it is empty before the attribute walk moves the reader, then reads the attributes. For a
 * non-empty element it loops over child nodes until its own end tag, handing each command element
 * to FormatCommandFileData.Read and stepping over everything else. Clone copies the command list
 * entry by entry, and Commands exposes the list only as a read-only view.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using System.Xml;

namespace Telrivia.SmaPri
{
    /// <summary>
    /// シート切断設定のVersion 1.00であるクラスを表すクラスです。
    /// </summary>
    /// <remarks>
    /// <para>1つのシート切断設定のVersion 1.00の情報を表します。</para>
    /// </remarks>
    internal sealed class FormatSheetCutSettingsFileData : ICloneable
    {
        #region イベント
        #endregion

        #region 定数

            #region 要素名

                /// <summary>
                /// Matched by name in Read and also used to recognise this element's closing tag.
                /// </summary>
                public const string ElementNameRoot = "sheetCutSettings";

            #endregion

            #region 属性名

                /// <summary>
                /// Attribute names are compared against LocalName; other attributes are ignored.
                /// </summary>
                private const string AttributeNameSubstitutionString                ="substitutionString";
                private const string AttributeNameMaxValue                          ="maxValue";
                private const string AttributeNameDefaultValue                      ="defaultValue";

            #endregion

        #endregion

        #region フィールド
 
            #region シート切断設定のVersion 1.00
            /// <summary>シート切断設定のVersion 1.00である要素が持つシートカット時に付与する文字列を表します。</summary>
            private String                          mSubstitutionString;
            /// <summary>シート切断設定のVersion 1.00である要素が持つ切断を行うまでに搬送する可変部の長さの最大値を表します。</summary>
            private Int32                           mMaxValue;
            /// <summary>シート切断設定のVersion 1.00である要素が持つ切断を実行するまでに搬送する可変部の長さの既定値を表します。</summary>
            private Int32                           mDefaultValue;
            /// <summary>シート切断設定のVersion 1.00である要素が持つコマンドのVersion 1.00を表すコレクションを表します。</summary>
            private List<FormatCommandFileData>     mCommands;

            #endregion
        #endregion

        #region プロパティ
        #endregion

        #region コンストラクタ

            #region シート切断設定のVersion 1.00

                /// <summary>
                /// コンストラクタ
                /// </summary>
                public FormatSheetCutSettingsFileData()
                {
                    // The list is created here so that Read can add to it and Commands can wrap it
                    // without a null check.
                    this.mSubstitutionString    =String.Empty;
                    this.mCommands              = new List<FormatCommandFileData>();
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
                /// <remarks>このメソッドはディープコピーを実行します。</remarks>
                public object Clone()
                {
                    // MemberwiseClone shares the list with the original, so a new list is built
                    // below to keep the two lists independent.
                    FormatSheetCutSettingsFileData clone = (FormatSheetCutSettingsFileData)MemberwiseClone();

                    if (this.mCommands != null)
                    {
                        clone.mCommands = new List<FormatCommandFileData>();

                        // Each command is cloned, and null entries are kept as null so the count
                        // and order stay the same.
                        foreach (FormatCommandFileData element in this.mCommands)
                        {
                            if (element == null)
                            {
                                clone.mCommands.Add(null);
                            }
                            else
                            {
                                clone.mCommands.Add((FormatCommandFileData)element.Clone());
                            }
                        }

                    }

                    return clone;
                }

            #endregion

        #endregion

        #region メソッド
            #region 読み込み

                /// <summary>
                /// XmlReaderから、書式定義ファイルのシート切断設定のVersion 1.00を読み込みます。
                /// </summary>
                /// <param name="reader">XmlReader</param>
                /// <returns>読み込んだシート切断設定のVersion 1.00</returns>
                public static FormatSheetCutSettingsFileData Read(XmlReader reader)
                {
                    FormatSheetCutSettingsFileData retval = new FormatSheetCutSettingsFileData();

                    //入力検査

                    if (!reader.IsStartElement(ElementNameRoot))
                    {
                        // Thrown without a message when the current content node is not a
                        // sheetCutSettings start tag.
                        throw new XmlException();
                    }

                    //空要素の保存

                    bool isEmpty = reader.IsEmptyElement;

                    //属性読み込み

                    retval.ReadRootAttributes(reader);

                    // The empty flag was captured before ReadRootAttributes because IsEmptyElement
                    // is false while the reader sits on an attribute. For an empty element one
                    // Read moves past it; for a non-empty one, ReadStartElement moves inside.
                    if (isEmpty)
                    {
                        //空要素の場合は、移動して終了

                        reader.Read();
                    }
                    else
                    {
                        //子要素読み込み

                        reader.ReadStartElement(ElementNameRoot);

                        // Stops at this element's end tag or at end of input. An unknown start tag
                        // is entered with one Read rather than skipped, so its children are
                        // visited by this same loop, and a command nested inside it is read as
                        // well.
                        while ((reader.NodeType != XmlNodeType.EndElement || reader.Name != ElementNameRoot) && !reader.EOF)
                        {
                            //「command」要素

                            if (reader.IsStartElement())
                            {
                                switch (reader.Name)
                                {
                                    case FormatCommandFileData.ElementNameRoot:
                                        // Reading the command is left to FormatCommandFileData.
                                        // Each parsed command is appended, so the list keeps
                                        // document order and any repeats.
                                        FormatCommandFileData command = FormatCommandFileData.Read(reader);
                                        retval.mCommands.Add(command);
                                        break;

                                    default:
                                        reader.Read();
                                        break;
                                }
                            }
                            else if ((reader.NodeType != XmlNodeType.EndElement || reader.Name != ElementNameRoot) && !reader.EOF)
                            {
                                // Text, whitespace, comments and the end tags of children are
                                // stepped over one node at a time.
                                reader.Read();
                            }
                        }

                        // Consumes this element's end tag; if the loop ended at end of input
                        // instead, ReadEndElement throws XmlException.
                        reader.ReadEndElement();
                    }

                    return retval;

                }
                /// <summary>
                /// XmlReaderから、シート切断設定のVersion 1.00の要素の属性情報を読み込みます。
                /// </summary>
                /// <param name="reader">XmlReader</param>
                private void ReadRootAttributes(XmlReader reader)
                {
                    if (reader.HasAttributes)
                    {
                        //属性移動
                        for (bool result = reader.MoveToFirstAttribute(); result; result = reader.MoveToNextAttribute())
                        {
                            //属性解析
                            switch (reader.LocalName)
                            {
                                //シート切断時に付与する文字列
                                case AttributeNameSubstitutionString:
                                    // Taken as a raw string; an empty attribute yields an empty
                                    // string.
                                    this.mSubstitutionString=reader.ReadContentAsString();
                                break;

                                //シート切断する際に搬送する可変部の長さの最大値を
                                case AttributeNameMaxValue:
                                    try
                                    {
                                        // An unparsable value leaves MaxValue at 0, and the same
                                        // holds for DefaultValue below.
                                        this.mMaxValue=reader.ReadContentAsInt();
                                    }
                                    catch
                                    {
                                        //フォーマット警告
                                    }
                                    break;

                                //切断する際に搬送する可変部の長さを
                                case AttributeNameDefaultValue:
                                    try
                                    {
                                        this.mDefaultValue=reader.ReadContentAsInt();
                                    }
                                    catch
                                    {
                                        //フォーマット警告
                                    }
                                    break;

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
                /// シートカット時に付与する文字列を取得します。
                /// </summary>
                public String                               SubstitutionString  {get{return this.mSubstitutionString;}}
                /// <summary>
                /// 切断を行うまでに搬送する可変部の長さの最大値を取得します。
                /// </summary>
                public Int32                                MaxValue            {get{return this.mMaxValue;}}
                /// <summary>
                /// 切断を実行するまでに搬送する可変部の長さの既定値を取得します。
                /// </summary>
                public Int32                                DefaultValue        {get{return this.mDefaultValue;}}
                /// <summary>
                /// コマンドのVersion 1.00を表すコレクションを取得します。
                /// </summary>
                public System.Collections.Generic.IList<FormatCommandFileData>     Commands            {get{return this.mCommands.AsReadOnly();}}

            #endregion
        #endregion

    }
}
