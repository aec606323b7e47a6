/*
 * Holds one characterWrapSettings element read from a format definition. It carries six integers
 * from the first attribute group, plus a vertical flag, two pitches and a line-feed string from
 * the second. Read checks that the reader is on that element, walks its attributes by local name
 * into the fields, and then consumes the element so the reader moves past it. After reading, the
 * values are exposed only through read-only properties. A badly formatted number or boolean is
 * dropped and the field keeps its default, so such a value does not stop the read.
 */
using System;
using System.Diagnostics.CodeAnalysis;

using System.Xml;

namespace Telrivia.SmaPri
{
    /// <summary>
    /// 文字折り返し設定のVersion 1.20であるクラスを表すクラスです。
    /// </summary>
    /// <remarks>
    /// <para>1つの文字折り返し設定のVersion 1.20の情報を表します。</para>
    /// </remarks>
    internal sealed class FormatCharacterWrapSettingsFileData : ICloneable
    {
        #region イベント
        #endregion

        #region 定数

            #region 要素名

                /// <summary>
                /// This is the only public constant, so the element name can be matched from
                /// outside this class; the attribute names stay private.
                /// </summary>
                public const string ElementNameRoot = "characterWrapSettings";

            #endregion

            #region 属性名

                #region 1.00

                    /// <summary>
                    /// Attribute names are compared with LocalName, so a namespace prefix on an
                    /// attribute is ignored.
                    /// </summary>
                    private const string AttributeNameFieldHeight                   ="fieldHeight";
                    private const string AttributeNameFieldWidth                    ="fieldWidth";
                    private const string AttributeNameCharacterHeight               ="characterHeight";
                    private const string AttributeNameCharacterWidth                ="characterWidth";
                    private const string AttributeNameHorizontalDisplacement        ="horizontalDisplacement";
                    private const string AttributeNameVerticalDisplacement          ="verticalDisplacement";

                #endregion

                #region 1.20

                    /// <summary>
                    /// This is the second attribute group; a file without these attributes leaves
                    /// the fields at false, 0 and an empty string.
                    /// </summary>
                    private const string AttributeNameVertical                      ="vertical";
                    private const string AttributeNameCharacterPitch                ="characterPitch";
                    private const string AttributeNameLineFeedPitch                 ="lineFeedPitch";
                    private const string AttributeNameLineFeedString                ="lineFeedString";

                #endregion

            #endregion

        #endregion

        #region フィールド

            #region 1.00

                #region 文字折り返し設定のVersion 1.00

                    /// <summary>文字折り返し設定のVersion 1.00である要素が持つフィールドの高さの設定値を表します。</summary>
                    private Int32 mFieldHeight;
                    /// <summary>文字折り返し設定のVersion 1.00である要素が持つフィールドの幅の設定値を表します。</summary>
                    private Int32 mFieldWidth;
                    /// <summary>文字折り返し設定のVersion 1.00である要素が持つキャラクタ高さの設定値を表します。</summary>
                    private Int32 mCharacterHeight;
                    /// <summary>文字折り返し設定のVersion 1.00である要素が持つキャラクタ幅の設定値を表します。</summary>
                    private Int32 mCharacterWidth;
                    /// <summary>文字折り返し設定のVersion 1.00である要素が持つ横方向の移動量の設定値を表します。</summary>
                    private Int32 mHorizontalDisplacement;
                    /// <summary>文字折り返し設定のVersion 1.00である要素が持つ縦方向の移動量の設定値を表します。</summary>
                    private Int32 mVerticalDisplacement;

                #endregion

            #endregion

            #region 1.20

                #region 文字折り返し設定のVersion 1.20

                    /// <summary>文字折り返し設定のVersion 1.20である要素が持つ縦方向設定の有無の値を表します。</summary>
                    private Boolean mVertical;
                    /// <summary>文字折り返し設定のVersion 1.20である要素が持つ文字ピッチの値を表します。</summary>
                    private Int32 mCharacterPitch;
                    /// <summary>文字折り返し設定のVersion 1.20である要素が持つ改行方向ピッチの値を表します。</summary>
                    private Int32 mLineFeedPitch;
                    /// <summary>文字折り返し設定のVersion 1.20である要素が持つ改行文字列を表します。</summary>
                    private String mLineFeedString;

                #endregion

            #endregion
        #endregion

        #region プロパティ
        #endregion

        #region コンストラクタ

            #region 文字折り返し設定のVersion 1.20

                /// <summary>
                /// コンストラクタ
                /// </summary>
                public FormatCharacterWrapSettingsFileData()
                {
                    // Only the string field needs setting, since the integers and the flag already
                    // default to 0 and false. Starting empty keeps LineFeedString non-null when
                    // the attribute is absent.
                    mLineFeedString = String.Empty;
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
                    // A shallow copy is a full copy here because every field is a value type or an
                    // immutable string.
                    FormatCharacterWrapSettingsFileData clone = (FormatCharacterWrapSettingsFileData)MemberwiseClone();
                    return clone;
                }

            #endregion

        #endregion

        #region メソッド

            #region 読み込み

                /// <summary>
                /// XmlReaderから、書式定義ファイルの文字折り返し設定のVersion 1.20を読み込みます。
                /// </summary>
                /// <param name="reader">XmlReader</param>
                /// <returns>読み込んだ文字折り返し設定のVersion 1.20</returns>
                public static FormatCharacterWrapSettingsFileData Read(XmlReader reader)
                {
                    // The object is created before the element check, so a failed check simply
                    // discards it.
                    FormatCharacterWrapSettingsFileData retval = new FormatCharacterWrapSettingsFileData();

                    //入力検査

                    if (!reader.IsStartElement(ElementNameRoot))
                    {
                        // IsStartElement first skips whitespace, comments and processing
                        // instructions, then requires a start tag with exactly this name;
                        // otherwise an XmlException without a message is thrown.
                        throw new XmlException();
                    }

                    //属性読み込み

                    if (reader.HasAttributes)
                    {
                        //属性移動
                        for (bool result = reader.MoveToFirstAttribute(); result; result = reader.MoveToNextAttribute())
                        {
                            // The loop moves the reader onto each attribute in turn and leaves it
                            // on the last one; MoveToElement below brings it back.
                            switch (reader.LocalName)
                            {
                                #region 文字折り返し設定のVersion 1.00

                                    case AttributeNameFieldHeight:
                                        try
                                        {
                                            // On a parse failure the field keeps its previous
                                            // value, which is 0 for a new object. For example,
                                            // fieldHeight="12mm" leaves FieldHeight at 0, and the
                                            // same holds for the other integer attributes.
                                            retval.mFieldHeight = reader.ReadContentAsInt();
                                        }
                                        catch
                                        {
                                            //フォーマット警告
                                        }
                                        break;
                                    case AttributeNameFieldWidth:
                                        try
                                        {
                                            retval.mFieldWidth = reader.ReadContentAsInt();
                                        }
                                        catch
                                        {
                                            //フォーマット警告
                                        }
                                        break;
                                    case AttributeNameCharacterHeight:
                                        try
                                        {
                                            retval.mCharacterHeight = reader.ReadContentAsInt();
                                        }
                                        catch
                                        {
                                            //フォーマット警告
                                        }
                                        break;
                                    case AttributeNameCharacterWidth:
                                        try
                                        {
                                            retval.mCharacterWidth = reader.ReadContentAsInt();
                                        }
                                        catch
                                        {
                                            //フォーマット警告
                                        }
                                        break;
                                    case AttributeNameHorizontalDisplacement:
                                        try
                                        {
                                            retval.mHorizontalDisplacement = reader.ReadContentAsInt();
                                        }
                                        catch
                                        {
                                            //フォーマット警告
                                        }
                                        break;
                                    case AttributeNameVerticalDisplacement:
                                        try
                                        {
                                            retval.mVerticalDisplacement = reader.ReadContentAsInt();
                                        }
                                        catch
                                        {
                                            //フォーマット警告
                                        }
                                        break;
                                #endregion

                                #region 文字折り返し設定のVersion 1.20

                                    case AttributeNameVertical:
                                        try
                                        {
                                            // ReadContentAsBoolean accepts the XML Schema forms
                                            // true, false, 1 and 0. Anything else falls back to
                                            // false explicitly, which is the value the field
                                            // already had.
                                            retval.mVertical = reader.ReadContentAsBoolean();
                                        }
                                        catch
                                        {
                                            //フォーマット警告
                                            retval.mVertical =false;
                                        }
                                        break;
                                    case AttributeNameCharacterPitch:
                                        try
                                        {
                                            retval.mCharacterPitch = reader.ReadContentAsInt();
                                        }
                                        catch
                                        {
                                            //フォーマット警告
                                        }
                                        break;
                                    case AttributeNameLineFeedPitch:
                                        try
                                        {
                                            retval.mLineFeedPitch = reader.ReadContentAsInt();
                                        }
                                        catch
                                        {
                                            //フォーマット警告
                                        }
                                        break;
                                    case AttributeNameLineFeedString:
                                        // The string is taken as is and needs no parsing; an empty
                                        // attribute gives an empty string.
                                        retval.mLineFeedString=reader.ReadContentAsString();
                                        break;
                                    #endregion
                                // Unknown attributes are ignored without error.
                                default:
                                    break;
                            }
                        }
                    }

                    // The attribute walk left the reader on an attribute, so it must move back to
                    // the element before the element can be read as a whole.
                    reader.MoveToElement();                                     //ContentAsString を取得するために移動する
                    // The element's text is read and discarded. The call advances the reader past
                    // the end tag, or past an empty element, so the caller continues at the next
                    // node. It throws XmlException if the element contains child elements.
                    reader.ReadElementContentAsString();

                    return retval;
                }

            #endregion

        #endregion

        #region アクセサ

            #region プロパティ

                /// <summary>
                /// 文字折り返し設定のVersion 1.00である要素が持つフィールドの高さの設定値を取得します。
                /// </summary>
                public Int32    FieldHeight             {get{return mFieldHeight;}}
                /// <summary>
                /// 文字折り返し設定のVersion 1.00である要素が持つフィールドの幅の設定値を取得します。
                /// </summary>
                public Int32    FieldWidth              {get{return mFieldWidth;}}
                /// <summary>
                /// 文字折り返し設定のVersion 1.00である要素が持つキャラクタ高さの設定値を取得します。
                /// </summary>
                public Int32    CharacterHeight         {get{return mCharacterHeight;}}
                /// <summary>
                /// 文字折り返し設定のVersion 1.00である要素が持つキャラクタ幅の設定値を取得します。
                /// </summary>
                public Int32    CharacterWidth          {get{return mCharacterWidth;}}
                /// <summary>
                /// 文字折り返し設定のVersion 1.00である要素が持つ横方向の移動量の設定値を取得します。
                /// </summary>
                public Int32    HorizontalDisplacement  {get{return mHorizontalDisplacement;}}
                /// <summary>
                /// 文字折り返し設定のVersion 1.00である要素が持つ縦方向の移動量の設定値を取得します。
                /// </summary>
                public Int32    VerticalDisplacement    {get{return mVerticalDisplacement;}}

                /// <summary>
                /// 文字折り返し設定のVersion 1.20である要素が持つ縦方向設定の有無の値を取得します。
                /// </summary>
                public Boolean  Vertical                {get{return mVertical;}}
                /// <summary>
                /// 文字折り返し設定のVersion 1.20である要素が持つ文字ピッチの値を取得します。
                /// </summary>
                public Int32    CharacterPitch          {get{return mCharacterPitch;}}
                /// <summary>
                /// 文字折り返し設定のVersion 1.20である要素が持つ改行方向ピッチの値を取得します。
                /// </summary>
                public Int32    LineFeedPitch           {get{return mLineFeedPitch;}}
                /// <summary>
                /// 文字折り返し設定のVersion 1.20である要素が持つ改行文字列を取得します。
                /// </summary>
                public String   LineFeedString          {get{return mLineFeedString;}}

            #endregion
        #endregion

    }
}
