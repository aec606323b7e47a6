/*
 * Parses one priceFieldEntry XML element into an object that holds price formatting settings
 * (currency symbol and its position, separators, decimal places) plus settings for a fixed, an
 * input or a calculated price. Read is the entry point and needs the reader on the priceFieldEntry
 * start tag. It reads the root attributes through ReadRootAttributes, which lets the base class
 * read first. It then walks the child nodes, hands fixedPrice, inputPrice and priceCalculation to
 * their readers, and consumes the end tag. Numeric and boolean attributes that fail to parse are
 * swallowed, and values are only set by the constructor and these readers.
 */
using System.Xml;

namespace Telrivia.SmaPri {

  /// <summary>
  /// 価格フィールド項目(Telrivia.Pri.Xmlフォーマットの中身)
  /// </summary>
  internal sealed class FormatPriceFieldEntryFileData : FormatFieldEntryFileData {

    #region Constant

    /// <summary>価格フィールド項目ファイルルートタグ名</summary>
    public const string ElementNameRoot = "priceFieldEntry";

    #region root element

    /// <summary>属性名:通貨記号</summary>
    private const string AttributeNameCurrencySymbol = "currencySymbol";
    /// <summary>属性名:通貨記号の位置 </summary>
    private const string AttributeNameCurrencySymbolPosition = "currencySymbolPosition";
    /// <summary>属性名:グループ記号</summary>
    private const string AttributeNameGroupSeparator = "groupSeparator";
    /// <summary>属性名:三桁区切り位置追加</summary>
    private const string AttributeNameDigitGroupingSeparatorAddition = "digitGroupingSeparatorAddition";
    /// <summary>属性名:小数点記号</summary>
    private const string AttributeNameDecimalSeparator = "decimalSeparator";
    /// <summary>属性名:小数点桁数</summary>
    private const string AttributeNameDecimalPlaces = "decimalPlaces";

    #endregion

    #region fixed price

    /// <summary>タグ名:固定価格値 </summary>
    private const string ElementNameFixedPrice = "fixedPrice";

    #endregion

    #region input price

    /// <summary>タグ名:入力価格値</summary>
    private const string ElementNameInputPrice = "inputPrice";

    /// <summary>属性名:入力可能桁数</summary>
    private const string AttributeNameInputLength = "length";

    /// <summary>属性名:入力可能最小値</summary>
    private const string AttributeNameInputMinValue = "minValue";

    /// <summary>属性名:入力可能最大値</summary>
    private const string AttributeNameInputMaxValue = "maxValue";

    /// <summary>属性名:入力項目名</summary>
    private const string AttributeNameInputName = "name";

    #endregion

    #region Calculation Price
    
    /// <summary>タグ名:計算価格値</summary>
    private const string ElementNamePriceCalculation = "priceCalculation";

    /// <summary>属性名:計算式</summary>
    private const string AttributeNameCalculation = "calculation";

    /// <summary>属性名:丸めルール</summary>
    private const string AttributeNameRoundingMethod = "roundingMethod";

    /// <summary>属性名:丸め桁</summary>
    private const string AttributeNameRoundingPlace = "roundingPlace";

    /// <summary>属性名:計算式に設定する値フィールド1のフィールドID</summary>
    private const string AttributeNameCalculationResultField1IdNumber = "calculationResultField1IdNumber";

    /// <summary>属性名:計算式に設定する値フィールド2のフィールドID</summary>
    private const string AttributeNameCalculationResultField2IdNumber = "calculationResultField2IdNumber";

    #endregion

    #endregion

    #region Constructor Destructor

    /// <summary>
    /// Constructor
    /// </summary>
    public FormatPriceFieldEntryFileData() {
      // root element      
      this.mCurrencySymbol = "¥";
      // An empty position string is the default. The fields not set here (the grouping flag,
      // decimal places, input length and both field IDs) keep the C# defaults of false and 0 until
      // an attribute overrides them.
      this.mCurrencySymbolPosition = string.Empty;
      this.mGroupSeparator = ",";
      this.mDecimalSeparator = ".";
      
      // fixed price
      this.mFixedValue = string.Empty;

      // input price
      this.mInputMinValue = null;
      // These stay null unless a minValue or maxValue attribute parses as a decimal, so null here
      // means no usable bound.
      this.mInputMaxValue = null;
      this.mInputName = string.Empty;
      this.mInputDefaultValue = string.Empty;

      // calculation price
      this.mCalculation = string.Empty;
      this.mRoundingMethod = string.Empty;
      this.mRoundingPlace = string.Empty;
    }

    #endregion

    #region Accesser

    /// <summary>
    /// 通貨記号を取得する
    /// </summary>
    /// <remarks>属性値の無い時はデフォルト値を返します．</remarks>
    public string CurrencySymbol {
      get { return this.mCurrencySymbol; }
    }
    /// <summary>
    /// 通貨記号の位置を取得する
    /// </summary>
    /// <remarks>属性値の無いもしくは不正な値の時はデフォルト値を返します．</remarks>
    public string CurrencySymbolPosition {
      get { return this.mCurrencySymbolPosition; }
    }
    /// <summary>
    /// グループ記号を取得する
    /// </summary>
    /// <remarks>属性値の無い時はデフォルト値を返します．</remarks>
    public string GroupSeparator {
      get { return this.mGroupSeparator; }
    }
    /// <summary>
    /// 三桁区切り位置追加を取得する
    /// </summary>
    /// <remarks>属性値の無いもしくは不正な値の時はデフォルト値を返します．</remarks>
    public bool DigitGroupingSeparatorAddition {
      // False when the attribute is absent, and also when it is present but not a valid XML
      // boolean.
      get { return this.mDigitGroupingSeparatorAddition; }
    }
    /// <summary>
		/// 小数点記号を取得する
    /// </summary>
    /// <remarks>属性値の無い時はデフォルト値を返します．</remarks>
    public string DecimalSeparator {
      get { return this.mDecimalSeparator; }
    }
    /// <summary>
    /// 小数点桁数を取得する
    /// </summary>
    /// <remarks>属性値の無いもしくは不正な値の時はデフォルト値を返します．</remarks>
    public int DecimalPlaces {
      // 0 unless a decimalPlaces attribute parsed as an int.
      get { return this.mDecimalPlaces; }
    }
    /// <summary>
    /// 固定価格値を取得する
    /// </summary>
    /// <remarks>属性値の無い時はデフォルト値を返します．</remarks>
    public string FixedValue {
      get { return this.mFixedValue; }
    }
    /// <summary>
    /// 入力可能桁数を取得する
    /// </summary>
    public int InputLength {
      get { return this.mInputLength; }
    }
    /// <summary>
    /// 入力可能最小値を取得する
    /// </summary>
    public decimal? InputMinValue {
      get { return this.mInputMinValue; }
    }
    /// <summary>
    /// 入力可能最大値を取得する
    /// </summary>
    public decimal? InputMaxValue {
      get { return this.mInputMaxValue; }
    }
    /// <summary>
    /// 入力可能項目名を取得する
    /// </summary>
    public string InputName {
      get { return this.mInputName; }
    }
    /// <summary>
    /// 入力可能項目デフォルト値を取得する
    /// </summary>
    public string InputDefaultValue {
      // Holds the text content of the inputPrice element, not an attribute. It is empty for an
      // element written as <inputPrice .../>.
      get { return this.mInputDefaultValue; }
    }
    /// <summary>
    /// 計算式を取得する
    /// </summary>
    /// <remarks>属性値の無い時はデフォルト値を返します．</remarks>
    public string Calculation {
      get { return this.mCalculation; }
    }
    /// <summary>
    /// 丸めルールを取得する
    /// </summary>
    /// <remarks>属性値の無い時はデフォルト値を返します．</remarks>
    public string RoundingMethod {
      get { return this.mRoundingMethod; }
    }
    /// <summary>
    /// 丸め桁を取得する
    /// </summary>
    /// <remarks>属性値の無い時はデフォルト値を返します．</remarks>
    public string RoundingPlace {
      get { return this.mRoundingPlace; }
    }
    /// <summary>
    /// 計算式に設定する値フィールド1のフィールドIDを取得する
    /// </summary>
    public int CalculationResultField1IdNumber {
      // 0 when the attribute is missing or not an int, so 0 cannot tell "unset" apart from a real
      // ID of 0.
      get { return this.mCalculationResultField1IdNumber; }
    }
    /// <summary>
    /// 計算式に設定する値フィールド2のフィールドIDを取得する
    /// </summary>
    public int CalculationResultField2IdNumber {
      get { return this.mCalculationResultField2IdNumber; }
    }

    #endregion

    #region Method

    /// <summary>
    /// 価格フィールド項目を読み込む
    /// </summary>
    /// <param name="reader">読み込み元の<see cref="XmlReader"/></param>
    /// <returns>価格フィールド項目オブジェクト</returns>
    /// <exception cref="System.Xml.XmlException">不正な値を検出した場合</exception>
    public static FormatPriceFieldEntryFileData Read(XmlReader reader) {
      // The instance is created first so the constructor defaults are in place before any
      // attribute overwrites them.
      FormatPriceFieldEntryFileData retPriceFieldEntry = new FormatPriceFieldEntryFileData();

      // IsStartElement first calls MoveToContent, which skips whitespace and comments, then checks
      // the name. Any other node throws an XmlException with no message.
      if (!reader.IsStartElement(ElementNameRoot)) {
        throw new System.Xml.XmlException();
      }

      // This must be captured before the attribute loop. ReadRootAttributes leaves the reader on
      // an attribute node, and IsEmptyElement is false there, so an empty root would otherwise be
      // treated as having children.
      bool isEmptyElement = reader.IsEmptyElement;
      retPriceFieldEntry.ReadRootAttributes(reader);
      if (isEmptyElement) {
        // The reader is on an attribute of <priceFieldEntry .../>, so Read moves past the whole
        // empty element.
        reader.Read();
      } else {
        // ReadStartElement calls MoveToContent, which moves from the last attribute back to the
        // owning element, checks its name, then steps to its first child.
        reader.ReadStartElement(ElementNameRoot);
        // Stops at the root's end tag, or at end of input for truncated documents. In that case
        // ReadEndElement below throws.
        while ((reader.NodeType != System.Xml.XmlNodeType.EndElement || reader.Name != ElementNameRoot) && !reader.EOF) {
          if (reader.IsStartElement()) {
            switch (reader.Name) {
              case ElementNameFixedPrice:
                // This reads the text and moves past </fixedPrice>. It throws XmlException if
                // fixedPrice contains child elements, and a later fixedPrice overwrites an earlier
                // one.
                retPriceFieldEntry.mFixedValue = reader.ReadElementContentAsString();

                break;
              case ElementNameInputPrice:
                retPriceFieldEntry.ReadInputPrice(reader);

                break;
              case ElementNamePriceCalculation:
                retPriceFieldEntry.ReadPriceCalculation(reader);

                break;
              default:
                // An unknown element is entered one node at a time rather than skipped whole. Its
                // descendants are visited by this loop, so e.g. a fixedPrice nested inside an
                // unknown element is still read.
                reader.Read();

                break;
            }
          } else {
            // The node here is already content (text or an end tag), because IsStartElement moved
            // past whitespace and comments. Only the root's end tag ends the loop.
            if (reader.NodeType == System.Xml.XmlNodeType.EndElement && reader.Name == ElementNameRoot) {
              break;
            } else {
              // This guard keeps Read from being called again once the reader has hit the end of
              // input.
              if (!reader.EOF) {
                reader.Read();
              }
            }
          }
        }
        // This consumes </priceFieldEntry> and leaves the reader on the following node for the
        // caller.
        reader.ReadEndElement();
      }
      return retPriceFieldEntry;
    }

    /// <summary>
    /// ルート属性を読み込む
    /// </summary>
    /// <param name="reader">読み込み元となる<see cref="XmlReader"/></param>
    protected override void ReadRootAttributes(System.Xml.XmlReader reader) {
      // The base attributes are read first, then every attribute is walked again from the first.
      // Names this class does not know fall to the default case, so they are ignored here.
      base.ReadRootAttributes(reader);
      if (reader.HasAttributes) {
        // The loop ends with the reader on the last attribute, not on the element. Read relies on
        // Read or ReadStartElement to leave it.
        for (bool ret = reader.MoveToFirstAttribute(); ret; ret = reader.MoveToNextAttribute()) {
          switch (reader.LocalName) {
            case AttributeNameCurrencySymbol:
              // An attribute given as currencySymbol="" yields an empty string and replaces the ¥
              // default.
              this.mCurrencySymbol = reader.ReadContentAsString();

              break;
            case AttributeNameCurrencySymbolPosition:
              this.mCurrencySymbolPosition = reader.ReadContentAsString();

              break;
            case AttributeNameGroupSeparator:
              this.mGroupSeparator = reader.ReadContentAsString();

              break;
            case AttributeNameDigitGroupingSeparatorAddition:
              try {
                // ReadContentAsBoolean accepts the XML schema forms "true", "false", "1" and "0".
                // Anything else throws and is turned into false here.
                this.mDigitGroupingSeparatorAddition = reader.ReadContentAsBoolean();
              } catch {
                this.mDigitGroupingSeparatorAddition = false;
              }
              break;
            case AttributeNameDecimalSeparator:
              this.mDecimalSeparator = reader.ReadContentAsString();

              break;
            case AttributeNameDecimalPlaces:
              try {
                // A failed parse keeps the earlier value (0 by default). For example,
                // decimalPlaces="2.5" or "two" leaves 0.
                this.mDecimalPlaces = reader.ReadContentAsInt();
              } catch {
              }
              break;
            default:
              break;
          }
        }
      }
    }

    /// <summary>
    /// 「入力価格値」を読み込む
    /// </summary>
    /// <param name="reader">読み込み元となる<see cref="XmlReader"/></param>
    private void ReadInputPrice(XmlReader reader) {
      // This enforces that the caller dispatched on the inputPrice name. The check also protects
      // direct calls.
      if (!reader.IsStartElement(ElementNameInputPrice)) {
        throw new System.Xml.XmlException();
      }

      if (reader.HasAttributes) {
        for (bool ret = reader.MoveToFirstAttribute(); ret; ret = reader.MoveToNextAttribute()) {
          switch (reader.LocalName) {
            case AttributeNameInputLength:
              try {
                // An unparsable length keeps the previous value, 0 for a fresh instance.
                this.mInputLength = reader.ReadContentAsInt();
              } catch {
              }
              break;
            case AttributeNameInputMinValue:
              try {
                // The decimal is parsed in XML invariant form. So minValue="1,000" fails and the
                // bound stays null, while "1000.50" succeeds.
                this.mInputMinValue = reader.ReadContentAsDecimal();
              } catch {
              }
              break;
            case AttributeNameInputMaxValue:
              try {
                this.mInputMaxValue = reader.ReadContentAsDecimal();
              } catch {
              }
              break;
            case AttributeNameInputName:
              this.mInputName = reader.ReadContentAsString();

              break;
            default:
              break;
          }
        }
      }

      // ReadElementContentAsString needs the reader on an element node. After the attribute loop
      // it sits on the last attribute, so it is moved back first.
      reader.MoveToElement();

      // This reads the text as the default value and advances past </inputPrice>. Child elements
      // inside inputPrice would throw an XmlException.
      this.mInputDefaultValue = reader.ReadElementContentAsString();
    }

    /// <summary>
    /// 「計算価格値」を読み込む
    /// </summary>
    /// <param name="reader">読み込み元となる<see cref="XmlReader"/></param>
    private void ReadPriceCalculation(XmlReader reader) {
      // As in ReadInputPrice, the reader must be on the priceCalculation start tag.
      if (!reader.IsStartElement(ElementNamePriceCalculation)) {
        throw new System.Xml.XmlException();
      }

      if (reader.HasAttributes) {
        for (bool ret = reader.MoveToFirstAttribute(); ret; ret = reader.MoveToNextAttribute()) {
          switch (reader.LocalName) {
            case AttributeNameCalculation:
              this.mCalculation = reader.ReadContentAsString();

              break;
            case AttributeNameRoundingMethod:
              this.mRoundingMethod = reader.ReadContentAsString();

              break;
            case AttributeNameRoundingPlace:
              // The rounding method and place are stored as raw strings and not checked here.
              // Interpreting them is left to whoever reads the properties.
              this.mRoundingPlace = reader.ReadContentAsString();

              break;
            case AttributeNameCalculationResultField1IdNumber:
              try {
                // A non-integer ID keeps the earlier value, 0 for a fresh instance.
                this.mCalculationResultField1IdNumber = reader.ReadContentAsInt();
              } catch {
              }
              break;
            case AttributeNameCalculationResultField2IdNumber:
              try {
                this.mCalculationResultField2IdNumber = reader.ReadContentAsInt();
              } catch {
              }
              break;
            default:
              break;
          }
        }
      }

      // This returns from the last attribute to the element so the element can be consumed below.
      reader.MoveToElement();

      // The text content is discarded. The call only moves the reader past the whole
      // priceCalculation element so the loop in Read resumes at the next sibling.
      reader.ReadElementContentAsString();
    }

    /// <summary>
    /// Clone
    /// </summary>
    /// <returns>インスタンスのクローン</returns>
    public override object Clone() {
      // No fields of this class are copied here, so the result depends entirely on base.Clone. The
      // cast throws InvalidCastException if base.Clone returns an object of another type.
      FormatPriceFieldEntryFileData clonedData = (FormatPriceFieldEntryFileData)base.Clone();
      return clonedData;
    }
    #endregion

    #region Property

    /// <summary>
    /// 通貨記号
    /// </summary>
    private string mCurrencySymbol;
    /// <summary>
    /// 通貨記号の位置
    /// </summary>
    private string mCurrencySymbolPosition;
    /// <summary>
    /// グループ記号
    /// </summary>
    private string mGroupSeparator;
    /// <summary>
    /// 三桁区切り位置追加
    /// </summary>
    private bool mDigitGroupingSeparatorAddition;
    /// <summary>
		/// 小数点記号
    /// </summary>
    private string mDecimalSeparator;
    /// <summary>
    /// 小数点桁数
    /// </summary>
    private int mDecimalPlaces;
    /// <summary>
    /// 固定価格値
    /// </summary>
    private string mFixedValue;
    /// <summary>
    /// 入力可能桁数
    /// </summary>
    private int mInputLength;
    /// <summary>
    /// 入力可能最小値
    /// </summary>
    private decimal? mInputMinValue;
    /// <summary>
    /// 入力可能最大値
    /// </summary>
    private decimal? mInputMaxValue;
    /// <summary>
    /// 入力可能項目名
    /// </summary>
    private string mInputName;
    /// <summary>
    /// 入力可能項目デフォルト値
    /// </summary>
    private string mInputDefaultValue;
    /// <summary>
    /// 計算式
    /// </summary>
    private string mCalculation;
    /// <summary>
    /// 丸めルール
    /// </summary>
    private string mRoundingMethod;
    /// <summary>
    /// 丸め桁
    /// </summary>
    private string mRoundingPlace;
    /// <summary>
    /// 計算式に設定する値フィールド1のフィールドID
    /// </summary>
    private int mCalculationResultField1IdNumber;
    /// <summary>
    /// 計算式に設定する値フィールド2のフィールドID
    /// </summary>
    private int mCalculationResultField2IdNumber;
    #endregion
  }
}
