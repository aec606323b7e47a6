/*
 * Holds the one printer that all handlers share and lets only one print be connected to it at a
 * time. A lock on this instance guards the fields. Connect claims the printer by setting
 * mConnectedPrinter under the lock, then opens it on a background thread bounded by the timeout;
 * Disconnect closes it and clears the claim. ChangeParameters swaps the target printer and
 * timeout, and is meant for when nothing is connected.
 */
using System.Threading;
using Telrivia.Printers;
using Telrivia.SmaPri.Driver.Handlers;

namespace Telrivia.SmaPri.Driver.Printers
{
    /// <summary>
    /// すべてのハンドラが共有する、プリンタへの通信経路です。一度に一つの印刷だけが接続します。
    /// </summary>
    internal class PrinterConnection
    {
        /// <summary>
        /// Target for the next Connect; null makes Connect fail with TargetNotSet.
        /// </summary>
        private Printer mDefaultPrinter;
        private int mConnectionTimeout;
        /// <summary>
        /// Non-null while a print holds the connection; this is the in-progress flag that Connect
        /// checks.
        /// </summary>
        private Printer mConnectedPrinter;

        /// <param name="defaultPrinter">接続するプリンタ (プリンタドライバを使うときや未設定のときは null)</param>
        /// <param name="connectionTimeout">接続タイムアウト [ms]</param>
        public PrinterConnection(Printer defaultPrinter, int connectionTimeout)
        {
            mDefaultPrinter = defaultPrinter;
            mConnectionTimeout = connectionTimeout;
        }

        /// <summary>接続するプリンタ</summary>
        public Printer DefaultPrinter
        {
            get { lock (this) { return mDefaultPrinter; } }
        }

        /// <summary>接続タイムアウト [ms]</summary>
        public int ConnectionTimeout
        {
            get { lock (this) { return mConnectionTimeout; } }
        }

        /// <summary>接続中のプリンタ (接続中でなければ null)</summary>
        public Printer ConnectedPrinter
        {
            get { lock (this) { return mConnectedPrinter; } }
        }

        /// <summary>
        /// 接続するプリンタと接続タイムアウトを変更します。接続中でないときに呼び出します。
        /// </summary>
        /// <param name="disposeOldPrinter">それまでのプリンタを破棄するかどうか</param>
        public void ChangeParameters(Printer defaultPrinter, int connectionTimeout, bool disposeOldPrinter)
        {
            lock (this)
            {
                // Disposes the old printer only when it is replaced by a different instance, so
                // passing the same object again keeps it usable.
                if (disposeOldPrinter && mDefaultPrinter != null && mDefaultPrinter != defaultPrinter)
                {
                    mDefaultPrinter.Dispose();
                }
                mDefaultPrinter = defaultPrinter;
                mConnectionTimeout = connectionTimeout;
            }
        }

        /// <summary>
        /// プリンタに接続します。
        /// </summary>
        /// <exception cref="FormatPrintInProgressException">ほかの印刷が接続中です。</exception>
        /// <exception cref="PrinterConnectionException">接続できません。</exception>
        public Printer Connect()
        {
            Printer printer;
            lock (this)
            {
                // A second caller is refused at once rather than made to wait.
                if (mConnectedPrinter != null)
                {
                    throw new FormatPrintInProgressException();
                }
                if (mDefaultPrinter == null)
                {
                    throw new PrinterConnectionException(Strings.ErrorMessages.TargetNotSet);
                }
                printer = mDefaultPrinter;
                // Claimed before the slow open outside the lock, so other callers are refused
                // while the open is still running.
                mConnectedPrinter = printer;
            }

            // The open runs on its own thread so that a stalled open can be abandoned after
            // ConnectionTimeout ms; IsBackground stops that thread from keeping the process alive.
            RunnablePrinterConnection connection = new RunnablePrinterConnection(printer);
            Thread thread = new Thread(connection.Run);
            thread.IsBackground = true;
            thread.Start();
            // Join returns false when the open has not finished in time, for example after 10000
            // ms with the service's setting.
            bool finished = thread.Join(ConnectionTimeout);
            if (!finished || connection.Exception != null)
            {
                if (!finished)
                {
                    thread.Abort();
                }
                // Releases the claim and closes the printer, so the next Connect is not refused.
                Disconnect();
                // A PrinterConnectionException from the open is rethrown as is; any other error is
                // wrapped as FailedToConnect, and a timeout, which leaves no exception, gives a
                // wrapper with a null inner exception.
                throw (connection.Exception as PrinterConnectionException)
                    ?? new PrinterConnectionException(Strings.ErrorMessages.FailedToConnect, connection.Exception);
            }
            return printer;
        }

        /// <summary>
        /// 接続中のプリンタとの接続を閉じます。
        /// </summary>
        public void Disconnect()
        {
            lock (this)
            {
                if (mConnectedPrinter != null)
                {
                    try
                    {
                        // Errors from Close are ignored so that the claim is cleared in every
                        // case.
                        mConnectedPrinter.Close();
                    }
                    catch
                    {
                    }
                    mConnectedPrinter = null;
                }
            }
        }
    }
}
