/*
 * Holds the id number of a format field entry, read from an idNumber attribute of an XML element.
 * Derived readers call ReadRootAttributes while the reader is on that element. The number stays 0
 * until a readable attribute sets it.
 */
namespace Telrivia.SmaPri
{
    using System;
    using System.Xml;

    /// <summary>
    /// フィールド種別を表すクラスです。
    /// </summary>
    internal class FormatFieldEntryFileData : ICloneable
    {
        /// <summary>
        /// ID 番号属性の名称
        /// </summary>
        private const string AttributeNameIdNumber = "idNumber";

        /// <summary>
        /// ID 番号
        /// </summary>
        private int mIdNumber;

        /// <summary>
        /// フォーマットフィールド項目ファイルのデータの新しいインスタンスを初期化します。
        /// </summary>
        public FormatFieldEntryFileData()
        {
        }

        /// <summary>
        /// このインスタンスのコピーである新しいオブジェクトを作成します。
        /// </summary>
        /// <returns>
        /// このインスタンスのコピーである新しいオブジェクト。
        /// </returns>
        public virtual object Clone()
        {
            // A memberwise copy is a full copy here because the only state is an int.
            FormatFieldEntryFileData result = (FormatFieldEntryFileData)base.MemberwiseClone();
            return result;
        }

        /// <summary>
        /// Stays 0 when the attribute is absent or cannot be read as an integer.
        /// </summary>
        public int IdNumber
        {
            get { return this.mIdNumber; }
        }

        /// <summary>
        /// 派生クラスでジェネリック要素の属性を解析するためにオーバーライドされ、下位互換性のある読み込みを行います。
        /// </summary>
        /// <param name="reader">読み込み対象の XML プロパティ リーダー。</param>
        protected virtual void ReadRootAttributes(XmlReader reader)
        {
            if (reader.HasAttributes)
            {
                // Visits every attribute in turn; afterwards the reader is left on the last
                // attribute, and the caller moves on from there.
                for (bool hasAttribute = reader.MoveToFirstAttribute(); hasAttribute; hasAttribute = reader.MoveToNextAttribute())
                {
                    switch (reader.LocalName)
                    {
                        case AttributeNameIdNumber:
                            try
                            {
                                // A value that is not an integer is ignored, and the number keeps
                                // whatever it held before, 0 by default.
                                this.mIdNumber = reader.ReadContentAsInt();
                            }
                            catch
                            {
                                // 省略
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
        }
    }
}
