/*
 * Prints through an installed Windows printer via the spooler. Create checks that the name is
 * among the installed printers and returns null otherwise. CreatePrintJob starts a spooler job
 * identified by a string, and the job object writes commands to it one by one. Spooler failures
 * are rethrown as PrinterDriverException carrying the original message.
 */
using System;
using System.Collections.Generic;
using Telrivia.Stubs;

namespace Telrivia.SmaPri.Driver.Spoolers
{
    /// <summary>
    /// プリンタドライバ (スプーラ) で印刷します。
    /// </summary>
    internal class PrinterDriver : ISpooler, IDisposable
    {
        private string mPrinterName;

        /// <summary>
        /// Private, so instances come only from Create, after the name has been checked.
        /// </summary>
        private PrinterDriver(string printerName)
        {
            mPrinterName = printerName;
        }

        /// <summary>プリンタ名</summary>
        public string PrinterName
        {
            get { return mPrinterName; }
        }

        /// <summary>
        /// 指定した名前のプリンタドライバを開きます。インストールされていなければ null を返します。
        /// </summary>
        /// <exception cref="PrinterDriverException">スプーラを利用できません。</exception>
        public static PrinterDriver Create(string printerName)
        {
            IList<string> printers;
            try
            {
                // Any failure while listing printers becomes a PrinterDriverException.
                printers = PrintSpooler.InstalledPrinters();
            }
            catch (Exception ex)
            {
                throw new PrinterDriverException(ex.Message, ex);
            }
            // The name must match an installed printer exactly; null or empty also gives null, not
            // an exception.
            if (string.IsNullOrEmpty(printerName) || !printers.Contains(printerName))
            {
                return null;
            }
            return new PrinterDriver(printerName);
        }

        public IPrintJob CreatePrintJob(string jobName, int progressMax)
        {
            try
            {
                return new PrintJob(PrintSpooler.StartJob(mPrinterName, jobName));
            }
            catch (Exception ex)
            {
                throw new PrinterDriverException(ex.Message, ex);
            }
        }

        public void Dispose()
        {
        }

        private class PrintJob : IPrintJob
        {
            private string mJobFile;

            public PrintJob(string jobFile)
            {
                mJobFile = jobFile;
            }

            public void AddCommand(IList<byte[]> commands)
            {
                foreach (byte[] command in commands)
                {
                    // A false return from WriteJob is taken to mean the job was deleted; commands
                    // already written stay in the job, and the rest are not sent.
                    if (!PrintSpooler.WriteJob(mJobFile, command))
                    {
                        throw new PrintJobAlreadyDeletedException();
                    }
                }
            }
        }
    }

    /// <summary>
    /// プリンタドライバを利用できないときにスローされる例外です。
    /// </summary>
    internal class PrinterDriverException : Exception
    {
        public PrinterDriverException(string message, Exception innerException) :
            base(message, innerException)
        {
        }
    }
}
