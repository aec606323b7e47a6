using System;

namespace Telrivia.SmaPri.Driver.Handlers
{
    /// <summary>
    /// パラメータが指定されていないことの為の例外
    /// </summary>
    // [CA1032] : 標準の例外の実装が含まれている
    internal class ParameterNotSpecifiedException : ParameterException
    {
        /// <summary>
        /// 初期化
        /// </summary>
        public ParameterNotSpecifiedException() : base()
        {
        }

        /// <summary>
        /// 初期化、パラメータ名を指定
        /// </summary>
        /// <param name="parameterName">パラメータ名</param>
        public ParameterNotSpecifiedException(string parameterName) : base(parameterName)
        {
        }

        /// <summary>
        /// 初期化、パラメータ名とメッセージを指定
        /// </summary>
        /// <param name="parameterName">パラメータ名</param>
        /// <param name="message">メッセージ</param>
        public ParameterNotSpecifiedException(string parameterName, string message) : base(parameterName, message)
        {
        }

        /// <summary>
        /// 初期化、パラメータ名と内部例外を指定
        /// </summary>
        /// <param name="parameterName">パラメータ名</param>
        /// <param name="innerException">内部例外</param>
        public ParameterNotSpecifiedException(string parameterName, Exception innerException) : base(parameterName, innerException)
        {
        }

        /// <summary>
        /// 初期化、パラメータ名と内部例外を指定
        /// </summary>
        /// <param name="parameterName">パラメータ名</param>
        /// <param name="message">メッセージ</param>
        /// <param name="innerException">内部例外</param>
        public ParameterNotSpecifiedException(string parameterName, string message, Exception innerException) : base(parameterName, message, innerException)
        {
        }

        /// <summary>
        /// 初期化
        /// </summary>
        protected ParameterNotSpecifiedException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }
    }
}
