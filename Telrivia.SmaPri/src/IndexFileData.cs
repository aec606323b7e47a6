/*
 * Reads the contents element of a project index: project name, commercial-use flag, printer
 * settings, a version string and three lists of format, table and font entries. Read is the only
 * way to build an instance, because the constructor is private. It checks the root tag, lets the
 * inherited ReadRootAttributes see the root's attributes, then walks the children until the root's
 * end tag, giving each known element to a reader that consumes it. ReadFormats, ReadTables and
 * ReadFonts share one loop pattern and pass each matching child to the entry type's own Read. The
 * lists are exposed read-only, and Clone copies them entry by entry.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Telrivia.SmaPri
{
    internal sealed class IndexFileData : XmlFormatFileData
    {
        #region Private Constants

// NO_TRANSLATE_BEGIN

        private const string ElementNameRoot = "contents";
        private const string ElementNameProjectName = "projectName";
        private const string ElementNameCommercialUse = "commercialUse";
        private const string ElementNamePrinter = "printer";
        private const string AttributeNamePrinterResolution = "resolution";
        private const string AttributeNameAutoEjectionCut = "autoEjectionCut";
        private const string AttributeNamePrinterMaxHeight = "maxHeight";
        private const string ElementNameSbplVersion = "SBPLVersion";
        private const string ElementNameFormats = "formats";
        private const string ElementNameTables = "tables";
        private const string ElementNameFonts = "fonts";

// NO_TRANSLATE_END

        #endregion

        #region Private Fields

        private string mProjectName;
        /// <summary>
        /// False unless a commercialUse element parses as an XML boolean.
        /// </summary>
        private bool mCommercialUse;
        /// <summary>
        /// Empty string, not null, until a printer element is read; mProjectName, in contrast,
        /// stays null without a projectName element.
        /// </summary>
        private string mPrinter;
        /// <summary>
        /// Zero unless the printer element carries a parsable resolution attribute; mMaxHeight
        /// behaves the same way.
        /// </summary>
        private int mResolution;
        private bool mAutoEjectionCut;
        private int mMaxHeight;
        /// <summary>
        /// Empty until an SBPLVersion element supplies text; element names are matched with exact
        /// case.
        /// </summary>
        private string mSbplVersion;
        /// <summary>
        /// Created empty in the constructor and appended to while reading, in document order;
        /// repeated entries are all kept.
        /// </summary>
        private System.Collections.Generic.List<IndexFormatFileData> mFormats;
        private System.Collections.Generic.List<IndexTableFileData> mTables;
        private System.Collections.Generic.List<IndexFontFileData> mFonts;

        #endregion

        #region Private Constructors

        private IndexFileData()
        {
            mPrinter = String.Empty;
            // Defaults to true when the attribute is missing, yet a present but unparsable value
            // turns it false in ReadPrinter.
            mAutoEjectionCut = true;

            mSbplVersion = String.Empty;

            mFormats = new System.Collections.Generic.List<IndexFormatFileData>();
            mTables = new System.Collections.Generic.List<IndexTableFileData>();
            mFonts = new System.Collections.Generic.List<IndexFontFileData>();
        }

        #endregion

        #region Public Instance Methods

        public override object Clone()
        {
            // The lists are rebuilt so that adding to or removing from one copy's list doesn't
            // touch the other. Each entry is cloned, and null entries stay null in the same
            // position.
            IndexFileData fileData = (IndexFileData)base.Clone();
            if (mFormats != null)
            {
                fileData.mFormats = new System.Collections.Generic.List<IndexFormatFileData>();
                foreach (IndexFormatFileData g1 in mFormats)
                {
                    IndexFormatFileData g2;
                    if (g1 == null)
                    {
                        g2 = null;
                    }
                    else
                    {
                        g2 = (IndexFormatFileData)g1.Clone();
                    }
                    fileData.mFormats.Add(g2);
                }
            }
            if (mTables != null)
            {
                fileData.mTables = new System.Collections.Generic.List<IndexTableFileData>();
                foreach (IndexTableFileData g1 in mTables)
                {
                    IndexTableFileData g2;
                    if (g1 == null)
                    {
                        g2 = null;
                    }
                    else
                    {
                        g2 = (IndexTableFileData)g1.Clone();
                    }
                    fileData.mTables.Add(g2);
                }
            }
            if (mFonts != null)
            {
                fileData.mFonts = new System.Collections.Generic.List<IndexFontFileData>();
                foreach (IndexFontFileData g1 in mFonts)
                {
                    IndexFontFileData g2;
                    if (g1 == null)
                    {
                        g2 = null;
                    }
                    else
                    {
                        g2 = (IndexFontFileData)g1.Clone();
                    }
                    fileData.mFonts.Add(g2);
                }
            }
            return fileData;
        }

        #endregion

        #region Public Instance Properties

        public string ProjectName
        {
            get { return mProjectName; }
        }

        public bool CommercialUse
        {
            get { return mCommercialUse; }
        }

        public string Printer
        {
            get { return mPrinter; }
        }

        public int Resolution
        {
            get { return mResolution; }
        }

        public bool AutoEjectionCut
        {
            get { return mAutoEjectionCut; }
        }

        public int MaxHeight
        {
            get { return mMaxHeight; }
        }

        public string SbplVersion
        {
            get { return mSbplVersion; }
        }

        public System.Collections.Generic.IList<IndexFormatFileData> Formats
        {
            // AsReadOnly wraps the live list without copying it, so callers can't add or remove
            // entries but do see the list's current contents.
            get { return mFormats.AsReadOnly(); }
        }

        public System.Collections.Generic.IList<IndexTableFileData> Tables
        {
            get { return mTables.AsReadOnly(); }
        }

        public System.Collections.Generic.IList<IndexFontFileData> Fonts
        {
            get { return mFonts.AsReadOnly(); }
        }

        #endregion

        #region Public Static Methods

        public static IndexFileData Read(System.Xml.XmlReader reader)
        {
            IndexFileData fileData = new IndexFileData();

            if (!reader.IsStartElement(ElementNameRoot))
            {
                throw new System.Xml.XmlException();
            }
            // Captured before ReadRootAttributes moves the reader onto an attribute, where
            // IsEmptyElement reads false.
            bool isEmptyElement = reader.IsEmptyElement;

            fileData.ReadRootAttributes(reader);

            if (isEmptyElement)
            {
                // A self-closing contents element has no end tag: one Read moves past it and every
                // field keeps its constructor default.
                reader.Read();
            }
            else
            {
                reader.ReadStartElement(ElementNameRoot);
                // Ends at the root's end tag or at end of file.
                while ((reader.NodeType != System.Xml.XmlNodeType.EndElement ||
                    reader.Name != ElementNameRoot) && !reader.EOF)
                {
                    // IsStartElement skips whitespace and comments before testing.
                    if (reader.IsStartElement())
                    {
                        switch (reader.Name)
                        {
                            case ElementNameProjectName:
                                // ReadElementContentAsString takes the text and moves past the end
                                // tag, so no extra Read is needed here.
                                fileData.mProjectName = reader.ReadElementContentAsString();
                                break;
                            case ElementNameCommercialUse:
                                try
                                {
                                    // Accepts true, false, 1 or 0; other text throws and the flag
                                    // becomes false.
                                    fileData.mCommercialUse = reader.ReadElementContentAsBoolean();
                                }
                                catch
                                {
                                    fileData.mCommercialUse = false;
                                }
                                break;
                            case ElementNamePrinter:
                                fileData.ReadPrinter(reader);
                                break;
                            case ElementNameSbplVersion:
                                fileData.mSbplVersion = reader.ReadElementContentAsString();
                                break;
                            case ElementNameFormats:
                                fileData.ReadFormats(reader);
                                break;
                            case ElementNameTables:
                                fileData.ReadTables(reader);
                                break;
                            case ElementNameFonts:
                                fileData.ReadFonts(reader);
                                break;
                            default:
                                // Steps into an unknown element rather than over it, so its
                                // descendants go through this same switch.
                                reader.Read();
                                break;
                        }
                    }
                    else
                    {
                        // Text and the end tags of inner elements are passed one node at a time.
                        if (reader.NodeType != System.Xml.XmlNodeType.EndElement ||
                            reader.Name != ElementNameRoot)
                        {
                            if (!reader.EOF)
                            {
                                reader.Read();
                            }
                        }
                    }
                }
                // Consumes the contents end tag, leaving the reader after the whole index.
                reader.ReadEndElement();
            }
            return fileData;
        }

        #endregion

        #region Private Instance Methods

        /// <summary>
        /// Takes three attributes from the printer element, then its text as the printer name; a
        /// self-closing printer element gives an empty string.
        /// </summary>
        private void ReadPrinter(System.Xml.XmlReader reader)
        {
            if (!reader.IsStartElement(ElementNamePrinter))
            {
                throw new System.Xml.XmlException();
            }

            if (reader.HasAttributes)
            {
                // Same walk as a for loop: b is true while the reader stands on an attribute.
                bool b = reader.MoveToFirstAttribute();
                while (true)
                {
                    if (b == false) break;

                    switch (reader.LocalName)
                    {
                        case AttributeNamePrinterResolution:
                            try
                            {
                                // An unparsable resolution keeps the earlier value, which is 0 on
                                // a first read.
                                mResolution = reader.ReadContentAsInt();
                            }
                            catch
                            {
                            }
                            break;
                        case AttributeNameAutoEjectionCut:
                            try
                            {
                                // Absent leaves the default true; "yes" or any other non-boolean
                                // sets it false.
                                mAutoEjectionCut = reader.ReadContentAsBoolean();
                            }
                            catch
                            {
                                mAutoEjectionCut = false;
                            }
                            break;
                        case AttributeNamePrinterMaxHeight:
                            try
                            {
                                mMaxHeight = reader.ReadContentAsInt();
                            }
                            catch
                            {
                            }
                            break;
                    }

                    bool c = reader.MoveToNextAttribute();
                    b = c;
                }
            }

            // Back from the last attribute to the element, which ReadElementContentAsString
            // requires.
            reader.MoveToElement();

            mPrinter = reader.ReadElementContentAsString();
        }

        /// <summary>
        /// Adds each format child to mFormats in document order. A self-closing formats element is
        /// stepped over and leaves the list as it was.
        /// </summary>
        private void ReadFormats(System.Xml.XmlReader reader)
        {
            if (!reader.IsStartElement(ElementNameFormats))
            {
                throw new System.Xml.XmlException();
            }

            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }

            reader.ReadStartElement(ElementNameFormats);
            while ((reader.NodeType != System.Xml.XmlNodeType.EndElement ||
                reader.Name != ElementNameFormats) && !reader.EOF)
            {
                if (reader.IsStartElement())
                {
                    string name = reader.Name;
                    // Only elements named exactly format are read; other child names are stepped
                    // into with Read and ignored.
                    if (name != null && name == "format")
                    {
                        // The loop relies on this call moving the reader on; if it stayed on the
                        // same start tag, the next pass would read that entry again.
                        IndexFormatFileData formatFile = IndexFormatFileData.Read(reader);
                        mFormats.Add(formatFile);
                    }
                    else
                    {
                        reader.Read();
                    }
                }
                else
                {
                    if (reader.NodeType != System.Xml.XmlNodeType.EndElement ||
                        reader.Name != ElementNameFormats)
                    {
                        if (!reader.EOF)
                        {
                            reader.Read();
                        }
                    }
                }
            }
            // Consumes the formats end tag so the caller's loop resumes at the next sibling.
            reader.ReadEndElement();
        }

        /// <summary>
        /// Same pattern as ReadFormats, collecting table children into mTables.
        /// </summary>
        private void ReadTables(System.Xml.XmlReader reader)
        {
            if (!reader.IsStartElement(ElementNameTables))
            {
                throw new System.Xml.XmlException();
            }

            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }

            reader.ReadStartElement(ElementNameTables);
            while ((reader.NodeType != System.Xml.XmlNodeType.EndElement ||
                reader.Name != ElementNameTables) && !reader.EOF)
            {
                if (reader.IsStartElement())
                {
                    string name = reader.Name;
                    if (name != null && name == "table")
                    {
                        IndexTableFileData tableFile = IndexTableFileData.Read(reader);
                        mTables.Add(tableFile);
                    }
                    else
                    {
                        reader.Read();
                    }
                }
                else
                {
                    if (reader.NodeType != System.Xml.XmlNodeType.EndElement ||
                        reader.Name != ElementNameTables)
                    {
                        if (!reader.EOF)
                        {
                            reader.Read();
                        }
                    }
                }
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// Same pattern again, collecting font children into mFonts.
        /// </summary>
        private void ReadFonts(System.Xml.XmlReader reader)
        {
            if (!reader.IsStartElement(ElementNameFonts))
            {
                throw new System.Xml.XmlException();
            }

            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }

            reader.ReadStartElement(ElementNameFonts);
            while ((reader.NodeType != System.Xml.XmlNodeType.EndElement ||
                reader.Name != ElementNameFonts) && !reader.EOF)
            {
                if (reader.IsStartElement())
                {
                    string name = reader.Name;
                    if (name != null && name == "font")
                    {
                        IndexFontFileData fontFile = IndexFontFileData.Read(reader);
                        mFonts.Add(fontFile);
                    }
                    else
                    {
                        reader.Read();
                    }
                }
                else
                {
                    if (reader.NodeType != System.Xml.XmlNodeType.EndElement ||
                        reader.Name != ElementNameFonts)
                    {
                        if (!reader.EOF)
                        {
                            reader.Read();
                        }
                    }
                }
            }
            reader.ReadEndElement();
        }

        #endregion
    }
}
