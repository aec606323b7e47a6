using System;

namespace Telrivia.SmaPri
{
	/// <summary>
	/// 入力フィールドチェックが失敗した際にスローされる例外を表します。
	/// </summary>
	public class InputCheckException : Exception
	{
		#region - Constructor -

		/// <summary>
		/// InputCheckExceptionクラスの新しいインスタンスを初期化します。
		/// </summary>
		public InputCheckException()
			: base(String.Empty)
		{ }

		/// <summary>
		/// 指定されたエラーメッセージを持つInputCheckExceptionクラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="message">エラーメッセージ</param>
		public InputCheckException(string message)
			: base(message)
		{ }

		/// <summary>
		/// 指定されたエラーメッセージと、この例外の原因となった内部例外への参照を持つInputCheckExceptionクラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="message">エラーメッセージ</param>
		/// <param name="innerException">内部例外</param>
		public InputCheckException(string message, Exception innerException)
			: base(message, innerException)
		{ }

		/// <summary>
		/// 指定されたシリアル化データと文脈を持つInputCheckExceptionクラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="info">シリアル化オブジェクトデータ</param>
		/// <param name="context">転送元または転送先に関する文脈情報</param>
		protected InputCheckException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base(info, context)
		{ }

		#endregion
	}
}
