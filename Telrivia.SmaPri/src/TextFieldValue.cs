/*
 * Builds the printer command bytes for one text field. GetPrintCommand starts from the field's
 * print string, or from "1" on pages after the first when the field has a fixed quantity. It
 * encodes the string, runs sequence processing, applies a fixed byte length and decodes the result
 * back to text. Without font-drawing settings, it encodes that text after optional character
 * wrapping. With them, it renders the text through FontDrawing using a font file from the project
 * and returns a graphic command. Encode, with its round-trip check, reports the first character
 * the format's encoding cannot represent, and other failures are rethrown as FieldValueException.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;

using Telrivia.SmaPri.Drawing;
using Telrivia.SmaPri.Strings;

namespace Telrivia.SmaPri
{
	/// <summary>
	/// 各印字要素情報を取得するクラスです。(テキスト編集フィールド)
	/// </summary>
	internal class TextFieldValue : FieldValue
	{
		/// <summary>
		/// <see cref="TextFieldValue" /> の新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="fileData">各印字要素情報</param>
		/// <param name="formatFinder">各印字要素取得クラス</param>
		/// <param name="projectFinder">プロジェクトファイル情報取得クラス</param>
		internal TextFieldValue (
			FormatTextFieldValueFileData fileData,
			FormatItemFinder formatFinder,
			ProjectItemFinder projectFinder) : base (fileData, formatFinder, projectFinder)
		{
		}

		#region メソッド

		#region public メソッド

		/// <summary>
		/// <see cref="TextFieldValue" /> インスタンスの現在のインスタンスのコピーを作成します。
		/// </summary>
		/// <returns>
		/// <see cref="TextFieldValue" /> インスタンスのコピー
		/// </returns>
		public override Object Clone ()
		{
			return (TextFieldValue) base.Clone ();
		}

		/// <summary>
		/// プリンタに送信するための印字命令を取得します。
		/// </summary>
		/// <param name="page">ページ番号(0オリジン)</param>
		/// <returns>印字命令データ</returns>
		/// <exception cref="FieldValueException">
		/// 印字命令データの取得過程で処理が失敗した場合に出力されます。
		/// </exception>
		public override Byte[] GetPrintCommand (Int32 page)
		{
			Byte[] printCommand;
			FormatTextFieldValueFileData fileData = (FormatTextFieldValueFileData) this.FileData;
			FormatItemFinder formatFinder = this.FormatFinder;
			ProjectItemFinder projectFinder = this.ProjectFinder;

			try
			{
				String stringValue;
				// For a fixed-quantity field, only page 0 computes the real value; every later
				// page falls through to the literal "1" below.
				Boolean isQuantity = fileData.IsQuantity;

				// 数量固定ではないか 又は 先頭ページ
				if (page == 0 || isQuantity == false)
				{
					stringValue = this.GetPrintValueString ();
					Encoding encoding = formatFinder.Encoding;
					String workStringValue = FormatItem.ToPrintString (stringValue, encoding, false);
					Byte[] byteValue = this.Encode (workStringValue, encoding, false);

					FormatSequenceFieldValueFileData sequenceFieldValue = fileData.SequenceFieldValue;
					Boolean updateFinalByteValue = false;

					// 連番の場合は処理
					if (sequenceFieldValue != null)
					{
						// Sequence processing rewrites the bytes for this page, so the flag forces
						// the string to be rebuilt from the changed bytes further down.
						byteValue = this.ProcessSequence (byteValue, sequenceFieldValue, page);
						updateFinalByteValue = true;
					}

					// A positive Length fixes the byte count. For example, with Length 5 the
					// 2-byte value "AB" is extended to 5 bytes by CopyBytes unless filling is
					// NotFill, and a 7-byte value is cut to its first 5 bytes. The cut counts
					// bytes, not characters.
					Int32 dataLength = fileData.Length;

					// 指定バイト数で有効な場合
					if (dataLength > 0)
					{
						FillingType fillingType = FillingTypeConverter.ValueOfFileData (fileData.Filling);

						// 不足するバイト数が存在する場合
						if (fillingType != FillingType.NotFill && dataLength > byteValue.Length)
						{
							byteValue = FormatItem.CopyBytes (byteValue, 0, new Byte[0], 0, dataLength, fillingType);
							updateFinalByteValue = true;
						}
						// 超過するバイト数が存在する場合
						if (dataLength < byteValue.Length)
						{
							Byte[] bytes = new Byte[dataLength];
							Array.Copy (byteValue, 0, bytes, 0, bytes.Length);

							byteValue = bytes;
							updateFinalByteValue = true;
						}
					}

					if (updateFinalByteValue)
					{
						// The checked Encode result is discarded; the call only throws for
						// unencodable characters in the pre-processing text. The decoded bytes
						// then replace stringValue, so later steps see the sequenced, padded or
						// truncated text.
						this.Encode (workStringValue, encoding, true);
						stringValue = this.Decode (byteValue, encoding);
					}
				}
				else
				{
					stringValue = "1";
				}

				// A null settings object selects plain encoded text; any other value renders the
				// text as graphics.
				FormatFontDrawingSettingsFileData settings = fileData.FontDrawingSettings;

				// フォント描画機能が無効
				if (settings == null)
				{
					Encoding encoding = formatFinder.Encoding;
					stringValue = FormatItem.ToPrintString (stringValue, encoding, true);

					// 文字折り返しが有効
					FormatCharacterWrapSettingsFileData characterWrapSettings = fileData.CharacterWrapSettings;
					if (characterWrapSettings != null)
					{
						stringValue = WrapCharacter (stringValue, characterWrapSettings, encoding);
					}

					// バーコードではなく、スペースのみの場合は空文字で描画する
					Boolean isBarcode = this.IsBarcodeValue;
					// A non-barcode field holding only whitespace is sent as an empty string,
					// while a barcode field keeps its spaces.
					if (isBarcode == false)
					{
						String sapceTrim = stringValue.Trim ();
						if (sapceTrim.Length <= 0)
						{
							stringValue = String.Empty;
						}
					}

					// The checked encode makes the final text throw FieldValueException if any
					// character does not survive the round trip through the encoding.
					printCommand = Encode (stringValue, encoding, true);

				}
				// フォント描画機能が有効
				else
				{
					String lineFeedString = settings.LineFeedString;
					// 改行文字列変換が有効
					if (String.IsNullOrEmpty (lineFeedString) == false)
					{
						// The configured line-feed string is turned into "\r", the same separator
						// that WrapCharacter splits on.
						stringValue = stringValue.Replace (lineFeedString, "\r");
					}

					Int32 fontId = settings.FontIdNumber;
					// FindFontInfo is consulted only when no file is found, and only to build a
					// clearer error message that includes the font name when one exists.
					FileInfo fontFile = projectFinder.FindFontFile (fontId);

					if (fontFile == null)
					{
						EmbeddedFontInfo fontInfo = projectFinder.FindFontInfo (fontId);

						String message;
						// フォントファイルに対応するフォント情報が存在しない場合
						if (fontInfo == null)
						{
							message = ExceptionMessages.FieldValueFontNotFound;
						}
						else
						{
							message = String.Format (
								CultureInfo.InvariantCulture,
								ExceptionMessages.FieldValueFontNotFoundWithName,
								fontInfo.Name
							);
						}

						throw new FieldValueException (message);
					}

					Int32 fieldWidth = settings.FieldWidth;
					Int32 fieldHeight = settings.FieldHeight;
					Int32 textSize = settings.FontHeight;
					// A NaN width scale factor is treated as unset and becomes 1, so the text is
					// not stretched.
					Single textScaleX = Single.IsNaN (settings.FontWidthScaleFactor) ? 1f : settings.FontWidthScaleFactor;
					HorizontalAlignmentType horizontalAlignment = HorizontalAlignmentTypeConverter.ValueOfFileData (
						settings.HorizontalAlignment
					);
					VerticalAlignmentType verticalAlignment = VerticalAlignmentTypeConverter.ValueOfFileData (
						settings.VerticalAlignment
					);

					Int32 maxByteCountPerLine = settings.MaxByteCountPerLine;
					Boolean characterWrap = settings.CharacterWrap;
					String lineFeedableCharacters = settings.LineFeedableCharacters;
					Int32 characterPitch = settings.CharacterPitch;
					Int32 lineFeedPitch = settings.LineFeedPitch;
					Boolean bold = settings.Bold;
					Boolean italic = settings.Italic;
					Boolean underline = settings.Underline;
					Boolean strikethrough = settings.Strikethrough;

					// DrawText must run before GetGraphicCommand, and both must run inside the
					// using block, because the drawing is disposed on exit.
					using (FontDrawing drawing = new FontDrawing (fieldWidth, fieldHeight))
					{
						drawing.FontFile = fontFile;
						drawing.TextSize = textSize;
						drawing.TextScaleX = textScaleX;
						drawing.HorizontalAlignment = horizontalAlignment;
						drawing.VerticalAlignment = verticalAlignment;
						// A non-positive byte limit leaves the per-line limit of the drawing
						// untouched.
						if (maxByteCountPerLine > 0)
						{
							drawing.SetMaxByteCountPerLine (maxByteCountPerLine, formatFinder.Encoding);
						}
						drawing.CharacterWrap = characterWrap;
						drawing.LineFeedableCharacters = lineFeedableCharacters;
						drawing.CharacterPitch = characterPitch;
						drawing.LineFeedPitch = lineFeedPitch;
						drawing.Bold = bold;
						drawing.Italic = italic;
						drawing.Underline = underline;
						drawing.Strikethrough = strikethrough;

						drawing.DrawText (stringValue);

						printCommand = drawing.GetGraphicCommand ();
					}
				}
			}
			catch (FieldValueException)
			{
				// 予期している例外の場合は、再度スロー
				throw;
			}
			catch (Exception ex)
			{
				// 予期していない例外の場合は、FieldValueExceptionに変換
				throw new FieldValueException (ex.Message, ex);
			}
			return printCommand;
		}

		#endregion

		#region private メソッド

		/// <summary>
		/// 文字単位の折り返しを行います。
		/// </summary>
		/// <param name="stringValue">元となる文字列データ</param>
		/// <param name="characterWrapSettings">文字単位折り返し情報</param>
		/// <param name="encoding">文字列エンコーディング情報</param>
		/// <returns>整形後の文字列データ</returns>
		private static String WrapCharacter (
			String stringValue,
			FormatCharacterWrapSettingsFileData characterWrapSettings,
			Encoding encoding)
		{
			Int32 fieldWidth;
			Int32 fieldHeight;
			Int32 characterWidth;
			Int32 characterHeight;

			Int32 fieldHorizontalAbsoluteDisplacement;
			Int32 fieldVerticalAbsoluteDisplacement;
			// In vertical mode the field's width and height are swapped, as are the two
			// displacements, so the loop below always measures along the line direction and stacks
			// lines across it.
			Boolean vertical = characterWrapSettings.Vertical;

			String lineFeedString = characterWrapSettings.LineFeedString;
			// 改行文字列変換が有効
			if (String.IsNullOrEmpty (lineFeedString) == false)
			{
				// 組込みのフィールド文字列処理に対応する改行文字に置換
				stringValue = stringValue.Replace (lineFeedString, "\r");
			}

			Int32 horizontalDisplacement = characterWrapSettings.HorizontalDisplacement;
			Int32 verticalDisplacement = characterWrapSettings.VerticalDisplacement;

			// 縦組みが有効
			if (vertical)
			{
				fieldWidth = characterWrapSettings.FieldHeight;
				fieldHeight = characterWrapSettings.FieldWidth;
				
				characterWidth = characterWrapSettings.CharacterHeight;
				// 縦組の場合は、全角半角が関係なく1文字の最大バイト数は2byte幅
				characterHeight = characterWrapSettings.CharacterWidth * 2; 
				
				fieldHorizontalAbsoluteDisplacement = Math.Abs (verticalDisplacement);
				fieldVerticalAbsoluteDisplacement = Math.Abs (horizontalDisplacement);
			}
			// 縦組みが無効
			else
			{
				fieldWidth = characterWrapSettings.FieldWidth;
				fieldHeight = characterWrapSettings.FieldHeight;

				characterWidth = characterWrapSettings.CharacterWidth;
				characterHeight = characterWrapSettings.CharacterHeight;

				fieldHorizontalAbsoluteDisplacement = Math.Abs (horizontalDisplacement);
				fieldVerticalAbsoluteDisplacement = Math.Abs (verticalDisplacement);
			}

			Int32 characterPitch = characterWrapSettings.CharacterPitch;
			Int32 lineFeedPitch = characterWrapSettings.LineFeedPitch;

			// フィールド幅と文字幅が有効の場合のみ
			if (fieldWidth > 0 && characterWidth > 0)
			{
				// 改行文字列によって、段落の配列を取得
				String[] paragraphs = stringValue.Split (new String[] { "\r" }, StringSplitOptions.None);
				stringValue = String.Empty;

				// The position starts at one character height, the bottom of the first line. A
				// line is emitted only while that position plus the vertical displacement stays
				// within the field height. Paragraphs or text beyond the last line that fits are
				// dropped.
				Int32 fieldVerticalPosition = characterHeight;
				for (Int32 paragraphIndex = 0; paragraphIndex < paragraphs.Length; paragraphIndex++)
				{
					// フィールド高さを超える場合は中断
					if (fieldVerticalPosition + fieldVerticalAbsoluteDisplacement > fieldHeight)
					{
						break;
					}

					String sentence = String.Empty;
					String paragraph = paragraphs[paragraphIndex];
					while (paragraph.Length > 0)
					{
						// フィールド高さを超える場合は中断
						if (fieldVerticalPosition + fieldVerticalAbsoluteDisplacement > fieldHeight)
						{
							break;
						}

						Int32 lineFeedPosition = 0;
						Int32 breakIndex = 0;
						// Width accumulates per character, with pitch added before every character
						// except the first. For example, with horizontal mode, fieldWidth 100,
						// characterWidth 10, pitch 2, no displacement and 1-byte characters, the
						// running widths are 10, 22, …, 94, then 106 at index 8, so breakIndex
						// becomes 8 and each line holds 8 characters. A 2-byte character counts
						// 20.
						for (Int32 characterIndex = 0; characterIndex < paragraph.Length && breakIndex <= 0; characterIndex++)
						{
							// 文字ピッチが有効の場合
							if (lineFeedPosition > 0)
							{
								lineFeedPosition += characterPitch;
							}

							// 縦組みの場合は、全角半角が関係なく1文字の最大バイト数は2byte幅
							if (vertical)
							{
								lineFeedPosition += characterWidth;
							}
							// 縦組みが無効の場合はバイト数に応じて処理
							else
							{
								String character = paragraph.Substring (characterIndex, 1);
								Byte[] byteValue = encoding.GetBytes (character);

								lineFeedPosition += characterWidth * byteValue.Length;
							}

							// フィールド内に文字が収まらない場合は改行
							if (fieldWidth < lineFeedPosition + fieldHorizontalAbsoluteDisplacement)
							{
								breakIndex = characterIndex;
							}
						}

						if (sentence.Length > 0)
						{
							sentence += "\r";
						}

						// breakIndex stays 0 only when nothing overflows after the first
						// character. A line therefore always takes at least one character, and a 0
						// means the rest of the paragraph fits on this line.
						if (breakIndex <= 0)
						{
							sentence += paragraph;
							paragraph = String.Empty;
						}
						else
						{
							sentence += paragraph.Substring (0, breakIndex);
							paragraph = paragraph.Substring (breakIndex);
						}

						// Each emitted line moves the position down by one character height plus
						// the line-feed pitch.
						fieldVerticalPosition += characterHeight + lineFeedPitch;
					}

					// 自動改行で取得した文字列長が0の場合
					if (sentence.Length <= 0)
					{
						fieldVerticalPosition += characterHeight + lineFeedPitch;
					}

					// Paragraphs are joined again with "\r", so blank paragraphs keep their line
					// breaks.
					if (paragraphIndex >= 1)
					{
						stringValue += "\r";
					}
					stringValue += sentence;
				}
			}

			return stringValue;
		}

		/// <summary>
		/// 文字列のエンコードを行います。
		/// </summary>
		/// <param name="stringValue">エンコード対象の文字列</param>
		/// <param name="encoding">文字列エンコーディング</param>
		/// <param name="encodingErrorCheck">エンコードエラーのチェックを行うか</param>
		/// <returns>エンコードされた印字命令バイト配列</returns>
		/// <exception cref="FieldValueException">
		/// 文字列のエンコードエラーが発生した場合に出力されます。
		/// </exception>
		private Byte[] Encode (String stringValue, Encoding encoding, Boolean encodingErrorCheck)
		{
			// When the round-trip check is off, the bytes are returned as the encoding produced
			// them, including any substituted characters.
			Byte[] byteValue = encoding.GetBytes (stringValue);

			// エンコードエラーの検証が有効
			if (encodingErrorCheck)
			{
				// The bytes are decoded back and compared with the input. Any difference means the
				// encoding replaced a character it could not represent.
				String decodedString = encoding.GetString (byteValue);
				
				// 文字列が変更されている場合
				if (decodedString != stringValue)
				{
					Char[] changedChars = decodedString.ToCharArray ();
					Char[] originalChars = stringValue.ToCharArray ();

					Int32 encodingErrorIndex = -1;
					Int32 encodingErrorCount;
					
					// 置換された文字列の位置を決定
					for (encodingErrorCount = 0; encodingErrorCount < changedChars.Length && encodingErrorCount < originalChars.Length; encodingErrorCount++)
					{
						if (changedChars[encodingErrorCount] != originalChars[encodingErrorCount])
						{
							encodingErrorIndex = encodingErrorCount;
							break;
						}
					}

					Boolean isSurrogatePair =
						encodingErrorIndex >= 0 &&
						encodingErrorIndex + 1 < originalChars.Length &&
						Char.IsSurrogatePair (originalChars[encodingErrorIndex], originalChars[encodingErrorIndex + 1])
					;

					Int32 encodingErrorCharCount = isSurrogatePair ? 2 : 1;
					String encodingErrorChar = stringValue.Substring (encodingErrorIndex, encodingErrorCharCount);

					String message = String.Format (
						CultureInfo.InvariantCulture,
						ExceptionMessages.FieldValueInvalidCharacter,
						encodingErrorChar
					);
					throw new FieldValueException (message);
				}
			}

			return byteValue;
		}

		/// <summary>
		/// バイト配列を文字列にデコードします。
		/// </summary>
		/// <param name="byteValue">デコード対象のバイト配列</param>
		/// <param name="encoding">文字列エンコーディング</param>
		/// <returns>デコードされた文字列</returns>
		private String Decode (Byte[] byteValue, Encoding encoding)
		{
			String stringValue = encoding.GetString (byteValue);
			return stringValue;
		}

		#endregion

		#endregion

		#region プロパティ

		#region internal プロパティ

		/// <summary>
		/// 連番かどうかを取得します。
		/// </summary>
		internal Boolean IsSequenceValue
		{
			get
			{
				FormatTextFieldValueFileData fileData = (FormatTextFieldValueFileData) this.FileData;
				FormatSequenceFieldValueFileData sequenceFieldValue = fileData.SequenceFieldValue;

				// 連番が設定されている場合はtrue、設定されていない場合はfalse
				Boolean isSequenceValue = (sequenceFieldValue != null) ? true : false;
				return isSequenceValue;
			}
		}

		/// <summary>
		/// バーコードかどうかを取得します。
		/// </summary>
		internal Boolean IsBarcodeValue
		{
			get
			{
				FormatItemFinder formatFinder = this.FormatFinder;
				Int32 fieldIdNumber = this.FieldIdNumber;
	
				Boolean isBarcode = false;
				// This scans every field entry in the format for one with this field's ID that is
				// a BarcodeFieldEntry. It returns false if no such entry exists.
				foreach (FieldEntry fieldEntry in formatFinder.FieldEntries)
				{
					Int32 idNumber = fieldEntry.FieldIdNumber;
					
					// フィールドIDが一致 かつ バーコード情報
					if (fieldIdNumber == idNumber && fieldEntry is BarcodeFieldEntry)
					{
						isBarcode = true;
						break;
					}
				}

				return isBarcode;
			}
		}
		#endregion

		#region public プロパティ

		/// <summary>
		/// 数量固定かどうかを取得します。
		/// </summary>
		public Boolean IsQuantity
		{
			get
			{
				FormatTextFieldValueFileData fileData = (FormatTextFieldValueFileData) this.FileData;

				Boolean isQuantity;
				// 各印字要素の情報データが存在しない場合、falseを返却
				if (fileData == null)
				{
					isQuantity = false;
				}
				else
				{
					isQuantity = fileData.IsQuantity;
				}

				return isQuantity;
			}
		}

		#endregion

		#endregion
	}
}
