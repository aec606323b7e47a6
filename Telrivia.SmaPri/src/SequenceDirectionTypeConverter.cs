/*
 * Maps a stored sequence direction, by name or digit and ignoring case, to Addition or
 * Subtraction.
 */
using System;

namespace Telrivia.SmaPri
{
	internal static class SequenceDirectionTypeConverter
	{
		internal static SequenceDirectionType ValueOfFileData(string s)
		{
			SequenceDirectionType result;
			if ((string.Compare(s, "addition", StringComparison.OrdinalIgnoreCase) == 0) || (string.Compare(s, "0", StringComparison.OrdinalIgnoreCase) == 0))
			{
				result = SequenceDirectionType.Addition;
			}
			else if ((string.Compare(s, "subtraction", StringComparison.OrdinalIgnoreCase) == 0) || (string.Compare(s, "1", StringComparison.OrdinalIgnoreCase) == 0))
			{
				result = SequenceDirectionType.Subtraction;
			}
			else
			{
				// Unrecognised, empty or null input counts as Addition.
				result = SequenceDirectionType.Addition;
			}
			return result;
		}
	}
}
