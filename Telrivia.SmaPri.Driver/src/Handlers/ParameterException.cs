using System;

namespace Telrivia.SmaPri.Driver.Handlers
{
    /// <summary>
    /// パラメータ例外の為の例外
    /// </summary>
    // [CA1032] : 標準の例外の実装が含まれている
    internal class ParameterException : Exception
    {
        /// <summary>
        /// [CA1051] : 参照可能なインスタンス フィールド
        /// 
        /// パラメータ名
        /// </summary>
        private string mParameterName;

        /// <summary>
        /// 初期化
        /// </summary>
        public ParameterException()
            : base(string.Empty)
        {
            // The parameter name may be null here and in the deserialization constructor, so
            // readers of ParameterName must allow for null.
            this.mParameterName = null;
        }

        /// <summary>
        /// 初期化、パラメータ名を指定
        /// </summary>
        /// <param name="parameterName">パラメータ名</param>
        public ParameterException(string parameterName)
            : base(string.Empty)
        {
            // This constructor leaves the message empty; SetConfigurationHandler reports it as the
            // response text, so an unknown key gives an NG response with an empty message.
            this.mParameterName = parameterName;
        }

        /// <summary>
        /// 初期化、パラメータ名とメッセージを指定
        /// </summary>
        /// <param name="parameterName">パラメータ名</param>
        /// <param name="message">メッセージ</param>
        public ParameterException(string parameterName, string message)
            : base(message)
        {
            this.mParameterName = parameterName;
        }

        /// <summary>
        /// 初期化、パラメータ名と内部例外を指定
        /// </summary>
        /// <param name="parameterName">パラメータ名</param>
        /// <param name="innerException">内部例外</param>
        public ParameterException(string parameterName, Exception innerException)
            : base(string.Empty, innerException)
        {
            this.mParameterName = parameterName;
        }

        /// <summary>
        /// 初期化、パラメータ名と内部例外を指定
        /// </summary>
        /// <param name="parameterName">パラメータ名</param>
        /// <param name="message">メッセージ</param>
        /// <param name="innerException">内部例外</param>
        public ParameterException(string parameterName, string message, Exception innerException)
            : base(message, innerException)
        {
            // The handler rethrows failures with the original parameter key and the inner message,
            // so the key is kept for callers that catch this.
            this.mParameterName = parameterName;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        protected ParameterException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }

        #region プロパティ

        /// <summary>
        /// パラメータ名
        /// </summary>
        public string ParameterName
        {
            // The name is read-only after construction, and subclasses can only add fields next to
            // it.
            get { return mParameterName; }
        }

        #endregion
    }
}
