/*
 * Turns a graphic field into output built from a bitmap. GetPrintBitmap scans the format's field
 * entries for table and graphic entries that supply a bitmap. GetPrintGraphic serializes that
 * bitmap through a memory stream for saving. GetPrintCommand feeds every pixel into a
 * GraphicCommand to produce printer command bytes. Failures in saving, in command generation and
 * UnsupportedEncodingException during the scan are all rethrown as FieldValueException. Clone only
 * casts the copy made by the base class.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Telrivia.SmaPri.Strings;

namespace Telrivia.SmaPri
{
	/// <summary>
	/// グラフィックフィールド値（中身はグラフィック）を表します。
	/// </summary>
	class GraphicFieldValue : FieldValue
	{
		/// <summary>
		/// 指定された拡張データ、書式アイテム検索オブジェクト及び拡張プロジェクト検索オブジェクトを持つGraphicFieldValueクラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="fileData">フィールド値（グラフィック）用拡張ファイルデータ</param>
		/// <param name="formatFinder">書式アイテム検索に用いられる書式アイテム検索オブジェクト</param>
		/// <param name="projectFinder">拡張プロジェクト検索に用いられる拡張プロジェクト検索オブジェクト</param>
		/// <exception cref="ArgumentNullException">引数に<c>null</c>が指定された場合にスローされます。</exception>
		internal GraphicFieldValue(FormatGraphicFieldValueFileData fileData, FormatItemFinder formatFinder, ProjectItemFinder projectFinder)
			: base(fileData, formatFinder, projectFinder)
		{
		}

		/// <summary>
		/// 指定された、フィールド項目番号（ゼロベース）、書式アイテム検索オブジェクト、拡張プロジェクト検索オブジェクト及びフィールド値（親）の配列を持つ、GraphicFieldValueクラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="fieldIdNumber">フィールド項目番号（ゼロベース）</param>
		/// <param name="formatFinder">書式アイテム検索に用いられる書式アイテム検索オブジェクト</param>
		/// <param name="projectFinder">拡張プロジェクト検索に用いられる拡張プロジェクト検索オブジェクト</param>
		/// <param name="parents">フィールド値（親）の配列</param>
		internal GraphicFieldValue(int fieldIdNumber, FormatItemFinder formatFinder, ProjectItemFinder projectFinder, IList<FieldValue> parents)
			: base(fieldIdNumber, formatFinder, projectFinder, parents)
		{
		}

		/// <summary>
		/// インスタンスと同じ値を持つ、新しいコピーを作成します。
		/// </summary>
		/// <returns>インスタンスと同じ値を持つ、新しいコピー</returns>
		public override object Clone()
		{
			GraphicFieldValue clone = (GraphicFieldValue)base.Clone();

			return clone;
		}

		/// <summary>
		/// ファイルに保存する際の、グラフィック情報を、バイト配列形式で取得します。
		/// </summary>
		/// <returns>ファイルに保存する際の、グラフィック情報</returns>
		public byte[] GetPrintGraphic()
		{
			byte[] bytes;
			// A null bitmap gives null bytes instead of an exception.
			Bitmap bitmap = this.GetPrintBitmap();

			if (bitmap == null)
			{
				bytes = null;
			}
			else
			{
                try
                {
                    using (MemoryStream stream = new MemoryStream())
                    {
                        bitmap.Save(stream);

                        bytes = stream.ToArray();
                    }
                }
                catch
                {
					// Any failure while saving is replaced by a FieldValueException with a fixed
					// message; the original exception is not kept as its inner exception.
					throw new FieldValueException(ExceptionMessages.FieldValueGraphicFailedToSaveBitmapData);
				}
            }

			return bytes;
		}

		/// <summary>
		/// プリンタで印刷する際のコマンド情報を、バイト配列形式で取得します。
		/// </summary>
		/// <param name="page">印刷ページ番号</param>
		/// <returns>プリンタで印刷する際のコマンド情報</returns>
		public override byte[] GetPrintCommand(int page)
		{
			byte[] command;
			Bitmap bitmap = this.GetPrintBitmap();
			int width = bitmap.Width;
			int height = bitmap.Height;

			// The command is filled from every pixel, row by row with x varying fastest, so a
			// bitmap 2 wide and 3 high makes 6 SetPixel calls.
			GraphicCommand graphicCommand = new GraphicCommand(width, height);

            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    int rgb = bitmap.GetPixel(x, y);
                    graphicCommand.SetPixel(x, y, rgb);
                }
            }

			try
			{
				// Only GetCommand is guarded here; errors from reading pixels in the loop above
				// are not rewrapped.
				command = graphicCommand.GetCommand();
			}
			catch 
			{
				throw new FieldValueException(ExceptionMessages.FieldValueGraphicFailedToSaveCommandData);
			}

			return command;
		}

		/// <summary>
		/// 表示用画像と印刷用画像の両方がある場合は印刷用画像を、表示用画像のみがある場合は表示用画像を、印刷用画像のみがある場合は印刷用画像を、それ以外の場合は<c>null</c>を取得する。
		/// </summary>
		/// <returns>印刷用画像、または条件を満たさない場合は<c>null</c></returns>
		public Bitmap GetPrintBitmap()
		{
			Bitmap bitmap = null;

			try
			{
				FormatItemFinder formatFinder = this.FormatFinder;

				// findBitmap records whether any table or graphic entry supplied a bitmap, so the
				// absence of one can be reported after the loop.
				bool findBitmap = false;

				// The loop does not stop at the first match, so when several entries supply
				// bitmaps, the last one decides the result.
				foreach (FieldEntry formatFieldEntry in formatFinder.FieldEntries)
				{
					// フィールド項目がテーブル
					if (formatFieldEntry is TableFieldEntry)
					{
						TableFieldEntry tableFieldEntry = (TableFieldEntry)formatFieldEntry;
						Bitmap tableBitmap = GetFieldBitmap(tableFieldEntry);

						if (tableBitmap != null)
						{
							findBitmap = true;
							// The entry and its bitmap go to the GetPrintBitmap overload, and its
							// return value becomes the candidate result.
							bitmap = GetPrintBitmap(tableFieldEntry, tableBitmap);
						}
					}
					// フィールド項目がグラフィック
					else if (formatFieldEntry is GraphicFieldEntry)
					{
						GraphicFieldEntry graphicFieldEntry = (GraphicFieldEntry)formatFieldEntry;
						Bitmap graphicBitmap = GetFieldBitmap(graphicFieldEntry);

						if (graphicBitmap != null)
						{
							findBitmap = true;
							bitmap = GetPrintBitmap(graphicFieldEntry, graphicBitmap);
						}
					}
				}

				if (findBitmap == false)
				{
					// Thrown when no entry supplied a bitmap, including when FieldEntries is
					// empty.
					throw new FieldValueException(ExceptionMessages.FieldValueNoFieldEntry);
				}
			}
			catch (UnsupportedEncodingException exception)
			{
				// Encoding failures are rewrapped with their own message and kept as the inner
				// exception.
				throw new FieldValueException(exception.Message, exception);
			}

			return bitmap;
		}
	}
}
