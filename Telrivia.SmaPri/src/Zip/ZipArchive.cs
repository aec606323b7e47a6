/*
 * Wraps the read-only archive of System.IO.Compression behind a small API. OpenOnFile opens a file
 * stream and parses the archive, Files yields a ZipFileInfo per entry, and an entry's GetStream
 * opens its decompressed data. The library reports parse failures as InvalidDataException, and
 * these are rethrown as ZipParseException, an IOException. Disposing the wrapper disposes the
 * library archive, which was given the file stream without leaveOpen and so closes it too.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace Telrivia.SmaPri.Zip
{
    /// <summary>
    /// zip アーカイブを読み出すクラスです。
    /// </summary>
    public sealed class ZipArchive : IDisposable
    {
        private readonly System.IO.Compression.ZipArchive mArchive;

        private ZipArchive(System.IO.Compression.ZipArchive archive)
        {
            mArchive = archive;
        }

        /// <summary>
        /// zip ファイルを開きます。
        /// </summary>
        /// <exception cref="ZipParseException">zip ファイルとして読み出せません。</exception>
        public static ZipArchive OpenOnFile(string path, FileMode mode, FileAccess access, FileShare share, bool streaming)
        {
            FileStream stream = new FileStream(path, mode, access, share);
            try
            {
                // The archive is opened only for reading, whatever mode and access the caller
                // passes; the streaming flag is not used.
                return new ZipArchive(new System.IO.Compression.ZipArchive(stream, ZipArchiveMode.Read));
            }
            catch (InvalidDataException ex)
            {
                // No archive owns the stream yet when parsing fails, so it is closed here before
                // the exception leaves.
                stream.Dispose();
                throw new ZipParseException(ex.Message, ex);
            }
        }

        /// <summary>
        /// アーカイブ内のファイルとフォルダです。
        /// </summary>
        public IEnumerable<ZipFileInfo> Files
        {
            get
            {
                foreach (ZipArchiveEntry entry in mArchive.Entries)
                {
                    yield return new ZipFileInfo(entry);
                }
            }
        }

        public void Dispose()
        {
            mArchive.Dispose();
        }
    }

    /// <summary>
    /// zip アーカイブ内のエントリです。
    /// </summary>
    public sealed class ZipFileInfo
    {
        private readonly ZipArchiveEntry mEntry;

        internal ZipFileInfo(ZipArchiveEntry entry)
        {
            mEntry = entry;
        }

        /// <summary>アーカイブ内のパス ('/' 区切り)</summary>
        public string Name
        {
            get { return mEntry.FullName; }
        }

        /// <summary>フォルダかどうか</summary>
        public bool FolderFlag
        {
            // Zip folder entries have names ending in '/', e.g. "images/".
            get { return mEntry.FullName.EndsWith("/", StringComparison.Ordinal); }
        }

        /// <summary>解凍したデータを読み出すストリームを開きます。</summary>
        public Stream GetStream(FileMode mode, FileAccess access)
        {
            try
            {
                // Mode and access are ignored; the library hands back a read stream because the
                // archive was opened in read mode.
                return mEntry.Open();
            }
            catch (InvalidDataException ex)
            {
                throw new ZipParseException(ex.Message, ex);
            }
        }
    }

    /// <summary>
    /// zip アーカイブを解凍できないときにスローされる例外です。
    /// </summary>
    public class ZipParseException : IOException
    {
        public ZipParseException(string message, Exception innerException) : base(message, innerException) { }
    }
}
