/*
 * Gives read access to a Format's settings and field entries, with fixed fallbacks when no format
 * was given. Those fallbacks are a null version and encoding, an empty encoding name, a null tax
 * discount, and false for zero-price printing. FindFieldEntries and FieldEntries scan the format's
 * items in order and keep only the FieldEntry items.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Telrivia.SmaPri
{
	/// <summary>
	/// フォーマット項目検索クラス
	/// </summary>
	internal class FormatItemFinder
	{
		/// <summary>
		/// フォーマット
		/// </summary>
		private Format mFormat;
		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="format">フォーマット</param>
		public FormatItemFinder(Format format)
		{
			this.mFormat = format;
		}
		/// <summary>
		/// バージョン(ファイルデータ)
		/// </summary>
		/// <seealso cref="Format.mVersion"/>
		public Version Version
		{
			get { return (this.mFormat != null) ? this.mFormat.Version : null; }
		}
		/// <summary>
		/// 文字コード(ファイルデータ)
		/// </summary>
		public string EncodingName
		{
			get { return (this.mFormat != null) ? this.mFormat.EncodingName : string.Empty; }
		}
		/// <summary>
		/// 文字コード
		/// </summary>
		public Encoding Encoding
		{
			get { return (this.mFormat != null) ? this.mFormat.Encoding : null; }
		}
		/// <summary>
		/// 粗利率(ファイルデータ)
		/// </summary>
		/// <seealso cref="Format.mTaxDiscountPercent"/>
		public decimal? TaxDiscountPercent
		{
			get { return (this.mFormat != null) ? this.mFormat.TaxDiscountPercent : (decimal?)null; }
		}
		/// <summary>
		/// 0円印刷の有無(ファイルデータ)
		/// </summary>
		public bool ZeroPricePrinting
		{
			get { return (this.mFormat != null) ? this.mFormat.ZeroPricePrinting : false; }
		}
		/// <summary>
		/// フィールド項目を検索
		/// </summary>
		/// <param name="idNumber">項目識別番号</param>
		/// <returns>フィールド項目一覧</returns>
		/// <seealso cref="FieldEntry.FieldIdNumber"/>
		public IList<FieldEntry> FindFieldEntries(int idNumber)
		{
			// A new list is built on every call. It is empty when there is no format or when no
			// entry has the given number, and several entries may share one number.
			List<FieldEntry> list = new List<FieldEntry>();
			if (this.mFormat != null)
			{
				foreach (FormatItem item in this.mFormat.Items)
				{
					FieldEntry fieldEntry = (item is FieldEntry) ? (FieldEntry)item : null;
					if (fieldEntry != null && fieldEntry.FieldIdNumber == idNumber) 
					{
						list.Add(fieldEntry);
					}
				}
			}
			return list;
		}
		/// <summary>
		/// フィールド項目一覧の取得
		/// </summary>
		/// <seealso cref="FindFieldEntries"/>
		public IList<FieldEntry> FieldEntries
		{
			get
			{
				// Built anew on each read, so adding to or removing from the returned list does
				// not change the format's items.
				List<FieldEntry> list = new List<FieldEntry>();
				if (this.mFormat != null)
				{
					foreach (FormatItem item in this.mFormat.Items)
					{
						if (item is FieldEntry)
						{
							list.Add((FieldEntry)item);
						}
					}
				}
				return list;
			}
		}
		/// <summary>
		/// 現在の日時
		/// </summary>
		public DateTime CurrentDateTime
		{
			get
			{
				DateTime? dateTime = (this.mFormat != null) ? this.mFormat.CurrentDateTime : (DateTime?)null;
				// Falls back to the clock when there is no format or the format's value is null,
				// so two reads may return different times.
				return dateTime ?? DateTime.Now;
			}
		}
	}
}
