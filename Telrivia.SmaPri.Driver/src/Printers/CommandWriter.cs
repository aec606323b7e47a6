/*
 * Sends a list of print commands either as one spooler job through a printer driver, or straight
 * to the printer held by the shared PrinterConnection. The direct path connects, optionally
 * cancels pending printing, and writes each command in order. It reads the printer status before
 * and/or after commands as the two StatusCheckType values select, stops at the first status that
 * is not sendable, and disconnects in a finally block. The last status read and the printer that
 * was connected stay available to the caller after the call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Telrivia.Printers;
using Telrivia.SmaPri.Driver.Spoolers;
using Telrivia.SmaPri.Utility;

namespace Telrivia.SmaPri.Driver.Printers
{
    /// <summary>
    /// 印刷コマンドをプリンタドライバ、または接続したプリンタに送信します。
    /// </summary>
    internal class CommandWriter
    {
        /// <summary>
        /// 状態チェックの方法
        /// </summary>
        internal enum StatusCheckType
        {
            /// <summary>チェックしない</summary>
            None,
            /// <summary>コマンドごとにチェックする</summary>
            SingleItemSending,
            /// <summary>すべてのコマンドの前 (後) に一度だけチェックする</summary>
            MultiItemSending,
        }

        private PrinterConnection mPrinterConnection;
        /// <summary>
        /// When null, commands go straight to the printer; otherwise they are queued as a spooler
        /// job.
        /// </summary>
        private PrinterDriver mPrinterDriver;
        private int mProgressMax;
        /// <summary>
        /// Set by each status check; it keeps its default if no check ran, for example when both
        /// check types are None.
        /// </summary>
        private PrinterStatus mLastPrinterStatus;
        /// <summary>
        /// Kept after Disconnect, so it still names the printer used once the connection is closed.
        /// </summary>
        private Printer mConnectedPrinter;

        /// <param name="printerConnection">プリンタへの通信経路</param>
        /// <param name="printerDriver">プリンタドライバ (プリンタに直接送るときは null)</param>
        /// <param name="progressMax">ジョブのページ数</param>
        public CommandWriter(PrinterConnection printerConnection, PrinterDriver printerDriver, int progressMax)
        {
            mPrinterConnection = printerConnection;
            mPrinterDriver = printerDriver;
            mProgressMax = progressMax;
        }

        /// <summary>最後に取得したプリンタの状態</summary>
        public PrinterStatus LastPrinterStatus
        {
            get { return mLastPrinterStatus; }
        }

        /// <summary>送信に使ったプリンタ</summary>
        public Printer ConnectedPrinter
        {
            get { return mConnectedPrinter; }
        }

        /// <summary>
        /// 印刷コマンドを送信します。プリンタドライバがあればそのジョブとして送ります。
        /// </summary>
        /// <returns>プリンタの状態が正常なら true</returns>
        public bool WritePrintCommand(string jobName, IList<byte[]> commands, object tcCharacter,
            StatusCheckType checkBefore, bool cancelBeforePrint, StatusCheckType checkAfter)
        {
            // Status checks and cancelBeforePrint only take effect on this direct path.
            if (mPrinterDriver == null)
            {
                return WritePrintCommandToPrinter(commands, tcCharacter, checkBefore, cancelBeforePrint, checkAfter);
            }
            // The spooler path does no status check and returns true once every command is
            // written; AddCommand throws if the job was deleted.
            IPrintJob job = mPrinterDriver.CreatePrintJob(jobName, mProgressMax);
            job.AddCommand(commands);
            return true;
        }

        /// <summary>
        /// 印刷コマンドを接続したプリンタに直接送信します。
        /// </summary>
        /// <returns>プリンタの状態が正常なら true</returns>
        /// <exception cref="PrinterConnectionException">接続または送信に失敗しました。</exception>
        public bool WritePrintCommandToPrinter(IList<byte[]> commands, object tcCharacter,
            StatusCheckType checkBefore, bool cancelBeforePrint, StatusCheckType checkAfter)
        {
            // Called outside the try, so a failed Connect, including one refused because another
            // print is connected, never reaches the finally Disconnect, which would close the
            // other print's connection.
            Printer printer = mPrinterConnection.Connect();
            mConnectedPrinter = printer;
            try
            {
                // A null tcCharacter falls back to the shared setting; a non-null value must be a
                // boxed bool, or the cast throws InvalidCastException, which the catches below do
                // not wrap.
                bool tc = (tcCharacter == null) ? UserDefaults.StandardUserDefaults.TcCharacterEnabled : (bool)tcCharacter;
                // Runs before any status check, so the cancel is sent even to a printer that then
                // reports not sendable.
                if (cancelBeforePrint)
                {
                    printer.CancelPrint();
                }
                for (int i = 0; i < commands.Count; i++)
                {
                    // SingleItemSending checks before every command, MultiItemSending only before
                    // index 0; returning false leaves the remaining commands unsent, and the
                    // finally still disconnects.
                    if (IsCheckedAt(checkBefore, i, 0) && !CheckStatus(printer))
                    {
                        return false;
                    }
                    printer.WritePrintCommand(commands[i], tc);
                    // Here the multi index is the last one, so with 3 commands MultiItemSending
                    // checks only after index 2.
                    if (IsCheckedAt(checkAfter, i, commands.Count - 1) && !CheckStatus(printer))
                    {
                        return false;
                    }
                }
                // Also reached with an empty list, where nothing is checked or written.
                return true;
            }
            catch (IOException ex)
            {
                // I/O and printer errors become write failures and a read timeout becomes a
                // no-response failure; the original is kept as the inner exception.
                throw new PrinterConnectionException(Strings.ErrorMessages.FailedToWrite, ex);
            }
            catch (ReadTimeoutException ex)
            {
                throw new PrinterConnectionException(Strings.ErrorMessages.NoPrinterResponse, ex);
            }
            catch (PrinterErrorException ex)
            {
                throw new PrinterConnectionException(Strings.ErrorMessages.FailedToWrite, ex);
            }
            finally
            {
                mPrinterConnection.Disconnect();
            }
        }

        /// <summary>
        /// True on every index for SingleItemSending, only when index equals multiIndex for
        /// MultiItemSending, and never for None.
        /// </summary>
        private static bool IsCheckedAt(StatusCheckType type, int index, int multiIndex)
        {
            return type == StatusCheckType.SingleItemSending || (type == StatusCheckType.MultiItemSending && index == multiIndex);
        }

        /// <summary>
        /// Stores the status before returning Sendable, so after a false result the caller can read
        /// LastPrinterStatus to see why.
        /// </summary>
        private bool CheckStatus(Printer printer)
        {
            mLastPrinterStatus = printer.GetStatus();
            return mLastPrinterStatus.Sendable;
        }
    }
}
