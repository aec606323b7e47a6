/*
 * Abstract base for data read from XML format files, holding the version, product name, product
 * version and creation time taken from the root element's attributes. Derived readers call
 * ReadRootAttributes, which they can override to handle more attributes. A version or time that
 * cannot be parsed falls back to null or DateTime.MinValue instead of failing the read. Clone
 * gives each copy its own Version object.
 */
namespace Telrivia.SmaPri
{
    using System;
    using System.Xml;

    /// <summary>
    /// XML形式フォーマットファイルのデータを表すクラスです。
    /// </summary>
    internal abstract class XmlFormatFileData : ICloneable
    {
        /// <summary>
        /// バージョン情報属性の名称
        /// </summary>
        private const string AttributeNameVersion = "version";

        /// <summary>
        /// プロダクト名称属性の名称
        /// </summary>
        private const string AttributeNameProductName = "productName";

        /// <summary>
        /// プロダクトバージョン属性の名称
        /// </summary>
        private const string AttributeNameProductVersion = "productVersion";

        /// <summary>
        /// 作成日属性の名称
        /// </summary>
        private const string AttributeNameCreationTime = "creationTime";
        
        /// <summary>
        /// バージョン
        /// </summary>
        private Version mVersion;

        /// <summary>
        /// プロダクト名称
        /// </summary>
        private string mProductName;

        /// <summary>
        /// プロダクトバージョン
        /// </summary>
        private string mProductVersion;

        /// <summary>
        /// 作成日
        /// </summary>
        private DateTime mCreationTime;

        /// <summary>
        /// XML形式フォーマットファイルのデータの新しいインスタンスを初期化します。
        /// </summary>
        public XmlFormatFileData()
        {
            // Product strings start empty and the time at MinValue; mVersion starts null, so a
            // missing version attribute reads as null.
            this.mProductName = string.Empty;
            this.mProductVersion = string.Empty;
            this.mCreationTime = DateTime.MinValue;
        }

        #region ICloneable メンバ

        /// <summary>
        /// このインスタンスのコピーである新しいオブジェクトを作成します。
        /// </summary>
        /// <returns>
        /// このインスタンスのコピーである新しいオブジェクト。
        /// </returns>
        public virtual object Clone()
        {
            XmlFormatFileData result = (XmlFormatFileData)base.MemberwiseClone();
            if (null != this.mVersion)
            {
                // Only the Version is cloned; the strings and the DateTime are copied by the
                // memberwise copy.
                result.mVersion = (Version)this.mVersion.Clone();
            }
            return result;
        }

        #endregion ICloneable メンバ

        public Version Version
        {
            get { return this.mVersion; }
        }

        public string ProductName
        {
            get { return this.mProductName; }
        }

        public string ProductVersion
        {
            get { return this.mProductVersion; }
        }

        public DateTime CreationTime
        {
            get { return this.mCreationTime; }
        }

        /// <summary>
        /// 派生クラスでジェネリック要素の属性を解析するためにオーバーライドされ、下位互換性のある読み込みを行います。
        /// </summary>
        /// <param name="reader">読み込み対象の XML プロパティ リーダー。</param>
        protected virtual void ReadRootAttributes(XmlReader reader)
        {
            if (reader.HasAttributes)
            {
                for (bool hasAttribute = reader.MoveToFirstAttribute(); hasAttribute; hasAttribute = reader.MoveToNextAttribute())
                {
                    switch (reader.LocalName)
                    {
                        case AttributeNameVersion:
                            try
                            {
                                string versionString = reader.ReadContentAsString();
                                // Version needs dotted numbers: '1.2' yields major 1 and minor 2,
                                // while text such as 'abc' throws and is caught below.
                                this.mVersion = new Version(versionString);
                            }
                            catch
                            {
                                // A bad version clears any earlier value instead of aborting the
                                // read.
                                this.mVersion = null;
                            }
                            break;
                        case AttributeNameProductName:
                            // Product name and version are taken as raw strings with no checks.
                            this.mProductName = reader.ReadContentAsString();
                            break;
                        case AttributeNameProductVersion:
                            this.mProductVersion = reader.ReadContentAsString();
                            break;
                        case AttributeNameCreationTime:
                            try
                            {
                                // ReadContentAsDateTime expects XML Schema dateTime text; anything
                                // else resets the time to MinValue.
                                this.mCreationTime = reader.ReadContentAsDateTime();
                            }
                            catch
                            {
                                this.mCreationTime = DateTime.MinValue;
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
