/*
 * Turns vertical alignment text from file data into a VerticalAlignmentType, accepting a
 * case-insensitive name ("alignTop", "alignCenter", "alignBottom") or the matching digit "0", "1"
 * or "2".
 */
using System;

namespace Telrivia.SmaPri
{
    // Convert type of vertical alignment
    static class VerticalAlignmentTypeConverter
    {

        #region METHODS




        #region Definition of methods of VerticalAlignmentType to Information

        // Convert from value to type of vertical alignment.
        static internal VerticalAlignmentType ValueOfFileData(string s)
        {
            VerticalAlignmentType ret;
            if (string.Compare(s, "alignTop", StringComparison.OrdinalIgnoreCase) == 0 || string.Compare(s, "0", StringComparison.OrdinalIgnoreCase) == 0)
            {
                ret = VerticalAlignmentType.AlignTop;
            }
            else if (string.Compare(s, "alignCenter", StringComparison.OrdinalIgnoreCase) == 0 || string.Compare(s, "1", StringComparison.OrdinalIgnoreCase) == 0)
            {
                ret = VerticalAlignmentType.AlignCenter;
            }
            else if (string.Compare(s, "alignBottom", StringComparison.OrdinalIgnoreCase) == 0 || string.Compare(s, "2", StringComparison.OrdinalIgnoreCase) == 0)
            {
                ret = VerticalAlignmentType.AlignBottom;
            }
            else
            {
                // Any other text, an empty string or null gives AlignTop, the same result as "0",
                // so parsing never fails; for example "middle" yields AlignTop.
                ret = VerticalAlignmentType.AlignTop;
            }
            return ret;
        }



        #endregion
        #endregion

    }
}
