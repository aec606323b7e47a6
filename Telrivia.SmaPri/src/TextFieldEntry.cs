/*
 * Exposes a text input field's settings, read from FormatTextFieldEntryFileData. InputLength
 * decides whether the entry is an input item. With a positive length, the configured character and
 * length checks and the value held by the base class are used. With zero or less, both checks
 * report DontCare and Value falls back to the fixed value or null. Each property casts FileData
 * again on every access instead of caching, and Clone only casts the copy made by the base class.
 */
using System;

namespace Telrivia.SmaPri
{
	/// <summary>
	/// 文字入力フィールドを表します。
	/// </summary>
	public class TextFieldEntry : FieldEntry
	{
		/// <summary>
		/// 指定された拡張データ、書式アイテム検索オブジェクト及び拡張プロジェクト検索オブジェクトを持つTextFieldEntryクラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="fileData">文字入力フィールド用拡張ファイルデータ</param>
		/// <param name="formatFinder">書式アイテム検索に用いられる書式アイテム検索オブジェクト</param>
		/// <param name="projectFinder">拡張プロジェクト検索に用いられる拡張プロジェクト検索オブジェクト</param>
		/// <exception cref="ArgumentNullException">引数に<c>null</c>が指定された場合にスローされます。</exception>
		internal TextFieldEntry(FormatTextFieldEntryFileData fileData, FormatItemFinder formatFinder, ProjectItemFinder projectFinder)
			: base(fileData, formatFinder, projectFinder)
		{
		}

		/// <summary>
		/// インスタンスと同じ値を持つ、新しいコピーを作成します。
		/// </summary>
		/// <returns>インスタンスと同じ値を持つ、新しいコピー</returns>
		public override object Clone()
		{
			TextFieldEntry clone = (TextFieldEntry)base.Clone();

			return clone;
		}

		#region - Property -

		/// <summary>
		/// フィールド項目名を取得します。
		/// </summary>
		public override string FieldName
		{
			get 
			{
				FormatTextFieldEntryFileData fileData = (FormatTextFieldEntryFileData)this.FileData;
				string name = fileData.InputName;

				return name;
			}
		}

		/// <summary>
		/// 入力文字数を取得します。
		/// </summary>
		public override int Length
		{
			get 
			{
				FormatTextFieldEntryFileData fileData = (FormatTextFieldEntryFileData)this.FileData;
				int length = fileData.InputLength;

				return length; 
			}
		}

		/// <summary>
		/// 入力文字種チェックタイプを取得します。
		/// </summary>
		public override CharacterCheckType CharacterCheckType
		{
			get 
			{
				CharacterCheckType type;

				FormatTextFieldEntryFileData fileData = (FormatTextFieldEntryFileData)this.FileData;

				// Checks apply only to input items. With InputLength 0, the stored character check
				// setting is ignored and DontCare is returned.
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

		/// <summary>
		/// 入力文字数チェックタイプを取得します。
		/// </summary>
		public override LengthCheckType LengthCheckType
		{
			get 
			{
				LengthCheckType type;

				FormatTextFieldEntryFileData fileData = (FormatTextFieldEntryFileData)this.FileData;

				// Same rule as the character check: only a positive InputLength lets the stored
				// length check take effect.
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
		/// <summary>
		/// 文字入力フィールド値の既定値を取得します。
		/// </summary>
		public override string DefaultValue
		{
			get 
			{
				FormatTextFieldEntryFileData fileData = (FormatTextFieldEntryFileData)this.FileData;

				string value = fileData.InputDefaultValue;
				// A missing default becomes an empty string, so this property does not return
				// null.
				if (value == null) { value = String.Empty; }

				return value; 
			}
		}

		/// <summary>
		/// 文字入力フィールド値を取得または設定します。
		/// </summary>
		public override string Value
		{
			get
			{
				string value;

				FormatTextFieldEntryFileData textFieldEntryFileData = (FormatTextFieldEntryFileData)this.FileData;
				int inputLength = textFieldEntryFileData.InputLength;
				string fixedValue = textFieldEntryFileData.FixedValue;

				// Input items use the value held by the base class; otherwise the fixed value is
				// used. So InputLength 0 with FixedValue "ABC" gives "ABC", and an empty fixed
				// value gives null.
				if (inputLength > 0)
				{
					value = base.Value;
				}
				else if (fixedValue.Length > 0)
				{
					value = textFieldEntryFileData.FixedValue;
				}
				else
				{
					value = null;
				}

				return value;
			}
			set
			{
				// The setter forwards to the base class for every entry, but the getter reads that
				// value only when InputLength is positive, so a value set on a non-input entry is
				// not returned.
				base.Value = value;
			}
		}

		/// <summary>
		/// 入力項目フラグを取得します。
		/// </summary>
		internal override bool IsInputItem
		{
			get 
			{
				FormatTextFieldEntryFileData fileData = (FormatTextFieldEntryFileData)this.FileData;

				// Uses the same positive-InputLength test that gates the check types and the Value
				// getter.
				bool isInputItem = fileData.InputLength > 0;

				return isInputItem;
			}
		}

		#endregion
	}
}
