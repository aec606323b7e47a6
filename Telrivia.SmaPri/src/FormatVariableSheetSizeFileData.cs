/*
 * Reads one XML element, whose name the caller supplies, into a substitution string, a unit and a
 * length taken from its attributes. Unknown attributes are ignored, and the element's text is read
 * and thrown away. The constructor is private, so Read is the only way to make an instance. Clone
 * is a memberwise copy, which is enough because the fields are strings and an int.
 */
using System;
using System.Diagnostics;
using System.Xml;

namespace Telrivia.SmaPri {
  internal sealed class FormatVariableSheetSizeFileData : ICloneable {
    const string AttributeNameSubstitutionString = "substitutionString";
    const string AttributeNameUnit = "unit";
    const string AttributeNameLength = "length";

    string mSubstitutionString;
    string mUnit;
    int mLength;
    private FormatVariableSheetSizeFileData() {
      this.mSubstitutionString = string.Empty;
      this.mUnit = string.Empty;
    }
    public object Clone() {
      FormatVariableSheetSizeFileData result = (FormatVariableSheetSizeFileData)this.MemberwiseClone();

      return result;
    }
    #region peoperties

    public string SubstitutionString {
      [DebuggerStepThrough]
      get {
        return this.mSubstitutionString;
      }
    }
    public string Unit {
      [DebuggerStepThrough]
      get {
        return this.mUnit;
      }
    }
    public int Length {
      [DebuggerStepThrough]
      get {
        return this.mLength;
      }
    }
    #endregion
    #region reader

    /// <summary>
    /// rootElementName lets one parser serve elements with different names. Throws XmlException if
    /// the reader is not on that element, and leaves the reader past its end tag.
    /// </summary>
    public static FormatVariableSheetSizeFileData Read(XmlReader reader, string rootElementName) {
      FormatVariableSheetSizeFileData data = new FormatVariableSheetSizeFileData();

      if (!reader.IsStartElement(rootElementName)) {
        throw new XmlException();
      }

      if (reader.HasAttributes) {
        for (bool b = reader.MoveToFirstAttribute(); b; b = reader.MoveToNextAttribute()) {
          switch (reader.LocalName) {
            case AttributeNameSubstitutionString:
              data.mSubstitutionString = reader.ReadContentAsString();
              break;
            case AttributeNameUnit:
              data.mUnit = reader.ReadContentAsString();
              break;
            case AttributeNameLength:
              // A length that is not an integer is ignored, so Length stays 0.
              try {
                data.mLength = reader.ReadContentAsInt();
              }
              catch {
              }
              break;
            default:
              break;
          }
        }
      }
      // Returns from the attribute node to the element, then consumes its text and end tag without
      // keeping them.
      reader.MoveToElement();
      reader.ReadElementContentAsString();
      return data;
    }
    #endregion
  }
}
