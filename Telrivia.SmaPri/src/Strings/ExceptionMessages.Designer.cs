#pragma warning disable 1591

namespace Telrivia.SmaPri.Strings {
    
    
    /// <summary>
    ///   Provides access to language resources for the Telrivia.SmaPri library.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class ExceptionMessages {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ExceptionMessages() {
        }
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Telrivia.SmaPri.Strings.ExceptionMessages", typeof(ExceptionMessages).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string ArchiveFilePathNotSpecified {
            get {
                return ResourceManager.GetString("ArchiveFilePathNotSpecified", resourceCulture);
            }
        }
        
        internal static string ArgumentIsNull {
            get {
                return ResourceManager.GetString("ArgumentIsNull", resourceCulture);
            }
        }
        
        internal static string BarcodeInvaludCheckDigit {
            get {
                return ResourceManager.GetString("BarcodeInvaludCheckDigit", resourceCulture);
            }
        }
        
        internal static string CharacterCheckAlphaNumericSymbolic {
            get {
                return ResourceManager.GetString("CharacterCheckAlphaNumericSymbolic", resourceCulture);
            }
        }
        
        internal static string CharacterCheckAlphaSymbolic {
            get {
                return ResourceManager.GetString("CharacterCheckAlphaSymbolic", resourceCulture);
            }
        }
        
        internal static string CharacterCheckKana {
            get {
                return ResourceManager.GetString("CharacterCheckKana", resourceCulture);
            }
        }
        
        internal static string CharacterCheckKanaAlphaSymbolic {
            get {
                return ResourceManager.GetString("CharacterCheckKanaAlphaSymbolic", resourceCulture);
            }
        }
        
        internal static string CharacterCheckKanaNumeric {
            get {
                return ResourceManager.GetString("CharacterCheckKanaNumeric", resourceCulture);
            }
        }
        
        internal static string CharacterCheckNumeric {
            get {
                return ResourceManager.GetString("CharacterCheckNumeric", resourceCulture);
            }
        }
        
        internal static string DCTextInvalidFont {
            get {
                return ResourceManager.GetString("DCTextInvalidFont", resourceCulture);
            }
        }
        
        internal static string DirectoryNotCreated {
            get {
                return ResourceManager.GetString("DirectoryNotCreated", resourceCulture);
            }
        }
        
        internal static string DuplicateFontNumber {
            get {
                return ResourceManager.GetString("DuplicateFontNumber", resourceCulture);
            }
        }
        
        internal static string DuplicateFormatNumber {
            get {
                return ResourceManager.GetString("DuplicateFormatNumber", resourceCulture);
            }
        }
        
        internal static string DuplicateSearchBarcode {
            get {
                return ResourceManager.GetString("DuplicateSearchBarcode", resourceCulture);
            }
        }
        
        internal static string DuplicateTableNumber {
            get {
                return ResourceManager.GetString("DuplicateTableNumber", resourceCulture);
            }
        }
        
        internal static string FieldValueBarcodeCheckDigitCalculationError {
            get {
                return ResourceManager.GetString("FieldValueBarcodeCheckDigitCalculationError", resourceCulture);
            }
        }
        
        internal static string FieldValueBarcodeInvalidEntryType {
            get {
                return ResourceManager.GetString("FieldValueBarcodeInvalidEntryType", resourceCulture);
            }
        }
        
        internal static string FieldValueBarcodeInvalidInputStartPosition {
            get {
                return ResourceManager.GetString("FieldValueBarcodeInvalidInputStartPosition", resourceCulture);
            }
        }
        
        internal static string FieldValueBarcodeNoData {
            get {
                return ResourceManager.GetString("FieldValueBarcodeNoData", resourceCulture);
            }
        }
        
        internal static string FieldValueBinaryInvalidEntryType {
            get {
                return ResourceManager.GetString("FieldValueBinaryInvalidEntryType", resourceCulture);
            }
        }
        
        internal static string FieldValueCircularReference {
            get {
                return ResourceManager.GetString("FieldValueCircularReference", resourceCulture);
            }
        }
        
        internal static string FieldValueCopyFieldInvalidDestinationStartPosition {
            get {
                return ResourceManager.GetString("FieldValueCopyFieldInvalidDestinationStartPosition", resourceCulture);
            }
        }
        
        internal static string FieldValueCopyFieldInvalidSourceStartPosition {
            get {
                return ResourceManager.GetString("FieldValueCopyFieldInvalidSourceStartPosition", resourceCulture);
            }
        }
        
        internal static string FieldValueDateTimeAdditionalValueNotNumber {
            get {
                return ResourceManager.GetString("FieldValueDateTimeAdditionalValueNotNumber", resourceCulture);
            }
        }
        
        internal static string FieldValueDateTimeInvalidAdditionalValueUnit {
            get {
                return ResourceManager.GetString("FieldValueDateTimeInvalidAdditionalValueUnit", resourceCulture);
            }
        }
        
        internal static string FieldValueEncodingNotSupported {
            get {
                return ResourceManager.GetString("FieldValueEncodingNotSupported", resourceCulture);
            }
        }
        
        internal static string FieldValueFontNotFound {
            get {
                return ResourceManager.GetString("FieldValueFontNotFound", resourceCulture);
            }
        }
        
        internal static string FieldValueFontNotFoundWithName {
            get {
                return ResourceManager.GetString("FieldValueFontNotFoundWithName", resourceCulture);
            }
        }
        
        internal static string FieldValueGraphicFailedToSaveBitmapData {
            get {
                return ResourceManager.GetString("FieldValueGraphicFailedToSaveBitmapData", resourceCulture);
            }
        }
        
        internal static string FieldValueGraphicFailedToSaveCommandData {
            get {
                return ResourceManager.GetString("FieldValueGraphicFailedToSaveCommandData", resourceCulture);
            }
        }
        
        internal static string FieldValueGraphicFileNotFound {
            get {
                return ResourceManager.GetString("FieldValueGraphicFileNotFound", resourceCulture);
            }
        }
        
        internal static string FieldValueGraphicFileNotRead {
            get {
                return ResourceManager.GetString("FieldValueGraphicFileNotRead", resourceCulture);
            }
        }
        
        internal static string FieldValueGraphicInvalidBitmapData {
            get {
                return ResourceManager.GetString("FieldValueGraphicInvalidBitmapData", resourceCulture);
            }
        }
        
        internal static string FieldValueGraphicInvalidBitmapFile {
            get {
                return ResourceManager.GetString("FieldValueGraphicInvalidBitmapFile", resourceCulture);
            }
        }
        
        internal static string FieldValueGraphicSizeTooLarge {
            get {
                return ResourceManager.GetString("FieldValueGraphicSizeTooLarge", resourceCulture);
            }
        }
        
        internal static string FieldValueInvalidCharacter {
            get {
                return ResourceManager.GetString("FieldValueInvalidCharacter", resourceCulture);
            }
        }
        
        internal static string FieldValueNoFieldEntry {
            get {
                return ResourceManager.GetString("FieldValueNoFieldEntry", resourceCulture);
            }
        }
        
        internal static string FieldValueNotSet {
            get {
                return ResourceManager.GetString("FieldValueNotSet", resourceCulture);
            }
        }
        
        internal static string FieldValuePriceInvalidEntryType {
            get {
                return ResourceManager.GetString("FieldValuePriceInvalidEntryType", resourceCulture);
            }
        }
        
        internal static string FieldValuePriceTaxDiscountRateNotSet {
            get {
                return ResourceManager.GetString("FieldValuePriceTaxDiscountRateNotSet", resourceCulture);
            }
        }
        
        internal static string FieldValuePriceUnknownCalculationType {
            get {
                return ResourceManager.GetString("FieldValuePriceUnknownCalculationType", resourceCulture);
            }
        }
        
        internal static string FieldValueQuantityInvalidEntryType {
            get {
                return ResourceManager.GetString("FieldValueQuantityInvalidEntryType", resourceCulture);
            }
        }
        
        internal static string FieldValueQuantityNotSet {
            get {
                return ResourceManager.GetString("FieldValueQuantityNotSet", resourceCulture);
            }
        }
        
        internal static string FieldValueSequenceFieldNotFound {
            get {
                return ResourceManager.GetString("FieldValueSequenceFieldNotFound", resourceCulture);
            }
        }
        
        internal static string FieldValueSequenceInvalidEntryType {
            get {
                return ResourceManager.GetString("FieldValueSequenceInvalidEntryType", resourceCulture);
            }
        }
        
        internal static string FieldValueSequenceInvalidLength {
            get {
                return ResourceManager.GetString("FieldValueSequenceInvalidLength", resourceCulture);
            }
        }
        
        internal static string FieldValueSequenceInvalidMinimumMaximumValue {
            get {
                return ResourceManager.GetString("FieldValueSequenceInvalidMinimumMaximumValue", resourceCulture);
            }
        }
        
        internal static string FieldValueSequenceInvalidNumberOfCopies {
            get {
                return ResourceManager.GetString("FieldValueSequenceInvalidNumberOfCopies", resourceCulture);
            }
        }
        
        internal static string FieldValueSequenceInvalidStartPosition {
            get {
                return ResourceManager.GetString("FieldValueSequenceInvalidStartPosition", resourceCulture);
            }
        }
        
        internal static string FieldValueTableInvalidEntryType {
            get {
                return ResourceManager.GetString("FieldValueTableInvalidEntryType", resourceCulture);
            }
        }
        
        internal static string FieldValueTableNoData {
            get {
                return ResourceManager.GetString("FieldValueTableNoData", resourceCulture);
            }
        }
        
        internal static string FieldValueTableRegistrationNumberStartsWithZero {
            get {
                return ResourceManager.GetString("FieldValueTableRegistrationNumberStartsWithZero", resourceCulture);
            }
        }
        
        internal static string FieldValueTextInvalidEntryType {
            get {
                return ResourceManager.GetString("FieldValueTextInvalidEntryType", resourceCulture);
            }
        }
        
        internal static string FieldValueUnknownFieldType {
            get {
                return ResourceManager.GetString("FieldValueUnknownFieldType", resourceCulture);
            }
        }
        
        internal static string FileNotCreated {
            get {
                return ResourceManager.GetString("FileNotCreated", resourceCulture);
            }
        }
        
        internal static string FileNotFound {
            get {
                return ResourceManager.GetString("FileNotFound", resourceCulture);
            }
        }
        
        internal static string FilePathNotSpecified {
            get {
                return ResourceManager.GetString("FilePathNotSpecified", resourceCulture);
            }
        }
        
        internal static string FontFileNotSpecified {
            get {
                return ResourceManager.GetString("FontFileNotSpecified", resourceCulture);
            }
        }
        
        internal static string FormatFileNotSpecified {
            get {
                return ResourceManager.GetString("FormatFileNotSpecified", resourceCulture);
            }
        }
        
        internal static string FormatNotLoaded {
            get {
                return ResourceManager.GetString("FormatNotLoaded", resourceCulture);
            }
        }
        
        internal static string GreaterThanMaximumValue {
            get {
                return ResourceManager.GetString("GreaterThanMaximumValue", resourceCulture);
            }
        }
        
        internal static string IncorrectlyEncodedUTF8FileName {
            get {
                return ResourceManager.GetString("IncorrectlyEncodedUTF8FileName", resourceCulture);
            }
        }
        
        internal static string InputCheckDepthInvalidValue {
            get {
                return ResourceManager.GetString("InputCheckDepthInvalidValue", resourceCulture);
            }
        }
        
        internal static string InputCheckHorizontalPositionCorrectionInvalidValue {
            get {
                return ResourceManager.GetString("InputCheckHorizontalPositionCorrectionInvalidValue", resourceCulture);
            }
        }
        
        internal static string InputCheckSheetCutInvalidValue {
            get {
                return ResourceManager.GetString("InputCheckSheetCutInvalidValue", resourceCulture);
            }
        }
        
        internal static string InputCheckSpeedInvalidValue {
            get {
                return ResourceManager.GetString("InputCheckSpeedInvalidValue", resourceCulture);
            }
        }
        
        internal static string InputCheckVerticalPositionCorrectionInvalidValue {
            get {
                return ResourceManager.GetString("InputCheckVerticalPositionCorrectionInvalidValue", resourceCulture);
            }
        }
        
        internal static string InputErrorAt1stItem {
            get {
                return ResourceManager.GetString("InputErrorAt1stItem", resourceCulture);
            }
        }
        
        internal static string InputErrorAt2ndItem {
            get {
                return ResourceManager.GetString("InputErrorAt2ndItem", resourceCulture);
            }
        }
        
        internal static string InputErrorAt3rdItem {
            get {
                return ResourceManager.GetString("InputErrorAt3rdItem", resourceCulture);
            }
        }
        
        internal static string InputErrorAtNamedItem {
            get {
                return ResourceManager.GetString("InputErrorAtNamedItem", resourceCulture);
            }
        }
        
        internal static string InputErrorAtNthItem {
            get {
                return ResourceManager.GetString("InputErrorAtNthItem", resourceCulture);
            }
        }
        
        internal static string InputValueTooMuch {
            get {
                return ResourceManager.GetString("InputValueTooMuch", resourceCulture);
            }
        }
        
        internal static string InvalidXmlFileFormat {
            get {
                return ResourceManager.GetString("InvalidXmlFileFormat", resourceCulture);
            }
        }
        
        internal static string LengthCheckCompletion {
            get {
                return ResourceManager.GetString("LengthCheckCompletion", resourceCulture);
            }
        }
        
        internal static string LengthCheckInputRequired {
            get {
                return ResourceManager.GetString("LengthCheckInputRequired", resourceCulture);
            }
        }
        
        internal static string LengthCheckNoZeroInput {
            get {
                return ResourceManager.GetString("LengthCheckNoZeroInput", resourceCulture);
            }
        }
        
        internal static string LengthCheckOverflow {
            get {
                return ResourceManager.GetString("LengthCheckOverflow", resourceCulture);
            }
        }
        
        internal static string LessThanMinimumValue {
            get {
                return ResourceManager.GetString("LessThanMinimumValue", resourceCulture);
            }
        }
        
        internal static string NoInputEntry {
            get {
                return ResourceManager.GetString("NoInputEntry", resourceCulture);
            }
        }
        
        internal static string NotNumericalValue {
            get {
                return ResourceManager.GetString("NotNumericalValue", resourceCulture);
            }
        }
        
        internal static string PriceDecimalPlace {
            get {
                return ResourceManager.GetString("PriceDecimalPlace", resourceCulture);
            }
        }
        
        internal static string StoredDirectoryOfArchiveFileNotSpecified {
            get {
                return ResourceManager.GetString("StoredDirectoryOfArchiveFileNotSpecified", resourceCulture);
            }
        }
        
        internal static string TableFileNotSpecified {
            get {
                return ResourceManager.GetString("TableFileNotSpecified", resourceCulture);
            }
        }
        
        internal static string XmlFileNotRead {
            get {
                return ResourceManager.GetString("XmlFileNotRead", resourceCulture);
            }
        }
    }
}

#pragma warning restore 1591
