/*
 * Maps an alignment string from the file to HorizontalAlignmentType, accepting either the name or
 * its digit code, with case ignored.
 */
using System;

namespace Telrivia.SmaPri
{
    internal static class HorizontalAlignmentTypeConverter
    {
        #region Private Static Fields

// NO_TRANSLATE_BEGIN

// NO_TRANSLATE_END

        #endregion

        #region Internal Static Methods

        internal static HorizontalAlignmentType ValueOfFileData(string s)
        {
            // Ordinal ignore-case matching: "ALIGNCENTER" and "1" both give AlignCenter, while "
            // 1" with a space matches nothing.
            if (String.Compare(s, "alignLeft", StringComparison.OrdinalIgnoreCase) == 0 ||
                String.Compare(s, "0", StringComparison.OrdinalIgnoreCase) == 0)
            {
                return HorizontalAlignmentType.AlignLeft;
            }
            if (String.Compare(s, "alignCenter", StringComparison.OrdinalIgnoreCase) == 0 ||
                String.Compare(s, "1", StringComparison.OrdinalIgnoreCase) == 0)
            {
                return HorizontalAlignmentType.AlignCenter;
            }
            if (String.Compare(s, "alignRight", StringComparison.OrdinalIgnoreCase) == 0 ||
                String.Compare(s, "2", StringComparison.OrdinalIgnoreCase) == 0)
            {
                return HorizontalAlignmentType.AlignRight;
            }
            if (String.Compare(s, "alignEven", StringComparison.OrdinalIgnoreCase) == 0 ||
                String.Compare(s, "3", StringComparison.OrdinalIgnoreCase) == 0)
            {
                return HorizontalAlignmentType.AlignEven;
            }
            // Any other text, including null or "4", falls back to AlignLeft, the same result as
            // "alignLeft" or "0", so an unknown value can't be told apart from that setting.
            return HorizontalAlignmentType.AlignLeft;
        }

        #endregion
    }
}
