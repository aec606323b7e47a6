/*
 * Maps one text value from file data to a CheckDigitBehaviorType. Each value is accepted either as
 * a name or as a digit code, compared ordinally and without regard to case.
 */
using System;
namespace Telrivia.SmaPri
{
	internal static class CheckDigitBehaviorTypeConverter
	{
		internal static CheckDigitBehaviorType ValueOfFileData(string s)
		{
			CheckDigitBehaviorType checkDigitBehaviorType;

			if (string.Compare(s, "noAction", System.StringComparison.OrdinalIgnoreCase) == 0
				|| string.Compare(s, "0", System.StringComparison.OrdinalIgnoreCase) == 0)
			{
				checkDigitBehaviorType = CheckDigitBehaviorType.NoAction;
			}
			else if (string.Compare(s, "generation", System.StringComparison.OrdinalIgnoreCase) == 0
				|| string.Compare(s, "1", System.StringComparison.OrdinalIgnoreCase) == 0)
			{
				checkDigitBehaviorType = CheckDigitBehaviorType.Generation;
			}
			else if (string.Compare(s, "checkInput", System.StringComparison.OrdinalIgnoreCase) == 0
				|| string.Compare(s, "2", System.StringComparison.OrdinalIgnoreCase) == 0)
			{
				checkDigitBehaviorType = CheckDigitBehaviorType.CheckInput;
			}
			else
			{
				// Any other text, including null or empty, falls back to NoAction, so bad input
				// never throws; for example "3" or "generations" both yield NoAction.
				checkDigitBehaviorType = CheckDigitBehaviorType.NoAction;
			}

			return checkDigitBehaviorType;
		}
	}
}
