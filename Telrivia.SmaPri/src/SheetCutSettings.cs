/*
 * Holds the sheet feed and cut setting of a print format. This is an optional user value checked
 * against the file's maximum, with the file's default used when none is set. GetCommands turns
 * that value into a cut flag for one page and substitutes it into each command template from the
 * file data, producing the device commands for that page.
 */
using Telrivia.SmaPri.Strings;
using System.Collections.Generic;
using System.Globalization;

namespace Telrivia.SmaPri
{
	/// <summary>
	/// 印字の「紙送り・カット制御」を表すクラスです。
	/// </summary>
	public class SheetCutSettings : FormatSettings
	{
		/// <summary>
		/// Null means unset; GetCommands then falls back to DefaultValue.
		/// </summary>
		private int? mValue;

		internal SheetCutSettings(FormatSheetCutSettingsFileData fileData, FormatItemFinder formatFinder, ProjectItemFinder projectFinder)
			: base(fileData, formatFinder, projectFinder)
		{ }

		/// <summary>
		/// データのクローンを生成します。
		/// </summary>
		/// <returns>クローンを格納した新しいオブジェクト。</returns>
		public override object Clone()
		{
			SheetCutSettings retval = (SheetCutSettings)base.Clone();
			return retval;
		}

		/// <summary>
		/// 紙送り・カット制御のデバイスへのコマンドを取得します。
		/// </summary>
		/// <returns>取得したコマンドリスト。</returns>
		internal override Command[] GetCommands(int page, int pageCount)
		{
			Command[] retval;
			int? value = Value;
			if (!value.HasValue)
			{
				value = DefaultValue;
			}
			if (!value.HasValue)
			{
				retval = new Command[0];
			}
			else if (value < 0)
			{
				// Negative values produce no commands at all.
				retval = new Command[0];
			}
			else
			{
				FormatItemFinder fileFinder = FormatFinder;
				ProjectItemFinder projectFinder = ProjectFinder;
				// A positive value acts as a cut interval and is reduced to 1 (cut) or 0 (no cut)
				// for this page. For example, with value 3 and 7 pages, pages 3 and 6 give 1, page
				// 7 gives 1 only when AutoEjectionCut is on, and the rest give 0. With page 0 or
				// value 0, the value is passed through unchanged.
				if (page > 0 && value > 0)
				{
					// Without a known page count, nothing is cut.
					if (pageCount <= 0)
					{
						value = 0;
					}
					else if ((page % value) == 0)
					{
						value = 1;
					}
					else if ((page == pageCount) && (projectFinder.AutoEjectionCut))
					{
						value = 1;
					}
					else
					{
						value = 0;
					}
				}
				FormatSheetCutSettingsFileData fileData = (FormatSheetCutSettingsFileData)FileData;
				string substitutionString = fileData.SubstitutionString;
				string sValue = value.ToString();
				IList<FormatCommandFileData> commands = fileData.Commands;
				retval = new Command[commands.Count];
				for (int i = 0; i < retval.Length; i++)
				{
					retval[i] = new Command(commands[i], fileFinder, projectFinder);
					// In each command, the placeholder named by SubstitutionString is replaced
					// with the decimal text of the computed value.
					retval[i].PutSubstitution(substitutionString, sValue);
				}
			}
			return retval;
		}
		
		#region プロパティ
		/// <summary>
		/// 設定可能な最大値を取得します。
		/// </summary>
		public int MaxValue
		{
			get
			{
				FormatSheetCutSettingsFileData fileData = (FormatSheetCutSettingsFileData)FileData;
				int retval = fileData.MaxValue;
				return retval;
			}
		}
		/// <summary>
		/// デフォルトの値を取得します。
		/// </summary>
		public int DefaultValue
		{
			get
			{
				FormatSheetCutSettingsFileData fileData = (FormatSheetCutSettingsFileData)FileData;
				int retval = fileData.DefaultValue;
				return retval;
			}
		}
		/// <summary>
		/// 値を取得または設定します。
		/// </summary>
		/// <exception cref="InputCheckException"><b>インプットチェック例外</b><br/>範囲チェックエラー：値は0以上の整数を入力して下さい。最大値は{0}で設定して下さい。</exception>
		public int? Value
		{
			get { return mValue; }
			set
			{
				if (value != null)
				{
					// Null skips the check, so clearing the value is always allowed.
					CheckValue(value.Value);
				}
				mValue = value;
			}
		}

		public bool IsValueSet
		{
			get
			{
				return Value != null;
			}
		}
		#endregion

		/// <summary>
		/// インプットチェックを行います。
		/// </summary>
		/// <param name="value">渡す値。</param>
		protected void CheckValue(int value)
		{
			int maxValue = MaxValue;
			// Only values above MaxValue are rejected; negative values pass here and later produce
			// no commands.
			if (maxValue < value)
			{
				string errorMessage = string.Format(CultureInfo.InvariantCulture,
					ExceptionMessages.InputCheckSheetCutInvalidValue,
					maxValue);
				throw new InputCheckException(errorMessage);
			}
		}
	}
}
