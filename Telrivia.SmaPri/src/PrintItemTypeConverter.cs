/*
 * Turns the printItemType text stored in the file into a PrintItemType value. Each of the ten
 * types is accepted either by name or by a single digit from 0 to 9, compared ordinally with case
 * ignored. The checks run top to bottom and the first match wins.
 */
using System;

namespace Telrivia.SmaPri
{
    internal static class PrintItemTypeConverter
    {
        #region Private Static Fields

// NO_TRANSLATE_BEGIN

// NO_TRANSLATE_END

        #endregion

        #region Internal Static Methods

        internal static PrintItemType ValueOfFileData(string s)
        {
            // "TEXT", "Text" and "0" all give Text; digits are matched as whole strings, so "00"
            // or " 0" match nothing.
            if (String.Compare(s, "text", StringComparison.OrdinalIgnoreCase) == 0 ||
                String.Compare(s, "0", StringComparison.OrdinalIgnoreCase) == 0)
            {
                return PrintItemType.Text;
            }
            if (String.Compare(s, "barcode", StringComparison.OrdinalIgnoreCase) == 0 ||
                String.Compare(s, "1", StringComparison.OrdinalIgnoreCase) == 0)
            {
                return PrintItemType.Barcode;
            }
            if (String.Compare(s, "price", StringComparison.OrdinalIgnoreCase) == 0 ||
                String.Compare(s, "2", StringComparison.OrdinalIgnoreCase) == 0)
            {
                return PrintItemType.Price;
            }
            // The name is written as dateTime, but since case is ignored, "datetime" matches too.
            if (String.Compare(s, "dateTime", StringComparison.OrdinalIgnoreCase) == 0 ||
                String.Compare(s, "3", StringComparison.OrdinalIgnoreCase) == 0)
            {
                return PrintItemType.DateTime;
            }
            if (String.Compare(s, "sequence", StringComparison.OrdinalIgnoreCase) == 0 ||
                String.Compare(s, "4", StringComparison.OrdinalIgnoreCase) == 0)
            {
                return PrintItemType.Sequence;
            }
            if (String.Compare(s, "graphic", StringComparison.OrdinalIgnoreCase) == 0 ||
                String.Compare(s, "5", StringComparison.OrdinalIgnoreCase) == 0)
            {
                return PrintItemType.Graphic;
            }
            if (String.Compare(s, "line", StringComparison.OrdinalIgnoreCase) == 0 ||
                String.Compare(s, "6", StringComparison.OrdinalIgnoreCase) == 0)
            {
                return PrintItemType.Line;
            }
            if (String.Compare(s, "frame", StringComparison.OrdinalIgnoreCase) == 0 ||
                String.Compare(s, "7", StringComparison.OrdinalIgnoreCase) == 0)
            {
                return PrintItemType.Frame;
            }
            if (String.Compare(s, "table", StringComparison.OrdinalIgnoreCase) == 0 ||
                String.Compare(s, "8", StringComparison.OrdinalIgnoreCase) == 0)
            {
                return PrintItemType.Table;
            }
            if (String.Compare(s, "command", StringComparison.OrdinalIgnoreCase) == 0 ||
                String.Compare(s, "9", StringComparison.OrdinalIgnoreCase) == 0)
            {
                return PrintItemType.Command;
            }
            // Unlike the alignment and rounding converters, no real type is chosen when nothing
            // matches: null, an empty string or "10" all give Unknown, which keeps an unrecognised
            // item distinct from every listed type.
            return PrintItemType.Unknown;
        }

        #endregion
    }
}
