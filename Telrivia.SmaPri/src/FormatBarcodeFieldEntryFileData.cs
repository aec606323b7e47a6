/*
 * Parses one barcodeFieldEntry XML element into an object that outside code can only read through
 * getters. Read checks that the reader is on the root element and reads the root attributes, the
 * base class's first and then length, barcodeType and checkDigitBehavior. It then walks the child
 * nodes and hands fixedBarcode, inputBarcode and copyBarcode elements to private readers that fill
 * fields on the same instance. Any other node is passed over with a single Read. Clone takes the
 * base class clone and gives it its own list of cloned copy-field entries.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;

namespace Telrivia.SmaPri {
  /// <summary>
  /// Fields are private and are written only by the constructor, Clone and the Read path, so after
  /// parsing the values change only through another Read call.
  /// </summary>
  internal sealed class FormatBarcodeFieldEntryFileData : FormatFieldEntryFileData {
    public const string ElementNameRoot = "barcodeFieldEntry";

    const string AttributeNameLength = "length";
    const string AttributeNameBarcodeType = "barcodeType";
    const string AttributeNameCheckDigitBehavior = "checkDigitBehavior";

    #region fixedBarcode element

    const string ElementNameFixedBarcode = "fixedBarcode";

    const string AttributeNameFixedStartPosition = "startPosition";
    /// <summary>
    /// Same text as AttributeNameLength, but it is matched only among the fixedBarcode element's
    /// attributes, so the two never collide.
    /// </summary>
    const string AttributeNameFixedLength = "length";
    const string AttributeNameFixedFilling = "filling";

    #endregion
    #region inputBarcode element

    const string ElementNameInputBarcode = "inputBarcode";

    const string AttributeNameInputStartPosition = "startPosition";
    const string AttributeNameInputLength = "length";
    const string AttributeNameInputCharacterCheck = "characterCheck";
    const string AttributeNameInputLengthCheck = "lengthCheck";
    const string AttributeNameInputFilling = "filling";
    const string AttributeNameInputName = "name";

    #endregion
    #region copyBarcode element

    const string ElementNameCopyBarcode = "copyBarcode";

    const string ElementNameCopyField = "copyField";

    #endregion

    /// <summary>
    /// Stays 0 when the length attribute is missing or is not an integer.
    /// </summary>
    int mLength;
    string mBarcodeType;
    string mCheckDigitBehavior;

    #region FixedBarcode association

    int mFixedStartPosition;
    int mFixedLength;
    string mFixedFilling;
    /// <summary>
    /// Holds the text content of the fixedBarcode element, not one of its attributes.
    /// </summary>
    string mFixedValue;
    #endregion

    #region InputBarcode association

    int mInputStartPosition;
    int mInputLength;
    string mInputCharacterCheck;
    string mInputLengthCheck;
    string mInputFilling;
    string mInputName;
    #endregion
    #region CopyBarcode association

    /// <summary>
    /// copyField entries in document order; several copyBarcode elements all append to this one
    /// list.
    /// </summary>
    List<FormatCopyFieldFileData> mCopyFields;
    #endregion
    /// <summary>
    /// Strings start as empty so that attributes missing from the XML read back as empty rather
    /// than null.
    /// </summary>
    public FormatBarcodeFieldEntryFileData() {
      this.mBarcodeType = string.Empty;
      this.mCheckDigitBehavior = string.Empty;

      this.mFixedFilling = string.Empty;
      this.mFixedValue = string.Empty;

      this.mInputCharacterCheck = string.Empty;
      this.mInputLengthCheck = string.Empty;
      this.mInputFilling = string.Empty;
      this.mInputName = string.Empty;

      this.mCopyFields = new List<FormatCopyFieldFileData>();
    }
    public override object Clone() {
      FormatBarcodeFieldEntryFileData data = (FormatBarcodeFieldEntryFileData)base.Clone();

      // The clone gets a new list, so adding to one list does not change the other; null entries
      // stay null in the copy.
      if (this.mCopyFields != null) {
        data.mCopyFields = new List<FormatCopyFieldFileData>();
        foreach (FormatCopyFieldFileData copyField in this.mCopyFields) {
          FormatCopyFieldFileData c = copyField == null ? null : (FormatCopyFieldFileData)copyField.Clone();
          data.mCopyFields.Add(c);
        }
      }
      return data;
    }

    #region public properties

    public int Length {
      [DebuggerStepThrough]
      get {
        return this.mLength;
      }
    }
    public string BarcodeType {
      [DebuggerStepThrough]
      get {
        return this.mBarcodeType;
      }
    }
    public string CheckDigitBehavior {
      [DebuggerStepThrough]
      get {
        return this.mCheckDigitBehavior;
      }
    }

    #region FixedBarcode association

    public int FixedStartPosition {
      [DebuggerStepThrough]
      get {
        return this.mFixedStartPosition;
      }
    }
    public int FixedLength {
      [DebuggerStepThrough]
      get {
        return this.mFixedLength;
      }
    }
    public string FixedFilling {
      [DebuggerStepThrough]
      get {
        return this.mFixedFilling;
      }
    }
    public string FixedValue {
      [DebuggerStepThrough]
      get {
        return this.mFixedValue;
      }
    }
    #endregion
    #region InputBarcode association

    public int InputStartPosition {
      [DebuggerStepThrough]
      get {
        return this.mInputStartPosition;
      }
    }
    public int InputLength {
      [DebuggerStepThrough]
      get {
        return this.mInputLength;
      }
    }
    public string InputCharacterCheck {
      [DebuggerStepThrough]
      get {
        return this.mInputCharacterCheck;
      }
    }
    public string InputLengthCheck {
      [DebuggerStepThrough]
      get {
        return this.mInputLengthCheck;
      }
    }
    public string InputFilling {
      [DebuggerStepThrough]
      get {
        return this.mInputFilling;
      }
    }
    public string InputName {
      [DebuggerStepThrough]
      get {
        return this.mInputName;
      }
    }
    #endregion
    #region CopyBarcode association

    /// <summary>
    /// A new read-only wrapper over the live list on each call: callers cannot add or remove
    /// entries, but the entries themselves are the stored objects.
    /// </summary>
    public IList<FormatCopyFieldFileData> CopyFields {
      [DebuggerStepThrough]
      get {
        return this.mCopyFields.AsReadOnly();
      }
    }
    #endregion

    #endregion
    #region Reader

    /// <summary>
    /// Precondition: the reader is on, or only whitespace or comments before, a barcodeFieldEntry
    /// start tag, otherwise XmlException is thrown. On return the reader is past the element's end
    /// tag.
    /// </summary>
    public static FormatBarcodeFieldEntryFileData Read(XmlReader reader) {
      FormatBarcodeFieldEntryFileData data = new FormatBarcodeFieldEntryFileData();

      if (!reader.IsStartElement(FormatBarcodeFieldEntryFileData.ElementNameRoot)) {
        throw new XmlException();
      }

      // Captured before ReadRootAttributes because that method leaves the reader on an attribute
      // node, where IsEmptyElement is always false.
      bool emptyElement = reader.IsEmptyElement;

      data.ReadRootAttributes(reader);

      if (emptyElement) {
        // A self-closing element has no end tag, so one Read steps past it and there are no
        // children to visit.
        reader.Read();
      }
      else {
        reader.ReadStartElement(FormatBarcodeFieldEntryFileData.ElementNameRoot);

        // Runs until the root's end tag or end of input; each branch advances the reader, so the
        // loop cannot spin in place.
        while ((reader.NodeType != XmlNodeType.EndElement || reader.Name != FormatBarcodeFieldEntryFileData.ElementNameRoot) && !reader.EOF) {
          if (reader.IsStartElement()) {
            switch (reader.Name) {
              case ElementNameFixedBarcode:
                data.ReadFixedBarcode(reader);
                break;
              case ElementNameInputBarcode:
                data.ReadInputBarcode(reader);
                break;
              case ElementNameCopyBarcode:
                data.ReadCopyBarcode(reader);
                break;
              default:
                // An unknown start element is only stepped into, so the loop goes on to visit its
                // child nodes one by one.
                reader.Read();
                break;
            }
          }
          else {
            reader.Read();
          }
        }

        // Consumes the root's end tag; this expects the loop to have stopped on that tag rather
        // than at end of input.
        reader.ReadEndElement();
      }
      return data;
    }
    /// <summary>
    /// Attributes not named here are ignored at this level. The reader is left on the last
    /// attribute, and Read moves back to the element itself.
    /// </summary>
    protected override void ReadRootAttributes(XmlReader reader) {
      base.ReadRootAttributes(reader);

      if (reader.HasAttributes) {
        for (bool b = reader.MoveToFirstAttribute(); b; b = reader.MoveToNextAttribute()) {
          switch (reader.LocalName) {
            case AttributeNameLength:
              // optional
              try {
                // Text such as "abc" raises a conversion error that is swallowed, leaving the
                // previous value of 0 in place.
                this.mLength = reader.ReadContentAsInt();
              }
              catch {
              }
              break;
            case AttributeNameBarcodeType:
              this.mBarcodeType = reader.ReadContentAsString();
              break;
            case AttributeNameCheckDigitBehavior:
              // optional
              this.mCheckDigitBehavior = reader.ReadContentAsString();
              break;
          }
        }
      }
    }
    /// <summary>
    /// Takes the three attributes and then the element's text as the fixed value; reading the
    /// content also consumes the end tag, so the caller's loop resumes at the next sibling.
    /// </summary>
    private void ReadFixedBarcode(XmlReader reader) {
      if (!reader.IsStartElement(FormatBarcodeFieldEntryFileData.ElementNameFixedBarcode)) {
        throw new XmlException();
      }

      if (reader.HasAttributes) {
        for (bool b = reader.MoveToFirstAttribute(); b; b = reader.MoveToNextAttribute()) {
          switch (reader.LocalName) {
            case AttributeNameFixedStartPosition:
              // optional
              try {
                this.mFixedStartPosition = reader.ReadContentAsInt();
              }
              catch {
              }
              break;
            case AttributeNameFixedLength:
              // optional
              try {
                this.mFixedLength = reader.ReadContentAsInt();
              }
              catch {
              }
              break;
            case AttributeNameFixedFilling:
              this.mFixedFilling = reader.ReadContentAsString();
              break;
          }
        }
      }

      // The attribute loop leaves the reader on an attribute, and ReadElementContentAsString must
      // start from the element node.
      reader.MoveToElement();
      this.mFixedValue = reader.ReadElementContentAsString();
    }
    /// <summary>
    /// Same pattern as ReadFixedBarcode, but only the attributes are kept and the element's text is
    /// discarded.
    /// </summary>
    private void ReadInputBarcode(XmlReader reader) {
      if (!reader.IsStartElement(FormatBarcodeFieldEntryFileData.ElementNameInputBarcode)) {
        throw new XmlException();
      }

      if (reader.HasAttributes) {
        for (bool b = reader.MoveToFirstAttribute(); b; b = reader.MoveToNextAttribute()) {
          switch (reader.LocalName) {
            case AttributeNameInputStartPosition:
              // optional
              try {
                this.mInputStartPosition = reader.ReadContentAsInt();
              }
              catch {
              }
              break;
            case AttributeNameInputLength:
              // optional
              try {
                this.mInputLength = reader.ReadContentAsInt();
              }
              catch {
              }
              break;
            case AttributeNameInputCharacterCheck:
              // optional
              this.mInputCharacterCheck = reader.ReadContentAsString();
              break;
            case AttributeNameInputLengthCheck:
              // optional
              this.mInputLengthCheck = reader.ReadContentAsString();
              break;
            case AttributeNameInputFilling:
              // optional
              this.mInputFilling = reader.ReadContentAsString();
              break;
            case AttributeNameInputName:
              this.mInputName = reader.ReadContentAsString();
              break;
          }
        }
      }

      reader.MoveToElement();
      // Called only to move the reader past the element and its end tag.
      reader.ReadElementContentAsString();
    }
    /// <summary>
    /// Hands each copyField child to FormatCopyFieldFileData.Read and appends the result; other
    /// nodes are stepped over as in Read.
    /// </summary>
    private void ReadCopyBarcode(XmlReader reader) {
      if (!reader.IsStartElement(FormatBarcodeFieldEntryFileData.ElementNameCopyBarcode)) {
        throw new XmlException();
      }

      // A self-closing copyBarcode has no end tag to pair with ReadEndElement, so it is stepped
      // over whole and adds no entries.
      if (reader.IsEmptyElement) {
        reader.Read();
        return;
      }

      reader.ReadStartElement(FormatBarcodeFieldEntryFileData.ElementNameCopyBarcode);

      while ((reader.NodeType != XmlNodeType.EndElement || reader.Name != FormatBarcodeFieldEntryFileData.ElementNameCopyBarcode) && !reader.EOF) {
        if (reader.IsStartElement()) {
          switch (reader.Name) {
            case ElementNameCopyField:
              FormatCopyFieldFileData copyFieldFileData = FormatCopyFieldFileData.Read(reader);
              this.mCopyFields.Add(copyFieldFileData);
              break;
            default:
              reader.Read();
              break;
          }
        }
        else {
          reader.Read();
        }
      }

      reader.ReadEndElement();
    }
    #endregion
  }
}
