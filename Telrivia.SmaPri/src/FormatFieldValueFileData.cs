/*
 * Adds an idNumber attribute to the print item name and type that FormatPrintItemFileData reads.
 * ReadRootAttributes first lets the base class take its attributes. It then walks every attribute
 * again from the first and keeps only idNumber.
 */
using System.Xml;

// NO_TRANSLATE_BEGIN

namespace Telrivia.SmaPri
{
    internal class FormatFieldValueFileData : FormatPrintItemFileData
    {
        #region Private Constants

        private const string AttributeNameIdNumber = "idNumber";

        #endregion

        #region Private Fields

        /// <summary>
        /// Zero after the protected constructor and the constructor argument after the internal
        /// one; only a parsable idNumber attribute overwrites it.
        /// </summary>
        private int mIdNumber;

        #endregion

        #region Protected Print Field Constructors

        protected FormatFieldValueFileData()
            : base()
        {
        }

        #endregion

        #region Internal Print Field Constructors

        internal FormatFieldValueFileData(int idNumber)
            : base()
        {
            mIdNumber = idNumber;
        }

        #endregion

        #region Public Instance Methods

        public override object Clone()
        {
            // The id is a value type, so the shallow base copy already duplicates it.
            FormatFieldValueFileData fileData = (FormatFieldValueFileData)base.Clone();
            return fileData;
        }

        #endregion

        #region Public Instance Properties

        public int IdNumber
        {
            get { return mIdNumber; }
        }

        #endregion

        #region Protected Instance Methods

        protected override void ReadRootAttributes(XmlReader reader)
        {
            base.ReadRootAttributes(reader);

            if (reader.HasAttributes)
            {
                for (bool b = reader.MoveToFirstAttribute(); b; b = reader.MoveToNextAttribute())
                {
                    switch (reader.LocalName)
                    {
                        case AttributeNameIdNumber:
                            try
                            {
                                // A value that isn't an int, such as "12a", throws and is
                                // swallowed, so the earlier id stays unchanged.
                                mIdNumber = reader.ReadContentAsInt();
                            }
                            catch
                            {
                            }
                            break;
                    }
                }
            }
        }

        #endregion
    }
}

// NO_TRANSLATE_END
