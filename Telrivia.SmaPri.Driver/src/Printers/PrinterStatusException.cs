/*
 * An exception that carries the PrinterStatus observed when the printer reported an abnormal
 * state. Each public constructor takes the status and stores it, and callers read it back through
 * the PrinterStatus property.
 */
using System;
using Telrivia.Printers;

namespace Telrivia.SmaPri.Driver.Printers
{
    /// <summary>
    /// プリンタステータス異常のための例外
    /// </summary>
    // [CA1032] : 標準の例外の実装が含まれている
    internal class PrinterStatusException : Exception
    {
        /// <summary>
        /// プリンタステータス
        /// </summary>
        private PrinterStatus mPrinterStatus;

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="printerStatus">プリンタステータス</param>
        public PrinterStatusException(PrinterStatus printerStatus) : base(string.Empty)
        {
            // The message is left empty here; the other overloads take a message and an inner
            // exception.
            this.mPrinterStatus = printerStatus;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="printerStatus">プリンタステータス</param>
        public PrinterStatusException(PrinterStatus printerStatus, string message) : base(message)
        {
            this.mPrinterStatus = printerStatus;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="printerStatus">プリンタステータス</param>
        public PrinterStatusException(PrinterStatus printerStatus, string message, Exception innerException) :
            base(message, innerException)
        {
            this.mPrinterStatus = printerStatus;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        protected PrinterStatusException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) :
            base(info, context)
        {
        }

        /// <summary>
        /// プリンタステータス
        /// </summary>
        public PrinterStatus PrinterStatus
        {
            // Returns the status given at construction. The serialization constructor does not set
            // the field, so a deserialized instance holds the type's default value.
            get { return mPrinterStatus; }
        }
    }
}
