/*
 * Describes one font kept in a storage directory: family, subfamily, weight selection and file
 * name. Load fills these from a "font" XML element, taking the names and selection from attributes
 * and the file name from the element text; Save writes the same layout as a new child of a given
 * node. File joins the storage directory with the file name to locate the font file.
 */
using System.Drawing.Printing;
using System.IO;
using System.Xml;

namespace Telrivia.SmaPri
{
	/// <summary>
	/// Represents information of minder-stored built-in font.
	/// <para>
	/// It is also possible to represent user defined soft font.
	/// </para>
	/// </summary>
	public class StoredFontInfo
    {

        #region Serialization Interface Members


        /// <summary>
        /// Save creates an element with this name; Load reads whatever node it is given without
        /// checking its name.
        /// </summary>
        internal const string ElementNameRoot = "font";

        private const string AttributeNameFamily = "family";
        private const string AttributeNameSubFamily = "subFamily";
        private const string AttributeNameSelection = "selection";


        #endregion


        #region Private Members


        /// <summary>
        /// The directory is fixed at construction; only FileName changes the path File returns.
        /// </summary>
        private DirectoryInfo mStoredDirectory;
        private string mFamily;
        private string mSubFamily;
        private FontNatureType mSelection;
        private string mFileName;


		#endregion


		#region Public Constructors


		/// <summary>
        /// StoredFontInfo constructor
        /// </summary>
        /// <param name="storedPath"></param>
        public StoredFontInfo(string storedPath)
        {
            // DirectoryInfo does not require the directory to exist.
            mStoredDirectory = new DirectoryInfo(storedPath);
            // Selection starts as NoSelection and the file name as empty, while Family and
            // SubFamily start null.
            mSelection = FontNatureType.NoSelection;
            mFileName = string.Empty;
        }

        /// <summary>
        /// StoredFontInfo constructor
        /// </summary>
        /// <param name="storedDirectory"></param>
        public StoredFontInfo(DirectoryInfo storedDirectory)
        {
			mStoredDirectory = storedDirectory;
			mSelection = FontNatureType.NoSelection;
			mFileName = string.Empty;
        }


		#endregion


		#region Public Properties


		/// <summary>
		/// Gets/sets the font family name.
		/// </summary>
		/// <value>The font family name.</value>
        public string Family
        {
            get
            {
                return mFamily;
            }
            set
            {
                mFamily = value;
            }
        }


		/// <summary>
		/// Gets/sets the font subfamily name.
		/// </summary>
		/// <value>The font subfamily name.</value>
        public string SubFamily
		{
            get
            {
                return mSubFamily;
            }
            set
            {
                mSubFamily = value;
            }
        }


		/// <summary>
		/// Gets/sets the font weight type.
		/// </summary>
		/// <value>The font weight type.</value>
        public FontNatureType Selection
        {
            get
            {
                return mSelection;
            }
            set
            {
                mSelection = value;
            }
        }
        /// <summary>
        /// The selection as file-data text, produced by FontNatureTypeConverter; Save writes this
        /// string into the selection attribute.
        /// </summary>
        public string SelectionString
        {
            get
            {
                string ret = FontNatureTypeConverter.ToFileData(mSelection);
                return ret;
            }
        }


		/// <summary>
		/// Gets/sets the file name.
		/// </summary>
		/// <value>The file name.</value>
		/// <remarks>Built-in font file name is "xxx.smf" pattern.</remarks>
        public string FileName
        {
            get
            {
                return mFileName;
            }
            set
            {
                mFileName = value;
            }
        }


		/// <summary>
		/// Gets a file information of the stored font.
		/// </summary>
		/// <value>File information of the stored font.</value>
        public FileInfo File
        {
            get
            {
                // Path.Combine returns the file name alone if it is already a rooted path;
                // otherwise the directory's full path and the name are joined, for example "a.smf"
                // inside that directory.
                string fullPath = Path.Combine(mStoredDirectory.FullName, mFileName);
                // FileInfo does not check that the file exists, so callers must test Exists
                // themselves.
                FileInfo fileInfo = new FileInfo(fullPath);
                return fileInfo;
            }
        }


        #endregion


        #region Public Methods


        public void Load(XmlNode node)
        {

            // Only an element node has an Attributes collection; for other node kinds it is null
            // and this line throws.
            XmlAttribute attrFamily = node.Attributes[AttributeNameFamily];
            if (attrFamily == null)
            {
                // A missing attribute sets the field to null rather than empty, dropping any
                // earlier value.
                mFamily = null;
            }
            else
            {
                mFamily = attrFamily.Value;
            }


            XmlAttribute attrSubFamily = node.Attributes[AttributeNameSubFamily];
            if (attrSubFamily == null)
            {
                mSubFamily = null;
            }
            else
            {
                mSubFamily = attrSubFamily.Value;
            }


            XmlAttribute attrSelection= node.Attributes[AttributeNameSelection];
            if (attrSelection == null)
            {
                // A missing selection attribute resets to NoSelection; a present one is mapped
                // through FontNatureTypeConverter.
                mSelection = FontNatureType.NoSelection;
            }
            else
            {
                mSelection = FontNatureTypeConverter.ValueOfFileData(attrSelection.Value);
            }

            // InnerText joins all text inside the element, so the file name is everything the
            // element contains as text.
            mFileName = node.InnerText;

        }


        public void Save(XmlNode parentNode)
        {

            // parentNode must belong to a document; an XmlDocument passed itself has no
            // OwnerDocument and the next line throws.
            XmlDocument doc = parentNode.OwnerDocument;

            XmlElement elemFont = doc.CreateElement(ElementNameRoot);

            XmlAttribute attrFamily = doc.CreateAttribute(AttributeNameFamily);
            attrFamily.Value = mFamily;
            elemFont.Attributes.Append(attrFamily);

            XmlAttribute attrSubFamily = doc.CreateAttribute(AttributeNameSubFamily);
            attrSubFamily.Value = mSubFamily;
            elemFont.Attributes.Append(attrSubFamily);

            XmlAttribute attrSelection = doc.CreateAttribute(AttributeNameSelection);
            attrSelection.Value = SelectionString;
            elemFont.Attributes.Append(attrSelection);

            elemFont.InnerText = mFileName;

            // Appended as the last child, so each call adds another font element; saving twice
            // gives two.
            parentNode.AppendChild(elemFont);
        }


        #endregion

	}
}
