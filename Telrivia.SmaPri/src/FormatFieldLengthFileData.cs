/*
 * Reads a fieldLength element into a record that carries only what its base classes hold: the
 * print item name and type, and the idNumber. Read checks the start tag and lets the inherited
 * ReadRootAttributes fill those values. It then moves back to the element and consumes it whole,
 * discarding any text and leaving the reader on the next node.
 */
using System.Xml;

// NO_TRANSLATE_BEGIN

namespace Telrivia.SmaPri
{
    internal sealed class FormatFieldLengthFileData : FormatFieldValueFileData
    {
        #region Public Constants

        public const string ElementNameRoot = "fieldLength";

        #endregion

        #region Public Print Field Constructors

        public FormatFieldLengthFileData()
            : base()
        {
        }

        #endregion

        #region Public Instance Methods

        public override object Clone()
        {
            // This class adds no fields, so the cast base copy is already complete.
            FormatFieldLengthFileData fileData = (FormatFieldLengthFileData)base.Clone();
            return fileData;
        }

        #endregion

        #region Public Static Methods

        public static FormatFieldLengthFileData Read(XmlReader reader)
        {
            FormatFieldLengthFileData fileData = new FormatFieldLengthFileData();

            // IsStartElementチェック
            if (!reader.IsStartElement(ElementNameRoot))
            {
                throw new XmlException();
            }

            // 属性読み取り
            fileData.ReadRootAttributes(reader);

            // ReadRootAttributes leaves the reader on the last attribute, and
            // ReadElementContentAsString needs it back on the element.
            reader.MoveToElement();
            reader.ReadElementContentAsString();

            return fileData;
        }

        #endregion
    }
}

// NO_TRANSLATE_END
