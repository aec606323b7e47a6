/*
 * Parses a graphicFieldEntry element: a binarizationMethod attribute on the root, plus optional
 * fixedSizeGraphic and variableSizeGraphic children, each with its own sizing attributes and a
 * BinHex-encoded default image as content. Read records whether the root is empty, hands the
 * attributes to the ReadRootAttributes chain, then loops over the children until the root's end
 * tag. It sends the two known elements to their private readers and steps over everything else.
 * Both child readers write into the same object and share mName and mDefaultGraphic, so the last
 * such child in the document decides those two values. Fixed-size and scale-factor fields sit side
 * by side; reading one set never clears the other.
 */
using System;
using System.IO;
using System.Xml;

// NO_TRANSLATE_BEGIN

namespace Telrivia.SmaPri
{
    internal sealed class FormatGraphicFieldEntryFileData : FormatFieldEntryFileData
    {
        #region Public Constants

        public const string ElementNameRoot = "graphicFieldEntry";

        #endregion

        #region Private Constants

        private const string AttributeNameBinarizationMethod = "binarizationMethod";

        private const string ElementNameFixedSizeGraphic = "fixedSizeGraphic";
        private const string ElementNameVariableSizeGraphic = "variableSizeGraphic";
        private const string AttributeNameFixedSizeWidth = "width";
        private const string AttributeNameFixedSizeHeight = "height";
        private const string AttributeNameFixedSizeLockAspectRatio = "lockAspectRatio";
        private const string AttributeNameFixedSizeHorizontalAlignment = "horizontalAlignment";
        private const string AttributeNameFixedSizeVerticalAlignment = "verticalAlignment";
        private const string AttributeNameFixedSizeName = "name";
        private const string AttributeNameVariableSizeHorizontalScaleFactor = "horizontalScaleFactor";
        private const string AttributeNameVariableSizeVerticalScaleFactor = "verticalScaleFactor";
        private const string AttributeNameVariableSizeMaxWidth = "maxWidth";
        private const string AttributeNameVariableSizeMaxHeight = "maxHeight";
        private const string AttributeNameVariableSizeName = "name";

        #endregion

        #region Private Fields

        private string mBinarizationMethod;
        private int mWidth;
        private int mHeight;
        private bool mLockAspectRatio;
        private string mHorizontalAlignment;
        private string mVerticalAlignment;
        /// <summary>
        /// NaN until a parsable scale factor is read, so an absent value can be told from 0 with
        /// float.IsNaN; NaN compares unequal even to itself.
        /// </summary>
        private float mHorizontalScaleFactor;
        private float mVerticalScaleFactor;
        private int mMaxWidth;
        private int mMaxHeight;
        private string mName;
        /// <summary>
        /// Starts as a zero-length array rather than null, so a reader with no graphic content
        /// still yields an empty image.
        /// </summary>
        private byte[] mDefaultGraphic;

        #endregion

        #region Public Print Field Constructors

        public FormatGraphicFieldEntryFileData()
            : base()
        {
            mBinarizationMethod = String.Empty;
            mHorizontalAlignment = String.Empty;
            mVerticalAlignment = String.Empty;
            mHorizontalScaleFactor = Single.NaN;
            mVerticalScaleFactor = Single.NaN;
            mName = String.Empty;
            mDefaultGraphic = new byte[0];
        }

        #endregion

        #region Public Instance Methods

        public override object Clone()
        {
            FormatGraphicFieldEntryFileData fileData = (FormatGraphicFieldEntryFileData)base.Clone();
            // MemberwiseClone in the base shares the array, so the bytes are copied into a new
            // one; otherwise writing into one copy's image would change the other. The strings
            // need no copy because strings are immutable.
            if (mDefaultGraphic != null)
            {
                System.Byte[] defaultGraphic = new System.Byte[mDefaultGraphic.Length];
                System.Array.Copy(mDefaultGraphic, defaultGraphic, mDefaultGraphic.Length);
                fileData.mDefaultGraphic = defaultGraphic;
            }
            return fileData;
        }

        #endregion

        #region Public Instance Properties

        public String BinarizationMethod
        {
            get { return mBinarizationMethod; }
        }

        public int Width
        {
            get { return mWidth; }
        }

        public int Height
        {
            get { return mHeight; }
        }

        public bool LockAspectRatio
        {
            get { return mLockAspectRatio; }
        }

        public String HorizontalAlignment
        {
            get { return mHorizontalAlignment; }
        }

        public String VerticalAlignment
        {
            get { return mVerticalAlignment; }
        }

        public float HorizontalScaleFactor
        {
            get { return mHorizontalScaleFactor; }
        }

        public float VerticalScaleFactor
        {
            get { return mVerticalScaleFactor; }
        }

        public int MaxWidth
        {
            get { return mMaxWidth; }
        }

        public int MaxHeight
        {
            get { return mMaxHeight; }
        }

        public String Name
        {
            get { return mName; }
        }

        public byte[] DefaultGraphic
        {
            get { return mDefaultGraphic; }
        }

        #endregion

        #region Public Static Methods

        public static FormatGraphicFieldEntryFileData Read(XmlReader reader)
        {
            FormatGraphicFieldEntryFileData fileData = new FormatGraphicFieldEntryFileData();

            // IsStartElementチェック
            if (!reader.IsStartElement(ElementNameRoot))
            {
                throw new XmlException();
            }
            // Taken before ReadRootAttributes, because that call leaves the reader on an
            // attribute, where IsEmptyElement reports false.
            bool isEmptyElement = reader.IsEmptyElement;

            // 属性読み取り
            fileData.ReadRootAttributes(reader);

            // ReadEndElement 問い合わせ
            if (isEmptyElement)
            {
                // A self-closing graphicFieldEntry has no end tag, so one Read from the attribute
                // position moves past the whole element.
                reader.Read();
            }
            else
            {
                // ReadStartElement moves back from the attribute to the element and then past the
                // start tag.
                reader.ReadStartElement(ElementNameRoot);
                // Runs until the root's own end tag; the EOF test stops the loop when the input
                // runs out first.
                while ((reader.NodeType != XmlNodeType.EndElement ||
                    reader.Name != ElementNameRoot) && !reader.EOF)
                {
                    // IsStartElement skips whitespace and comments before testing, so the else
                    // branch mostly sees text and the end tags of inner elements.
                    if (reader.IsStartElement())
                    {
                        switch (reader.Name)
                        {
                            case ElementNameFixedSizeGraphic:
                                fileData.ReadFixedSizeGraphic(reader);
                                break;
                            case ElementNameVariableSizeGraphic:
                                fileData.ReadVariableSizeGraphic(reader);
                                break;
                            default:
                                // Read steps into an unknown element instead of skipping its
                                // subtree, so its children pass through this loop too, and a known
                                // child nested inside it would still be read.
                                reader.Read();
                                break;
                        }
                    }
                    else
                    {
                        if (reader.NodeType != XmlNodeType.EndElement ||
                            reader.Name != ElementNameRoot)
                        {
                            if (!reader.EOF)
                            {
                                reader.Read();
                            }
                        }
                    }
                }
                // Consumes the root end tag so the caller continues after the whole entry.
                reader.ReadEndElement();
            }

            return fileData;
        }

        #endregion

        #region Protected Instance Methods

        protected override void ReadRootAttributes(XmlReader reader)
        {
            // The base classes read their attributes first; this loop then rescans all attributes
            // and takes only binarizationMethod, kept as the raw string.
            base.ReadRootAttributes(reader);

            if (reader.HasAttributes)
            {
                for (bool b = reader.MoveToFirstAttribute(); b; b = reader.MoveToNextAttribute())
                {
                    switch (reader.LocalName)
                    {
                        case AttributeNameBinarizationMethod:
                            mBinarizationMethod = reader.ReadContentAsString();
                            break;
                    }
                }
            }
        }

        #endregion

        #region Private Instance Methods

        /// <summary>
        /// Reads the fixed-size attributes, then decodes the element content as the default image.
        /// An unparsable width or height keeps its earlier value, while an unparsable
        /// lockAspectRatio becomes false.
        /// </summary>
        private void ReadFixedSizeGraphic(XmlReader reader)
        {
            // IsStartElementチェック
            if (!reader.IsStartElement(ElementNameFixedSizeGraphic))
            {
                throw new XmlException();
            }

            // 属性読み取り
            if (reader.HasAttributes)
            {
                for (bool b = reader.MoveToFirstAttribute(); b; b = reader.MoveToNextAttribute())
                {
                    switch (reader.LocalName)
                    {
                        case AttributeNameFixedSizeWidth:
                            try
                            {
                                mWidth = reader.ReadContentAsInt();
                            }
                            catch
                            {
                            }
                            break;
                        case AttributeNameFixedSizeHeight:
                            try
                            {
                                mHeight = reader.ReadContentAsInt();
                            }
                            catch
                            {
                            }
                            break;
                        case AttributeNameFixedSizeLockAspectRatio:
                            try
                            {
                                // XML booleans accept true, false, 1 and 0; anything else, such as
                                // "yes", throws and lands in the catch.
                                mLockAspectRatio = reader.ReadContentAsBoolean();
                            }
                            catch
                            {
                                mLockAspectRatio = false;
                            }
                            break;
                        case AttributeNameFixedSizeHorizontalAlignment:
                            mHorizontalAlignment = reader.ReadContentAsString();
                            break;
                        case AttributeNameFixedSizeVerticalAlignment:
                            mVerticalAlignment = reader.ReadContentAsString();
                            break;
                        // Writes the same mName that the variable-size element writes.
                        case AttributeNameFixedSizeName:
                            mName = reader.ReadContentAsString();
                            break;
                    }
                }
            }

            // ReadElementContentAsBinHex must start on the element, not on the last attribute.
            reader.MoveToElement();

            try
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    byte[] buffer = new byte[1024];
                    // BinHex here is hexadecimal text, two characters per byte. Each call decodes
                    // up to 1024 bytes, and 0 marks the end, after which the reader is past the
                    // end tag. An image of 2500 bytes (5000 hex characters) arrives as 1024, 1024
                    // and 452 bytes, then 0.
                    int nRead = reader.ReadElementContentAsBinHex(buffer, 0, buffer.Length);
                    while (nRead > 0)
                    {
                        ms.Write(buffer, 0, nRead);
                        nRead = reader.ReadElementContentAsBinHex(buffer, 0, buffer.Length);
                    }
                    // Assigned only after all content is decoded. A bad character throws, the
                    // catch swallows it, and the previous image stays. Empty content gives a
                    // zero-length array, which still replaces an image read from an earlier child.
                    mDefaultGraphic = ms.ToArray();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Same shape as ReadFixedSizeGraphic for the scale and size-limit attributes. Unparsable
        /// factors leave NaN or the earlier value, and unparsable limits leave 0 or the earlier
        /// value.
        /// </summary>
        private void ReadVariableSizeGraphic(XmlReader reader)
        {
            // IsStartElementチェック
            if (!reader.IsStartElement(ElementNameVariableSizeGraphic))
            {
                throw new XmlException();
            }

            // 属性読み取り
            if (reader.HasAttributes)
            {
                for (bool b = reader.MoveToFirstAttribute(); b; b = reader.MoveToNextAttribute())
                {
                    switch (reader.LocalName)
                    {
                        case AttributeNameVariableSizeHorizontalScaleFactor:
                            try
                            {
                                // ReadContentAsFloat uses XML number syntax, so "1.5" parses
                                // regardless of culture while "1,5" throws and is ignored.
                                mHorizontalScaleFactor = reader.ReadContentAsFloat();
                            }
                            catch
                            {
                            }
                            break;
                        case AttributeNameVariableSizeVerticalScaleFactor:
                            try
                            {
                                mVerticalScaleFactor = reader.ReadContentAsFloat();
                            }
                            catch
                            {
                            }
                            break;
                        case AttributeNameVariableSizeMaxWidth:
                            try
                            {
                                mMaxWidth = reader.ReadContentAsInt();
                            }
                            catch
                            {
                            }
                            break;
                        case AttributeNameVariableSizeMaxHeight:
                            try
                            {
                                mMaxHeight = reader.ReadContentAsInt();
                            }
                            catch
                            {
                            }
                            break;
                        // Same attribute name as on the fixed-size element, writing the same
                        // field.
                        case AttributeNameVariableSizeName:
                            mName = reader.ReadContentAsString();
                            break;
                    }
                }
            }

            // The binary read needs the reader back on the element.
            reader.MoveToElement();

            try
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    byte[] buffer = new byte[1024];
                    int nRead = reader.ReadElementContentAsBinHex(buffer, 0, buffer.Length);
                    while (nRead > 0)
                    {
                        ms.Write(buffer, 0, nRead);
                        nRead = reader.ReadElementContentAsBinHex(buffer, 0, buffer.Length);
                    }
                    // As in the fixed-size reader, this replaces any image an earlier child
                    // decoded.
                    mDefaultGraphic = ms.ToArray();
                }

            }
            catch
            {
            }
        }

        #endregion
    }
}

// NO_TRANSLATE_END
