/*
 * Base of the print-item file data types: it holds the printItemName and printItemType attribute
 * values as raw strings and supplies a memberwise Clone. Subclasses override ReadRootAttributes,
 * call this version first, then scan the attributes again for their own names. They extend Clone
 * where a copy needs more than the memberwise copy.
 */
using System;
using System.Xml;

// NO_TRANSLATE_BEGIN

namespace Telrivia.SmaPri
{
    internal class FormatPrintItemFileData : ICloneable
    {
        #region Private Constants

        private const string AttributeNamePrintItemName = "printItemName";
        private const string AttributeNamePrintItemType = "printItemType";

        #endregion

        #region Private Fields

        /// <summary>
        /// Both stay null when the attribute is absent.
        /// </summary>
        private string mPrintItemName;
        private string mPrintItemType;

        #endregion

        #region Public Constructors

        public FormatPrintItemFileData()
            : base()
        {
        }

        #endregion

        #region Public Instance Methods

        public virtual object Clone()
        {
            // Shallow: any reference field a subclass adds is shared with the copy until an
            // override replaces it.
            FormatPrintItemFileData fileData = (FormatPrintItemFileData)(this.MemberwiseClone());
            return fileData;
        }

        #endregion

        #region Public Instance Properties

        public String PrintItemName
        {
            get { return mPrintItemName; }
        }

        public String PrintItemType
        {
            get { return mPrintItemType; }
        }

        #endregion

        #region Protected Instance Methods

        protected virtual void ReadRootAttributes(XmlReader reader)
        {
            // When attributes exist, the reader is left on the last one. Callers must return to
            // the element, by MoveToElement or a call that moves there itself, before reading
            // content.
            if (reader.HasAttributes)
            {
                for (bool b = reader.MoveToFirstAttribute(); b; b = reader.MoveToNextAttribute())
                {
                    switch (reader.LocalName)
                    {
                        case AttributeNamePrintItemName:
                            mPrintItemName = reader.ReadContentAsString();
                            break;
                        case AttributeNamePrintItemType:
                            mPrintItemType = reader.ReadContentAsString();
                            break;
                    }
                }
            }
        }

        #endregion
    }
}

// NO_TRANSLATE_END
