/*
 * Maps a rounding-place string from the file to RoundingPlaceType, accepting either the name or
 * its digit code from 0 to 4, with case ignored.
 */
using System;

namespace Telrivia.SmaPri
{
    internal static class RoundingPlaceTypeConverter
    {
        #region Private Static Fields

// NO_TRANSLATE_BEGIN

// NO_TRANSLATE_END

        #endregion

        #region Internal Static Methods

        internal static RoundingPlaceType ValueOfFileData(string s)
        {
            // Codes climb from the tens place at "0" through the ones place at "1" to three
            // decimal places at "4".
            if (String.Compare(s, "tensPlace", StringComparison.OrdinalIgnoreCase) == 0 ||
                String.Compare(s, "0", StringComparison.OrdinalIgnoreCase) == 0)
            {
                return RoundingPlaceType.TensPlace;
            }
            if (String.Compare(s, "onesPlace", StringComparison.OrdinalIgnoreCase) == 0 ||
                String.Compare(s, "1", StringComparison.OrdinalIgnoreCase) == 0)
            {
                return RoundingPlaceType.OnesPlace;
            }
            if (String.Compare(s, "onePlaceOfDecimals", StringComparison.OrdinalIgnoreCase) == 0 ||
                String.Compare(s, "2", StringComparison.OrdinalIgnoreCase) == 0)
            {
                return RoundingPlaceType.OnePlaceOfDecimals;
            }
            if (String.Compare(s, "twoPlacesOfDecimals", StringComparison.OrdinalIgnoreCase) == 0 ||
                String.Compare(s, "3", StringComparison.OrdinalIgnoreCase) == 0)
            {
                return RoundingPlaceType.TwoPlacesOfDecimals;
            }
            if (String.Compare(s, "threePlacesOfDecimals", StringComparison.OrdinalIgnoreCase) == 0 ||
                String.Compare(s, "4", StringComparison.OrdinalIgnoreCase) == 0)
            {
                return RoundingPlaceType.ThreePlacesOfDecimals;
            }
            // No match, including null, an empty string or "5", yields OnePlaceOfDecimals. That is
            // the same value as "2" and "onePlaceOfDecimals", so an unknown string can't be told
            // apart from that setting.
            return RoundingPlaceType.OnePlaceOfDecimals;
        }

        #endregion
    }
}
