/*
 * Computes the value of one numbered field of a print format by walking every field entry of the
 * format in order and combining the entries tied to this field number. Each entry kind (text,
 * barcode, price, date-time, sequence, table, graphic, binary, quantity) has a pair of methods.
 * The first returns the entry's raw value, or null when the entry does not belong to this field,
 * either directly or through a secondary id such as a price calculation result. The second turns
 * that raw value into a print value. Fields that copy other fields build a new FieldValue for the
 * referenced id and pass down the chain of requesting fields, so a reference cycle raises an
 * exception. Helpers compute barcode check digits, advance sequence numbers per page, round tax
 * and discount amounts, expand date-time patterns and scale graphics to monochrome bitmaps.
 */
namespace Telrivia.SmaPri
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Text;
	using Telrivia.SmaPri.Strings;

	/// <summary>
	/// フィールド値アイテムのクラス
	/// </summary>
	internal class FieldValue : PrintItem
	{
		#region フィールド
		/// <summary>
		/// 参照の親フィールド値アイテムのリスト
		/// </summary>
		List<FieldValue> mParents;
		#endregion

		#region コンストラクタ
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="fileData">フィールド値ファイルデータ</param>
		/// <param name="formatFinder">印字形式情報へのリファレンスによるファインダ</param>
		/// <param name="projectFinder">帳票情報へのリファレンスによるファインダ</param>
		internal FieldValue(FormatFieldValueFileData fileData, FormatItemFinder formatFinder, ProjectItemFinder projectFinder)
			: base(fileData, formatFinder, projectFinder)
		{
			// mParents is the chain of fields whose lookups led to this instance. It is empty for
			// a top-level field, and GetReferenceFieldValue uses it to detect circular references.
			this.mParents = new List<FieldValue>();
		}
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="fieldIdNumber">フィールド識別番号</param>
		/// <param name="formatFinder">印字形式情報へのリファレンスによるファインダ</param>
		/// <param name="projectFinder">帳票情報へのリファレンスによるファインダ</param>
		/// <param name="parents">参照の親フィールド値アイテムリスト</param>
		internal FieldValue(int fieldIdNumber, FormatItemFinder formatFinder, ProjectItemFinder projectFinder, IList<FieldValue> parents)
			: base(new FormatFieldValueFileData(fieldIdNumber), formatFinder, projectFinder)
		{
			// A null parent list means an empty chain. A non-null list is copied into a new list,
			// so later changes to the caller's list do not alter this instance's chain.
			if (parents == null)
			{
				this.mParents = new List<FieldValue>();
			}
			else
			{
				this.mParents = new List<FieldValue>(parents);
			}
		}
		#endregion

		#region ICloneable メンバ
		/// <summary>
		/// フィールド値アイテムのクローンを作成します
		/// </summary>
		/// <returns>フィールド値アイテムのクローン</returns>
		public override object Clone()
		{
			// The clone gets its own parent list holding the same FieldValue references, so adding
			// to one list does not change the other. A null list stays null.
			FieldValue clone = (FieldValue)base.Clone();
			if (this.mParents == null)
			{
				clone.mParents = null;
			}
			else
			{
				clone.mParents = new List<FieldValue>(this.mParents);
			}
			return clone;
		}
		#endregion

		#region プロパティ
		/// <summary>
		/// フィールド識別番号を取得します
		/// </summary>
		public int FieldIdNumber
		{
			get
			{
				// Every GetFieldValue overload below compares this id with the entry's id, or with
				// one of the entry's secondary ids, to decide whether the entry contributes to
				// this field.
				FormatFieldValueFileData fileData = (FormatFieldValueFileData)this.FileData;
				int idNumber = fileData.IdNumber;
				return idNumber;
			}
		}
		#endregion

		#region public メソッド
		/// <summary>
		/// フィールド値文字列を取得します
		/// </summary>
		/// <returns>フィールド値文字列</returns>
		public string GetFieldValueString()
		{
			// The four public getters differ only in the print flag and the return type. graphic
			// is false, so table entries yield text lookups, and no stop entry is given, so the
			// whole format is scanned.
			string value = this.GetFieldValueString(false, false, null);
			return value;
		}
		/// <summary>
		/// フィールド値バイト列を取得します
		/// </summary>
		/// <returns>フィールド値バイト列</returns>
		public byte[] GetFieldValueBytes()
		{
			byte[] value = this.GetFieldValueBytes(false, false, null);
			return value;
		}
		/// <summary>
		/// 印字値文字列を取得します
		/// </summary>
		/// <returns>印字値文字列</returns>
		public string GetPrintValueString()
		{
			// With print set to true, the result is the print value, for example the formatted
			// price or the alternative date text, rather than the raw field value.
			string value = this.GetFieldValueString(true, false, null);
			return value;
		}
		/// <summary>
		/// 印字値バイト列を取得します
		/// </summary>
		/// <returns>印字値バイト列</returns>
		public byte[] GetPrintValueBytes()
		{
			byte[] value = this.GetFieldValueBytes(true, false, null);
			return value;
		}
		/// <summary>
		/// 印刷命令を取得します
		/// </summary>
		/// <param name="page">ページ</param>
		/// <returns>印刷命令</returns>
		public virtual byte[] GetPrintCommand(int page)
		{
			// The base implementation produces no command and returns null. Subclasses may
			// override it to build page-specific output.
			return null;
		}
		#endregion

		#region internal メソッド
		/// <summary>
		/// （直前の）フィールド値文字列を取得します
		/// </summary>
		/// <param name="currentFieldEntry">フィールド実体アイテム</param>
		/// <returns>（直前の）フィールド値文字列</returns>
		internal string GetPreviousFieldValueString(FieldEntry currentFieldEntry)
		{
			// Passing the entry stops the scan when that entry is reached, so the result is the
			// value built only by the entries before it. If none of them matched, the result is an
			// empty string.
			string value = this.GetFieldValueString(false, false, currentFieldEntry);
			return value;
		}
		/// <summary>
		/// （直前の）フィールド値バイト列を取得します
		/// </summary>
		/// <param name="currentFieldEntry">フィールド実体アイテム</param>
		/// <returns>（直前の）フィールド値バイト列</returns>
		internal byte[] GetPreviousFieldValueBytes(FieldEntry currentFieldEntry)
		{
			byte[] value = this.GetFieldValueBytes(false, false, currentFieldEntry);
			return value;
		}
		#endregion

		#region protected メソッド
		/// <summary>
		/// フィールド値文字列を取得します
		/// </summary>
		/// <param name="print">印字値取得フラグ</param>
		/// <param name="graphic">図部品値取得フラグ</param>
		/// <param name="currentFieldEntry">フィールド実体アイテム</param>
		/// <returns>フィールド値文字列</returns>
		protected string GetFieldValueString(bool print, bool graphic, FieldEntry currentFieldEntry)
		{
			string result;
			try
			{
				FormatItemFinder formatFinder = this.FormatFinder;
				bool found = false;
				string fieldValue = null;
				string printValue = null;
				// Entries are visited in format order, and each matching entry overwrites
				// fieldValue and printValue, so the last matching entry wins. A barcode entry is
				// the exception: it receives the value built so far and overlays onto it.
				foreach (FieldEntry entry in formatFinder.FieldEntries)
				{
					// The stop entry counts as found even when nothing before it matched. That is
					// why the null values are replaced with empty strings instead of raising the
					// not-found error.
					if ((currentFieldEntry != null) && (entry == currentFieldEntry))
					{
						found = true;
						if (fieldValue == null)
						{
							fieldValue = string.Empty;
						}
						if (printValue == null)
						{
							printValue = string.Empty;
						}
						break;
					}
					else if (entry is TextFieldEntry)
					{
						TextFieldEntry textEntry = (TextFieldEntry)entry;
						// GetFieldValueString(TextFieldEntry) returns null unless the entry's id
						// equals this field's id. A null result leaves the earlier value and the
						// found flag untouched.
						string text = this.GetFieldValueString(textEntry);
						if (text != null)
						{
							found = true;
							fieldValue = text;
							printValue = this.GetPrintValueString(textEntry, text);
						}
					}
					else if (entry is BarcodeFieldEntry)
					{
						BarcodeFieldEntry barcodeEntry = (BarcodeFieldEntry)entry;
						// The current fieldValue string is handed over so that the barcode's input
						// or fixed part can be written into the value built by earlier entries.
						// The bytes are then converted back to a string.
						byte[] barcode = this.GetFieldValue(barcodeEntry, fieldValue);
						if (barcode != null)
						{
							found = true;
							fieldValue = this.GetString(barcode);
							byte[] special = this.GetPrintValue(barcodeEntry, barcode);
							printValue = this.GetString(special);
							// A barcode that yields a null or empty print value is rejected only
							// when a print value is requested. Raw field reads still return the
							// empty value.
							if (print)
							{
								if (printValue == null)
								{
									throw new FieldValueException(ExceptionMessages.FieldValueBarcodeNoData);
								}
								else if (printValue.Length <= 0)
								{
									throw new FieldValueException(ExceptionMessages.FieldValueBarcodeNoData);
								}
							}
						}
					}
					else if (entry is PriceFieldEntry)
					{
						PriceFieldEntry priceEntry = (PriceFieldEntry)entry;
						string price = this.GetFieldValue(priceEntry);
						if (price != null)
						{
							found = true;
							fieldValue = price;
							printValue = this.GetPrintValue(priceEntry, price);
						}
					}
					else if (entry is DateTimeFieldEntry)
					{
						DateTimeFieldEntry dateTimeEntry = (DateTimeFieldEntry)entry;
						string dateTime = this.GetFieldValue(dateTimeEntry);
						if (dateTime != null)
						{
							found = true;
							fieldValue = dateTime;
							printValue = this.GetPrintValue(dateTimeEntry, dateTime);
						}
					}
					else if (entry is SequenceFieldEntry)
					{
						SequenceFieldEntry sequenceEntry = (SequenceFieldEntry)entry;
						string sequence = this.GetFieldValue(sequenceEntry);
						if (sequence != null)
						{
							found = true;
							fieldValue = sequence;
							printValue = this.GetPrintValue(sequenceEntry, sequence);
						}
					}
					else if (entry is TableFieldEntry)
					{
						TableFieldEntry tableEntry = (TableFieldEntry)entry;
						// The graphic flag matters only for table entries: true looks up a graphic
						// file name, false looks up a text value.
						string table = this.GetFieldValue(tableEntry, graphic);
						if (table != null)
						{
							found = true;
							fieldValue = table;
							printValue = this.GetPrintValue(tableEntry, table);
						}
					}
					else if (entry is GraphicFieldEntry)
					{
						GraphicFieldEntry graphicEntry = (GraphicFieldEntry)entry;
						string graph = this.GetFieldValue(graphicEntry);
						if (graph != null)
						{
							found = true;
							fieldValue = graph;
							printValue = this.GetPrintValue(graphicEntry, graph);
						}
					}
					else if (entry is BinaryFieldEntry)
					{
						BinaryFieldEntry binaryEntry = (BinaryFieldEntry)entry;
						byte[] binary = this.GetFieldValue(binaryEntry);
						if (binary != null)
						{
							found = true;
							fieldValue = this.GetString(binary);
							byte[] special = this.GetPrintValue(binaryEntry, binary);
							printValue = this.GetString(special);
						}
					}
					else if (entry is QuantityFieldEntry)
					{
						QuantityFieldEntry quantityEntry = (QuantityFieldEntry)entry;
						string quantity = this.GetFieldValue(quantityEntry);
						if (quantity != null)
						{
							found = true;
							fieldValue = quantity;
							printValue = this.GetPrintValue(quantityEntry, quantity);
						}
					}
					else
					{
						// Any entry type not listed above aborts the whole read instead of being
						// skipped.
						throw new FieldValueException(ExceptionMessages.FieldValueUnknownFieldType);
					}
				}
				// No entry in the format produced a value for this field id and no stop entry was
				// reached, so there is nothing to return.
				if (!found)
				{
					throw new FieldValueException(ExceptionMessages.FieldValueNoFieldEntry);
				}
				if (print)
				{
					result = printValue;
				}
				else
				{
					result = fieldValue;
				}
			}
			catch (FieldValueException)
			{
				throw;
			}
			catch (Exception ex)
			{
				// FieldValueException passes through unchanged. Any other failure, such as a parse
				// error in a price or an invalid cast, is wrapped so callers see a single
				// exception type.
				throw new FieldValueException(ex.Message, ex);
			}
			return result;
		}
		/// <summary>
		/// フィールド値バイト列を取得します
		/// </summary>
		/// <param name="print">印字値取得フラグ</param>
		/// <param name="graphic">図部品値取得フラグ</param>
		/// <param name="currentFieldEntry">フィールド実体アイテム</param>
		/// <returns>フィールド値バイト列</returns>
		protected byte[] GetFieldValueBytes(bool print, bool graphic, FieldEntry currentFieldEntry)
		{
			byte[] result;
			try
			{
				FormatItemFinder formatFinder = this.FormatFinder;
				bool found = false;
				byte[] fieldValue = null;
				byte[] printValue = null;
				// This mirrors the string scan above, except that values stay as bytes.
				// String-valued entries are converted with GetBytes, and binary and barcode values
				// are used as they are.
				foreach (FieldEntry entry in formatFinder.FieldEntries)
				{
					if ((currentFieldEntry != null) && (entry == currentFieldEntry))
					{
						found = true;
						if (fieldValue == null)
						{
							fieldValue = new byte[0];
						}
						if (printValue == null)
						{
							printValue = new byte[0];
						}
						break;
					}
					else if (entry is TextFieldEntry)
					{
						TextFieldEntry textEntry = (TextFieldEntry)entry;
						byte[] text = this.GetFieldValueBytes(textEntry);
						if (text != null)
						{
							found = true;
							fieldValue = text;
							printValue = this.GetPrintValueBytes(textEntry, text);
						}
					}
					else if (entry is BarcodeFieldEntry)
					{
						BarcodeFieldEntry barcodeEntry = (BarcodeFieldEntry)entry;
						// The barcode receives the byte value built so far as its overlay target.
						// For the first matching entry that value is still null.
						byte[] barcode = this.GetFieldValue(barcodeEntry, fieldValue);
						if (barcode != null)
						{
							found = true;
							fieldValue = barcode;
							printValue = this.GetPrintValue(barcodeEntry, barcode);
							if (print)
							{
								if (printValue == null)
								{
									throw new FieldValueException(ExceptionMessages.FieldValueBarcodeNoData);
								}
								else if (printValue.Length <= 0)
								{
									throw new FieldValueException(ExceptionMessages.FieldValueBarcodeNoData);
								}
							}
						}
					}
					else if (entry is PriceFieldEntry)
					{
						PriceFieldEntry priceEntry = (PriceFieldEntry)entry;
						string price = this.GetFieldValue(priceEntry);
						if (price != null)
						{
							found = true;
							// The raw value is always converted with true as the second GetBytes
							// argument, while the print value passes the print flag. The same
							// pattern repeats for every string-valued entry below.
							fieldValue = this.GetBytes(price, true);
							string special = this.GetPrintValue(priceEntry, price);
							printValue = this.GetBytes(special, print);
						}
					}
					else if (entry is DateTimeFieldEntry)
					{
						DateTimeFieldEntry dateTimeEntry = (DateTimeFieldEntry)entry;
						string dateTime = this.GetFieldValue(dateTimeEntry);
						if (dateTime != null)
						{
							found = true;
							fieldValue = this.GetBytes(dateTime, true);
							string special = this.GetPrintValue(dateTimeEntry, dateTime);
							printValue = this.GetBytes(special, print);
						}
					}
					else if (entry is SequenceFieldEntry)
					{
						SequenceFieldEntry sequenceEntry = (SequenceFieldEntry)entry;
						string sequence = this.GetFieldValue(sequenceEntry);
						if (sequence != null)
						{
							found = true;
							fieldValue = this.GetBytes(sequence, true);
							string special = this.GetPrintValue(sequenceEntry, sequence);
							printValue = this.GetBytes(special, print);
						}
					}
					else if (entry is TableFieldEntry)
					{
						TableFieldEntry tableEntry = (TableFieldEntry)entry;
						string table = this.GetFieldValue(tableEntry, graphic);
						if (table != null)
						{
							found = true;
							fieldValue = this.GetBytes(table, true);
							string special = this.GetPrintValue(tableEntry, table);
							printValue = this.GetBytes(special, print);
						}
					}
					else if (entry is GraphicFieldEntry)
					{
						GraphicFieldEntry graphicEntry = (GraphicFieldEntry)entry;
						string graph = this.GetFieldValue(graphicEntry);
						if (graph != null)
						{
							found = true;
							fieldValue = this.GetBytes(graph, true);
							string special = this.GetPrintValue(graphicEntry, graph);
							printValue = this.GetBytes(special, print);
						}
					}
					else if (entry is BinaryFieldEntry)
					{
						BinaryFieldEntry binaryEntry = (BinaryFieldEntry)entry;
						byte[] binary = this.GetFieldValue(binaryEntry);
						if (binary != null)
						{
							found = true;
							fieldValue = binary;
							printValue = this.GetPrintValue(binaryEntry, binary);
						}
					}
					else if (entry is QuantityFieldEntry)
					{
						QuantityFieldEntry quantityEntry = (QuantityFieldEntry)entry;
						string quantity = this.GetFieldValue(quantityEntry);
						if (quantity != null)
						{
							found = true;
							fieldValue = this.GetBytes(quantity, true);
							string special = this.GetPrintValue(quantityEntry, quantity);
							printValue = this.GetBytes(special, print);
						}
					}
					else
					{
						throw new FieldValueException(ExceptionMessages.FieldValueUnknownFieldType);
					}
				}
				if (!found)
				{
					throw new FieldValueException(ExceptionMessages.FieldValueNoFieldEntry);
				}
				if (print)
				{
					result = printValue;
				}
				else
				{
					result = fieldValue;
				}
			}
			catch (FieldValueException)
			{
				throw;
			}
			catch (Exception ex)
			{
				throw new FieldValueException(ex.Message, ex);
			}
			return result;
		}

		/// <summary>
		/// フィールド値文字列を取得します
		/// </summary>
		/// <param name="text">テキスト実体アイテム</param>
		/// <returns>フィールド値文字列</returns>
		protected string GetFieldValueString(TextFieldEntry text)
		{
			string result;
			// A text entry contributes only when its own field id equals this field's id.
			// Otherwise null tells the scan to ignore it.
			int fieldIdNumber = this.FieldIdNumber;
			int textFieldIdNumber = text.FieldIdNumber;
			if (fieldIdNumber == textFieldIdNumber)
			{
				result = this.GetTextFieldEntryValueString(text);
			}
			else
			{
				result = null;
			}
			return result;
		}
		/// <summary>
		/// フィールド値バイト列を取得します
		/// </summary>
		/// <param name="text">テキスト実体アイテム</param>
		/// <returns>フィールド値バイト列</returns>
		protected byte[] GetFieldValueBytes(TextFieldEntry text)
		{
			byte[] result;
			int fieldIdNumber = this.FieldIdNumber;
			int textFieldIdNumber = text.FieldIdNumber;
			if (fieldIdNumber == textFieldIdNumber)
			{
				result = this.GetTextFieldEntryValueBytes(text);
			}
			else
			{
				result = null;
			}
			return result;
		}
		/// <summary>
		/// 印字値文字列を取得します
		/// </summary>
		/// <param name="text">テキスト実体アイテム</param>
		/// <param name="fieldValue">フィールド値文字列</param>
		/// <returns>印字値文字列</returns>
		protected string GetPrintValueString(TextFieldEntry text, string fieldValue)
		{
			// Text, barcode, sequence, table, graphic, binary and quantity print values are the
			// raw values returned unchanged. Only price and date-time have their own print rules.
			return fieldValue;
		}
		/// <summary>
		/// 印字値バイト列を取得します
		/// </summary>
		/// <param name="text">テキスト実体アイテム</param>
		/// <param name="fieldValue">フィールド値バイト列</param>
		/// <returns>印字値バイト列</returns>
		protected byte[] GetPrintValueBytes(TextFieldEntry text, byte[] fieldValue)
		{
			return fieldValue;
		}

		/// <summary>
		/// フィールド値バイト列を取得します
		/// </summary>
		/// <param name="barcode">バーコード実体アイテム</param>
		/// <param name="currentValue">現在のフィールド値バイト列</param>
		/// <returns>フィールド値バイト列</returns>
		protected byte[] GetFieldValue(BarcodeFieldEntry barcode, byte[] currentValue)
		{
			byte[] result;
			int fieldIdNumber = this.FieldIdNumber;
			int barcodeFieldIdNumber = barcode.FieldIdNumber;
			if (fieldIdNumber == barcodeFieldIdNumber)
			{
				// The current value may be null on the first barcode match.
				// GetBarcodeFieldEntryValue turns it into an empty array where it needs one.
				result = this.GetBarcodeFieldEntryValue(barcode, currentValue);
			}
			else
			{
				result = null;
			}
			return result;
		}
		/// <summary>
		/// フィールド値バイト列を取得します
		/// </summary>
		/// <param name="barcode">バーコード実体アイテム</param>
		/// <param name="currentValue">現在のフィールド値文字列</param>
		/// <returns>フィールド値バイト列</returns>
		protected byte[] GetFieldValue(BarcodeFieldEntry barcode, string currentValue)
		{
			byte[] result;
			int fieldIdNumber = this.FieldIdNumber;
			int barcodeFieldIdNumber = barcode.FieldIdNumber;
			if (fieldIdNumber == barcodeFieldIdNumber)
			{
				byte[] currentByte;
				if (currentValue == null)
				{
					currentByte = null;
				}
				else
				{
					// The string built so far is turned into bytes so the same byte-level overlay
					// serves both the string and the byte scans.
					currentByte = this.GetBytes(currentValue, true);
				}
				result = this.GetBarcodeFieldEntryValue(barcode, currentByte);
			}
			else
			{
				result = null;
			}
			return result;
		}
		/// <summary>
		/// 印字値バイト列を取得します
		/// </summary>
		/// <param name="barcode">バーコード実体アイテム</param>
		/// <param name="fieldValue">フィールド値バイト列</param>
		/// <returns>印字値バイト列</returns>
		protected byte[] GetPrintValue(BarcodeFieldEntry barcode, byte[] fieldValue)
		{
			return fieldValue;
		}

		/// <summary>
		/// フィールド値文字列を取得します
		/// </summary>
		/// <param name="price">価格実体アイテム</param>
		/// <returns>フィールド値文字列</returns>
		protected string GetFieldValue(PriceFieldEntry price)
		{
			string result;
			// The file data is read up front because the secondary-id branch needs the calculation
			// settings.
			FormatPriceFieldEntryFileData fileData = (FormatPriceFieldEntryFileData)price.FileData;
			int fieldIdNumber = this.FieldIdNumber;
			int priceFieldIdNumber = price.FieldIdNumber;
			if (fieldIdNumber == priceFieldIdNumber)
			{
				result = this.GetPriceFieldEntryValue(price);
			}
			else
			{
				// A price entry can feed two other fields with calculated results, such as a
				// tax-included total and a tax amount, but only when a calculation type is set.
				PriceCalculationType calculation = PriceCalculationTypeConverter.ValueOfFileData(fileData.Calculation);
				if (calculation == PriceCalculationType.NoCalculation)
				{
					result = null;
				}
				else
				{
					int idNumber1 = fileData.CalculationResultField1IdNumber;
					int idNumber2 = fileData.CalculationResultField2IdNumber;
					// An id of 0 or less means that result field is unused. Result field 1
					// receives the main result and result field 2 receives the other one, for
					// example the tax amount.
					if ((idNumber1 > 0) && (fieldIdNumber == idNumber1))
					{
						result = this.GetPriceCalculationResult(price, false);
					}
					else if ((idNumber2 > 0) && (fieldIdNumber == idNumber2))
					{
						result = this.GetPriceCalculationResult(price, true);
					}
					else
					{
						result = null;
					}
				}
			}
			return result;
		}
		/// <summary>
		/// 印字値文字列を取得します
		/// </summary>
		/// <param name="price">価格実体アイテム</param>
		/// <param name="fieldValue">フィールド値文字列</param>
		/// <returns>印字値文字列</returns>
		protected string GetPrintValue(PriceFieldEntry price, string fieldValue)
		{
			bool zero;
			string printValue;
			// Zero detection reads the entry's own price value, not fieldValue. Commas become dots
			// so that "0,00" parses as zero under the invariant culture.
			FormatItemFinder formatFinder = this.FormatFinder;
			bool zeroPricePrinting = formatFinder.ZeroPricePrinting;
			try
			{
				string priceValue = this.GetPriceFieldEntryValue(price);
				if (priceValue == null)
				{
					priceValue = string.Empty;
				}
				priceValue = priceValue.Replace(",", ".");
				try
				{
					decimal priceNumber = decimal.Parse(priceValue, System.Globalization.CultureInfo.InvariantCulture);
					zero = (priceNumber == 0);
				}
				catch
				{
					// A value that cannot be parsed as a number is treated as zero, so it is
					// suppressed when zero-price printing is off.
					zero = true;
				}
			}
			catch
			{
				// If reading the price value itself fails, the value is treated as non-zero and is
				// still formatted below.
				zero = false;
			}
			if (!zeroPricePrinting && zero == true)
			{
				printValue = string.Empty;
			}
			else
			{
				string separator;
				string integer;
				string decimals;
				// The last '.' is taken as the decimal point, and the last ',' only when there is
				// no dot. For example, "1234,5" splits into integer "1234", separator "," and
				// decimals "5".
				int separatorIndex = fieldValue.LastIndexOf('.');
				if (separatorIndex < 0)
				{
					separatorIndex = fieldValue.LastIndexOf(',');
				}
				if (separatorIndex < 0)
				{
					separator = ",";
					integer = fieldValue;
					decimals = string.Empty;
				}
				else
				{
					separator = fieldValue.Substring(separatorIndex, 1);
					integer = fieldValue.Substring(0, separatorIndex);
					decimals = fieldValue.Substring(separatorIndex + 1);
				}
				FormatPriceFieldEntryFileData fileData = (FormatPriceFieldEntryFileData)price.FileData;
				bool groupingAddition = fileData.DigitGroupingSeparatorAddition;
				string groupSeparator = fileData.GroupSeparator;
				if ((groupingAddition) && (integer.Length > 0) && (groupSeparator != null))
				{
					// A fresh NumberFormatInfo groups with "," in threes regardless of the current
					// culture, and the commas are then swapped for the configured separator. For
					// example, 1234567 becomes "1,234,567" and then "1 234 567" with a space
					// separator.
					System.Globalization.NumberFormatInfo nfi = new System.Globalization.NumberFormatInfo();
					long integerNumber = long.Parse(integer, System.Globalization.CultureInfo.InvariantCulture);
					string groupedString = integerNumber.ToString("N0", nfi);
					printValue = groupedString.Replace(",", groupSeparator);
				}
				else
				{
					printValue = integer;
				}
				// A decimal point is written only if fieldValue had one. A configured decimal
				// separator replaces the original one, and an empty setting keeps the original.
				if (separatorIndex >= 0)
				{
					string decimalSeparator = fileData.DecimalSeparator;
					if (decimalSeparator == null)
					{
						decimalSeparator = string.Empty;
					}
					if (decimalSeparator.Length <= 0)
					{
						printValue += separator;
					}
					else
					{
						printValue += decimalSeparator;
					}
				}
				printValue += decimals;
				string currencySymbol = fileData.CurrencySymbol;
				// With Prefix and symbol "$", "1,000.50" becomes "$1,000.50". NoSymbol leaves the
				// value as it is, and positions not listed leave it unchanged as well.
				CurrencySymbolPositionType symbolPosition = CurrencySymbolPositionTypeConverter.ValueOfFileData(fileData.CurrencySymbolPosition);
				switch (symbolPosition)
				{
					case CurrencySymbolPositionType.NoSymbol:
						break;
					case CurrencySymbolPositionType.Prefix:
						printValue = currencySymbol + printValue;
						break;
					case CurrencySymbolPositionType.Suffix:
						printValue += currencySymbol;
						break;
				}
			}
			return printValue;
		}

		/// <summary>
		/// フィールド値文字列を取得します
		/// </summary>
		/// <param name="dateTime">日付時刻実体アイテム</param>
		/// <returns>フィールド値文字列</returns>
		protected string GetFieldValue(DateTimeFieldEntry dateTime)
		{
			string result;
			int fieldIdNumber = this.FieldIdNumber;
			int dateTimeFieldIdNumber = dateTime.FieldIdNumber;
			if (fieldIdNumber == dateTimeFieldIdNumber)
			{
				result = this.GetDateTimeFieldEntryValue(dateTime, false);
			}
			else
			{
				// Besides its own field, a date-time entry can feed the field holding its fixed
				// addition amount, the field holding its copied addition amount, or a second
				// formatted field.
				FormatDateTimeFieldEntryFileData fileData = (FormatDateTimeFieldEntryFileData)dateTime.FileData;
				DateTimeAdditionalValueUnitType fixedAdditionalUnit = DateTimeAdditionalValueUnitTypeConverter.ValueOfFileData(fileData.FixedAdditionalValueUnit);
				DateTimeAdditionalValueUnitType copyAdditionalUnit = DateTimeAdditionalValueUnitTypeConverter.ValueOfFileData(fileData.CopyAdditionalValueUnit);
				int fixedAdditionalReferidNumber = fileData.FixedAdditionalValueIdNumber;
				int copyAdditionalIdNumber = fileData.CopyAdditionalValueIdNumber;
				int anotherFieldIdNumber = fileData.AnotherFieldIdNumber;
				// The id checks apply only when the matching addition unit is set. The first
				// matching rule wins, so fixed takes priority over copy, and copy over the second
				// field.
				if ((fixedAdditionalUnit != DateTimeAdditionalValueUnitType.NoAddition) && (fixedAdditionalReferidNumber > 0) && (fieldIdNumber == fixedAdditionalReferidNumber))
				{
					result = this.GetDateTimeAdditionalValue(dateTime);
				}
				else if ((copyAdditionalUnit != DateTimeAdditionalValueUnitType.NoAddition) && (copyAdditionalIdNumber > 0) && (fieldIdNumber == copyAdditionalIdNumber))
				{
					result = this.GetDateTimeAdditionalValue(dateTime);
				}
				else if ((anotherFieldIdNumber > 0) && (fieldIdNumber == anotherFieldIdNumber))
				{
					result = this.GetDateTimeFieldEntryValue(dateTime, true);
				}
				else
				{
					result = null;
				}
			}
			return result;
		}
		/// <summary>
		/// 印字値文字列を取得します
		/// </summary>
		/// <param name="dateTime">日付時刻実体アイテム</param>
		/// <param name="fieldValue">フィールド値文字列</param>
		/// <returns>印字値文字列</returns>
		protected string GetPrintValue(DateTimeFieldEntry dateTime, string fieldValue)
		{
			string result;
			// When alternative text printing is enabled, the print value is the entry's
			// alternative text instead of the formatted date.
			if (dateTime.AlternativeTextPrinting)
			{
				result = dateTime.AlternativeText;
			}
			else
			{
				result = fieldValue;
			}
			return result;
		}

		/// <summary>
		/// フィールド値文字列を取得します
		/// </summary>
		/// <param name="sequence">連番実体アイテム</param>
		/// <returns>フィールド値文字列</returns>
		protected string GetFieldValue(SequenceFieldEntry sequence)
		{
			string result;
			int fieldIdNumber = this.FieldIdNumber;
			int sequenceFieldIdNumber = sequence.FieldIdNumber;
			if (fieldIdNumber == sequenceFieldIdNumber)
			{
				result = this.GetSequenceFieldEntryValue(sequence);
			}
			else
			{
				result = null;
			}
			return result;
		}
		/// <summary>
		/// 印字値文字列を取得します
		/// </summary>
		/// <param name="sequence">連番実体アイテム</param>
		/// <param name="fieldValue">フィールド値文字列</param>
		/// <returns>印字値文字列</returns>
		protected string GetPrintValue(SequenceFieldEntry sequence, string fieldValue)
		{
			return fieldValue;
		}

		/// <summary>
		/// フィールド値文字列を取得します
		/// </summary>
		/// <param name="table">表部品実体アイテム</param>
		/// <param name="graphic">図部品値取得フラグ</param>
		/// <returns>フィールド値文字列</returns>
		protected string GetFieldValue(TableFieldEntry table, bool graphic)
		{
			string result;
			int fieldIdNumber = this.FieldIdNumber;
			int tableFieldIdNumber = table.FieldIdNumber;
			if (fieldIdNumber == tableFieldIdNumber)
			{
				// The graphic flag is passed through, so the same table entry can give either a
				// text value or a graphic file name.
				result = this.GetTableFieldEntryValue(table, graphic);
			}
			else
			{
				FormatTableFieldEntryFileData fileData = (FormatTableFieldEntryFileData)table.FileData;
				int inputIdNumber = fileData.InputIdNumber;
				// A field registered as the table's input id receives the raw input key, not the
				// looked-up table value.
				if ((inputIdNumber > 0) && (fieldIdNumber == inputIdNumber))
				{
					result = this.GetTableInputValue(table);
				}
				else
				{
					result = null;
				}
			}
			return result;
		}
		/// <summary>
		/// 印字値文字列を取得します
		/// </summary>
		/// <param name="table">表部品実体アイテム</param>
		/// <param name="fieldValue">フィールド値文字列</param>
		/// <returns>印字値文字列</returns>
		protected string GetPrintValue(TableFieldEntry table, string fieldValue)
		{
			return fieldValue;
		}

		/// <summary>
		/// フィールドビットマップを取得します
		/// </summary>
		/// <param name="table">表部品実体アイテム</param>
		/// <returns>フィールドビットマップ</returns>
		protected Bitmap GetFieldBitmap(TableFieldEntry table)
		{
			string fieldName;
			Bitmap bitmap;
			int fieldIdNumber = this.FieldIdNumber;
			int tableFieldIdNumber = table.FieldIdNumber;
			if (fieldIdNumber == tableFieldIdNumber)
			{
				// The lookup always runs in graphic mode, so fieldName is a file path taken from
				// the table.
				fieldName = this.GetTableFieldEntryValue(table, true);
			}
			else
			{
				fieldName = null;
			}
			if (fieldName == null)
			{
				bitmap = null;
			}
			else if (fieldName.Length <= 0)
			{
				// An empty file name gives an empty Bitmap, not null. Null means the entry does
				// not belong to this field.
				bitmap = new Bitmap();
			}
			else
			{
				try
				{
					bitmap = Bitmap.Load(fieldName);
				}
				catch (System.IO.FileNotFoundException)
				{
					string message = string.Format(System.Globalization.CultureInfo.InvariantCulture, Strings.ExceptionMessages.FileNotFound, fieldName);
					throw new FieldValueException(message);
				}
				catch
				{
					string message = string.Format(System.Globalization.CultureInfo.InvariantCulture, Strings.ExceptionMessages.FieldValueGraphicFileNotRead, fieldName);
					throw new FieldValueException(message);
				}
			}
			return bitmap;
		}
		/// <summary>
		/// 印字ビットマップを取得します
		/// </summary>
		/// <param name="table">表部品実体アイテム</param>
		/// <param name="fieldBitmap">フィールドビットマップ</param>
		/// <returns>印字ビットマップ</returns>
		protected Bitmap GetPrintBitmap(TableFieldEntry table, Bitmap fieldBitmap)
		{
			return fieldBitmap;
		}

		/// <summary>
		/// フィールド値文字列を取得します
		/// </summary>
		/// <param name="graphic">図部品実体アイテム</param>
		/// <returns>フィールド値文字列</returns>
		protected string GetFieldValue(GraphicFieldEntry graphic)
		{
			string result;
			int fieldIdNumber = this.FieldIdNumber;
			int graphicFieldIdNumber = graphic.FieldIdNumber;
			if (fieldIdNumber == graphicFieldIdNumber)
			{
				result = this.GetGraphicFieldEntryValue(graphic);
			}
			else
			{
				result = null;
			}
			return result;
		}
		/// <summary>
		/// 印字値文字列を取得します
		/// </summary>
		/// <param name="graphic">図部品実体アイテム</param>
		/// <param name="fieldValue">フィールド値文字列</param>
		/// <returns>印字値文字列</returns>
		protected string GetPrintValue(GraphicFieldEntry graphic, string fieldValue)
		{
			return fieldValue;
		}

		/// <summary>
		/// フィールドビットマップを取得します
		/// </summary>
		/// <param name="graphic">図部品実体アイテム</param>
		/// <returns>フィールドビットマップ</returns>
		protected Bitmap GetFieldBitmap(GraphicFieldEntry graphic)
		{
			Bitmap bitmap;
			int fieldIdNumber = this.FieldIdNumber;
			int graphicFieldIdNumber = graphic.FieldIdNumber;
			if (fieldIdNumber == graphicFieldIdNumber)
			{
				// Unlike the table case, the graphic bitmap may come from embedded bytes as well
				// as from a file; see GetGraphicFieldEntryBitmap.
				bitmap = this.GetGraphicFieldEntryBitmap(graphic);
			}
			else
			{
				bitmap = null;
			}
			return bitmap;
		}
		/// <summary>
		/// 印字ビットマップを取得します
		/// </summary>
		/// <param name="graphic">図部品実体アイテム</param>
		/// <param name="fieldBitmap">フィールドビットマップ</param>
		/// <returns>印字ビットマップ</returns>
		protected Bitmap GetPrintBitmap(GraphicFieldEntry graphic, Bitmap fieldBitmap)
		{
			FormatGraphicFieldEntryFileData graphicData = (FormatGraphicFieldEntryFileData)graphic.FileData;
			float horizontalScaleFactor = graphicData.HorizontalScaleFactor;
			float verticalScaleFactor = graphicData.VerticalScaleFactor;
			int src_width = fieldBitmap.Width;
			int src_height = fieldBitmap.Height;
			int dest_width;
			int dest_height;
			float ratio_width;
			float ratio_height;
			// NaN in both scale factors selects fit mode. The bitmap is sized to the configured
			// width and height, and the ratios are target size over source size.
			if ((float.IsNaN(horizontalScaleFactor)) && (float.IsNaN(verticalScaleFactor)))
			{
				dest_width = graphicData.Width;
				dest_height = graphicData.Height;
				ratio_width = (float)dest_width / (float)src_width;
				ratio_height = (float)dest_height / (float)src_height;
				bool lockAspectRatio = graphicData.LockAspectRatio;
				if (lockAspectRatio)
				{
					// With the aspect ratio locked, both axes use the smaller ratio. For a 200x100
					// source and a 100x100 target, the ratios 0.5 and 1.0 become 0.5 and 0.5.
					float fixAspectRatio = Math.Min(ratio_width, ratio_height);
					ratio_width = fixAspectRatio;
					ratio_height = fixAspectRatio;
				}
			}
			else
			{
				dest_width = src_width;
				dest_height = src_height;
				if (float.IsNaN(horizontalScaleFactor))
				{
					ratio_width = 1.0f;
					dest_width = src_width;
				}
				else
				{
					// Scale factors are percentages. A factor of 150 gives a ratio of 1.5, so a
					// width of 201 becomes (int)301.5 = 301; the cast truncates.
					ratio_width = horizontalScaleFactor * 0.01f;
					dest_width = (int)(src_width * ratio_width);
				}
				// An axis whose factor is NaN keeps its source size with a ratio of 1.0, even if
				// the other axis is scaled.
				if (float.IsNaN(verticalScaleFactor))
				{
					ratio_height = 1.0f;
					dest_height = src_height;
				}
				else
				{
					ratio_height = verticalScaleFactor * 0.01f;
					dest_height = (int)(src_height * ratio_height);
				}
			}
			BinarizationMethodType binarizationMethod = BinarizationMethodTypeConverter.ValueOfFileData(graphicData.BinarizationMethod);
			HorizontalAlignmentType horizontalAlignment = HorizontalAlignmentTypeConverter.ValueOfFileData(graphicData.HorizontalAlignment);
			VerticalAlignmentType verticalAlignment = VerticalAlignmentTypeConverter.ValueOfFileData(graphicData.VerticalAlignment);
			// The bitmap supplies the final conversion. This method only works out target size,
			// ratios, alignment and binarization method from the entry's file data.
			Bitmap printBitmap = fieldBitmap.ConvertToMonochrome(
				dest_width, dest_height,
				ratio_width, ratio_height,
				horizontalAlignment, verticalAlignment,
				binarizationMethod);
			return printBitmap;
		}

		/// <summary>
		/// フィールド値バイト列を取得します
		/// </summary>
		/// <param name="binary">バイナリ実体アイテム</param>
		/// <returns>フィールド値バイト列</returns>
		protected byte[] GetFieldValue(BinaryFieldEntry binary)
		{
			byte[] result;
			int fieldIdNumber = this.FieldIdNumber;
			int binaryFieldIdNumber = binary.FieldIdNumber;
			if (fieldIdNumber == binaryFieldIdNumber)
			{
				result = this.GetBinaryFieldEntryValue(binary);
			}
			else
			{
				result = null;
			}
			return result;
		}
		/// <summary>
		/// 印字値バイト列を取得します
		/// </summary>
		/// <param name="binary">バイナリ実体アイテム</param>
		/// <param name="fieldValue">フィールド値バイト列</param>
		/// <returns>印字値バイト列</returns>
		protected byte[] GetPrintValue(BinaryFieldEntry binary, byte[] fieldValue)
		{
			return fieldValue;
		}

		/// <summary>
		/// フィールド値文字列を取得します
		/// </summary>
		/// <param name="quantity">数量実体アイテム</param>
		/// <returns>フィールド値文字列</returns>
		protected string GetFieldValue(QuantityFieldEntry quantity)
		{
			string result;
			int fieldIdNumber = this.FieldIdNumber;
			int quantityFieldIdNumber = quantity.FieldIdNumber;
			if (fieldIdNumber == quantityFieldIdNumber)
			{
				result = this.GetQuantityFieldEntryValue(quantity);
			}
			else
			{
				result = null;
			}
			return result;
		}
		/// <summary>
		/// 印字値文字列を取得します
		/// </summary>
		/// <param name="quantity">数量実体アイテム</param>
		/// <param name="fieldValue">フィールド値文字列</param>
		/// <returns>印字値文字列</returns>
		protected string GetPrintValue(QuantityFieldEntry quantity, string fieldValue)
		{
			return fieldValue;
		}

		/// <summary>
		/// 参照のフィールド値バイト列を取得します
		/// </summary>
		/// <param name="idNumber">フィールド識別番号</param>
		/// <returns>参照のフィールド値バイト列</returns>
		protected byte[] GetReferenceFieldValue(int idNumber)
		{
			// The chain is the parents plus this field. Requesting any id already in the chain
			// throws. For example, if field 3 copies field 5 and field 5 copies field 3, the
			// lookup for 5 carries the chain [3, 5] and its request for 3 fails. A field copying
			// itself fails at once.
			List<FieldValue> parents = new List<FieldValue>(this.mParents);
			parents.Add(this);
			foreach (FieldValue item in parents)
			{
				if (item.FieldIdNumber == idNumber)
				{
					throw new FieldValueException(ExceptionMessages.FieldValueCircularReference);
				}
			}
			FormatItemFinder formatFinder = this.FormatFinder;
			ProjectItemFinder projectFinder = this.ProjectFinder;
			// The referenced field is evaluated as a raw byte value with the extended chain as its
			// parents, so deeper references are checked against every field above them.
			FieldValue fieldValue = new FieldValue(idNumber, formatFinder, projectFinder, parents);
			byte[] value = fieldValue.GetFieldValueBytes();
			return value;
		}

		/// <summary>
		/// チェックディジットを処理します
		/// </summary>
		/// <param name="data">処理対象のデータ</param>
		/// <param name="barcodeType">バーコードタイプ</param>
		/// <param name="behavior">チェックディジット動作タイプ</param>
		/// <returns>処理されたデータ</returns>
		protected static byte[] processCheckDigit(byte[] data, BarcodeType barcodeType, CheckDigitBehaviorType behavior)
		{
			// NoAction returns the data unchanged, even if it is null or empty. Every other
			// behavior needs at least one byte.
			if (behavior == CheckDigitBehaviorType.NoAction)
			{
				return data;
			}
			if (data == null)
			{
				throw new BarcodeCheckDigitException();
			}
			if (data.Length <= 0)
			{
				throw new BarcodeCheckDigitException();
			}
			byte[] data1;
			switch (barcodeType)
			{
				case BarcodeType.Nw7:
				case BarcodeType.Code39:
					// For these two types the first and last bytes are dropped before the check
					// digit is computed. This needs at least three bytes.
					if (data.Length - 2 <= 0)
					{
						throw new BarcodeCheckDigitException();
					}
					data1 = new byte[data.Length - 2];
					Array.Copy(data, 1, data1, 0, data1.Length);
					break;
				default:
					data1 = new byte[data.Length];
					Array.Copy(data, 0, data1, 0, data1.Length);
					break;
			}
			// The last byte of data1 is the check digit position. remainedData holds the digits
			// the check digit is computed from, and it needs at least one byte.
			if (data1.Length - 1 <= 0)
			{
				throw new BarcodeCheckDigitException();
			}
			byte[] remainedData = new byte[data1.Length - 1];
			Array.Copy(data1, 0, remainedData, 0, remainedData.Length);
			CheckDigitType checkDigitType = CheckDigitTypeConverter.ValueFromBarcodeType(barcodeType);
			byte[] priceData = null;
			// For the price variant with at least 12 digits, digits 9 to 12 (indexes 8 to 11) give
			// a price check digit that replaces index 7 before the overall check digit is
			// computed. The overall digit therefore covers the price digit.
			if (checkDigitType == CheckDigitType.Modulus10_3_WithPrice && remainedData.Length >= 12)
			{
				byte[] priceSource = new byte[4];
				Array.Copy(remainedData, 8, priceSource, 0, 4);
				priceData = FieldValue.GetPriceCheckDigit(priceSource);
				remainedData[7] = priceData[0];
			}
			else
			{
				priceData = new byte[0];
			}
			byte[] calculateCheckDigit;
			switch (checkDigitType)
			{
				case CheckDigitType.Modulus10_3:
				case CheckDigitType.Modulus10_3_WithPrice:
					calculateCheckDigit = FieldValue.GetModulus10Weight3CheckDigit(remainedData);
					break;
				case CheckDigitType.Modulus10UpcE:
					calculateCheckDigit = FieldValue.GetModulus10UPCECheckDigit(remainedData);
					break;
				case CheckDigitType.Modulus43:
					calculateCheckDigit = FieldValue.GetModulus43CheckDigit(remainedData);
					break;
				case CheckDigitType.Check7Dr:
					calculateCheckDigit = FieldValue.GetCheck7DRCheckDigit(remainedData);
					break;
				case CheckDigitType.None:
					calculateCheckDigit = null;
					break;
				default:
					throw new BarcodeCheckDigitException();
			}
			byte[] istr;
			// A barcode type with no check digit scheme is returned as it is, whatever the
			// behavior setting.
			if (calculateCheckDigit == null)
			{
				istr = data;
			}
			else
			{
				// Every calculator returns one ASCII byte. Any other length aborts.
				if (calculateCheckDigit.Length != 1)
				{
					throw new BarcodeCheckDigitException();
				}
				switch (behavior)
				{
					case CheckDigitBehaviorType.Generation:
						// Generation writes the price digit and the computed check digit into
						// data1, which is a copy, so the caller's array is not modified.
						if (priceData.Length > 0 && data1.Length > 7)
						{
							data1[7] = priceData[0];
						}
						data1[data1.Length - 1] = calculateCheckDigit[0];
						switch (barcodeType)
						{
							case BarcodeType.Nw7:
							case BarcodeType.Code39:
								// For the two wrapped types, the first and last bytes of the
								// original are kept and the regenerated inner bytes are copied
								// back between them.
								istr = new byte[data.Length];
								Array.Copy(data, 0, istr, 0, istr.Length);
								Array.Copy(data1, 0, istr, 1, data1.Length);
								break;
							default:
								istr = data1;
								break;
						}
						break;
					case CheckDigitBehaviorType.CheckInput:
						// Input checking leaves the data untouched and throws InputCheckException
						// when either the stored price digit or the final digit differs from the
						// computed one.
						if ((priceData.Length > 0) && (data1.Length > 7) && data1[7] != priceData[0])
						{
							throw new InputCheckException(ExceptionMessages.BarcodeInvaludCheckDigit);
						}
						if (data1[data1.Length - 1] != calculateCheckDigit[0])
						{
							throw new InputCheckException(ExceptionMessages.BarcodeInvaludCheckDigit);
						}
						istr = data;
						break;
					default:
						istr = data;
						break;
				}
			}
			return istr;
		}

		/// <summary>
		/// 連番を処理します
		/// </summary>
		/// <param name="currentValue">現在のフィールド値バイト列</param>
		/// <param name="sequenceValueFileData"> 連番フィールド値ファイルデータ</param>
		/// <param name="page">印字ページ</param>
		/// <returns>処理されたデータ</returns>
		protected byte[] ProcessSequence(byte[] currentValue, FormatSequenceFieldValueFileData sequenceValueFileData, int page)
		{
			//値
			long value;
			//フォーマット情報
			FormatItemFinder formatFinder = this.FormatFinder;
			//帳票情報
			ProjectItemFinder projectFinder = this.ProjectFinder;
			//識別番号を取得
			int idNumber = sequenceValueFileData.IdNumber;
			//フィールド実体アイテムリストを取得
			IList<FieldEntry> fieldEntries = formatFinder.FindFieldEntries(idNumber);
			//フィールド値アイテムを取得
			SequenceFieldEntry sequenceEntry = null;
			// The loop does not break, so if several sequence entries share the id, the last one
			// is used.
			foreach (FieldEntry fieldEntry in fieldEntries)
			{
				if (fieldEntry is SequenceFieldEntry)
				{
					sequenceEntry = (SequenceFieldEntry)fieldEntry;
				}
			}
			if (sequenceEntry == null)
			{
				throw new FieldValueException(ExceptionMessages.FieldValueSequenceFieldNotFound);
			}
			//フィールド値を取得
			FieldValue fieldValue = new FieldValue(idNumber, formatFinder, projectFinder, null);
			// The starting number is read from a fresh FieldValue for the sequence id with no
			// parent chain. A null value makes the whole result null.
			string str = fieldValue.GetFieldValueString();
			if (str == null)
			{
				return null;
			}
			try
			{
				// The value must be a whole number in invariant format. Anything else becomes a
				// FieldValueException.
				value = long.Parse(str, System.Globalization.CultureInfo.InvariantCulture);
			}
			catch (Exception e)
			{
				throw new FieldValueException(e.Message, e);
			}
			//フィールドファイルデータを取得
			FormatSequenceFieldEntryFileData fileData = (FormatSequenceFieldEntryFileData)sequenceEntry.FileData;
			int additionalValue = fileData.AdditionalValue;
			//方向タイプを取得
			SequenceDirectionType directionType = SequenceDirectionTypeConverter.ValueOfFileData(fileData.Direction);
			// Subtraction negates the step. Any other direction leaves the step as it is.
			switch (directionType)
			{
				case SequenceDirectionType.Subtraction: additionalValue = -additionalValue; break;
				case SequenceDirectionType.Addition: break;
			}
			int numberOfCopies = fileData.NumberOfCopies;
			if (numberOfCopies <= 0) throw new FieldValueException(ExceptionMessages.FieldValueSequenceInvalidNumberOfCopies);
			// The counter rises once every numberOfCopies pages. With a start of 100, a step of 5,
			// 2 copies and page 5, the counter is (5-1)/2 = 2 and the value is 110.
			long additionalCounter = (page - 1) / numberOfCopies;
			value = value + additionalValue * additionalCounter;
			long minimumValue = fileData.MinValue;
			long maximunValue = fileData.MaxValue;
			if (minimumValue < 0 || maximunValue < minimumValue)
			{
				throw new FieldValueException(ExceptionMessages.FieldValueSequenceInvalidMinimumMaximumValue);
			}
			// When the minimum equals the maximum, the value is pinned to it. This also keeps the
			// wrap loop below from running on an empty range.
			if (minimumValue == maximunValue)
			{
				value = minimumValue;
			}
			else
			{
				// Values outside the range wrap around. With a minimum of 1 and a maximum of 999,
				// 1000 becomes 1, 1001 becomes 2 and 0 becomes 999. The loop repeats until the
				// value lands inside the range.
				while (true)
				{
					if (value < minimumValue) value = maximunValue - (minimumValue - value) + 1;
					if (maximunValue < value) value = minimumValue + (value - maximunValue) - 1;
					if (minimumValue <= value && value <= maximunValue) break;
				}
			}
			string valueString = value.ToString(System.Globalization.CultureInfo.InvariantCulture);
			int valueStringLength = valueString.Length;
			int lengthData = sequenceValueFileData.Length;
			// The number is fitted to the configured length. It is left-padded with zeros if short
			// (7 with length 3 gives "007") and keeps its rightmost digits if long (12345 gives
			// "345"). The minimum check above keeps the value non-negative.
			if (valueStringLength < lengthData)
			{
				string format = "D" + lengthData.ToString(System.Globalization.CultureInfo.InvariantCulture);
				valueString = value.ToString(format, System.Globalization.CultureInfo.InvariantCulture);
			}
			else if (valueStringLength > lengthData)
			{
				valueString = valueString.Substring(valueStringLength - lengthData, lengthData);
			}
			byte[] sequenceBuffer;
			try
			{
				sequenceBuffer = this.GetBytes(valueString, true);
			}
			catch (FieldValueException)
			{
				throw;
			}
			catch (Exception ex)
			{
				throw new FieldValueException(ex.Message, ex);
			}
			// The start position is 1-based within this field. If a barcode is linked below, the
			// barcode's own start offset is added.
			int startIndex = sequenceValueFileData.StartPosition - 1;
			FormatFieldValueFileData fieldValueData = (FormatFieldValueFileData)this.FileData;
			IList<FieldEntry> sourceFieldEntries = formatFinder.FindFieldEntries(fieldValueData.IdNumber);
			BarcodeFieldEntry checkDigitBarcode = null;
			int checkDigitIndex = 0;
			int checkDigitLength = 0;
			// The linked barcode is either a barcode entry of this field or a barcode fed by one
			// of this field's text entries through a copy that starts at source position 1. In the
			// copy case, the destination start and length mark where the check digit region lies.
			foreach (FieldEntry entry in sourceFieldEntries)
			{
				if (entry is BarcodeFieldEntry) { checkDigitBarcode = (BarcodeFieldEntry)entry; }
				else if (entry is TextFieldEntry)
				{
					FormatTextFieldEntryFileData copyFieldData = (FormatTextFieldEntryFileData)((TextFieldEntry)entry).FileData;
					IEnumerable<FormatCopyFieldFileData> copyFieldIds = copyFieldData.CopyFields;
					foreach (FormatCopyFieldFileData copyField in copyFieldIds)
					{
						IEnumerable<FieldEntry> barcodeEntryIds = formatFinder.FindFieldEntries(copyField.CopyFieldIdNumber);
						foreach (FieldEntry fe in barcodeEntryIds)
						{
							int length = copyField.SourceStartPosition;
							if (length == 1 && fe is BarcodeFieldEntry)
							{
								checkDigitBarcode = (BarcodeFieldEntry)fe;
								checkDigitIndex = copyField.DestinationStartPosition - 1;
								checkDigitLength = copyField.Length;
								break;
							}
						}
						if (checkDigitBarcode != null)
						{
							break;
						}
					}
				}
				if (checkDigitBarcode != null)
				{
					break;
				}
			}
			// A barcode found through a copy is kept only if the copy length equals the longest
			// fixed text value among the barcode field's text entries. A barcode entry of the
			// field itself has length 0 and skips this test.
			if (checkDigitBarcode != null && checkDigitLength > 0)
			{
				int barcodeLength = 0;
				IList<FieldEntry> barcodeDataEntryIds = formatFinder.FindFieldEntries(checkDigitBarcode.FieldIdNumber);
				foreach (FieldEntry entry in barcodeDataEntryIds)
				{
					if (entry is TextFieldEntry)
					{
						FormatTextFieldEntryFileData textData = (FormatTextFieldEntryFileData)entry.FileData;
						string text = textData.FixedValue;
						if (text != null)
						{
							barcodeLength = Math.Max(barcodeLength, text.Length);
						}
					}
				}
				if (checkDigitLength != barcodeLength)
				{
					checkDigitBarcode = null;
				}
			}
			if (checkDigitBarcode != null)
			{
				FormatBarcodeFieldEntryFileData barcodeData = (FormatBarcodeFieldEntryFileData)checkDigitBarcode.FileData;
				int inputLengthData = barcodeData.InputLength;
				int fixedLengthData = barcodeData.FixedLength;
				IList<FormatCopyFieldFileData> copyFieldData = barcodeData.CopyFields;
				// The offset comes from the first configured source: the input start, then the
				// fixed start, then the smallest destination start among the barcode's copies.
				if (inputLengthData > 0)
				{
					startIndex += barcodeData.InputStartPosition - 1;
				}
				else if (fixedLengthData > 0)
				{
					startIndex += barcodeData.FixedStartPosition - 1;
				}
				else if (copyFieldData.Count > 0)
				{
					int minimum = int.MaxValue;
					foreach (FormatCopyFieldFileData item in copyFieldData)
					{
						minimum = Math.Min(minimum, item.DestinationStartPosition);
					}
					startIndex += minimum - 1;
				}
			}
			// The sequence digits must start inside currentValue and fit in it completely. They
			// are written without filling.
			if (startIndex < 0 || currentValue.Length <= startIndex)
			{
				throw new FieldValueException(ExceptionMessages.FieldValueSequenceInvalidStartPosition);
			}
			if (currentValue.Length < startIndex + sequenceBuffer.Length)
			{
				throw new FieldValueException(ExceptionMessages.FieldValueSequenceInvalidLength);
			}
			byte[] ret = FormatItem.CopyBytes(sequenceBuffer, 0, currentValue, startIndex, sequenceBuffer.Length, FillingType.NotFill);
			if (checkDigitBarcode != null)
			{
				FormatBarcodeFieldEntryFileData barcodeData = (FormatBarcodeFieldEntryFileData)checkDigitBarcode.FileData;
				CheckDigitBehaviorType behaviorType = CheckDigitBehaviorTypeConverter.ValueOfFileData(barcodeData.CheckDigitBehavior);
				BarcodeType barcodeType = BarcodeTypeConverter.ValueOfFileData(barcodeData.BarcodeType);
				try
				{
					// If the copy region lies inside the result, only that slice is processed and
					// written back. Otherwise the check digit runs over the whole result. Only
					// InputCheckException is wrapped; other exceptions pass through as they are.
					if (checkDigitIndex >= 0 && checkDigitLength > 0 && checkDigitIndex + checkDigitLength <= ret.Length)
					{
						byte[] givenBuffer = new byte[checkDigitLength];
						System.Array.Copy(ret, checkDigitIndex, givenBuffer, 0, checkDigitLength);
						givenBuffer = FieldValue.processCheckDigit(givenBuffer, barcodeType, behaviorType);
						System.Array.Copy(givenBuffer, 0, ret, checkDigitIndex, checkDigitLength);
					}
					else
					{
						ret = FieldValue.processCheckDigit(ret, barcodeType, behaviorType);
					}
				}
				catch (InputCheckException ice)
				{
					throw new FieldValueException(ice.Message, ice);
				}
			}
			return ret;
		}
		#endregion

		#region private メソッド
		/// <summary>
		/// テキスト実体アイテムのフィールド値文字列を取得します
		/// </summary>
		/// <param name="text">テキスト実体アイテム</param>
		/// <returns>フィールド値文字列</returns>
		private string GetTextFieldEntryValueString(TextFieldEntry text)
		{
			string result;
			FormatTextFieldEntryFileData fileData = (FormatTextFieldEntryFileData)text.FileData;
			int inputLengthData = fileData.InputLength;
			string fixedValueData = fileData.FixedValue;
			IList<FormatCopyFieldFileData> copyFieldData = fileData.CopyFields;
			// An input-type entry takes the user value. The default value is used only when no
			// value was given, and only that default is validated.
			if (inputLengthData > 0)
			{
				result = text.Value; // 入力名称は小文字，大文字統一に対応しない
				if (result == null)
				{
					result = text.DefaultValue;
					try
					{
						text.CheckValue(result);
					}
					catch (Exception e)
					{
						throw new FieldValueException(e.Message, e);
					}
				}
			}
			else if (fixedValueData.Length > 0)
			{
				result = fixedValueData;
			}
			else if (copyFieldData.Count > 0)
			{
				// A copy-type text is assembled from empty bytes by overlaying each referenced
				// field in turn, then decoded to a string.
				byte[] valueBytes = this.GetCopyFieldValue(copyFieldData, null);
				result = this.GetString(valueBytes);
			}
			else
			{
				throw new FieldValueException(ExceptionMessages.FieldValueTextInvalidEntryType);
			}
			return result;
		}
		/// <summary>
		/// テキスト実体アイテムのフィールド値バイト列を取得します
		/// </summary>
		/// <param name="text">テキスト実体アイテム</param>
		/// <returns>フィールド値バイト列</returns>
		private byte[] GetTextFieldEntryValueBytes(TextFieldEntry text)
		{
			byte[] result;
			FormatTextFieldEntryFileData fileData = (FormatTextFieldEntryFileData)text.FileData;
			int inputLengthData = fileData.InputLength;
			string fixedValueData = fileData.FixedValue;
			IList<FormatCopyFieldFileData> copyFieldData = fileData.CopyFields;
			if (inputLengthData > 0)
			{
				string inputValue = text.Value; // 入力名称は小文字，大文字統一に対応しない
				if (inputValue == null)
				{
					inputValue = text.DefaultValue;
					try
					{
						text.CheckValue(inputValue);
					}
					catch (Exception e)
					{
						throw new FieldValueException(e.Message, e);
					}
				}
				// This is the byte counterpart of GetTextFieldEntryValueString, with the same
				// order of precedence (input, then fixed, then copy).
				result = this.GetBytes(inputValue, true);
			}
			else if (fixedValueData.Length > 0)
			{
				result = this.GetBytes(fixedValueData, true);
			}
			else if (copyFieldData.Count > 0)
			{
				result = this.GetCopyFieldValue(copyFieldData, null);
			}
			else
			{
				throw new FieldValueException(ExceptionMessages.FieldValueTextInvalidEntryType);
			}
			return result;
		}

		/// <summary>
		/// バーコード実体アイテムのフィールド値バイト列を取得します
		/// </summary>
		/// <param name="barcode">バーコード実体アイテム</param>
		/// <param name="currentValue">現在のフィールド値バイト列</param>
		/// <returns>フィールド値バイト列</returns>
		private byte[] GetBarcodeFieldEntryValue(BarcodeFieldEntry barcode, byte[] currentValue)
		{
			byte[] result;
			FormatBarcodeFieldEntryFileData fileData = (FormatBarcodeFieldEntryFileData)barcode.FileData;
			int inputLengthData = fileData.InputLength;
			int fixedLengthData = fileData.FixedLength;
			IList<FormatCopyFieldFileData> copyFieldData = fileData.CopyFields;
			if (inputLengthData > 0)
			{
				string inputValue = barcode.Value; // 入力名称は小文字，大文字統一に対応しない
				if (inputValue == null)
				{
					inputValue = barcode.DefaultValue;
					try
					{
						barcode.CheckValue(inputValue);
					}
					catch (Exception e)
					{
						throw new FieldValueException(e.Message, e);
					}
				}
				byte[] inputBuffer = this.GetBytes(inputValue, true);
				int inputStartIndex = fileData.InputStartPosition - 1;
				if (currentValue == null) currentValue = new byte[0];
				// The start position is 1-based and must fall inside the value built by earlier
				// entries. With no earlier value, even position 1 is rejected.
				if (inputStartIndex < 0 || currentValue.Length <= inputStartIndex)
				{
					throw new FieldValueException(ExceptionMessages.FieldValueBarcodeInvalidInputStartPosition);
				}
				FillingType inputFilling = FillingTypeConverter.ValueOfFileData(fileData.InputFilling);
				// Input and fixed values are written into the current value at the start index for
				// the configured length, using the configured filling.
				result = FormatItem.CopyBytes(inputBuffer, 0, currentValue, inputStartIndex, inputLengthData, inputFilling);
			}
			else if (fixedLengthData > 0)
			{
				string fixedValue = fileData.FixedValue;
				byte[] fixedBuffer = this.GetBytes(fixedValue, true);
				int fixedStartIndex = fileData.FixedStartPosition - 1;
				if (currentValue == null) currentValue = new byte[0];
				if (fixedStartIndex < 0 || currentValue.Length <= fixedStartIndex)
				{
					throw new FieldValueException(ExceptionMessages.FieldValueBarcodeInvalidInputStartPosition);
				}
				FillingType fixedFilling = FillingTypeConverter.ValueOfFileData(fileData.FixedFilling);
				result = FormatItem.CopyBytes(fixedBuffer, 0, currentValue, fixedStartIndex, fixedLengthData, fixedFilling);
			}
			else if (copyFieldData.Count > 0)
			{
				// The bytes before the first space and the bytes after the last space are kept.
				// For "AB  CD" they are "AB" and "CD". The copies are overlaid onto "AB", and "CD"
				// is appended afterwards. Without any space, both parts are empty.
				int spaceCountHead = 0;
				int spaceCountTail = 0;
				if (currentValue != null)
				{
					for (int i = 0; i < currentValue.Length; i++)
					{
						if (currentValue[i] == ' ')
						{
							spaceCountHead = i;
							break;
						}
					}
					for (int i = currentValue.Length - 1; i >= 0; i--)
					{
						if (currentValue[i] == ' ')
						{
							spaceCountTail = currentValue.Length - 1 - i;
							break;
						}
					}
				}
				byte[] headBytes = new byte[spaceCountHead];
				if (spaceCountHead > 0)
				{
					Array.Copy(currentValue, 0, headBytes, 0, spaceCountHead);
				}
				byte[] trailBytes = new byte[spaceCountTail];
				if (spaceCountTail > 0)
				{
					Array.Copy(currentValue, currentValue.Length - spaceCountTail, trailBytes, 0, spaceCountTail);
				}
				result = this.GetCopyFieldValue(copyFieldData, headBytes);
				if (spaceCountTail > 0)
				{
					byte[] source = result;
					result = new byte[source.Length + spaceCountTail];
					Array.Copy(source, 0, result, 0, source.Length);
					Array.Copy(trailBytes, 0, result, source.Length, spaceCountTail);
				}
			}
			else
			{
				throw new FieldValueException(ExceptionMessages.FieldValueBarcodeInvalidEntryType);
			}
			// Every barcode value, whatever its source, goes through check digit handling. A
			// failed input check is reported as a FieldValueException.
			if (result != null)
			{
				CheckDigitBehaviorType behaviorType = CheckDigitBehaviorTypeConverter.ValueOfFileData(fileData.CheckDigitBehavior);
				BarcodeType barcodeType = BarcodeTypeConverter.ValueOfFileData(fileData.BarcodeType);
				try
				{
					result = FieldValue.processCheckDigit(result, barcodeType, behaviorType);
				}
				catch (InputCheckException ice)
				{
					throw new FieldValueException(ice.Message, ice);
				}
			}
			return result;
		}

		/// <summary>
		/// 価格実体アイテムのフィールド値文字列を取得します
		/// </summary>
		/// <param name="price">価格実体アイテム</param>
		/// <returns>フィールド値文字列</returns>
		private string GetPriceFieldEntryValue(PriceFieldEntry price)
		{
			string value;
			FormatPriceFieldEntryFileData fileData = (FormatPriceFieldEntryFileData)price.FileData;
			int inputLengthData = fileData.InputLength;
			string fixedValueData = fileData.FixedValue;
			// A price comes from user input (falling back to the validated default) or from a
			// fixed value. Copy fields are not supported for prices.
			if (inputLengthData > 0)
			{
				value = price.Value; // 入力名称は小文字，大文字統一に対応しない
				if (value == null)
				{
					value = price.DefaultValue;
					try
					{
						price.CheckValue(value);
					}
					catch (Exception e)
					{
						throw new FieldValueException(e.Message, e);
					}
				}
			}
			else if (fixedValueData.Length > 0)
			{
				value = fixedValueData;
			}
			else
			{
				throw new FieldValueException(ExceptionMessages.FieldValuePriceInvalidEntryType);
			}
			string separator;
			string integer;
			string decimals;
			int separatorIndex = value.LastIndexOf('.');
			if (separatorIndex < 0)
			{
				separatorIndex = value.LastIndexOf(',');
			}
			if (separatorIndex < 0)
			{
				separator = string.Empty;
				integer = value;
				decimals = string.Empty;
			}
			else
			{
				separator = value.Substring(separatorIndex, 1);
				integer = value.Substring(0, separatorIndex);
				decimals = value.Substring(separatorIndex + 1);
			}
			// The integer part is re-parsed to normalise it: "" becomes "0" and "007" becomes "7".
			// A non-numeric integer part throws here.
			if (integer.Length <= 0)
			{
				integer = "0";
			}
			long integerNumber = long.Parse(integer, System.Globalization.CultureInfo.InvariantCulture);
			string printValue = integerNumber.ToString(System.Globalization.CultureInfo.InvariantCulture);
			int decimalPlaces = fileData.DecimalPlaces;
			// With 2 decimal places, "12.5" becomes "12.50" and "12" becomes "12" plus the current
			// culture's currency separator plus "00". Extra digits are not cut, and with 0 places
			// the decimals are dropped, so "12.5" becomes "12".
			if (decimalPlaces > 0)
			{
				if (separator.Length <= 0)
				{
					if (System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalSeparator == ".")
					{
						separator = ".";
					}
					else
					{
						separator = ",";
					}
				}
				printValue += separator;
				printValue += decimals;
				int fillLength = decimalPlaces - decimals.Length;
				for (int i = 0; i < fillLength; i++)
				{
					printValue += "0";
				}
			}
			return printValue;
		}
		/// <summary>
		/// 価格実体アイテムのフィールド値文字列（算出結果）を取得します
		/// </summary>
		/// <param name="price">価格実体アイテム</param>
		/// <param name="anotherResult">もうひとつの算出結果取得フラグ</param>
		/// <returns>フィールド値文字列（算出結果）</returns>
		private string GetPriceCalculationResult(PriceFieldEntry price, bool anotherResult)
		{
			string resultString;
			// The calculation starts from the normalised price string, so decimals padded by
			// GetPriceFieldEntryValue are included.
			string priceValue = this.GetPriceFieldEntryValue(price);
			if (priceValue == null)
			{
				resultString = null;
			}
			else
			{
				string separator;
				int separatorIndex = priceValue.LastIndexOf('.');
				if (separatorIndex < 0)
				{
					separatorIndex = priceValue.LastIndexOf(',');
				}
				// The output keeps the separator the price was written with. A price without one
				// uses the current culture's currency separator, "." or otherwise ",".
				if (separatorIndex < 0)
				{
					if (System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalSeparator == ".")
					{
						separator = ".";
					}
					else
					{
						separator = ",";
					}
				}
				else
				{
					separator = priceValue.Substring(separatorIndex, 1);
				}
				priceValue = priceValue.Replace(",", ".");
				decimal price_decimal = decimal.Parse(priceValue, System.Globalization.CultureInfo.InvariantCulture);
				FormatPriceFieldEntryFileData fileData = (FormatPriceFieldEntryFileData)price.FileData;
				PriceCalculationType priceCalculation = PriceCalculationTypeConverter.ValueOfFileData(fileData.Calculation);
				RoundingPlaceType roundingPlace = RoundingPlaceTypeConverter.ValueOfFileData(fileData.RoundingPlace);
				RoundingMethodType roundingMethod = RoundingMethodTypeConverter.ValueOfFileData(fileData.RoundingMethod);
				FormatItemFinder formatFinder = this.FormatFinder;
				// The rate is a percentage and is required for every calculation type. 10 becomes
				// 0.10.
				decimal? taxRate = formatFinder.TaxDiscountPercent;
				if (taxRate == null)
				{
					throw new FieldValueException(ExceptionMessages.FieldValuePriceTaxDiscountRateNotSet);
				}
				decimal taxRate_decimal = (decimal)taxRate * 0.01M;
				decimal result;
				switch (priceCalculation)
				{
					// For a price of 1000 at 10%, the rounded tax is 100. The main result is 1100
					// and the other result is 100.
					case PriceCalculationType.TaxIncluded:
						decimal taxIncluded = price_decimal * (decimal)taxRate_decimal;
						taxIncluded = Round(taxIncluded, roundingPlace, roundingMethod);
						if (/*　税込金額*/!anotherResult)
						{
							result = price_decimal + taxIncluded;
						}
						else /* 消費税額 */
						{
							result = taxIncluded;
						}
						break;
					case PriceCalculationType.TaxExcluded:
						// The tax is extracted from a tax-inclusive price. For 1100 at 10%, the
						// tax is 1100 × 0.1 / 1.1 = 100, giving 1000 and 100.
						decimal taxExcluded = price_decimal * taxRate_decimal / (1 + taxRate_decimal);
						taxExcluded = Round(taxExcluded, roundingPlace, roundingMethod);
						if (/* 本体価格 */!anotherResult)
						{
							result = price_decimal - taxExcluded;
						}
						else /* 消費税額 */
						{
							result = taxExcluded;
						}
						break;
					case PriceCalculationType.DiscountPercent:
						// The same rate field is used as a discount. For 1000 at 10%, the discount
						// is 100, giving 900 and 100.
						decimal discount = price_decimal * (decimal)taxRate_decimal;
						discount = Round(discount, roundingPlace, roundingMethod);
						if (/* 表示額 */!anotherResult)
						{
							result = price_decimal - discount;
						}
						else /* 割引額 */
						{
							result = discount;
						}
						break;
					default:
						throw new FieldValueException(ExceptionMessages.FieldValuePriceUnknownCalculationType);
				}
				string format;
				// The format sets how many decimals are shown: none for the tens, ones and
				// one-decimal places, one for two decimals and two for three decimals. The result
				// is formatted in invariant culture.
				switch (roundingPlace)
				{
					case RoundingPlaceType.TensPlace: format = "F0"; break;
					case RoundingPlaceType.OnesPlace: format = "F0"; break;
					case RoundingPlaceType.OnePlaceOfDecimals: format = "F0"; break;
					case RoundingPlaceType.TwoPlacesOfDecimals: format = "F1"; break;
					case RoundingPlaceType.ThreePlacesOfDecimals: format = "F2"; break;
					default: format = "F0"; break;
				}
				resultString = result.ToString(format, System.Globalization.CultureInfo.InvariantCulture);
				// The invariant "." is swapped back to the separator the price used, so "1100.5"
				// can come out as "1100,5".
				if (separator != ".")
				{
					resultString = resultString.Replace(".", separator);
				}
			}
			return resultString;
		}

		/// <summary>
		///  日付時刻実体アイテムのフィールド値文字列を取得します
		/// </summary>
		/// <param name="dateTime">日付時刻実体アイテム</param>
		/// <param name="anotherField">もうひとつのフィールド値取得フラグ</param>
		/// <returns>フィールド値文字列。エラー時はnullを返します</returns>
		private string GetDateTimeFieldEntryValue(DateTimeFieldEntry dateTime, bool anotherField)
		{
			DateTimeAdditionalValueUnitType additionalUnit;
			string additionalValue;
			FormatDateTimeFieldEntryFileData fileData = (FormatDateTimeFieldEntryFileData)dateTime.FileData;
			DateTimeAdditionalValueUnitType fixedAdditionalUnit = DateTimeAdditionalValueUnitTypeConverter.ValueOfFileData(fileData.FixedAdditionalValueUnit);
			DateTimeAdditionalValueUnitType copyAdditionalUnit = DateTimeAdditionalValueUnitTypeConverter.ValueOfFileData(fileData.CopyAdditionalValueUnit);
			// The fixed addition takes priority over the copied one. With neither set, the offset
			// is "0" and the date is used unchanged.
			if (fixedAdditionalUnit != DateTimeAdditionalValueUnitType.NoAddition)
			{
				additionalUnit = fixedAdditionalUnit;
				additionalValue = this.GetDateTimeAdditionalValue(dateTime);
			}
			else if (copyAdditionalUnit != DateTimeAdditionalValueUnitType.NoAddition)
			{
				additionalUnit = copyAdditionalUnit;
				additionalValue = this.GetDateTimeAdditionalValue(dateTime);
			}
			else
			{
				additionalUnit = DateTimeAdditionalValueUnitType.NoAddition;
				additionalValue = "0";
			}
			string valueString;
			// A null offset, for example a copied value that resolved to nothing, makes the whole
			// result null.
			if (additionalValue == null)
			{
				valueString = null;
			}
			else
			{
				int additionalNumber;
				try
				{
					additionalNumber = int.Parse(additionalValue, System.Globalization.CultureInfo.InvariantCulture);
				}
				catch
				{
					throw new FieldValueException(ExceptionMessages.FieldValueDateTimeAdditionalValueNotNumber);
				}
				FormatItemFinder formatFinder = this.FormatFinder;
				// All date fields share the format finder's current date-time, so every entry
				// formats the same moment.
				System.DateTime dateTimeData = formatFinder.CurrentDateTime;
				// A zero offset skips the addition step. An unknown unit with a non-zero offset
				// throws.
				if (additionalNumber != 0)
				{
					switch (additionalUnit)
					{
						case DateTimeAdditionalValueUnitType.NoAddition:
							break;
						case DateTimeAdditionalValueUnitType.Year:
							dateTimeData = dateTimeData.AddYears(additionalNumber);
							break;
						case DateTimeAdditionalValueUnitType.Month:
							dateTimeData = dateTimeData.AddMonths(additionalNumber);
							break;
						case DateTimeAdditionalValueUnitType.Day:
							dateTimeData = dateTimeData.AddDays(additionalNumber);
							break;
						case DateTimeAdditionalValueUnitType.Hour:
							dateTimeData = dateTimeData.AddHours(additionalNumber);
							break;
						default:
							throw new FieldValueException(ExceptionMessages.FieldValueDateTimeInvalidAdditionalValueUnit);
					}
				}
				string format;
				FillingType filling;
				FillingType hourFilling;
				FillingType minuteFilling;
				// The second field has its own format and filling settings but uses the same
				// shifted date and era offset.
				if (anotherField == true)
				{
					format = fileData.AnotherFieldFormat;
					filling = FillingTypeConverter.ValueOfFileData(fileData.AnotherFieldFilling);
					hourFilling = FillingTypeConverter.ValueOfFileData(fileData.AnotherFieldHourFilling);
					minuteFilling = FillingTypeConverter.ValueOfFileData(fileData.AnotherFieldMinuteFilling);
				}
				else
				{
					format = fileData.Format;
					filling = FillingTypeConverter.ValueOfFileData(fileData.Filling);
					hourFilling = FillingTypeConverter.ValueOfFileData(fileData.HourFilling);
					minuteFilling = FillingTypeConverter.ValueOfFileData(fileData.MinuteFilling);
				}
				int eraAdditionalValue = fileData.EraAdditionalValue;
				valueString = FormatDateTime(format, dateTimeData, eraAdditionalValue, filling, hourFilling, minuteFilling);
			}
			return valueString;
		}
		/// <summary>
		/// 日付時刻実体アイテムのフィールド値文字列（加減対象値）を取得します
		/// </summary>
		/// <param name="dateTime">日付時刻実体アイテム</param>
		/// <returns>フィールド値文字列。エラー時或いは単位が無加減のときはnullを返します</returns>
		private string GetDateTimeAdditionalValue(DateTimeFieldEntry dateTime)
		{
			string valueString;
			string semiResult;
			FormatDateTimeFieldEntryFileData fileData = (FormatDateTimeFieldEntryFileData)dateTime.FileData;
			DateTimeAdditionalValueUnitType fixedAdditionalUnit = DateTimeAdditionalValueUnitTypeConverter.ValueOfFileData(fileData.FixedAdditionalValueUnit);
			DateTimeAdditionalValueUnitType copyAdditionalUnit = DateTimeAdditionalValueUnitTypeConverter.ValueOfFileData(fileData.CopyAdditionalValueUnit);
			// The fixed addition either takes user input, falling back to the validated fixed
			// value, or always uses the fixed value without validation.
			if (fixedAdditionalUnit != DateTimeAdditionalValueUnitType.NoAddition)
			{
				if (fileData.FixedAdditionalValueInput)
				{
					valueString = dateTime.Value; // 入力名称は小文字，大文字統一に対応しない
					if (valueString == null)
					{
						valueString = fileData.FixedAdditionalValue;
						try
						{
							dateTime.CheckValue(valueString);
						}
						catch (Exception e)
						{
							throw new FieldValueException(e.Message, e);
						}
					}
				}
				else
				{
					valueString = fileData.FixedAdditionalValue;
				}
			}
			else
			{
				// The copied addition comes from user input or from another field's raw value
				// through GetReferenceFieldValue, so circular references are caught there.
				if (copyAdditionalUnit != DateTimeAdditionalValueUnitType.NoAddition)
				{
					if (fileData.CopyAdditionalValueInput)
					{
						valueString = dateTime.Value; // 入力名称は小文字，大文字統一に対応しない
						if (valueString == null)
						{
							int idNumber = fileData.CopyAdditionalValueCopyFieldIdNumber;
							byte[] valueBytes = this.GetReferenceFieldValue(idNumber);
							valueString = this.GetString(valueBytes);
							try
							{
								dateTime.CheckValue(valueString);
							}
							catch (Exception e)
							{
								throw new FieldValueException(e.Message, e);
							}
						}
					}
					else
					{
						int idNumber = fileData.CopyAdditionalValueCopyFieldIdNumber;
						byte[] valueBytes = this.GetReferenceFieldValue(idNumber);
						valueString = this.GetString(valueBytes);
					}
				}
				else
				{
					valueString = null;
				}
			}
			if (valueString == null)
			{
				semiResult = null;
			}
			else
			{
				try
				{
					// The text is normalised by parsing it as an integer, so "+05" and "007" come
					// out as "5" and "7". Non-numeric text throws.
					semiResult = int.Parse(valueString, System.Globalization.CultureInfo.InvariantCulture).ToString(System.Globalization.CultureInfo.InvariantCulture);
				}
				catch (Exception e)
				{
					throw new FieldValueException(ExceptionMessages.FieldValueDateTimeAdditionalValueNotNumber, e);
				}
			}
			return semiResult;
		}

		/// <summary>
		/// 連番実体アイテムのフィールド値文字列を取得します
		/// </summary>
		/// <param name="sequence">連番実体アイテム</param>
		/// <returns>フィールド値文字列</returns>
		private string GetSequenceFieldEntryValue(SequenceFieldEntry sequence)
		{
			string result;
			FormatSequenceFieldEntryFileData fileData = (FormatSequenceFieldEntryFileData)sequence.FileData;
			int inputLengthData = fileData.InputLength;
			string fixedValueData = fileData.FixedValue;
			IList<FormatCopyFieldFileData> copyFieldData = fileData.CopyFields;
			// Sequence start values follow the text pattern (input, then fixed, then copy), and
			// every result is then passed to CheckCharacter.
			if (inputLengthData > 0)
			{
				result = sequence.Value; // 入力名称は小文字，大文字統一に対応しない
				if (result == null)
				{
					result = sequence.DefaultValue;
					try
					{
						sequence.CheckValue(result);
					}
					catch (Exception e)
					{
						throw new FieldValueException(e.Message, e);
					}
				}
			}
			else if (fixedValueData.Length > 0)
			{
				result = fixedValueData;
			}
			else if (copyFieldData.Count > 0)
			{
				byte[] valueBytes = this.GetCopyFieldValue(copyFieldData, null);
				result = this.GetString(valueBytes);
			}
			else
			{
				throw new FieldValueException(ExceptionMessages.FieldValueSequenceInvalidEntryType);
			}
			if (result != null)
			{
				try
				{
					sequence.CheckCharacter(result);
				}
				catch (Exception e)
				{
					throw new FieldValueException(e.Message, e);
				}
			}
			return result;
		}

		/// <summary>
		/// 表部品実体アイテムのフィールド値文字列を取得します
		/// </summary>
		/// <param name="table">表部品実体アイテム</param>
		/// <param name="graphic">図部品値取得フラグ</param>
		/// <returns>フィールド値文字列</returns>
		private string GetTableFieldEntryValue(TableFieldEntry table, bool graphic)
		{
			string inputValue;
			string result;
			FormatTableFieldEntryFileData fileData = (FormatTableFieldEntryFileData)table.FileData;
			string inputName = fileData.InputName;
			if (inputName == null)
			{
				inputName = string.Empty;
			}
			int inputIdNumber = fileData.InputIdNumber;
			int referenceIdNumber = fileData.ReferenceFieldIdNumber;
			// An input name or input id selects user input. Otherwise a positive reference id
			// copies another field's value, which is then used as the lookup key.
			if (inputName.Length > 0 || inputIdNumber > 0)
			{
				inputValue = this.GetTableInputValue(table);
			}
			else if (referenceIdNumber > 0)
			{
				byte[] referenceValueData = this.GetReferenceFieldValue(referenceIdNumber);
				inputValue = this.GetString(referenceValueData);
			}
			else
			{
				throw new FieldValueException(ExceptionMessages.FieldValueTableInvalidEntryType);
			}
			// A null key gives null and an empty key gives an empty string, without any table
			// lookup. Only non-empty keys are looked up.
			if (inputValue == null)
			{
				result = null;
			}
			else if (inputValue.Length <= 0)
			{
				result = string.Empty;
			}
			else
			{
				try
				{
					if (graphic)
					{
						result = table.GetTableGraphicFileName(inputValue);
					}
					else
					{
						result = table.GetTableTextValue(inputValue);
					}
					// A non-empty key that finds nothing in the table is an error rather than an
					// empty value.
					if (result == null)
					{
						throw new FieldValueException(ExceptionMessages.FieldValueTableNoData);
					}
				}
				catch (FieldValueException)
				{
					throw;
				}
				catch (Exception ex)
				{
					throw new FieldValueException(ex.Message, ex);
				}
			}
			return result;
		}
		/// <summary>
		/// 表部品実体アイテムの入力値文字列を取得します
		/// </summary>
		/// <param name="table">表部品実体アイテム</param>
		/// <returns>フィールド値文字列</returns>
		private string GetTableInputValue(TableFieldEntry table)
		{
			string result;
			FormatTableFieldEntryFileData fileData = (FormatTableFieldEntryFileData)table.FileData;
			string inputName = fileData.InputName;
			if (inputName == null)
			{
				inputName = string.Empty;
			}
			int inputIdNumber = fileData.InputIdNumber;
			// User input is used as given, and only the default fallback is validated. Without an
			// input name or id the result is null.
			if (inputName.Length > 0 || inputIdNumber > 0)
			{
				result = table.Value; // 入力名称は小文字，大文字統一に対応しない
				if (result == null)
				{
					result = table.DefaultValue;
					try
					{
						table.CheckValue(result);
					}
					catch (Exception e)
					{
						throw new FieldValueException(e.Message, e);
					}
				}
			}
			else
			{
				result = null;
			}
			return result;
		}

		/// <summary>
		/// 図部品実体アイテムのフィールド値文字列を取得します
		/// </summary>
		/// <param name="graphic">図部品実体アイテム</param>
		/// <returns>フィールド値文字列</returns>
		private string GetGraphicFieldEntryValue(GraphicFieldEntry graphic)
		{
			// The bitmap is loaded and checked only for validation and then discarded, so a bad or
			// oversized graphic makes the value read fail. The returned value is the input text,
			// or empty when there is none.
			string graphicValue = graphic.Value;
			if (graphicValue == null)
			{
				graphicValue = string.Empty;
			}
			GetGraphicFieldEntryBitmap(graphic);
			return graphicValue;
		}
		/// <summary>
		/// 図部品実体アイテムのフィールド値ビットマップを取得します
		/// </summary>
		/// <param name="graphic">図部品実体アイテム</param>
		/// <returns>フィールド値ビットマップ</returns>
		private Bitmap GetGraphicFieldEntryBitmap(GraphicFieldEntry graphic)
		{
			Bitmap bitmap;
			string inputValue = graphic.Value;
			// With no input text, the embedded graphic bytes are used, then the default graphic.
			// If both are missing or empty, an empty Bitmap results. Non-empty input text is
			// loaded as a file path.
			if (inputValue == null)
			{
				byte[] graphicData = graphic.Graphic;
				if (graphicData == null)
				{
					graphicData = graphic.DefaultGraphic;
				}
				if (graphicData == null)
				{
					bitmap = new Bitmap();
				}
				else if (graphicData.Length <= 0)
				{
					bitmap = new Bitmap();
				}
				else
				{
					try
					{
						bitmap = Bitmap.Load(graphicData);
					}
					catch
					{
						string message = ExceptionMessages.FieldValueGraphicInvalidBitmapData;
						throw new FieldValueException(message);
					}
				}
			}
			else if (inputValue.Length <= 0)
			{
				bitmap = new Bitmap();
			}
			else
			{
				try
				{
					bitmap = Bitmap.Load(inputValue);
				}
				catch (System.IO.FileNotFoundException)
				{
					string message = string.Format(System.Globalization.CultureInfo.InvariantCulture, ExceptionMessages.FieldValueGraphicFileNotFound, inputValue);
					throw new FieldValueException(message);
				}
				catch
				{
					string message = string.Format(System.Globalization.CultureInfo.InvariantCulture, ExceptionMessages.FieldValueGraphicInvalidBitmapFile, inputValue);
					throw new FieldValueException(message);
				}
			}
			if (bitmap != null)
			{
				int maximumWidth = graphic.MaxWidth;
				int maximumHeight = graphic.MaxHeight;
				// && binds tighter than ||, so the bitmap fails if either dimension exceeds its
				// limit. A limit of 0 or less disables the check for that axis.
				if ((maximumWidth > 0) && (maximumWidth < bitmap.Width)
					|| (maximumHeight > 0) && (maximumHeight < bitmap.Height))
				{
					string exceptionMessage = string.Format(
						Strings.ExceptionMessages.FieldValueGraphicSizeTooLarge,
						maximumWidth, maximumHeight);
					throw new FieldValueException(exceptionMessage);
				}
			}
			return bitmap;
		}

		/// <summary>
		/// バイナリ実体アイテムのフィールド値バイト列を取得します
		/// </summary>
		/// <param name="binary">バイナリ実体アイテム</param>
		/// <returns>フィールド値バイト列</returns>
		private byte[] GetBinaryFieldEntryValue(BinaryFieldEntry binary)
		{
			byte[] result;
			FormatBinaryFieldEntryFileData fileData = (FormatBinaryFieldEntryFileData)binary.FileData;
			byte[] fixedValueData = fileData.FixedValue;
			IList<FormatCopyFieldFileData> copyFieldData = fileData.CopyFields;
			// Binary values are fixed bytes or copies. They have no user input.
			if (fixedValueData.Length > 0)
			{
				result = fixedValueData;
			}
			else if (copyFieldData.Count > 0)
			{
				result = this.GetCopyFieldValue(copyFieldData, null);
			}
			else
			{
				throw new FieldValueException(ExceptionMessages.FieldValueBinaryInvalidEntryType);
			}
			return result;
		}

		/// <summary>
		/// 数量実体アイテムのフィールド値文字列を取得します
		/// </summary>
		/// <param name="quantity">数量実体アイテム</param>
		/// <returns>フィールド値文字列</returns>
		private string GetQuantityFieldEntryValue(QuantityFieldEntry quantity)
		{
			string result;
			FormatQuantityFieldEntryFileData fileData = (FormatQuantityFieldEntryFileData)quantity.FileData;
			int inputLengthData = fileData.InputLength;
			int fixedValueData = fileData.FixedValue;
			if (inputLengthData > 0)
			{
				result = quantity.Value; // 入力名称は小文字，大文字統一に対応しない
				if (result == null)
				{
					result = quantity.DefaultValue;
					try
					{
						quantity.CheckValue(result);
					}
					catch (Exception e)
					{
						throw new FieldValueException(e.Message, e);
					}
				}
			}
			else if (fixedValueData > 0)
			{
				// A fixed quantity of 0 or less counts as unset and falls through to the error
				// below.
				result = fixedValueData.ToString(System.Globalization.CultureInfo.InvariantCulture);
			}
			else
			{
				throw new FieldValueException(ExceptionMessages.FieldValueQuantityInvalidEntryType);
			}
			return result;
		}

		/// <summary>
		/// 複写フィールド値バイト列を取得します
		/// </summary>
		/// <param name="copyFields">複写フィールドファイルデータのリスト</param>
		/// <param name="targetValue">複写先データ</param>
		/// <returns>現在のフィールド値バイト列</returns>
		private byte[] GetCopyFieldValue(IList<FormatCopyFieldFileData> copyFields, byte[] targetValue)
		{
			byte[] result;
			// Copies start from the given target or from an empty array. Each copy overlays bytes
			// from the referenced field, and later copies can overwrite earlier ones.
			if (targetValue == null)
			{
				result = new byte[0];
			}
			else
			{
				result = targetValue;
			}
			foreach (FormatCopyFieldFileData copyField in copyFields)
			{
				int copyFieldIdNumber = copyField.CopyFieldIdNumber;
				byte[] copyFieldValue = this.GetReferenceFieldValue(copyFieldIdNumber);
				// Both positions are 1-based, and a position below 1 throws before any bytes are
				// copied.
				int sourceStartPosition = copyField.SourceStartPosition - 1;
				if (sourceStartPosition < 0)
				{
					throw new FieldValueException(ExceptionMessages.FieldValueCopyFieldInvalidSourceStartPosition);
				}
				int destinationStartPosition = copyField.DestinationStartPosition - 1;
				if (destinationStartPosition < 0)
				{
					throw new FieldValueException(ExceptionMessages.FieldValueCopyFieldInvalidDestinationStartPosition);
				}
				int length = copyField.Length;
				FillingType filling = FillingTypeConverter.ValueOfFileData(copyField.Filling);
				result = FormatItem.CopyBytes(copyFieldValue, sourceStartPosition, result, destinationStartPosition, length, filling);
			}
			return result;
		}

		/// <summary>
		/// 価格バーコードの計算用バーコードデータからチェックディジットを算出します
		/// </summary>
		/// <param name="data">計算用バイナリデータ</param>
		/// <returns>チェックディジットバイナリデータ</returns>
		private static byte[] GetPriceCheckDigit(byte[] data)
		{
			byte[] result;
			try
			{
				// The input must be exactly four ASCII digits. Any other character fails int.Parse
				// and becomes a BarcodeCheckDigitException.
				string string_data = System.Text.Encoding.ASCII.GetString(data);
				char[] pc = string_data.ToCharArray();
				if (pc.Length != 4)
				{
					throw new BarcodeCheckDigitException();
				}
				int check_sum = 0;
				for (int i = 0; i < pc.Length; ++i)
				{
					int n;
					try
					{
						n = int.Parse(pc[i].ToString(System.Globalization.CultureInfo.InvariantCulture), System.Globalization.CultureInfo.InvariantCulture);
					}
					catch (Exception e)
					{
						throw new BarcodeCheckDigitException(e.Message, e);
					}
					int weight;
					switch (i)
					{
						case 0:
						case 1:
							weight = 2;
							break;
						case 2:
							weight = 3;
							break;
						case 3:
							weight = 5;
							break;
						default:
							throw new BarcodeCheckDigitException();
					}
					// The digit weights are 2, 2, 3 and 5, and the tens digit of the weighted
					// value is subtracted at positions 1, 2 and 4. For "1234", the terms are 2, 4,
					// 9 and 18. Their sum is 33, and 33 × 3 = 99 gives the digit 9.
					n *= weight;
					switch (i)
					{
						case 0:
						case 1:
						case 3:
							n -= n / 10;
							break;
						default:
							break;
					}
					check_sum += n;
				}
				check_sum *= 3;
				check_sum %= 10;
				// 結果を同様に出力
				string cd_string = check_sum.ToString(System.Globalization.CultureInfo.InvariantCulture);
				result = System.Text.Encoding.ASCII.GetBytes(cd_string);
			}
			catch (BarcodeCheckDigitException)
			{
				throw;
			}
			catch (Exception e)
			{
				throw new BarcodeCheckDigitException(e.Message, e);
			}
			return result;
		}
		/// <summary>
		/// JANコード13桁のチェックディジットを算出する
		/// </summary>
		/// <param name="data">計算用バイナリデータ</param>
		/// <returns>チェックディジットバイナリデータ</returns>
		private static byte[] GetModulus10Weight3CheckDigit(byte[] data)
		{
			byte[] result;
			try
			{
				// Weights run from the right: the last digit has weight 3, the one before it 1,
				// and so on. For "12345", the sum is 3+2+9+4+15 = 33, and 10 - 3 gives 7. A sum
				// ending in 0 gives 0. Any length is accepted.
				string string_data = System.Text.Encoding.ASCII.GetString(data);
				char[] pc = string_data.ToCharArray();
				int check_sum = 0;
				for (int i = 0; i < pc.Length; ++i)
				{
					int n;
					try
					{
						n = int.Parse(pc[i].ToString(System.Globalization.CultureInfo.InvariantCulture), System.Globalization.CultureInfo.InvariantCulture);
					}
					catch (Exception e)
					{
						throw new BarcodeCheckDigitException(e.Message, e);
					}
					// 後ろから見ると偶数桁
					if ((pc.Length - i) % 2 == 0)
					{
						check_sum += n;
					}
					// 後ろから見ると奇数桁
					else
					{
						check_sum += n * 3;
					}
				}
				check_sum %= 10;
				if (check_sum != 0)
				{
					// 合計を10の倍数にするための数字を求める
					check_sum = 10 - check_sum;
				}
				string cd_string = check_sum.ToString(System.Globalization.CultureInfo.InvariantCulture);
				result = System.Text.Encoding.ASCII.GetBytes(cd_string);
			}
			catch (BarcodeCheckDigitException)
			{
				throw;
			}
			catch (Exception e)
			{
				throw new BarcodeCheckDigitException(e.Message, e);
			}
			return result;
		}
		/// <summary>
		/// UPC-Eコードのチェックディジットを算出する
		/// </summary>
		/// <param name="data">計算用バイナリデータ</param>
		/// <returns>チェックディジットバイナリデータ</returns>
		public static byte[] GetModulus10UPCECheckDigit(byte[] data)
		{
			byte[] result;
			try
			{
				string string_data = System.Text.Encoding.ASCII.GetString(data);
				string making_string;
				// The six digits are expanded to ten according to the last digit before the
				// weight-3 calculation. "123454" becomes "1234000005", "123453" becomes
				// "1230000045", "123450" becomes "1200000345" and "123457" becomes "1234500007".
				if (string_data.Length != 6)
				{
					throw new BarcodeCheckDigitException();
				}
				string last_digit = string_data.Substring(5, 1);
				if (last_digit == "4")
				{
					making_string = string_data.Substring(0, 4) + "00000" + string_data.Substring(4, 1);
				}
				else if (last_digit == "3")
				{
					making_string = string_data.Substring(0, 3) + "00000" + string_data.Substring(3, 2);
				}
				else if ((last_digit == "0") || (last_digit == "1") || (last_digit == "2"))
				{
					making_string = string_data.Substring(0, 2) + last_digit + "0000" + string_data.Substring(2, 3);
				}
				else
				{
					making_string = string_data.Substring(0, 5) + "0000" + last_digit;
				}
				byte[] making_data = System.Text.Encoding.ASCII.GetBytes(making_string);
				result = GetModulus10Weight3CheckDigit(making_data);
			}
			catch (BarcodeCheckDigitException)
			{
				throw;
			}
			catch (Exception e)
			{
				throw new BarcodeCheckDigitException(e.Message, e);
			}
			return result;
		}
		/// <summary>
		/// Code39のチェックディジット
		/// </summary>
		/// <param name="data">計算用バイナリデータ</param>
		/// <returns>チェックディジットバイナリデータ</returns>
		public static byte[] GetModulus43CheckDigit(byte[] data)
		{
			byte[] result;
			try
			{
				string string_data = System.Text.Encoding.ASCII.GetString(data);
				char[] pc = string_data.ToCharArray();
				if (pc.Length < 1)
				{
					throw new BarcodeCheckDigitException();
				}
				// Each character's position in the map is summed, and the total modulo 43 is
				// mapped back. "AB" gives 10 + 11 = 21, which is 'L'. A character outside the map
				// throws.
				int checkCount = 0;
				foreach (char c in pc)
				{
					int? n = Modulus43CheckDigitCharacter.GetNumber(c);
					if (!n.HasValue)
					{
						throw new BarcodeCheckDigitException();
					}
					checkCount += (int)n;
				}
				checkCount %= 43;
				char? cdChar = Modulus43CheckDigitCharacter.GetCharacter(checkCount);
				if (!cdChar.HasValue)
				{
					throw new BarcodeCheckDigitException();
				}
				string cd_string = cdChar.Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
				result = System.Text.Encoding.ASCII.GetBytes(cd_string);
			}
			catch (BarcodeCheckDigitException)
			{
				throw;
			}
			catch (Exception e)
			{
				throw new BarcodeCheckDigitException(e.Message, e);
			}
			return result;
		}
		/// <summary>
		/// NW-7のチェックディジットを算出する
		/// </summary>
		/// <param name="data">計算用バイナリデータ</param>
		/// <returns>チェックディジットバイナリデータ</returns>
		private static byte[] GetCheck7DRCheckDigit(byte[] data)
		{
			byte[] result;
			try
			{
				string string_data = System.Text.Encoding.ASCII.GetString(data);
				char[] pc = string_data.ToCharArray();
				if (pc.Length < 1)
				{
					throw new BarcodeCheckDigitException();
				}
				int check_count = 0;
				for (int i = 0; i < pc.Length; i++)
				{
					int n;
					try
					{
						n = int.Parse(pc[i].ToString(System.Globalization.CultureInfo.InvariantCulture), System.Globalization.CultureInfo.InvariantCulture);
					}
					catch (Exception e)
					{
						throw new BarcodeCheckDigitException(e.Message, e);
					}
					// This keeps a running remainder of the decimal number modulo 7. "123" gives
					// 1, then 12 % 7 = 5, then 53 % 7 = 4, so the digit is 4, matching 123 mod 7.
					check_count = (n + check_count * 10) % 7;
				}
				string cd_string = check_count.ToString(System.Globalization.CultureInfo.InvariantCulture);
				result = System.Text.Encoding.ASCII.GetBytes(cd_string);
			}
			catch (BarcodeCheckDigitException)
			{
				throw;
			}
			catch (Exception e)
			{
				throw new BarcodeCheckDigitException(e.Message, e);
			}
			return result;
		}
		/// <summary>
		/// 価格を計算する際の端数処理を行います
		/// </summary>
		/// <param name="value">処理対象値</param>
		/// <param name="place">桁型</param>
		/// <param name="method">端数処理型</param>
		/// <returns>処理済み値</returns>
		private static decimal Round(decimal value, RoundingPlaceType place, RoundingMethodType method)
		{
			decimal round;
			// The place chooses the unit: 100 for TensPlace, 10 for OnesPlace, 0.1 and 0.01 for
			// two and three decimal places, and 1 for anything else. For example, 1234 at
			// TensPlace becomes 12.34, is rounded to 12 and is scaled back to 1200.
			switch (place)
			{
				case RoundingPlaceType.TensPlace: round = 100; break;
				case RoundingPlaceType.OnesPlace: round = 10; break;
				default: round = 1; break;
				case RoundingPlaceType.TwoPlacesOfDecimals: round = 0.1M; break;
				case RoundingPlaceType.ThreePlacesOfDecimals: round = 0.01M; break;
			}
			value /= round;
			switch (method)
			{
				case RoundingMethodType.RoundDown:
					value = Math.Floor(value);
					break;
				case RoundingMethodType.RoundUp:
					value = Math.Ceiling(value);
					break;
				// The scaled value is first cut to one decimal and then rounded up, so digits past
				// the first decimal are ignored. 2.15 becomes 2.1 and then 3, while 2.05 becomes
				// 2.0 and stays 2.
				case RoundingMethodType.RoundUpFirstDecimalPlace:
					decimal r = 0.1M;
					value /= r;
					value = Math.Floor(value);
					value *= r;
					value = Math.Ceiling(value);
					break;
				default:
					// Any other method rounds half away from zero, so 12.5 becomes 13 and -12.5
					// becomes -13.
					value = Math.Round(value, 0, MidpointRounding.AwayFromZero);
					break;
			}
			value *= round;
			return value;
		}
		/// <summary>
		/// 日付時刻アイテムの書式を適用します
		/// </summary>
		/// <param name="format">書式指定文字列</param>
		/// <param name="dateTime">日付時刻</param>
		/// <param name="eraAdditionalValue">年号加減値</param>
		/// <param name="filling">月日の詰め指定</param>
		/// <param name="hourFilling">時の左詰め指定</param>
		/// <param name="minuteFilling">分の左詰め指定</param>
		/// <returns>印字文字列</returns>
		private static string FormatDateTime(
			string format,
			DateTime dateTime,
			int eraAdditionalValue,
			FillingType filling,
			FillingType hourFilling,
			FillingType minuteFilling)
		{
			// Markers are replaced one after another in the text built so far, so the order
			// matters. YYYY comes before YY, MMM before MM and TTTT before TT. The 'a' marker is
			// replaced first, so the "am" text inserted at the end is not touched.
			string dt = format;
			{
				const string marker = "a";
				// The day of the week is written as a digit, 0 for Sunday through 6 for Saturday,
				// as DayOfWeek numbers them.
				string d = ((int)dateTime.DayOfWeek).ToString(System.Globalization.CultureInfo.InvariantCulture);
				dt = dt.Replace(marker, d);
			}
			{
				const string marker = "YYYY";
				string y = dateTime.Year.ToString(System.Globalization.CultureInfo.InvariantCulture);
				// Four-digit years are space-padded, and two-digit years are zero-padded, so a
				// year ending in 05 prints "05".
				y = Fill(y, FillingType.AlignRightWithSpace, marker.Length);
				dt = dt.Replace(marker, y);
			}
			{
				const string marker = "YY";
				string yl = (dateTime.Year % 100).ToString(System.Globalization.CultureInfo.InvariantCulture);
				yl = Fill(yl, FillingType.AlignRightWithZero, marker.Length);
				dt = dt.Replace(marker, yl);
			}
			{
				const string marker = "WW";
				// The era year is the year plus the configured offset, taken modulo 100 and
				// space-padded. A sum ending in 06 prints " 6".
				string ey = ((dateTime.Year + eraAdditionalValue) % 100).ToString(System.Globalization.CultureInfo.InvariantCulture);
				ey = Fill(ey, FillingType.AlignRightWithSpace, marker.Length);
				dt = dt.Replace(marker, ey);
			}
			{
				const string marker = "MMM";
				string mm;
				switch (dateTime.Month)
				{
					case 1: mm = "JAN"; break;
					case 2: mm = "FEB"; break;
					case 3: mm = "MAR"; break;
					case 4: mm = "APR"; break;
					case 5: mm = "MAY"; break;
					case 6: mm = "JUN"; break;
					case 7: mm = "JUL"; break;
					case 8: mm = "AUG"; break;
					case 9: mm = "SEP"; break;
					case 10: mm = "OCT"; break;
					case 11: mm = "NOV"; break;
					case 12: mm = "DEC"; break;
					default: mm = "   "; break;
				}
				dt = dt.Replace(marker, mm);
			}
			{
				// Months and days use the configured filling, so month 3 gives "03" when
				// zero-padded and "3" with NotFill.
				const string marker = "MM";
				string ml = dateTime.Month.ToString(System.Globalization.CultureInfo.InvariantCulture);
				ml = Fill(ml, filling, marker.Length);
				dt = dt.Replace(marker, ml);
			}
			{
				const string marker = "DD";
				string dl = dateTime.Day.ToString(System.Globalization.CultureInfo.InvariantCulture);
				dl = Fill(dl, filling, marker.Length);
				dt = dt.Replace(marker, dl);
			}
			{
				const string marker = "hh";
				// hh gives the 24-hour value and HH the value modulo 12, so hour 15 gives "15" and
				// "3", and hour 12 gives "12" and "0".
				string hl = dateTime.Hour.ToString(System.Globalization.CultureInfo.InvariantCulture);
				hl = Fill(hl, hourFilling, marker.Length);
				dt = dt.Replace(marker, hl);
			}
			{
				const string marker = "HH";
				string hl = (dateTime.Hour % 12).ToString(System.Globalization.CultureInfo.InvariantCulture);
				hl = Fill(hl, hourFilling, marker.Length);
				dt = dt.Replace(marker, hl);
			}
			{
				const string marker = "mm";
				string nl = dateTime.Minute.ToString(System.Globalization.CultureInfo.InvariantCulture);
				nl = Fill(nl, minuteFilling, marker.Length);
				dt = dt.Replace(marker, nl);
			}
			{
				const string marker = "TTTT";
				string ampm;
				// TTTT, TT and tt each become a before-noon or afternoon marker chosen by whether
				// the hour is below 12.
				if (dateTime.Hour < 12)
				{
					ampm = "午前";
				}
				else
				{
					ampm = "午後";
				}
				dt = dt.Replace(marker, ampm);
			}
			{
				const string marker = "TT";
				string ampm;
				if (dateTime.Hour < 12)
				{
					ampm = "AM";
				}
				else
				{
					ampm = "PM";
				}
				dt = dt.Replace(marker, ampm);
			}
			{
				const string marker = "tt";
				string ampm;
				if (dateTime.Hour < 12)
				{
					ampm = "am";
				}
				else
				{
					ampm = "pm";
				}
				dt = dt.Replace(marker, ampm);
			}
			return dt;
		}
		/// <summary>
		/// 指定した文字列を、指定した埋め方、指定した長さで左右詰めて返します
		/// </summary>
		/// <param name="str">文字列</param>
		/// <param name="fillingType">埋め方のタイプ</param>
		/// <param name="length">長さ</param>
		/// <returns>左右詰めた文字列</returns>
		protected static string Fill(string str, FillingType fillingType, int length)
		{
			string result;
			// Padding only adds characters up to the length and never truncates. NotFill and
			// unknown types return the string unchanged.
			switch (fillingType)
			{
				case FillingType.NotFill:
					result = str;
					break;
				case FillingType.AlignLeftWithSpace:
					result = str.PadRight(length);
					break;
				case FillingType.AlignRightWithSpace:
					result = str.PadLeft(length);
					break;
				case FillingType.AlignRightWithZero:
					result = str.PadLeft(length, '0');
					break;
				default:
					result = str;
					break;
			}
			return result;
		}

		#endregion

		#region CheckDigitTypeConverter クラス
		/// <summary>
		/// バーコードチェックディジットコンバータクラス
		/// </summary>
		private static class CheckDigitTypeConverter
		{
			/// <summary>
			/// 指定したバーコードタイプに対応するチェックディジットタイプ値を取得します。
			/// </summary>
			/// <param name="barcodeType">バーコードタイプタイプの値</param>
			/// <returns>チェックディジットタイプ値</returns>
			public static CheckDigitType ValueFromBarcodeType(BarcodeType barcodeType)
			{
				CheckDigitType value;
				// Each barcode type is mapped to its check digit scheme. Types not listed get
				// None, so processCheckDigit returns their data unchanged.
				switch (barcodeType)
				{
					case BarcodeType.Nw7: value = CheckDigitType.Check7Dr; break;
					case BarcodeType.Code39: value = CheckDigitType.Modulus43; break;
					case BarcodeType.Itf:
					case BarcodeType.Ean13:
					case BarcodeType.Ean8:
					case BarcodeType.UpcA:
					case BarcodeType.Gs1DataBar:
						value = CheckDigitType.Modulus10_3; break;
					case BarcodeType.Ean13Price: value = CheckDigitType.Modulus10_3_WithPrice; break;
					case BarcodeType.UpcE: value = CheckDigitType.Modulus10UpcE; break;
					default: value = CheckDigitType.None; break;
				}
				return value;
			}
		}
		#endregion

		#region Modulus43CheckDigitCharacter クラス
		/// <summary>
		/// Modulus43 チェックディジットコンバータクラス
		/// </summary>
		private static class Modulus43CheckDigitCharacter
		{
			#region custom member
			/// <summary>
			/// Code39チェック文字用のマップ
			/// </summary>
			private static Dictionary<int, char> mMap;
			#endregion

			#region public メソッド
			/// <summary>
			/// 指定したチェック文字から、それに対応するCode39用の数値を取得します。
			/// </summary>
			/// <param name="c">チェック文字</param>
			/// <returns>Code39用の数値。チェック文字が見つからない場合は null</returns>
			public static int? GetNumber(char c)
			{
				// The shared map is built on the first call to either lookup method and reused
				// afterwards.
				if (mMap == null)
				{
					ConstractMap();
				}
				int? value = null;
				// The map is keyed by number, so finding a character means scanning its entries
				// until the value matches. A character that is not in the map gives null.
				foreach (KeyValuePair<int, char> item in mMap)
				{
					char ch = item.Value;
					if (ch == c)
					{
						value = item.Key;
						break;
					}
				}
				return value;
			}

			/// <summary>
			/// 指定した数値から、それに対応するCode39用のチェック文字を取得します。
			/// </summary>
			/// <param name="n">Code39用の数値</param>
			/// <returns>Code39チェック文字。チェック文字が見つからない場合は null</returns>
			public static char? GetCharacter(int n)
			{
				if (mMap == null)
				{
					ConstractMap();
				}
				char? value;
				// Numbers outside the map give null, which the Code39 calculator turns into a
				// BarcodeCheckDigitException.
				if (mMap.ContainsKey(n))
				{
					value = mMap[n];
				}
				else
				{
					value = null;
				}
				return value;
			}
			#endregion

			#region private メソッド
			/// <summary>
			/// マップを構築します
			/// </summary>
			private static void ConstractMap()
			{
				// The map holds the Code39 character set: digits for 0 to 9, letters A to Z for 10
				// to 35, and the symbols - . space $ / + % for 36 to 42.
				mMap = new Dictionary<int, char>();
				mMap[0] = '0';
				mMap[1] = '1';
				mMap[2] = '2';
				mMap[3] = '3';
				mMap[4] = '4';
				mMap[5] = '5';
				mMap[6] = '6';
				mMap[7] = '7';
				mMap[8] = '8';
				mMap[9] = '9';
				mMap[10] = 'A';
				mMap[11] = 'B';
				mMap[12] = 'C';
				mMap[13] = 'D';
				mMap[14] = 'E';
				mMap[15] = 'F';
				mMap[16] = 'G';
				mMap[17] = 'H';
				mMap[18] = 'I';
				mMap[19] = 'J';
				mMap[20] = 'K';
				mMap[21] = 'L';
				mMap[22] = 'M';
				mMap[23] = 'N';
				mMap[24] = 'O';
				mMap[25] = 'P';
				mMap[26] = 'Q';
				mMap[27] = 'R';
				mMap[28] = 'S';
				mMap[29] = 'T';
				mMap[30] = 'U';
				mMap[31] = 'V';
				mMap[32] = 'W';
				mMap[33] = 'X';
				mMap[34] = 'Y';
				mMap[35] = 'Z';
				mMap[36] = '-';
				mMap[37] = '.';
				mMap[38] = ' ';
				mMap[39] = '$';
				mMap[40] = '/';
				mMap[41] = '+';
				mMap[42] = '%';
				mMap[43] = '\0';
			}
			#endregion
		}
		#endregion

		#region CheckDigitType 列挙型
		/// <summary>
		/// チェックディジットタイプ
		/// </summary>
		private enum CheckDigitType : int
		{
			/// <summary>
			/// なし
			/// </summary>
			None = 0,
			/// <summary>
			/// モジュラス10ウェイト3
			/// </summary>
			Modulus10_3 = 1,
			/// <summary>
			/// モジュラス10UPC-E用
			/// </summary>
			Modulus10UpcE = 2,
			/// <summary>
			/// モジュラス43
			/// </summary>
			Modulus43 = 3,
			/// <summary>
			/// チェック7~DR
			/// </summary>
			Check7Dr = 4,
			/// <summary>
			/// モジュラス10ウェイト3 (価格情報付加対応)
			/// </summary>
			Modulus10_3_WithPrice = 5
		}
		#endregion
	}
}
