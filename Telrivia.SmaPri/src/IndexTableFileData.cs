/*
 * Holds one table entry of the index file: its id number and name from attributes, and the table
 * file's path from the element's text. Instances come only from Read, which checks the element and
 * reads the two attributes. It then takes the whole content as the path, which moves the reader
 * past the element.
 */
using System;
using System.Diagnostics.CodeAnalysis;

using System.Xml;

namespace Telrivia.SmaPri
{
    /// <summary>
    /// 具現化した表ファイルのVersion 1.00であるクラスを表すクラスです。
    /// </summary>
    /// <remarks>
    /// <para>1つの具現化した表ファイル情報を表します。</para>
    /// </remarks>
    internal sealed class IndexTableFileData : ICloneable
    {
        #region イベント
        #endregion

        #region 定数

            #region 2次元配置

                #region 要素名

                    /// <summary>
                    /// Public so the element can be matched by name outside this class.
                    /// </summary>
                    public const string ElementNameRoot = "table";

                #endregion

                #region 属性名
                    /// <summary>
                    /// Matched against LocalName; other attributes are ignored.
                    /// </summary>
                    private const string AttributeNameIdNumber = "idNumber";
                    private const string AttributeNameName = "name";
                #endregion

            #endregion

        #endregion

        #region フィールド

            #region 2次元配置
                /// <summary>具現化した表ファイルのVersion 1.00である要素が持つ具現化した表ファイルを一意に決めるための数を表します。</summary>
                private Int32 mIdNumber;
                /// <summary>具現化した表ファイルのVersion 1.00である要素が持つ具現化した表ファイルの名称を表します。</summary>
                private String mName;
                /// <summary>具現化した表ファイルのVersion 1.00である要素が持つ具現化した表ファイルのパスを表します。</summary>
                private String mFilePathName;

            #endregion

        #endregion

        #region プロパティ
        #endregion

        #region コンストラクタ

            #region 2次元配置

                /// <summary>
                /// The constructor is private, so Read is the only way to create an instance. The
                /// strings start empty so that Name and FilePathName are non-null even when the
                /// attribute or text is absent.
                /// </summary>
                private IndexTableFileData()
                {
                    mName = String.Empty;
                    mFilePathName = String.Empty;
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
                    // A shallow copy is complete because the fields are an integer and immutable
                    // strings.
                    IndexTableFileData clone = (IndexTableFileData)MemberwiseClone();
                    return clone;
                }

            #endregion

        #endregion

        #region メソッド

            #region 2次元配置

                #region プロパティ

                    /// <summary>
                    /// 具現化した表ファイルのVersion 1.00である要素が持つ具現化した表ファイルを一意に決めるための数を取得します。
                    /// </summary>
                    public Int32          IdNumber      { get { return mIdNumber; }}
                    /// <summary>
                    /// 具現化した表ファイルのVersion 1.00である要素が持つ具現化した表ファイルの名称を取得します。
                    /// </summary>
                    public String         Name          { get { return mName; }}
                    /// <summary>
                    /// 具現化した表ファイルのVersion 1.00である要素が持つ具現化した表ファイルのパスを取得します。
                    /// </summary>
                    public String         FilePathName  { get { return mFilePathName; }}
                #endregion

                #region 読み込み

                    /// <summary>
                    /// XmlReaderから、具現化した表ファイルのVersion 1.00を読み込みます。
                    /// </summary>
                    /// <param name="reader">XmlReader</param>
                    /// <returns>読み込んだ具現化した表ファイルのVersion 1.00</returns>
                    public static IndexTableFileData Read(XmlReader reader)
                    {

                        //入力検査

                        if (!reader.IsStartElement(ElementNameRoot))
                        {
                            // Here the element is checked before the object is created, and the
                            // exception has no message.
                            throw new XmlException();
                        }

                        //数値初期化

                        IndexTableFileData retval = new IndexTableFileData();

                        //属性読み込み

                        if (reader.HasAttributes)
                        {
                            //属性移動
                            for (bool result = reader.MoveToFirstAttribute(); result; result = reader.MoveToNextAttribute())
                            {
                                //属性解析
                                switch (reader.LocalName)
                                {
                                    case AttributeNameIdNumber:
                                        try
                                        {
                                            // A missing or non-integer idNumber leaves IdNumber at
                                            // 0; for example, idNumber="x" gives 0.
                                            retval.mIdNumber = reader.ReadContentAsInt();
                                        }
                                        catch
                                        {
                                            //フォーマット警告
                                        }
                                        break;
                                    case AttributeNameName:
                                        // Taken as a raw string; an empty attribute gives an empty
                                        // string.
                                        retval.mName = reader.ReadContentAsString();
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }

                        //ファイル読み込み

                        reader.MoveToElement();                                 //ContentAsString を取得するために移動する
                        // The text content is the table file path, stored as written. The read
                        // moves the reader past the end tag, and child elements would make it
                        // throw XmlException.
                        retval.mFilePathName = reader.ReadElementContentAsString();

                        //値を返す

                        return retval;
                    }

                #endregion
            #endregion

        #endregion

        #region アクセサ
        #endregion

    }
}
