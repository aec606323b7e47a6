using System;

namespace Telrivia.SmaPri.Driver.Handlers
{
    /// <summary>
    /// フォーマットの印刷が進行中であることの例外。
    /// </summary>
    // [CA1032] : 標準の例外の実装が含まれている
    internal class FormatPrintInProgressException : Exception
    {
        /// <summary>
        /// 初期化
        /// </summary>
        public FormatPrintInProgressException() : base(string.Empty)
        {
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public FormatPrintInProgressException(string message) : base(message)
        {
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public FormatPrintInProgressException(string message, Exception innerException) :
            base(message, innerException)
        {
        }

        /// <summary>
        /// 初期化
        /// </summary>
        protected FormatPrintInProgressException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) :
            base(info, context)
        {
        }
    }
}
