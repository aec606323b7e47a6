using System;
using System.Xml.Schema;
using System.Security.Cryptography;
using System.IO;

namespace Telrivia.SmaPri
{
	/// <summary>
	/// 内蔵フォントのファイルデータを保存する為のクラス
	/// </summary>
	public class EmbeddedFontInfo
	{
		/// <summary>
		/// ファイルデータ
		/// </summary>
		private IndexFontFileData mFileData;
		/// <summary>
		/// ルートパス
		/// </summary>
		private string mRootPath;
		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="fileData">ファイルデータ</param>
		/// <param name="rootPath">ルートパス</param>
		internal EmbeddedFontInfo(IndexFontFileData fileData, string rootPath)
		{
			this.mFileData = fileData;
			this.mRootPath = rootPath;
		}
		/// <summary>
		/// フォント識別番号(ファイルデータ)
		/// </summary>
		/// <seealso cref="IndexFontFileData.IdNumber"/>
		public int IdNumber
		{
			get { return this.mFileData.IdNumber; }
		}
		/// <summary>
		/// フォントの識別に使用する名称(ファイルデータ)
		/// </summary>
		/// <seealso cref="IndexFontFileData.Name"/>
		public string Name
		{
			get { return this.mFileData.Name; }
		}
		/// <summary>
		/// ファミリ名(ファイルデータ)
		/// </summary>
		/// <seealso cref="IndexFontFileData.Family"/>
		public string Family
		{
			get { return this.mFileData.Family; }
		}
		/// <summary>
		/// サブファミリ名(ファイルデータ)
		/// </summary>
		/// <seealso cref="IndexFontFileData.SubFamily"/>
		public string SubFamily
		{
			get { return this.mFileData.SubFamily; }
		}
		/// <summary>
		/// フォント性質型(ファイルデータ)
		/// </summary>
		/// <seealso cref="IndexFontFileData.Selection"/>
		public FontNatureType Selection
		{
			get
			{
				// Parsed on every access from the stored text.
				FontNatureType result = FontNatureTypeConverter.ValueOfFileData(this.mFileData.Selection);
				return result;
			}
		}
		/// <summary>
		/// ファイル情報
		/// </summary>
		/// <seealso cref="IndexFontFileData.FilePathName"/>
		public FileInfo File
		{
			get
			{
				FileInfo file = null;
				string filePathName = this.mFileData.FilePathName;
				if (!string.IsNullOrEmpty(filePathName))
				{
					// Stored paths use '/'; they are converted to the local separator before
					// combining with the root.
					if (Path.DirectorySeparatorChar != '/')
					{
						filePathName = filePathName.Replace('/', Path.DirectorySeparatorChar);
					}
					// An absolute stored path makes Path.Combine ignore the root.
					string path = Path.Combine(this.mRootPath, filePathName);
					file = new FileInfo(path);
				}
				// Null when the stored path is empty or missing.
				return file;
			}
		}
	}
}
