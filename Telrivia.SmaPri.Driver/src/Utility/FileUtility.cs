/*
 * Helpers for working folders. PrepareDirectory makes sure a directory exists and can empty it
 * while keeping the directory itself. RemoveDirectories deletes each subdirectory of a parent
 * whose name matches a pattern, ignoring any deletion failure.
 */
using System.IO;
using System.Text.RegularExpressions;

namespace Telrivia.SmaPri.Driver.Utility
{
    internal static class FileUtility
    {
        /// <summary>
        /// ディレクトリを空にして、なければ作る。
        /// </summary>
        /// <param name="directory">初期状態にしたいディレクトリ</param>
        /// <param name="clear">中にあるものを削除するかのフラグ。</param>
        public static void PrepareDirectory(DirectoryInfo directory, bool clear)
        {
            if (directory.Exists)
            {
                if (clear)
                {
                    // Subdirectories are deleted recursively first, then the top-level files; the
                    // directory itself stays in place.
                    DirectoryInfo[] directories = directory.GetDirectories();
                    foreach (DirectoryInfo d in directories)
                    {
                        d.Delete(true);
                    }

                    FileInfo[] files = directory.GetFiles();
                    foreach (FileInfo f in files)
                    {
                        f.Delete();
                    }
                }
            }
            else
            {
                directory.Create();
            }
            // Refresh reloads the cached state of the caller's DirectoryInfo, so Exists and
            // similar properties reflect the create or the deletions.
            directory.Refresh();
        }

        public static void RemoveDirectories(DirectoryInfo parentDirectory, string directoryNameRegexPattern)
        {
            // A parent that does not exist leaves the method with nothing done.
            if (parentDirectory.Exists)
            {
                DirectoryInfo[] subDirectories = parentDirectory.GetDirectories();
                // The pattern is matched case-insensitively anywhere in the name unless it is
                // anchored: "^tmp" matches both "TMP_1" and "tmp2".
                Regex regex = new Regex(directoryNameRegexPattern, RegexOptions.IgnoreCase);

                foreach (DirectoryInfo subDirectory in subDirectories)
                {
                    if (regex.IsMatch(subDirectory.Name))
                    {
                        // A failure is swallowed per directory, so one locked directory does not
                        // stop the others from being removed.
                        try
                        {
                            subDirectory.Delete(true);
                        }
                        catch
                        {
                            // エラーは無視
                        }
                    }
                }
            }
        }
    }
}
