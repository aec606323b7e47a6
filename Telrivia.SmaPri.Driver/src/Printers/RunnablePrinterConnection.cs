/*
 * Connects one printer and records any failure instead of throwing: Run clears the stored
 * exception, calls Connect and logs the outcome. A connect failure is wrapped in a
 * PrinterConnectionException that callers read afterwards from the Exception property.
 */
using System;

using Telrivia.Printers;
using Telrivia.SmaPri.Utility;

namespace Telrivia.SmaPri.Driver.Printers
{
    /// <summary>
    /// プリンタ接続処理クラスです。
    /// </summary>
    internal class RunnablePrinterConnection
    {
        private Printer mPrinter;
        private Exception mException;

        /// <summary>
        /// プリンタ接続処理クラスのインスタンスを生成します。
        /// </summary>
        /// <param name="printer">プリンタ</param>
        public RunnablePrinterConnection(Printer printer)
        {
            mPrinter = printer;
            mException = null;
        }

        /// <summary>
        /// 実行中に発生した例外を返します。
        /// </summary>
        public Exception Exception
        {
            get { return mException; }
        }

        /// <summary>
        /// プリンタ接続処理を実行します。
        /// </summary>
        public void Run()
        {
            // Cleared first so that a successful rerun does not leave an earlier failure visible.
            mException = null;
            try
            {
                try
                {
                    mPrinter.Connect();
                    string message = "Connected to the printer. ("+ mPrinter.ToString() + ")";  
                    Log.Information(message);
                }
                catch (Exception ex)
                {
                    string message = "Failed to connect to the printer. (" + mPrinter.ToString() + ")";
                    Log.Error(message, ex);
                    throw new PrinterConnectionException(Driver.Strings.ErrorMessages.FailedToConnect, ex);
                }
            }
            catch (Exception ex)
            {
                // Anything thrown in the inner block ends up here, including a failure while
                // building the log message, so Run does not throw and callers must check Exception
                // after it returns.
                mException = ex;
            }
        }
    }
}
