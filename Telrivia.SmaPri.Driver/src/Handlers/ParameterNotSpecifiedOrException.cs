using System;

namespace Telrivia.SmaPri.Driver.Handlers
{
    /// <summary>
    /// パラメータ排他だが、指定されていないパラメータが有ることの為の例外
    /// </summary>
    // [CA1032] : 標準の例外の実装が含まれている
    internal class ParameterNotSpecifiedOrException : ParameterException
    {
        /// <summary>
        /// [CA1051] : 参照可能なインスタンス フィールド
        /// パラメータ名2
        /// </summary>
        private string mParameterName2;

        /// <summary>
        /// 初期化、パラメータ名を指定
        /// </summary>
        /// <param name="parameterName">パラメータ名</param>
        /// <param name="parameterName2">パラメータ名2</param>
        public ParameterNotSpecifiedOrException(string parameterName, string parameterName2) : base(parameterName)
        {
            // The second name is held beside the base ParameterName, so a caller can report both
            // parameters, at least one of which was required.
            this.mParameterName2 = parameterName2;
        }

        /// <summary>
        /// 初期化、パラメータ名を指定
        /// </summary>
        /// <param name="parameterName">パラメータ名</param>
        /// <param name="parameterName2">パラメータ名2</param>
        /// <param name="message">メッセージ</param>
        public ParameterNotSpecifiedOrException(string parameterName, string parameterName2, string message) : base(parameterName, message)
        {
            // As in the other constructors, the message goes to the base class and only the second
            // name is stored here.
            this.mParameterName2 = parameterName2;
        }

        /// <summary>
        /// 初期化、パラメータ名を指定
        /// </summary>
        /// <param name="parameterName">パラメータ名</param>
        /// <param name="parameterName2">パラメータ名2</param>
        /// <param name="innerException">内部例外</param>
        public ParameterNotSpecifiedOrException(string parameterName, string parameterName2, Exception innerException) : base(parameterName, innerException)
        {
            // The message stays empty with this constructor, so callers have to build any text
            // from the two names.
            this.mParameterName2 = parameterName2;
        }

        /// <summary>
        /// 初期化、パラメータ名を指定
        /// </summary>
        /// <param name="parameterName">パラメータ名</param>
        /// <param name="parameterName2">パラメータ名2</param>
        /// <param name="message">メッセージ</param>
        /// <param name="innerException">内部例外</param>
        public ParameterNotSpecifiedOrException(string parameterName, string parameterName2, string message, Exception innerException) : base(parameterName, message, innerException)
        {
            // All four constructors set mParameterName2; only the deserialization constructor
            // leaves it null.
            this.mParameterName2 = parameterName2;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        protected ParameterNotSpecifiedOrException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }

        #region プロパティ

        /// <summary>
        /// パラメータ名2
        /// </summary>
        public string ParameterName2
        {
            // This is null after deserialization, because the protected constructor does not
            // restore the field.
            get { return mParameterName2; }
        }

        #endregion
    }
}
