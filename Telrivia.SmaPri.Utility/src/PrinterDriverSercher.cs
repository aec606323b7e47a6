/*
 * Returns installed printer names straight from the spooler and, unlike PrinterDriver.Create, lets
 * its errors propagate.
 */
using System.Collections.Generic;
using Telrivia.Stubs;

namespace Telrivia.SmaPri.Utility
{
    /// <summary>
    /// インストールされているプリンタドライバを検索します。
    /// </summary>
    public static class PrinterDriverSercher
    {
        /// <summary>インストールされているプリンタの名前を取得します。</summary>
        public static IList<string> Get()
        {
            return PrintSpooler.InstalledPrinters();
        }
    }
}
