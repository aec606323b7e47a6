/*
 * Represents a price field whose settings all come from a FormatPriceFieldEntryFileData: its name,
 * length, default text, currency symbol placement, decimal places and bounds. Every member casts
 * FileData to that type, so the base must have been built with it. CheckCharacter limits input to
 * digits, periods and minus signs. CheckValue then parses the text with the invariant culture and
 * checks the decimal places, the maximum and the minimum in turn, throwing InputCheckException on
 * the first failure. When InputLength is zero or less, the field is not an input item and Value
 * returns the fixed value.
 */
namespace Telrivia.SmaPri {
    using System;
    using System.Globalization;
    
    
    public class PriceFieldEntry : FieldEntry {
        
        internal PriceFieldEntry(FormatPriceFieldEntryFileData fileData, FormatItemFinder formatFinder, ProjectItemFinder projectFinder) : 
                base(fileData, formatFinder, projectFinder) {
        }
        
        /// <summary>
        /// Only the base copy is needed, because every setting is read from FileData on demand and
        /// the class holds no fields of its own.
        /// </summary>
        public override object Clone() {
            PriceFieldEntry theClone = ((PriceFieldEntry)(base.Clone()));
            return theClone;
        }
        
        public override string FieldName {
            get {
                FormatPriceFieldEntryFileData theFileData = ((FormatPriceFieldEntryFileData)(FileData));
                string theName = theFileData.InputName;
                return theName;
            }
        }

        /// <summary>
        /// A length of zero or less marks the field as fixed rather than entered, which both Value
        /// and IsInputItem test.
        /// </summary>
        public override int Length {
            get {
                FormatPriceFieldEntryFileData theFileData = ((FormatPriceFieldEntryFileData)(FileData));
                int theLength = theFileData.InputLength;
                return theLength;
            }
        }
        
        public override CharacterCheckType CharacterCheckType {
            get {
                return CharacterCheckType.AlphaNumericSymbolic;
            }
        }
        
        public override LengthCheckType LengthCheckType {
            get {
                return LengthCheckType.InputRequired;
            }
        }
        
        /// <summary>
        /// A null default becomes empty. If the current culture's currency separator is anything
        /// other than ".", every period becomes a comma, so "12.50" is shown as "12,50".
        /// </summary>
        public override string DefaultValue {
            get {
                FormatPriceFieldEntryFileData theFileData = ((FormatPriceFieldEntryFileData)(FileData));
                string theValue = theFileData.InputDefaultValue;
                if (theValue == null) {
                    theValue = (System.String.Empty);
                }
                if ((CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalSeparator != ".")) {
                    theValue = theValue.Replace('.', ',');
                }
                return theValue;
            }
        }
        
        /// <summary>
        /// Returns the currency symbol only when the stored position converts to Prefix; every
        /// other position yields an empty string.
        /// </summary>
        public override string Prefix {
            get {
                string thePrefix;
                FormatPriceFieldEntryFileData theFileData = ((FormatPriceFieldEntryFileData)(FileData));
                CurrencySymbolPositionType theCurrencySymbolPositionType = CurrencySymbolPositionTypeConverter.ValueOfFileData(theFileData.CurrencySymbolPosition);
                switch (theCurrencySymbolPositionType) {
                    case CurrencySymbolPositionType.Prefix:
                        thePrefix = theFileData.CurrencySymbol;
                        break;
                    default:
                        thePrefix = System.String.Empty;
                        break;
                }
                return thePrefix;
            }
        }
        
        /// <summary>
        /// Mirrors Prefix, so a symbol appears on at most one side.
        /// </summary>
        public override string Suffix {
            get {
                string theSuffix;
                FormatPriceFieldEntryFileData theFileData = ((FormatPriceFieldEntryFileData)(FileData));
                CurrencySymbolPositionType theCurrencySymbolPositionType = CurrencySymbolPositionTypeConverter.ValueOfFileData(theFileData.CurrencySymbolPosition);
                switch (theCurrencySymbolPositionType) {
                    case CurrencySymbolPositionType.Suffix:
                        theSuffix = theFileData.CurrencySymbol;
                        break;
                    default:
                        theSuffix = System.String.Empty;
                        break;
                }
                return theSuffix;
            }
        }
        
        /// <summary>
        /// For a fixed field (InputLength of zero or less) the getter ignores any stored entry and
        /// returns FixedValue, although the setter still stores into the base.
        /// </summary>
        public override string Value {
            get {
                string theValue;
                FormatPriceFieldEntryFileData theFileData = ((FormatPriceFieldEntryFileData)(FileData));
                if ((theFileData.InputLength > 0)) {
                    theValue = base.Value;
                }
                else {
                    theValue = theFileData.FixedValue;
                }
                return theValue;
            }
            set {
                base.Value = value;
            }
        }
        
        /// <summary>
        /// The same DecimalPlaces value that CheckValue enforces.
        /// </summary>
        public int DecimalPlace {
            get {
                FormatPriceFieldEntryFileData theFileData = ((FormatPriceFieldEntryFileData)(FileData));
                int theDecimalPlace = theFileData.DecimalPlaces;
                return theDecimalPlace;
            }
        }
        
        /// <summary>
        /// Null means no lower bound, and CheckValue then skips the minimum test.
        /// </summary>
        public System.Nullable<decimal> MinValue {
            get {
                FormatPriceFieldEntryFileData theFileData = ((FormatPriceFieldEntryFileData)(FileData));
                System.Nullable<decimal> theMinValue = theFileData.InputMinValue;
                return theMinValue;
            }
        }
        
        public System.Nullable<decimal> MaxValue {
            get {
                FormatPriceFieldEntryFileData theFileData = ((FormatPriceFieldEntryFileData)(FileData));
                System.Nullable<decimal> theMaxValue = theFileData.InputMaxValue;
                return theMaxValue;
            }
        }
        
        /// <summary>
        /// Uses the same InputLength test as the Value getter, so input items and stored values
        /// stay consistent.
        /// </summary>
        internal override bool IsInputItem {
            get {
                FormatPriceFieldEntryFileData theFileData = ((FormatPriceFieldEntryFileData)(FileData));
                bool theFlag = (theFileData.InputLength > 0);
                return theFlag;
            }
        }
        
        internal override void CheckValue(string value) {
            // Commas become periods so that text typed with a comma separator parses under the
            // invariant culture: "12,5" becomes "12.5".
            value = value.Replace(',', '.');
            base.CheckValue(value);
            FormatPriceFieldEntryFileData theFileData = ((FormatPriceFieldEntryFileData)(FileData));
            // Only the first period is examined. A leading or trailing one, as in ".5" or "5.", is
            // rejected before parsing.
            int i = value.IndexOf('.');
            if (((i == 0) || 
                    (i == (value.Length - 1)))) {
                throw new InputCheckException(Strings.ExceptionMessages.NotNumericalValue);
            }
            decimal originalVal;
            try {
                // Any parse failure, whether of format or of range, is reported as
                // NotNumericalValue.
                originalVal = System.Decimal.Parse(value, CultureInfo.InvariantCulture);
            }
            catch {
                throw new InputCheckException(Strings.ExceptionMessages.NotNumericalValue);
            }
            int theDecimalPlaces = theFileData.DecimalPlaces;
            // Decimal keeps the scale it was parsed with, so trailing zeros count. "1.230" prints
            // as "1.230", the period sits at position 1 of a 5-character string, and 5 - 1 - 1
            // gives 3 decimals.
            string theValueStr = originalVal.ToString(CultureInfo.InvariantCulture);
            int thePos = theValueStr.IndexOf('.');
            int theOriginalDecimals;
            if ((thePos < 0)) {
                theOriginalDecimals = 0;
            }
            else {
                theOriginalDecimals = ((theValueStr.Length - thePos) 
                            - 1);
            }
            // With DecimalPlaces of 2, "3.456" (3 decimals) and also "1.230" throw, while "3.45"
            // passes.
            if ((theDecimalPlaces < theOriginalDecimals)) {
                string theDes = System.String.Format(CultureInfo.InvariantCulture, Strings.ExceptionMessages.PriceDecimalPlace, theDecimalPlaces);
                throw new InputCheckException(theDes);
            }
            decimal? theMaxValue = theFileData.InputMaxValue;
            string theMaxValueDes;
            decimal? theMinValue;
            string theMinValueDes;
            // The maximum is checked before the minimum and only when one is set. A value equal to
            // the bound passes.
            if (theMaxValue.HasValue) {
                decimal? theTemp = theMaxValue;
                decimal theOriginalVal = originalVal;
                if ((theTemp.GetValueOrDefault() < theOriginalVal) 
                            && theTemp.HasValue) {
                    theMaxValueDes = System.String.Format(CultureInfo.InvariantCulture, Strings.ExceptionMessages.GreaterThanMaximumValue, theMaxValue);
                    throw new InputCheckException(theMaxValueDes);
                }
            }
            theMinValue = theFileData.InputMinValue;
            // The minimum follows the same rule: only a value strictly below it throws.
            if (theMinValue.HasValue) {
                decimal theOriginalVa2 = originalVal;
                decimal? theTemp2 = theMinValue;
                if ((theOriginalVa2 < theTemp2.GetValueOrDefault()) 
                            && theTemp2.HasValue) {
                    theMinValueDes = System.String.Format(CultureInfo.InvariantCulture, Strings.ExceptionMessages.LessThanMinimumValue, theMinValue);
                    throw new InputCheckException(theMinValueDes);
                }
            }
        }
        
        /// <summary>
        /// The base check runs first. Then each character must be a digit, a period or a minus
        /// sign; a minus is allowed in any position here and is left to parsing. An empty string
        /// passes this loop.
        /// </summary>
        internal override void CheckCharacter(string value) {
            base.CheckCharacter(value);
            string theFormat = ("1234567890.-");
            char[] chArray = value.ToCharArray();
            for (int i = 0; (i < chArray.Length); i = (i + 1)) {
                char theChar = chArray[i];
                if ((theFormat.IndexOf(theChar) < 0)) {
                    throw new CharacterCheckException(Strings.ExceptionMessages.CharacterCheckNumeric);
                }
            }
        }
    }
}
