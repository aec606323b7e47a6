using System;

namespace Telrivia.SmaPri.Driver.Spoolers
{
    /// <summary>
    /// 印刷ジョブが削除済みであることを指定する例外。
    /// </summary>
    // [CA1032] : 標準の例外の実装が含まれている
    internal class PrintJobAlreadyDeletedException : Exception
    {
        /// <summary>
        /// 初期化
        /// </summary>
        public PrintJobAlreadyDeletedException() : base(string.Empty)
        {
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="message">メッセージ</param>
        public PrintJobAlreadyDeletedException(string message) : base(message)
        {
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public PrintJobAlreadyDeletedException(string message, Exception innerException) :
            base(message, innerException)
        {
        }

        /// <summary>
        /// 初期化
        /// </summary>
        protected PrintJobAlreadyDeletedException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) :
            base(info, context)
        {
        }
    }
}
