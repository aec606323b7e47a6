/*
 * Turns the enumeration strings found in format files into FillingType,
 * DateTimeAdditionalValueUnitType, BinarizationMethodType and PriceCalculationType values. Each
 * converter accepts either a name, compared ordinally without regard to case, or an index written
 * as an exact digit string, and it tests the choices in order. Input that matches none of them,
 * null included, gives the same value as "0" instead of an error. A bad file entry therefore
 * silently becomes the default.
 */
namespace Telrivia.SmaPri
{
	/// <summary>
	/// 詰め指定を内部格納する値と相互参照するクラスです。
	/// </summary>
	internal static class FillingTypeConverter
	{
		/// <summary>
		/// 文字列から詰め指定を示す値を返します。
		/// </summary>
		/// <param name="s">文字列に表現された詰め指定。</param>
		/// <returns>文字列から読み取った詰め指定。</returns>
		internal static FillingType ValueOfFileData(string s)
		{
			FillingType retval;
			// For example, "ALIGNRIGHTWITHZERO" and "3" both give AlignRightWithZero, while "03",
			// " 3" or "4" reach the last branch and give NotFill, because the digits are matched
			// as whole strings, not parsed.
			if (string.Compare(s, "notFill", System.StringComparison.OrdinalIgnoreCase) == 0 ||
				string.Compare(s, "0", System.StringComparison.OrdinalIgnoreCase) == 0)
			{
				retval = FillingType.NotFill;
			}
			else if (string.Compare(s, "alignLeftWithSpace", System.StringComparison.OrdinalIgnoreCase) == 0 ||
				string.Compare(s, "1", System.StringComparison.OrdinalIgnoreCase) == 0)
			{
				retval = FillingType.AlignLeftWithSpace;
			}
			else if (string.Compare(s, "alignRightWithSpace", System.StringComparison.OrdinalIgnoreCase) == 0 ||
				string.Compare(s, "2", System.StringComparison.OrdinalIgnoreCase) == 0)
			{
				retval = FillingType.AlignRightWithSpace;
			}
			else if (string.Compare(s, "alignRightWithZero", System.StringComparison.OrdinalIgnoreCase) == 0 ||
				string.Compare(s, "3", System.StringComparison.OrdinalIgnoreCase) == 0)
			{
				retval = FillingType.AlignRightWithZero;
			}
			else
			{
				// The fallback is the same value as "notFill" or "0".
				retval = FillingType.NotFill;
			}
			return retval;
		}
	}

	/// <summary>
	/// 日時加算単位を内部格納する値と相互参照するクラスです。
	/// </summary>
	internal static class DateTimeAdditionalValueUnitTypeConverter
	{
		/// <summary>
		/// 文字列から日時加算単位を示す値を返します。
		/// </summary>
		/// <param name="s">文字列に表現された日時加算単位。</param>
		/// <returns>文字列から読み取った日時加算単位。</returns>
		internal static DateTimeAdditionalValueUnitType ValueOfFileData(string s)
		{
			DateTimeAdditionalValueUnitType retval;
			// Indexes run from "0" for noAddition to "4" for hour; for example, "Month" or "2"
			// gives Month.
			if (string.Compare(s, "noAddition", System.StringComparison.OrdinalIgnoreCase) == 0 ||
				string.Compare(s, "0", System.StringComparison.OrdinalIgnoreCase) == 0)
			{
				retval = DateTimeAdditionalValueUnitType.NoAddition;
			}
			else if (string.Compare(s, "year", System.StringComparison.OrdinalIgnoreCase) == 0 ||
				string.Compare(s, "1", System.StringComparison.OrdinalIgnoreCase) == 0)
			{
				retval = DateTimeAdditionalValueUnitType.Year;
			}
			else if (string.Compare(s, "month", System.StringComparison.OrdinalIgnoreCase) == 0 ||
				string.Compare(s, "2", System.StringComparison.OrdinalIgnoreCase) == 0)
			{
				retval = DateTimeAdditionalValueUnitType.Month;
			}
			else if (string.Compare(s, "day", System.StringComparison.OrdinalIgnoreCase) == 0 ||
				string.Compare(s, "3", System.StringComparison.OrdinalIgnoreCase) == 0)
			{
				retval = DateTimeAdditionalValueUnitType.Day;
			}
			else if (string.Compare(s, "hour", System.StringComparison.OrdinalIgnoreCase) == 0 ||
				string.Compare(s, "4", System.StringComparison.OrdinalIgnoreCase) == 0)
			{
				retval = DateTimeAdditionalValueUnitType.Hour;
			}
			else
			{
				// Unknown units, such as "minute" or "5", mean no addition at all.
				retval = DateTimeAdditionalValueUnitType.NoAddition;
			}
			return retval;
		}
	}

	/// <summary>
	/// 変換方式を内部格納する値と相互参照するクラスです。
	/// </summary>
	internal static class BinarizationMethodTypeConverter
	{
		/// <summary>
		/// 文字列から変換方式を示す値を返します。
		/// </summary>
		/// <param name="s">文字列に表現された変換方式。</param>
		/// <returns>文字列から読み取った変換方式。</returns>
		internal static BinarizationMethodType ValueOfFileData(string s)
		{
			BinarizationMethodType retval;
			// Only two methods are recognised: "threshold" or "0", and "errorDiffusion" or "1".
			if (string.Compare(s, "threshold", System.StringComparison.OrdinalIgnoreCase) == 0 ||
				string.Compare(s, "0", System.StringComparison.OrdinalIgnoreCase) == 0)
			{
				retval = BinarizationMethodType.Threshold;
			}
			else if (string.Compare(s, "errorDiffusion", System.StringComparison.OrdinalIgnoreCase) == 0 ||
				string.Compare(s, "1", System.StringComparison.OrdinalIgnoreCase) == 0)
			{
				retval = BinarizationMethodType.ErrorDiffusion;
			}
			else
			{
				// Anything else falls back to threshold conversion.
				retval = BinarizationMethodType.Threshold;
			}
			return retval;
		}
	}

	/// <summary>
	/// 金額再計算方式を内部格納する値と相互参照するクラスです。
	/// </summary>
	internal static class PriceCalculationTypeConverter
	{
		/// <summary>
		/// 文字列から金額再計算方式を示す値を返します。
		/// </summary>
		/// <param name="s">文字列に表現された金額再計算方式。</param>
		/// <returns>文字列から読み取った金額再計算方式。</returns>
		internal static PriceCalculationType ValueOfFileData(string s)
		{
			PriceCalculationType retval;
			// Names and indexes pair as noCalculation 0, taxIncluded 1, taxExcluded 2 and
			// discountPercent 3.
			if (string.Compare(s, "noCalculation", System.StringComparison.OrdinalIgnoreCase) == 0 ||
				string.Compare(s, "0", System.StringComparison.OrdinalIgnoreCase) == 0)
			{
				retval = PriceCalculationType.NoCalculation;
			}
			else if (string.Compare(s, "taxIncluded", System.StringComparison.OrdinalIgnoreCase) == 0 ||
				string.Compare(s, "1", System.StringComparison.OrdinalIgnoreCase) == 0)
			{
				retval = PriceCalculationType.TaxIncluded;
			}
			else if (string.Compare(s, "taxExcluded", System.StringComparison.OrdinalIgnoreCase) == 0 ||
				string.Compare(s, "2", System.StringComparison.OrdinalIgnoreCase) == 0)
			{
				retval = PriceCalculationType.TaxExcluded;
			}
			else if (string.Compare(s, "discountPercent", System.StringComparison.OrdinalIgnoreCase) == 0 ||
				string.Compare(s, "3", System.StringComparison.OrdinalIgnoreCase) == 0)
			{
				retval = PriceCalculationType.DiscountPercent;
			}
			else
			{
				// Unrecognised input leaves prices without recalculation.
				retval = PriceCalculationType.NoCalculation;
			}
			return retval;
		}
	}
}
