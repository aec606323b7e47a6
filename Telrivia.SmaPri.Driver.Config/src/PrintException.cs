using System;

namespace Telrivia.SmaPri.Driver.Config
{
    /// <summary>
    /// テスト印刷が失敗したときにスローされる例外です。
    /// </summary>
    public class PrintException : Exception
    {
        /// <summary>
        /// The message is passed unchanged to Exception, and no inner exception is kept.
        /// </summary>
        public PrintException(string message) : base(message)
        {
        }
    }
}
