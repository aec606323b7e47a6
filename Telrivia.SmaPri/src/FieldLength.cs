/*
 * Prints how many bytes a field's print value takes, as ASCII decimal digits, in place of the
 * value itself; the page argument is not used.
 */
using System;
using System.Globalization;
using System.Text;

namespace Telrivia.SmaPri
{
	/// <summary>
	/// フィールド値のバイト数（10進の数字）を印字するアイテムを表します。
	/// </summary>
	class FieldLength : FieldValue
	{
		/// <summary>
		/// 指定された拡張データ、書式アイテム検索オブジェクト及び拡張プロジェクト検索オブジェクトを持つFieldLengthクラスの新しいインスタンスを初期化します。
		/// </summary>
		internal FieldLength(FormatFieldLengthFileData fileData, FormatItemFinder formatFinder, ProjectItemFinder projectFinder)
			: base(fileData, formatFinder, projectFinder)
		{
		}

		/// <summary>
		/// プリンタで印刷する際のコマンド情報を、バイト配列形式で取得します。
		/// </summary>
		/// <param name="page">印刷ページ番号</param>
		/// <returns>フィールド値のバイト数</returns>
		public override byte[] GetPrintCommand(int page)
		{
			byte[] printValueBytes = this.GetPrintValueBytes();
			// A null value counts as zero bytes and prints "0"; a 12-byte value prints the two
			// bytes "12".
			int length = (printValueBytes == null) ? 0 : printValueBytes.Length;
			return Encoding.ASCII.GetBytes(length.ToString(CultureInfo.InvariantCulture));
		}
	}
}
