/*
 * Converts between FontNatureType flags and their file text form, which is a "|"-separated list of
 * lower-case names such as "italic|bold". ToFileData writes the set flags in a fixed order.
 * ValueOfFileData reads that form back, and it also accepts a plain integer.
 */
using System;
using System.Linq;
using System.Text;

namespace Telrivia.SmaPri
{
	/// <summary>
	/// フォント性質型のコンバーター
	/// </summary>
	static class FontNatureTypeConverter
	{
		/// <summary>
		/// フォント性質型データからの取得
		/// </summary>
		/// <param name="s">フォント性質型データ</param>
		/// <returns>フォント性質型</returns>
		internal static FontNatureType ValueOfFileData(string s)
		{
			// A missing value means no selection.
			if (s == null)
			{
				return FontNatureType.NoSelection;
			}
			int i;
			// The integer is cast straight to the enum, and its value is not checked against the
			// defined members.
			if (int.TryParse(s, out i))
			{
				return (FontNatureType)i;
			}
			else
			{
				FontNatureType result = FontNatureType.NoSelection;
				string[] separators = new string[] { "|" };
				// Empty parts are dropped. Each remaining part is trimmed and compared without
				// regard to case, so "Bold | ITALIC" gives Italic|Bold. Unknown names are ignored,
				// and an empty string gives NoSelection.
				string[] values = s.Split(separators, StringSplitOptions.RemoveEmptyEntries);
				foreach (string value in values)
				{
					string item = value.Trim();

					if (string.Compare(item, "italic", StringComparison.OrdinalIgnoreCase) == 0)
					{
						result |= FontNatureType.Italic;
					}
					else if (string.Compare(item, "underscore", StringComparison.OrdinalIgnoreCase) == 0)
					{
						result |= FontNatureType.Underscore;
					}
					else if (string.Compare(item, "negative", StringComparison.OrdinalIgnoreCase) == 0)
					{
						result |= FontNatureType.Negative;
					}
					else if (string.Compare(item, "outlined", StringComparison.OrdinalIgnoreCase) == 0)
					{
						result |= FontNatureType.Outlined;
					}
					else if (string.Compare(item, "strikeout", StringComparison.OrdinalIgnoreCase) == 0)
					{
						result |= FontNatureType.Strikeout;
					}
					else if (string.Compare(item, "bold", StringComparison.OrdinalIgnoreCase) == 0)
					{
						result |= FontNatureType.Bold;
					}
					else if (string.Compare(item, "regular", StringComparison.OrdinalIgnoreCase) == 0)
					{
						result |= FontNatureType.Regular;
					}
					else if (string.Compare(item, "oblique", StringComparison.OrdinalIgnoreCase) == 0)
					{
						result |= FontNatureType.Oblique;
					}
				}
				return result;
			}
		}
		/// <summary>
		/// フォント性質型データに変換
		/// </summary>
		/// <param name="value">フォント性質型</param>
		/// <returns>フォント性質型データ</returns>
		internal static string ToFileData(FontNatureType value)
		{
			// Flags are tested in the order italic, underscore, negative, outlined, strikeout,
			// bold, regular, oblique, so Bold|Italic is written "italic|bold". A separator goes
			// before every name except the first.
			StringBuilder sb = new StringBuilder();
			if ((value & FontNatureType.Italic) == FontNatureType.Italic)
			{
				if (sb.Length > 0)
				{
					sb.Append("|");
				}
				sb.Append("italic");
			}
			if ((value & FontNatureType.Underscore) == FontNatureType.Underscore)
			{
				if (sb.Length > 0)
				{
					sb.Append("|");
				}
				sb.Append("underscore");
			}
			if ((value & FontNatureType.Negative) == FontNatureType.Negative)
			{
				if (sb.Length > 0)
				{
					sb.Append("|");
				}
				sb.Append("negative");
			}
			if ((value & FontNatureType.Outlined) == FontNatureType.Outlined)
			{
				if (sb.Length > 0)
				{
					sb.Append("|");
				}
				sb.Append("outlined");
			}
			if ((value & FontNatureType.Strikeout) == FontNatureType.Strikeout)
			{
				if (sb.Length > 0)
				{
					sb.Append("|");
				}
				sb.Append("strikeout");
			}
			if ((value & FontNatureType.Bold) == FontNatureType.Bold)
			{
				if (sb.Length > 0)
				{
					sb.Append("|");
				}
				sb.Append("bold");
			}
			if ((value & FontNatureType.Regular) == FontNatureType.Regular)
			{
				if (sb.Length > 0)
				{
					sb.Append("|");
				}
				sb.Append("regular");
			}
			if ((value & FontNatureType.Oblique) == FontNatureType.Oblique)
			{
				if (sb.Length > 0)
				{
					sb.Append("|");
				}
				sb.Append("oblique");
			}
			// When none of these flags is set, the result is an empty string, which
			// ValueOfFileData reads back as NoSelection.
			return sb.ToString();
		}
	}
}
