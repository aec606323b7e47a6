using System;
using System.Runtime.Serialization;

namespace Telrivia.SmaPri.Driver.Formats
{
	/// <summary>
	/// ファイルのバージョンに関して問題がある場合にスローされる例外の表現を定義します。
	/// </summary>
	internal class FileVersionException : Exception
	{
		/// <summary>
		/// Both version strings are stored as given, without checks, and may be null. FileVersion
		/// holds the format file's version and ProductVersion the spooler's.
		/// </summary>
		private string mFileVersion;
        private string mProductVersion;

		/// <summary>
		/// FileVersionExceptionクラスの新しいインスタンスを初期化します。
		/// </summary>
		public FileVersionException(string fileVersion, string productVersion)
			: base(string.Empty)
		{
            // The base message is left empty here. Callers that want text in Message use the
            // overloads that take one.
            mFileVersion = fileVersion;
            mProductVersion = productVersion;
		}

		/// <summary>
		/// FileVersionExceptionクラスの新しいインスタンスを初期化します。指定したエラー メッセージを使用します。
		/// </summary>
		/// <param name="message">例外を説明するエラー メッセージ。 </param>
		public FileVersionException(string fileVersion, string productVersion, string message)
			: base(message)
		{
			mFileVersion = fileVersion;
            mProductVersion = productVersion;
        }


		/// <summary>
		/// FileVersionExceptionクラスの新しいインスタンスを初期化します。指定したエラー メッセージと内部例外を使用します。
		/// </summary>
		/// <param name="message">例外を説明するエラー メッセージ。 </param>
		/// <param name="innerException">現在の例外の原因である例外。innerException パラメータが null ではない場合、現在の例外は、その内部例外の catch ブロック内で発生しています。 </param>
		public FileVersionException(string fileVersion, string productVersion, string message, Exception innerException)
			: base(message, innerException)
		{
			mFileVersion = fileVersion;
            mProductVersion = productVersion;
        }
	
		/// <summary>
		/// FileVersionExceptionクラスの新しいインスタンスを初期化します。指定したシリアル化された情報とコンテキストを使用します。
		/// </summary>
		/// <param name="info">このインスタンスに関する抽象化されたターゲット オブジェクトの情報。</param>
		/// <param name="context">このインスタンスに関する送信元および送信先についてのコンテキスト情報。</param>
		/// <exception cref="ArgumentNullException">e オブジェクトが null</exception>
		/// <exception cref="SerializationException">クラス名が null または HResult がゼロ (0)</exception>
		protected FileVersionException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base(info,context)
		{

		}
		/// <summary>
		/// フォーマットファイルのバージョンを取得します。
		/// </summary>
		public string FileVersion
		{
			get { return mFileVersion; }
        }

        /// <summary>
        /// 製品のバージョン（スプーラーのバージョン）を取得します。
        /// </summary>
        public string ProductVersion
        {
            get { return mProductVersion; }
        }
    }
}
