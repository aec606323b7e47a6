/*
 * Starts the PrinterStandIn program under mono, reads back the port it chose, and publishes a
 * two-device Bluetooth list through an environment variable. ServiceHostProcess instances created
 * later inherit that variable, so tests create the printer first. ReportStatus and Frames work
 * through files in Folder, and Dispose ends the process.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace Telrivia.Tests
{
    /// <summary>Runs the printer stand-in and lists it as a bonded Bluetooth device.</summary>
    internal sealed class PrinterStandInProcess : IDisposable
    {
        public const string Address = "00:11:22:33:44:55";
        private readonly Process mProcess;
        public readonly string Folder;
        public readonly int Port;

        public PrinterStandInProcess(string protocol = "status3", bool crc = false)
        {
            Folder = TestData.NewDirectory();
            // The executable sits under stubs/PrinterStandIn/bin, in the folder named after the
            // last part of the test base directory; for example, a base of .../bin/Debug/ gives
            // Debug.
            string exe = Path.Combine(Path.GetDirectoryName(TestData.DataDirectory), "..", "stubs", "PrinterStandIn", "bin",
                Path.GetFileName(AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar)), "PrinterStandIn.exe");
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + exe + "\" --port 0 --protocol " + protocol + (crc ? " --crc" : "") + " --dir \"" + Folder + "\"");
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            mProcess = Process.Start(info);
            // With --port 0 the program picks its own port and ends its first output line with it.
            // Reading that line blocks until it is written, and the last space-separated word is
            // parsed as the port.
            Port = int.Parse(mProcess.StandardOutput.ReadLine().Split(' ').Last());

            string devices = Path.Combine(Folder, "bluetooth.txt");
            // Each line is address, name, true and port. Only the first device points at this
            // process; the second points at port 1.
            File.WriteAllLines(devices, new[] { Address + ",TELRIVIA Printer," + "true," + Port, "00:11:22:33:44:66,Other,true,1" });
            Environment.SetEnvironmentVariable("TELRIVIA_BLUETOOTH_DEVICES", devices);
        }

        /// <summary>Makes the printer report a status code (b: head open, c: paper end).</summary>
        public void ReportStatus(string code)
        {
            File.WriteAllText(Path.Combine(Folder, "status"), code);
        }

        public string[] Frames()
        {
            string frames = Path.Combine(Folder, "frames");
            // Frame files are read in sorted path order, each decoded byte for byte as Latin-1,
            // with ESC shown as <ESC>.
            return Directory.GetFiles(frames).OrderBy(f => f)
                .Select(f => System.Text.Encoding.GetEncoding("iso-8859-1").GetString(File.ReadAllBytes(f)).Replace("\x1b", "<ESC>")).ToArray();
        }

        public void Dispose()
        {
            mProcess.Kill();
            // WaitForExit after Kill makes sure the process has ended before Dispose returns.
            mProcess.WaitForExit();
        }
    }
}
