/*
 * Builds the commands of a variable-size command record and fills two placeholders in them: the
 * vertical sheet size and the vertical position, both set on this object by the caller before
 * GetCommands. Each value is converted or shifted, formatted as a zero-padded decimal of the
 * configured length, and put into every command under that value's substitution string. A step is
 * skipped when its file data section is missing or its substitution string is empty.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Telrivia.SmaPri
{
	internal class VariableSizeCommand : FormatItem
	{
		/// <summary>
		/// Caller-supplied inputs for GetCommands; both are 0 until set.
		/// </summary>
		private int mVerticalSheetSize;
		private int mVerticalOrigin;

		internal VariableSizeCommand(FormatVariableSizeCommandFileData fileData, FormatItemFinder formatFinder, ProjectItemFinder projectFinder)
			: base(fileData, formatFinder, projectFinder)
		{
		}

		public override object Clone()
		{
			VariableSizeCommand copy = (VariableSizeCommand)base.Clone();
			return copy;
		}

		public int VerticalSheetSize
		{
			get
			{
				return this.mVerticalSheetSize;
			}

			set
			{
				this.mVerticalSheetSize = value;
			}
		}

		public int VerticalOrigin
		{
			get
			{
				return this.mVerticalOrigin;
			}

			set
			{
				this.mVerticalOrigin = value;
			}
		}

		public Command[] GetCommands()
		{
			FormatItemFinder formatFinder = this.FormatFinder;
			ProjectItemFinder projectFinder = this.ProjectFinder;
			FormatVariableSizeCommandFileData fileData = (FormatVariableSizeCommandFileData)this.FileData;
			IList<FormatCommandFileData> commandFileDataList = fileData.Commands;
			Command[] commands = new Command[commandFileDataList.Count];
			int n;
			for (n = 0; n < commands.Length; n++)
			{
				// New Command objects are made from the file data on every call, and the
				// substitutions below apply to these.
				commands[n] = new Command(commandFileDataList[n], formatFinder, projectFinder);
			}
			FormatVariableSheetSizeFileData verticalSheetSizeFileData = fileData.VariableVerticalSheetSize;
			if (verticalSheetSizeFileData != null)
			{
				string sizeFormatString;
				{
					int size = this.VerticalSheetSize;
					SheetSizeUnitType fileUnit = SheetSizeUnitTypeConverter.ValueOfFileData(verticalSheetSizeFileData.Unit);
					switch (fileUnit)
					{
						case SheetSizeUnitType.Mm:
							{
								int resolution = projectFinder.Resolution;
								// For a millimetre unit the size is multiplied by 25.4 and divided
								// by the project resolution, rounding midpoints away from zero:
								// 480 at resolution 203 gives 60.06, written as 60.
								size = (int)Math.Round(((double)size * 25.4) / resolution, 0, MidpointRounding.AwayFromZero);
								break;
							}
						case SheetSizeUnitType.Dot:
							// A dot unit, like any other unit, uses the size unchanged.
							break;
						default:
							break;
					}
					int length = verticalSheetSizeFileData.Length;
					if (length <= 0)
					{
						sizeFormatString = "D";
					}
					else
					{
						// A positive length pads with leading zeros, so length 4 turns 60 into
						// "0060"; zero or less uses plain "D" with no padding.
						sizeFormatString = string.Format(CultureInfo.InvariantCulture, "D{0}", new object[] { length });
					}
					string sheetVerticalSizeStringValue = size.ToString(sizeFormatString, CultureInfo.InvariantCulture);
					string substitutionString = verticalSheetSizeFileData.SubstitutionString;
					if (!string.IsNullOrEmpty(substitutionString))
					{
						for (int i = 0; i < commands.Length; i++)
						{
							commands[i].PutSubstitution(substitutionString, sheetVerticalSizeStringValue);
						}
					}
				}
			}
			FormatVariablePositionFileData verticalPositionFileData = fileData.VariableVerticalPosition;
			if (verticalPositionFileData != null)
			{
				string positionFormatString;
				{
					int position = verticalPositionFileData.Position;
					// The file's position is shifted by VerticalOrigin: position 10 with origin
					// 100 gives 110, or "0110" with length 4.
					position += this.VerticalOrigin;
					int length = verticalPositionFileData.Length;
					if (length <= 0)
					{
						positionFormatString = "D";
					}
					else
					{
						positionFormatString = string.Format(CultureInfo.InvariantCulture, "D{0}", new object[] { length });
					}
					string verticalPositionStringValue = position.ToString(positionFormatString, CultureInfo.InvariantCulture);
					string substitutionString = verticalPositionFileData.SubstitutionString;
					if (!string.IsNullOrEmpty(substitutionString))
					{
						for (int i = 0; i < commands.Length; i++)
						{
							commands[i].PutSubstitution(substitutionString, verticalPositionStringValue);
						}
					}
				}
			}
			return commands;
		}
	}
}
