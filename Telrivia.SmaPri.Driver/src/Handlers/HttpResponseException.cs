using System;

namespace Telrivia.SmaPri.Driver.Handlers
{
    /// <summary>
    /// Http応答出力の例外の為の例外
    /// </summary>
    // [CA1032] : 標準の例外の実装が含まれている
    internal class HttpResponseException : Exception
    {
        /// <summary>
        /// 初期化
        /// </summary>
        public HttpResponseException()
            : base(string.Empty)
        {
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public HttpResponseException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public HttpResponseException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// 初期化
        /// </summary>
        protected HttpResponseException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
