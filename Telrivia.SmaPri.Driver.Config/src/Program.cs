using System;
using System.Windows.Forms;

namespace Telrivia.SmaPri.Driver.Config
{
    /// <summary>
    /// 設定ツールのエントリポイント。
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            // This must run before any window is created, or it throws InvalidOperationException.
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainWindow());
        }
    }
}
