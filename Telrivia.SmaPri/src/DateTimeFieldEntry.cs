/*
 * Models a date/time field entry whose additional value comes from one of two sources in the file
 * data: a fixed value or a value copied from another field, each with its own unit and its own
 * input flag. Length, DefaultValue and Value all test the fixed source first and the copy source
 * second, so when both have a unit set the fixed one wins. Length is the digit count of the
 * largest offset allowed for the chosen unit. The alternative-text printing flag is kept on this
 * object but only counts while the file data enables alternative text.
 */
using Telrivia.SmaPri.Strings;
using System.Globalization;

namespace Telrivia.SmaPri
{
	public class DateTimeFieldEntry : FieldEntry
	{
		/// <summary>
		/// Run-time request to print the alternative text; it starts false and is combined with the
		/// file data's enabled flag when read.
		/// </summary>
		private bool mAlternativeTextPrinting;

		internal DateTimeFieldEntry(FormatDateTimeFieldEntryFileData fileData, FormatItemFinder formatFinder, ProjectItemFinder projectFinder)
			: base(fileData, formatFinder, projectFinder)
		{
			this.mAlternativeTextPrinting = false;
		}

		public override object Clone()
		{
			DateTimeFieldEntry copy = (DateTimeFieldEntry)base.Clone();
			return copy;
		}

		public override string FieldName
		{
			get
			{
				FormatDateTimeFieldEntryFileData fileData = (FormatDateTimeFieldEntryFileData)this.FileData;
				string result = fileData.Name;
				return result;
			}
		}

		public override int Length
		{
			get
			{
				DateTimeAdditionalValueUnitType unit;
				int result;
				FormatDateTimeFieldEntryFileData fileData = (FormatDateTimeFieldEntryFileData)this.FileData;
				DateTimeAdditionalValueUnitType fixedUnit = DateTimeAdditionalValueUnitTypeConverter.ValueOfFileData(fileData.FixedAdditionalValueUnit);
				DateTimeAdditionalValueUnitType copyUnit = DateTimeAdditionalValueUnitTypeConverter.ValueOfFileData(fileData.CopyAdditionalValueUnit);
				bool fixedInput = fileData.FixedAdditionalValueInput;
				bool copyInput = fileData.CopyAdditionalValueInput;
				// A unit only counts here when its source is also marked for input: with fixed
				// unit Day but fixed input off, and copy unit Month with copy input on, Month is
				// used.
				if ((fixedUnit != DateTimeAdditionalValueUnitType.NoAddition) && (fixedInput == true))
				{
					unit = DateTimeAdditionalValueUnitTypeConverter.ValueOfFileData(fileData.FixedAdditionalValueUnit);
				}
				else if ((copyUnit != DateTimeAdditionalValueUnitType.NoAddition) && (copyInput == true))
				{
					unit = DateTimeAdditionalValueUnitTypeConverter.ValueOfFileData(fileData.CopyAdditionalValueUnit);
				}
				else
				{
					unit = DateTimeAdditionalValueUnitType.NoAddition;
				}
				// The result is the number of digits in the unit's maximum, so Year gives 1, Month
				// 2, Day and Hour 3, and NoAddition gives 0.
				int maxAdditionalValue = DateTimeFieldEntry.GetMaxAdditionalValue(unit);
				if (maxAdditionalValue <= 0)
				{
					result = 0;
				}
				else
				{
					// Invariant culture keeps the digit count free of any culture-specific number
					// formatting.
					string s = maxAdditionalValue.ToString(CultureInfo.InvariantCulture);
					result = s.Length;
				}
				return result;
			}
		}

		public override CharacterCheckType CharacterCheckType
		{
			get
			{
				// Every date/time entry takes digits only and must be filled in, whatever its file
				// data says.
				CharacterCheckType result = CharacterCheckType.Numeric;
				return result;
			}
		}

		public override LengthCheckType LengthCheckType
		{
			get
			{
				LengthCheckType result = LengthCheckType.InputRequired;
				return result;
			}
		}

		public override string DefaultValue
		{
			get
			{
				string result;
				FormatDateTimeFieldEntryFileData fileData = (FormatDateTimeFieldEntryFileData)this.FileData;
				DateTimeAdditionalValueUnitType fixedUnit = DateTimeAdditionalValueUnitTypeConverter.ValueOfFileData(fileData.FixedAdditionalValueUnit);
				DateTimeAdditionalValueUnitType copyUnit = DateTimeAdditionalValueUnitTypeConverter.ValueOfFileData(fileData.CopyAdditionalValueUnit);
				// Unlike Length, the input flags are not checked here; the first source with a
				// unit set supplies the default.
				if (fixedUnit != DateTimeAdditionalValueUnitType.NoAddition)
				{
					result = fileData.FixedAdditionalValue;
				}
				else if (copyUnit != DateTimeAdditionalValueUnitType.NoAddition)
				{
					int copyFieldEntryIdNumber = fileData.CopyAdditionalValueCopyFieldIdNumber;
					FormatItemFinder formatFinder = this.FormatFinder;
					ProjectItemFinder projectFinder = this.ProjectFinder;
					// Looks up the copy source's field by its id number through this entry's
					// finders.
					FieldValue fieldValue = new FieldValue(copyFieldEntryIdNumber, formatFinder, projectFinder, null);
					try
					{
						result = fieldValue.GetFieldValueString();
					}
					catch
					{
						// Any failure while reading the copied field gives an empty default
						// instead of an exception.
						result = string.Empty;
					}
				}
				else
				{
					result = string.Empty;
				}
				// This property never returns null; a null fixed value or copied value becomes
				// empty.
				if (result == null)
				{
					result = string.Empty;
				}
				return result;
			}
		}

		public override string Value
		{
			get
			{
				string result;
				FormatDateTimeFieldEntryFileData fileData = (FormatDateTimeFieldEntryFileData)this.FileData;
				DateTimeAdditionalValueUnitType fixedUnit = DateTimeAdditionalValueUnitTypeConverter.ValueOfFileData(fileData.FixedAdditionalValueUnit);
				DateTimeAdditionalValueUnitType copyUnit = DateTimeAdditionalValueUnitTypeConverter.ValueOfFileData(fileData.CopyAdditionalValueUnit);
				// When the chosen source takes input, the value stored in the base entry is
				// returned; a fixed source without input reports its fixed value whatever was set.
				if (fixedUnit != DateTimeAdditionalValueUnitType.NoAddition)
				{
					if (fileData.FixedAdditionalValueInput)
					{
						result = base.Value;
					}
					else
					{
						result = fileData.FixedAdditionalValue;
					}
				}
				else if (copyUnit != DateTimeAdditionalValueUnitType.NoAddition)
				{
					if (fileData.CopyAdditionalValueInput)
					{
						result = base.Value;
					}
					else
					{
						// A copy source without input, or no source at all, reads back as null
						// even after the setter stored a value.
						result = null;
					}
				}
				else
				{
					result = null;
				}
				return result;
			}
			set
			{
				base.Value = value;
			}
		}

		public bool Display
		{
			get
			{
				FormatDateTimeFieldEntryFileData fileData = (FormatDateTimeFieldEntryFileData)this.FileData;
				bool fixedInput = fileData.FixedAdditionalValueInput;
				bool copyInput = fileData.CopyAdditionalValueInput;
				bool hasDisplayValue = fileData.Display;
				bool hasAlternativeTextValue = fileData.AlternativeTextEnabled;
				// The entry is shown when either source takes input, or when the file data asks
				// for display or enables alternative text.
				bool result = ((fixedInput || copyInput) || (hasDisplayValue || hasAlternativeTextValue)) ? true : false;
				return result;
			}
		}

		public bool AlternativeTextEnabled
		{
			get
			{
				FormatDateTimeFieldEntryFileData fileData = (FormatDateTimeFieldEntryFileData)this.FileData;
				bool result = fileData.AlternativeTextEnabled;
				return result;
			}
		}

		public bool AlternativeTextPrinting
		{
			get
			{
				FormatDateTimeFieldEntryFileData fileData = (FormatDateTimeFieldEntryFileData)this.FileData;
				bool alternativeTextEnabled = fileData.AlternativeTextEnabled;
				// Setting the flag true has no visible effect while the file data disables
				// alternative text; the getter still returns false.
				bool result = alternativeTextEnabled && this.mAlternativeTextPrinting;
				return result;
			}

			set
			{
				this.mAlternativeTextPrinting = value;
			}
		}

		public string AlternativeText
		{
			get
			{
				FormatDateTimeFieldEntryFileData fileData = (FormatDateTimeFieldEntryFileData)this.FileData;
				string result = fileData.AlternativeText;
				return result;
			}
		}

		internal override bool IsInputItem
		{
			get
			{
				FormatDateTimeFieldEntryFileData fileData = (FormatDateTimeFieldEntryFileData)this.FileData;
				bool fixedInput = fileData.FixedAdditionalValueInput;
				bool copyInput = fileData.CopyAdditionalValueInput;
				// Input status depends only on the two input flags, not on whether the matching
				// unit is set.
				bool result = (fixedInput || copyInput) ? true : false;
				return result;
			}
		}

		internal override bool IsInputDisplayItem
		{
			get
			{
				bool result = this.Display;
				return result;
			}
		}

		/// <summary>
		/// Largest additional value per unit: Year 9, Month 99, Day and Hour 999, and 0 for
		/// NoAddition or any unknown unit.
		/// </summary>
		private static int GetMaxAdditionalValue(DateTimeAdditionalValueUnitType unit)
		{
			int result;
			switch (unit)
			{
				case DateTimeAdditionalValueUnitType.NoAddition:
					result = 0;
					break;
				case DateTimeAdditionalValueUnitType.Year:
					result = 9;
					break;
				case DateTimeAdditionalValueUnitType.Month:
					result = 99;
					break;
				case DateTimeAdditionalValueUnitType.Day:
					result = 999;
					break;
				case DateTimeAdditionalValueUnitType.Hour:
					result = 999;
					break;
				default:
					result = 0;
					break;
			}
			return result;
		}
	}
}
