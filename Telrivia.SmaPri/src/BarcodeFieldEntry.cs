/*
 * Exposes a barcode field of a format as a field entry, reading every setting from its
 * FormatBarcodeFieldEntryFileData. A positive InputLength marks the field as input. In that case
 * the previous field value string, obtained through a fresh FieldValue, is cut at the 1-based
 * InputStartPosition into Prefix, DefaultValue and Suffix, and the check types come from the file
 * data. Otherwise those strings are empty and both checks are DontCare. Value falls back to
 * FixedValue when only FixedLength is positive, and CheckCharacter narrows EAN-13 price values
 * before the base check.
 */
using System;
using Telrivia;
using Telrivia.SmaPri.Strings;

namespace Telrivia.SmaPri
{
	/// <summary>
	/// ƒoÅ[ƒR[Ažæ¾·é¬x¶¬ƒNƒ‰ƒX
	///  ƒoÅ[ƒR[Ažæ¾·é¬x¶¬ÌŠî–{Á«E“®ì‚ğ’è‹`‚µ‚Ü‚·B
	/// </summary>
	public class BarcodeFieldEntry : FieldEntry
	{
		/// <summary>
		/// Internal, so instances are created only inside this assembly; all state lives in the
		/// file data and finders handed to the base.
		/// </summary>
		internal BarcodeFieldEntry(FormatBarcodeFieldEntryFileData fileData,
																FormatItemFinder formatFinder, ProjectItemFinder projectFinder) : base(fileData, formatFinder, projectFinder)
		{
			// ˆ—‚È‚µ
		}

		/// <summary>
		/// Each getter re-reads and casts FileData, so the entry keeps no copy of these settings
		/// and always reflects the current file data.
		/// </summary>
		public BarcodeType BarcodeType
		{
			get
			{
				FormatBarcodeFieldEntryFileData fileData = (FormatBarcodeFieldEntryFileData)this.FileData;
				BarcodeType barcodeType = BarcodeTypeConverter.ValueOfFileData(fileData.BarcodeType);
				return barcodeType;
			}
		}

		public CheckDigitBehaviorType CheckDigitBehavior
		{
			get
			{
				FormatBarcodeFieldEntryFileData fileData = (FormatBarcodeFieldEntryFileData)this.FileData;
				CheckDigitBehaviorType checkDigitBehaviorType = CheckDigitBehaviorTypeConverter.ValueOfFileData(fileData.CheckDigitBehavior);
				return checkDigitBehaviorType;
			}
		}

		/// <summary>
		/// define clone function.
		/// </summary>
		public override object Clone()
		{
			// Relies on the base clone for all copying and only returns its result typed; this
			// class declares no fields of its own.
			BarcodeFieldEntry entry = (BarcodeFieldEntry)base.Clone();
			return entry;
		}

		public override string FieldName
		{
			get
			{
				FormatBarcodeFieldEntryFileData fileData = (FormatBarcodeFieldEntryFileData)this.FileData;
				string fieldName = fileData.InputName;
				return fieldName;
			}
		}

		public override int Length
		{
			get
			{
				FormatBarcodeFieldEntryFileData fileData = (FormatBarcodeFieldEntryFileData)this.FileData;
				int length = fileData.InputLength;
				return length;
			}
		}

		public override CharacterCheckType CharacterCheckType
		{
			get
			{
				CharacterCheckType type;
				FormatBarcodeFieldEntryFileData fileData = (FormatBarcodeFieldEntryFileData)this.FileData;
				// With no input length the field takes no input, so character checking is switched
				// off; LengthCheckType below follows the same rule.
				if (fileData.InputLength > 0)
				{
					type = CharacterCheckTypeConverter.ValueOfFileData(fileData.InputCharacterCheck);
				}
				else
				{
					type = CharacterCheckType.DontCare;
				}
				return type;
			}
		}

		public override LengthCheckType LengthCheckType
		{
			get
			{
				LengthCheckType type;
				FormatBarcodeFieldEntryFileData fileData = (FormatBarcodeFieldEntryFileData)this.FileData;
				if (fileData.InputLength > 0)
				{
					type = LengthCheckTypeConverter.ValueOfFileData(fileData.InputLengthCheck);
				}
				else
				{
					type = LengthCheckType.DontCare;
				}
				return type;
			}
		}

		public override string DefaultValue
		{
			get
			{
				string bestMatchValue;
				FormatBarcodeFieldEntryFileData fileData = (FormatBarcodeFieldEntryFileData)this.FileData;
				int inputLength = fileData.InputLength;

				if (inputLength > 0)
				{
					int fieldIdNumber = this.FieldIdNumber;
					FormatItemFinder formatFinder = this.FormatFinder;
					ProjectItemFinder projectFinder = this.ProjectFinder;
					// A new FieldValue is built on every read, with null as its last argument. The
					// previous value string it yields is the source that this getter, Prefix and
					// Suffix each slice.
					FieldValue fieldValue = new FieldValue(fieldIdNumber, formatFinder, projectFinder, null);
					string previousFieldValueString = fieldValue.GetPreviousFieldValueString(this);

					// InputStartPosition is 1-based; a stored value of 0 or less gives a negative
					// index and is rejected with a FieldValueException.
					int startPosition = fileData.InputStartPosition - 1;
					if (startPosition < 0)
					{
						throw new FieldValueException(ExceptionMessages.FieldValueBarcodeInvalidInputStartPosition);
					}
					try
					{
						// Example: InputStartPosition 3 and InputLength 4 give boundaries 2 and 6.
						// Prefix slices 0 to 2 and Suffix starts at 6, so the three pieces use
						// adjacent boundaries.
						bestMatchValue = SubstringBytes(previousFieldValueString, startPosition, startPosition + inputLength);
					}
					catch (FieldValueException)
					{
						// FieldValueException passes through unchanged; any other exception is
						// wrapped with its message and kept as inner exception, so callers see one
						// exception type.
						throw;
					}
					catch (Exception ex)
					{
						throw new FieldValueException(ex.Message, ex);
					}
					// A null slice becomes empty, so this getter never returns null.
					if (bestMatchValue == null)
					{
						bestMatchValue = String.Empty;
					}
				}
				else
				{
					bestMatchValue = String.Empty;
				}

				return bestMatchValue;
			}
		}

		public override string Prefix
		{
			get
			{
				string prefixFieldValueString;
				FormatBarcodeFieldEntryFileData fileData = (FormatBarcodeFieldEntryFileData)this.FileData;
				if (fileData.InputLength > 0)
				{
					int fieldIdNumber = this.FieldIdNumber;
					FormatItemFinder formatFinder = this.FormatFinder;
					ProjectItemFinder projectFinder = this.ProjectFinder;
					FieldValue fieldValue = new FieldValue(fieldIdNumber, formatFinder, projectFinder, null);
					string previousFieldValueString = fieldValue.GetPreviousFieldValueString(this);

					int startPosition = fileData.InputStartPosition - 1;
					if (startPosition < 0)
					{
						throw new FieldValueException(ExceptionMessages.FieldValueBarcodeInvalidInputStartPosition);
					}

					try
					{
						// At start position 1 there is nothing before the input portion, so the
						// slice call is skipped.
						if (startPosition > 0)
						{
							prefixFieldValueString = SubstringBytes(previousFieldValueString, 0, startPosition);
						}
						else
						{
							prefixFieldValueString = String.Empty;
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
				else
				{
					prefixFieldValueString = String.Empty;
				}

				return prefixFieldValueString;
			}
		}

		public override string Suffix
		{
			get
			{
				string suffixFieldValueString;
				FormatBarcodeFieldEntryFileData fileData = (FormatBarcodeFieldEntryFileData)this.FileData;
				if (fileData.InputLength > 0)
				{
					int fieldIdNumber = this.FieldIdNumber;
					FormatItemFinder formatFinder = this.FormatFinder;
					ProjectItemFinder projectFinder = this.ProjectFinder;
					FieldValue fieldValue = new FieldValue(fieldIdNumber, formatFinder, projectFinder, null);
					string previousFieldValueString = fieldValue.GetPreviousFieldValueString(this);

					int startPosition = fileData.InputStartPosition - 1;
					if (startPosition < 0)
					{
						throw new FieldValueException(ExceptionMessages.FieldValueBarcodeInvalidInputStartPosition);
					}
					int inputLength = fileData.InputLength;
					int endPositionInc = startPosition + inputLength;

					try
					{
						// Takes everything from the end of the input portion onward, using the
						// same boundary as DefaultValue's end.
						suffixFieldValueString = SubstringBytes(previousFieldValueString, endPositionInc);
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
				else
				{
					suffixFieldValueString = String.Empty;
				}

				return suffixFieldValueString;
			}
		}

		/// <summary>
		/// ef^î’lŒnƒtƒB[ƒ‹ƒhƒGƒ“ƒgƒŠ€–Ú‚ÉŠÖ‚·‚é‚à‚Ì‚ğæ“¾A‚Ü‚½‚ÍÝ’è‚µ‚Ü‚·B
		/// </summary>
		public override string Value
		{
			get
			{
				string ret;
				FormatBarcodeFieldEntryFileData fileData = (FormatBarcodeFieldEntryFileData)this.FileData;
				int inputLength = fileData.InputLength;
				int fixedLength = fileData.FixedLength;

				// Input fields use the stored base value, fixed fields return FixedValue, and a
				// field with neither yields null.
				if (inputLength > 0)
				{
					// wŠÔ@*Œê•ÛÛ@•\¦œŠOƒˆ‚µ‚Éœ‚¢‚Ä‚¢‚é@fixedLength=0
					ret = base.Value;
				}
				else if (fixedLength > 0)
				{
					// ŒÅ’è’li@fixedLength>0 fixedValue!=null
					ret = fileData.FixedValue;
				}
				else
				{
					ret = null;
				}
				return ret;
			}
			set
			{
				// The setter always stores through the base, even for a fixed field whose getter
				// ignores that stored value.
				base.Value = value;
			}
		}

		/// <summary>
		/// •¶š‹K§‚Ì“K—p (1.3.0)
		///  ‚İŠÔ‚ÌŒvZ‚É‚æ‚éƒtƒH[ƒ}ƒbƒg‚ÅÝ’è‰Â”\‚È•¶š”‚Â‚Ü‚è”XŒX‚Ì•ÏX‰Â”\‚È”‚Å‚ ‚é‚©‚ğ•‰’S‚·‚é‚Æ‚µ‚Ü‚·BĞµ¬Í‚Ì¼Ş°š¨°Ï½Ìß¨ØÒ”üÜ”.ÆÃÑ½¯Ï½Ûæ®Ä‚ÌŒvZ‚ğ“K—p‚·‚é‚æ‚¤‚È‚Ì‚Åî”ñ‚ş‚é‚æ‚¤‚¾‚ÆŒvZ‚É‚È‚é‚İŠÔ¨°Ï½Ìß¨ØÒŒŒÚ°Ä‚ÉŠÔŒX‚É( )‚ğŠÔ‚É•\¦‚³‚¹‚é‚±‚Æ‚É‚·‚éBÕŠ½°ÌßÙİ¸Î¨Ù‚ÈŠÔ¨°Ï½Ìß¨ØÒŒŒÚ°Ä‚É‚Í( ) = (20H)‚â“K–{‚È( ) = ……‚Í“ü‚ç‚È‚¢
		/// </summary>
		internal override void CheckCharacter(string value)
		{
			// A null value skips every check, including the base check.
			if (value == null)
			{
				return;
			}
			string strVal = value;
			BarcodeType bt = this.BarcodeType;
			if (bt == BarcodeType.Ean13Price)
			{
				try
				{
					System.Text.Encoding sjis = System.Text.Encoding.ASCII;
					string prefix = this.Prefix;
					if (prefix == null)
					{
						prefix = string.Empty;
					}

					// Round-tripping through ASCII turns each non-ASCII character into '?', so the
					// comparisons below only pass for pure ASCII strings; otherwise strVal stays
					// the full value.
					byte[] prefixBytes = sjis.GetBytes(prefix);
					string prefixS = sjis.GetString(prefixBytes);
					byte[] strValBytes = sjis.GetBytes(value);
					string strValS = sjis.GetString(strValBytes);
					if (prefixS == prefix)
					{
						if (strValS == value)
						{
							int prefixLength = prefix.Length;
							int strValLength = value.Length;
							// Leaves out the character at 0-based position 7 of prefix plus value.
							// Example: prefix "20" and value "12345X789012" give percentLength 5
							// ("12345") and yenStartIndex 6 ("789012"), so "X" is not checked. A
							// prefix of 8 or more characters keeps the whole value.
							int percentLength = Math.Min(strValLength, 7 - prefixLength);
							if (percentLength > 0)
							{
								strVal = value.Substring(0, percentLength);
							}
							else
							{
								strVal = string.Empty;
							}
							int yenStartIndex = Math.Max(0, 8 - prefixLength);
							if (yenStartIndex < strValLength)
							{
								strVal += value.Substring(yenStartIndex);
							}
						}
					}
				}
				catch
				{
				}
			}

			// Any exception in the EAN-13 block is swallowed, and the base check then runs on
			// strVal as it stood.
			base.CheckCharacter(strVal);
		}

		/// <summary>
		/// p³‚È“üÍq‚ÆŒ©‚È‚·€–ÚiŒÅ’èlˆÈŠO‚âƒ_ƒbƒVƒ…‚È‚Ç”ñ“üÍ‚Ìj‚Ì”»’è
		/// </summary>
		internal override bool IsInputItem
		{
			get
			{
				FormatBarcodeFieldEntryFileData fileData = (FormatBarcodeFieldEntryFileData)this.FileData;
				// Same InputLength test that gates the check types and the value slices above.
				bool isInputItem = fileData.InputLength > 0;
				return isInputItem;
			}
		}
	}
}
