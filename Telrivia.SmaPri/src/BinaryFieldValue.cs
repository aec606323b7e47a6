/*
 * Produces the printer command bytes for a binary field. The value bytes from the base class may
 * first be rewritten by sequence processing for the given page. They are then padded or cut to the
 * length stored in the file data. Clone only casts the copy made by the base class.
 */
using System;

namespace Telrivia.SmaPri
{
	/// <summary>
	/// バイナリフィールド値（中身はバイナリ）を表します。
	/// </summary>
	class BinaryFieldValue : FieldValue
	{
		/// <summary>
		/// 指定された拡張データ、書式アイテム検索オブジェクト及び拡張プロジェクト検索オブジェクトを持つBinaryFieldValueクラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="fileData">フィールド値（バイナリ）用拡張ファイルデータ</param>
		/// <param name="formatFinder">書式アイテム検索に用いられる書式アイテム検索オブジェクト</param>
		/// <param name="projectFinder">拡張プロジェクト検索に用いられる拡張プロジェクト検索オブジェクト</param>
		/// <exception cref="ArgumentNullException">引数に<c>null</c>が指定された場合にスローされます。</exception>
		internal BinaryFieldValue(FormatBinaryFieldValueFileData fileData, FormatItemFinder formatFinder, ProjectItemFinder projectFinder)
			: base(fileData, formatFinder, projectFinder)
		{
		}

		/// <summary>
		/// インスタンスと同じ値を持つ、新しいコピーを作成します。
		/// </summary>
		/// <returns>インスタンスと同じ値を持つ、新しいコピー</returns>
		public override object Clone()
		{
			BinaryFieldValue clone = (BinaryFieldValue)base.Clone();

			return clone;
		}

		/// <summary>
		/// プリンタで印刷する際のコマンド情報を、バイト配列形式で取得します。
		/// </summary>
		/// <param name="page">印刷ページ番号</param>
		/// <returns>プリンタで印刷する際のコマンド情報</returns>
		public override byte[] GetPrintCommand(int page)
		{
			byte[] printValueBytes = this.GetPrintValueBytes();

			FormatBinaryFieldValueFileData fileData = (FormatBinaryFieldValueFileData)this.FileData;

			FormatSequenceFieldValueFileData sequenceFileData = fileData.SequenceFieldValue;
			// Sequence processing needs both sequence settings and value bytes; otherwise the
			// bytes pass through unchanged.
			if (sequenceFileData != null && printValueBytes != null)
			{
				// 可変文字のコマンドを取得する。
				printValueBytes = this.ProcessSequence(printValueBytes, sequenceFileData, page);
			}

			// Length drives the sizing below. A length of zero or less skips both padding and
			// cutting, so the bytes are returned as they are, possibly null.
			int length = fileData.Length;

			// 印刷可能な情報が存在する場合
			if (length > 0 && printValueBytes != null)
			{
				FillingType filling = FillingTypeConverter.ValueOfFileData(fileData.Filling);

				// 入力文字数が印刷数より少なく、不足データを埋める方法が指定されている場合
				if (filling != FillingType.NotFill && length > printValueBytes.Length)
				{
					// Padding runs only when a filling mode is set and the bytes are shorter than
					// length. With NotFill, a 3-byte value and length 5 stay 3 bytes.
					printValueBytes = FormatItem.CopyBytes(printValueBytes, 0, new byte[] { }, 0, length, filling);
				}

				// 入力文字数より少なく印刷する場合
				if (length < printValueBytes.Length)
				{
					// Cutting runs after padding, so inside this branch the result is at most
					// length bytes. For example, an 8-byte value with length 5 keeps its first 5
					// bytes.
					byte[] destination = new byte[length];
					System.Array.Copy(printValueBytes, 0, destination, 0, destination.Length);
					printValueBytes = destination;
				}
			}

			return printValueBytes;
		}
	}
}
