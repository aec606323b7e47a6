// Stand-in for the Windows print spooler and its list of installed printers, which these machines
// lack. The folder that the environment variable TELRIVIA_SPOOLER_DIR names holds printers.txt,
// one installed printer a line; each print job becomes a file in a folder of that printer's name
// there. A job file that is deleted before the job ends counts as a job deleted from the queue.
// A file named delete-next-job in the folder makes the spooler delete the next job as it starts,
// as a user would from the print queue.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Telrivia.Stubs
{
    internal static class PrintSpooler
    {
        private static string Folder
        {
            get { return Environment.GetEnvironmentVariable("TELRIVIA_SPOOLER_DIR"); }
        }

        /// <summary>The names of the installed printers.</summary>
        public static IList<string> InstalledPrinters()
        {
            string list = string.IsNullOrEmpty(Folder) ? null : Path.Combine(Folder, "printers.txt");
            if (list == null || !File.Exists(list))
            {
                return new List<string>();
            }
            return File.ReadAllLines(list).Select(l => l.Trim()).Where(l => l.Length > 0).ToList();
        }

        /// <summary>Starts a job on the printer; returns the job's file.</summary>
        public static string StartJob(string printerName, string jobName)
        {
            string folder = Path.Combine(Folder, printerName);
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, jobName + ".prn");
            for (int i = 2; File.Exists(file); i++)
            {
                file = Path.Combine(folder, jobName + " (" + i + ").prn");
            }
            File.WriteAllBytes(file, new byte[0]);

            string deleteNext = Path.Combine(Folder, "delete-next-job");
            if (File.Exists(deleteNext))
            {
                File.Delete(deleteNext);
                File.Delete(file);
            }
            return file;
        }

        /// <summary>Writes data to the job; false when the job has been deleted.</summary>
        public static bool WriteJob(string jobFile, byte[] data)
        {
            if (!File.Exists(jobFile))
            {
                return false;
            }
            using (FileStream stream = new FileStream(jobFile, FileMode.Append, FileAccess.Write))
            {
                stream.Write(data, 0, data.Length);
            }
            return true;
        }
    }
}
