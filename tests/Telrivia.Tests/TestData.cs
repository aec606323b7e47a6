using System;
using System.IO;
using System.IO.Compression;

namespace Telrivia.Tests
{
    /// <summary>Test data under tests/data and scratch folders.</summary>
    internal static class TestData
    {
        public static string DataDirectory
        {
            get
            {
                string dir = AppDomain.CurrentDomain.BaseDirectory;
                while (!Directory.Exists(Path.Combine(dir, "data")))
                {
                    dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
                }
                return Path.Combine(dir, "data");
            }
        }

        public static string NewDirectory()
        {
            string dir = Path.Combine(Path.GetTempPath(), "telrivia-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>Zips a folder of tests/data into a new archive and returns its path.</summary>
        public static string Archive(string name)
        {
            string zip = Path.Combine(NewDirectory(), name + ".zip");
            ZipFile.CreateFromDirectory(Path.Combine(DataDirectory, name), zip);
            return zip;
        }

        /// <summary>The "fonts" archive, shipping an installed TrueType font (IPA Gothic) as FONT/font.ttf.</summary>
        public static string FontArchive()
        {
            string zip = Archive("fonts");
            using (ZipArchive archive = ZipFile.Open(zip, ZipArchiveMode.Update))
            {
                archive.CreateEntryFromFile("/usr/share/fonts/opentype/ipafont-gothic/ipag.ttf", "FONT/font.ttf");
            }
            return zip;
        }

        /// <summary>Points the machine-wide settings (Mono's registry) at a folder of the tests' own.</summary>
        public static void UseOwnRegistry()
        {
            if (Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH") == null)
            {
                Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", NewDirectory());
            }
        }
    }
}
