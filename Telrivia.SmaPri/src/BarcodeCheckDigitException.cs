namespace Telrivia.SmaPri
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// バーコードフィールド値のチェックディジット計算でエラーが発生した際にスローされる例外を表します。
    /// </summary>
    public class BarcodeCheckDigitException : Exception
    {
        /// <summary>
        /// デフォルト値をプロパティに設定して、<see cref="BarcodeCheckDigitException"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        public BarcodeCheckDigitException()
            : base(Telrivia.SmaPri.Strings.ExceptionMessages.FieldValueBarcodeCheckDigitCalculationError)
        { }

        /// <summary>
        /// 指定したエラーメッセージを使用して、<see cref="BarcodeCheckDigitException"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="message">エラーを説明するメッセージ。</param>
        public BarcodeCheckDigitException(string message)
            : base(message)
        { }

        /// <summary>
        /// 指定したエラーメッセージと、この例外の原因となった内部例外への参照を使用して、
        /// <see cref="BarcodeCheckDigitException"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="message">エラーを説明するメッセージ。</param>
        /// <param name="innerException">
        /// 現在の例外の原因である例外。
        /// <paramref name="innerException"/> パラメータが空参照 (Visual Basic では <c>Nothing</c>) でない場合、
        /// 現在の例外は、内部例外を処理中に発生したものです。
        /// </param>
        public BarcodeCheckDigitException(string message, Exception innerException)
            : base(message, innerException)
        { }

        /// <summary>
        /// シリアル化したデータを使用して、<see cref="BarcodeCheckDigitException"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="info">スローされている例外に関する、シリアル化されたオブジェクト データを保持します。</param>
        /// <param name="context">転送元または転送先に関する、コンテキスト情報を保持します。</param>
        protected BarcodeCheckDigitException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }
}
