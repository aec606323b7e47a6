/*
 * Exposes a quantity field from format file data as a FieldEntry: its name, length, default and
 * fixed value are read from a FormatQuantityFieldEntryFileData, while the character check is
 * always numeric and input is always required. Whether the field is an input item depends only on
 * InputLength being positive, and Value uses the same test to choose between the entered value and
 * the fixed value. CheckValue adds a parse and range check after the base checks, so a passing
 * value is an integer of 1 or more.
 */
namespace Telrivia.SmaPri
{
    using System;
    using System.Globalization;

    public class QuantityFieldEntry : FieldEntry
    {
        #region Constructor

        internal QuantityFieldEntry(FormatQuantityFieldEntryFileData fileData,
            FormatItemFinder formatFinder, ProjectItemFinder projectFinder)
            : base(fileData, formatFinder, projectFinder)
        { }

        #endregion

        #region ICloneable メンバ

        public override object Clone()
        {
            // No members are added here, so the clone from the base is returned as is, only cast
            // to this type.
            QuantityFieldEntry entry = (QuantityFieldEntry)base.Clone();

            return entry;
        }

        #endregion

        #region Overrides of FieldEntry

        public override string FieldName
        {
            get
            {
                // The cast throws InvalidCastException if FileData holds any other file data type;
                // the other accessors below make the same cast.
                FormatQuantityFieldEntryFileData fileData =
                    (FormatQuantityFieldEntryFileData)this.FileData;

                string value = fileData.InputName;

                return value;
            }
        }

        public override int Length
        {
            get
            {
                FormatQuantityFieldEntryFileData fileData =
                    (FormatQuantityFieldEntryFileData)this.FileData;

                int value = fileData.InputLength;

                return value;
            }
        }

        public override CharacterCheckType CharacterCheckType
        {
            get { return CharacterCheckType.Numeric; }
        }

        public override LengthCheckType LengthCheckType
        {
            get { return LengthCheckType.InputRequired; }
        }

        public override string DefaultValue
        {
            get
            {
                FormatQuantityFieldEntryFileData fileData =
                    (FormatQuantityFieldEntryFileData)this.FileData;

                int intValue = fileData.InputDefaultValue;
                // Invariant culture keeps the text free of locale-specific formatting, e.g. 12
                // gives "12" and -5 gives "-5".
                string value = intValue.ToString(CultureInfo.InvariantCulture);

                return value;
            }
        }

        /// <summary>
        /// 現在の値を取得します。
        /// </summary>
        /// <value>
        /// 現在の値。
        /// 入力桁数が設定されている場合、<see cref="FieldEntry.Value"/> をそのまま返します。
        /// 入力桁数が設定されておらず固定値が設定されている場合、固定値を返します。
        /// いずれも設定されていない場合、<c>null</c> を返します。
        /// </value>
        public override string Value
        {
            get
            {
                string value;

                FormatQuantityFieldEntryFileData fileData =
                    (FormatQuantityFieldEntryFileData)this.FileData;

                int inputLength = fileData.InputLength;
                int fixedValue = fileData.FixedValue;

                // InputLength takes precedence over FixedValue, e.g. InputLength 3 with FixedValue
                // 5 returns base.Value, InputLength 0 with FixedValue 5 returns "5", and zero or
                // negative in both returns null.
                if (inputLength > 0)
                {
                    value = base.Value;
                }
                else if (fixedValue > 0)
                {
                    value = fixedValue.ToString(CultureInfo.InvariantCulture);
                }
                else
                {
                    value = null;
                }

                return value;
            }
        }

        /// <summary>
        /// 戻り画面を取得します。
        /// </summary>
        /// <value>戻り画面。</value>
        public ReturningScreenType ReturningScreen
        {
            get
            {
                FormatQuantityFieldEntryFileData fileData =
                    (FormatQuantityFieldEntryFileData)this.FileData;

                // The raw file data value is mapped to ReturningScreenType by the converter.
                ReturningScreenType value = 
                    ReturningScreenTypeConverter.ValueOfFileData(fileData.ReturningScreen);

                return value;
            }
        }

        internal override bool IsInputItem
        {
            get
            {
                FormatQuantityFieldEntryFileData fileData =
                    (FormatQuantityFieldEntryFileData)this.FileData;

                // Zero or negative InputLength makes the field a non-input item, matching the
                // fixed-value branch of Value.
                bool isInputItem = fileData.InputLength > 0;

                return isInputItem;
            }
        }

        internal override void CheckValue(string value)
        {
            // The base checks run first, so they fail before any parsing is tried here.
            base.CheckValue(value);

            int intValue;

            try
            {
                // With the default integer style, a leading sign and surrounding white space are
                // accepted, e.g. " 7" parses to 7.
                intValue = Int32.Parse(value, CultureInfo.InvariantCulture);
            }
            catch
            {
                // Any parse failure, including null, "1.5", or "3000000000" overflowing Int32, is
                // reported with the numeric-character message and the original exception is not
                // kept.
                throw new InputCheckException(Strings.ExceptionMessages.CharacterCheckNumeric);
            }

            int lower = 1;
            int upper = Int32.MaxValue;

            if (lower <= upper)
            {
                if (intValue > upper)
                {
                    string upperString = upper.ToString(CultureInfo.InvariantCulture);
                    string message = string.Format(
                        CultureInfo.InvariantCulture,
                        Strings.ExceptionMessages.GreaterThanMaximumValue,
                        upperString);

                    throw new InputCheckException(message);
                }

                // Zero and negatives fail here, e.g. "0" gives LessThanMinimumValue formatted with
                // "1".
                if (intValue < lower)
                {
                    string lowerString = lower.ToString(CultureInfo.InvariantCulture);
                    string message = string.Format(
                        CultureInfo.InvariantCulture,
                        Strings.ExceptionMessages.LessThanMinimumValue,
                        lowerString);

                    throw new InputCheckException(message);
                }
            }
        }

        #endregion
    }
}
