/*
 * Holds one variableSizeCommand element: a list of command children plus one vertical sheet-size
 * child and one vertical position child. Read has no attributes to parse. For a non-empty element
 * it loops over child nodes until its own end tag and sends each known child to the matching
 * reader, passing the child's element name to the two variable readers. Clone replaces the command
 * entries and both child objects with their own clones.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Xml;

namespace Telrivia.SmaPri
{
    /// <summary>
    /// 可変サイズコマンドのVersion 1.20であるクラスを表すクラスです。
    /// </summary>
    /// <remarks>
    /// <para>1つの可変サイズコマンドのVersion 1.20の情報を表します。</para>
    /// </remarks>
    internal sealed class FormatVariableSizeCommandFileData : ICloneable
    {
        #region イベント
        #endregion

        #region 定数

            #region 要素名

                public const string ElementNameRoot     = "variableSizeCommand";
        
                /// <summary>
                /// These child names are private; each is passed to the child reader as the element
                /// name that reader should expect.
                /// </summary>
                private const string ElementNameVariableVerticalSheetSize  ="variableVerticalSheetSize";        
                private const string ElementNameVariableVerticalPosition   ="variableVerticalPosition";
            #endregion
       
        #endregion

        #region フィールド

            #region 可変サイズコマンドのVersion 1.20

                /// <summary>可変サイズコマンドのVersion 1.20である要素が持つコマンドのVersion 1.20を表すコレクションを表します。</summary>
                private List<FormatCommandFileData>             mCommands;
                /// <summary>可変サイズコマンドのVersion 1.20である要素が持つ縦方向の可変用紙サイズの設定のVersion 1.20であるオブジェクトを表します。</summary>
                private FormatVariableSheetSizeFileData         mVariableVerticalSheetSize;
                /// <summary>可変サイズコマンドのVersion 1.20である要素が持つ縦方向の可変位置の設定のVersion 1.20であるオブジェクトを表します。</summary>
                private FormatVariablePositionFileData          mVariableVerticalPosition;
            #endregion
        #endregion

        #region プロパティ
        #endregion

        #region コンストラクタ

            #region 可変サイズコマンドのVersion 1.20

                /// <summary>
                /// コンストラクタ
                /// </summary>
                public FormatVariableSizeCommandFileData()
                {
                    // The list always exists, while the two child objects stay null until the
                    // matching element is read.
                    this.mCommands = new List<FormatCommandFileData>();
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
                    // Starts as a shallow copy. Each reference field is then replaced by a clone
                    // when it is non-null, and a null child stays null.
                    FormatVariableSizeCommandFileData clone = (FormatVariableSizeCommandFileData)MemberwiseClone();

                    //コマンド
                    if (this.mCommands != null)
                    {
                        clone.mCommands = new List<FormatCommandFileData>();

                        // Null entries are kept as null so the copy has the same count and order.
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

                    //縦方向の可変用紙サイズの設定のVersion 1.20
                    if (mVariableVerticalSheetSize != null)
                    {
                        clone.mVariableVerticalSheetSize      = (FormatVariableSheetSizeFileData)this.mVariableVerticalSheetSize.Clone();
                    }
                    //縦方向の可変位置の設定のVersion 1.20
                    if (mVariableVerticalPosition != null)
                    {
                        clone.mVariableVerticalPosition  = (FormatVariablePositionFileData)this.mVariableVerticalPosition.Clone();
                    }
                    return clone;
                }

            #endregion

        #endregion

        #region メソッド

            #region 読み込み

                /// <summary>
                /// XmlReaderから、具現化した可変サイズコマンドのVersion 1.20を読み込みます。
                /// </summary>
                /// <param name="reader">XmlReader</param>
                /// <returns>読み込んだ可変サイズコマンドのVersion 1.20</returns>
                public static FormatVariableSizeCommandFileData Read(XmlReader reader)
                {
                    FormatVariableSizeCommandFileData retval = new FormatVariableSizeCommandFileData();

                    //入力検査

                    if (!reader.IsStartElement(ElementNameRoot))
                    {
                        // Thrown without a message when the current content node is not a
                        // variableSizeCommand start tag.
                        throw new XmlException();
                    }

                    //属性読み込み

                    //ありません

                    //子要素読み込み

                    if (reader.IsEmptyElement)
                    {
                        //空要素の場合は、移動して終了

                        reader.Read();
                    }
                    else
                    {
                        // IsEmptyElement can be tested directly here because no attribute walk has
                        // moved the reader. An empty element is passed with one Read; a non-empty
                        // one is entered here.
                        reader.ReadStartElement(ElementNameRoot);

                        // Loops until this element's end tag or end of input. Unknown start tags
                        // are entered with one Read rather than skipped, so their children are
                        // examined by this loop too.
                        while ((reader.NodeType != XmlNodeType.EndElement || reader.Name != ElementNameRoot) && !reader.EOF)
                        {
                            if (reader.IsStartElement())
                            {
                                switch (reader.Name)
                                {
                                    //コマンド
                                    case FormatCommandFileData.ElementNameRoot:
                                        FormatCommandFileData command = FormatCommandFileData.Read(reader);
                                        retval.mCommands.Add(command);
                                        break;

                                    case ElementNameVariableVerticalSheetSize:
                                        // If this child appears more than once, the last one read
                                        // replaces the earlier ones; the same applies to the
                                        // position child.
                                        retval.mVariableVerticalSheetSize = FormatVariableSheetSizeFileData.Read(reader,ElementNameVariableVerticalSheetSize);
                                        break;

                                    case ElementNameVariableVerticalPosition:
                                        retval.mVariableVerticalPosition = FormatVariablePositionFileData.Read(reader,ElementNameVariableVerticalPosition);
                                        break;

                                    default:
                                        reader.Read();
                                        break;
                                }
                            }
                            else if ((reader.NodeType != XmlNodeType.EndElement || reader.Name != ElementNameRoot) && !reader.EOF)
                            {
                                // Text, whitespace, comments and child end tags are stepped over
                                // one node at a time.
                                reader.Read();
                            }
                        }

                        // Consumes the end tag; throws XmlException if the loop stopped at end of
                        // input.
                        reader.ReadEndElement();
                    }

                    return retval;

                }

            #endregion

        #endregion

        #region アクセサ

            #region プロパティ

                /// <summary>
                /// コマンドを表すコレクションを取得します。
                /// </summary>
                public IList<FormatCommandFileData> Commands { get { return this.mCommands.AsReadOnly(); } }
                /// <summary>
                /// 縦方向の可変用紙サイズの設定のVersion 1.20であるオブジェクトを取得します。
                /// </summary>
                public FormatVariableSheetSizeFileData VariableVerticalSheetSize
                {
                    get
                    {
                        // Null when the element had no variableVerticalSheetSize child.
                        return this.mVariableVerticalSheetSize;
                    }
                }
                /// <summary>
                /// 縦方向の可変位置の設定のVersion 1.20であるオブジェクトを取得します。
                /// </summary>
                public FormatVariablePositionFileData VariableVerticalPosition
                {
                    get
                    {
                        // Null when no variableVerticalPosition child was read.
                        return this.mVariableVerticalPosition;
                    }
                }
            #endregion
        #endregion
    }

}
