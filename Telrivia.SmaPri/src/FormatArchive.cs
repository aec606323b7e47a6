/*
 * Unpacks a zip archive into a directory and then loads the INDEX.XML found there as an Index. The
 * string overload validates its two paths and wraps them as FileInfo and DirectoryInfo for the
 * second overload. That overload checks that the archive exists, removes any INDEX.XML left in the
 * target, and writes every non-folder entry to disk before loading the index. Each entry name is
 * mapped to a path under the target and rejected if it resolves outside it. The entry's stream is
 * then copied to a new file, with parent directories created as needed and a partly written file
 * removed on failure.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

using System.IO;

using Telrivia.SmaPri.Strings;
using Telrivia.SmaPri;
using Telrivia.SmaPri.Zip;

namespace Telrivia.SmaPri
{
    /// <summary>
    /// SMATR書式配置ファイル(*.zip)を操作するクラス
    /// </summary>
    public class FormatArchive
    {
        #region メソッド
            #region カスタマイズ

                /// <summary>
                /// 書式配置ファイルを指定したフォルダに展開し、展開されたプロジェクトを取得します。
                /// </summary>
                /// <param name="archivePathName">取得対象のアーカイブファイルのファイル名を絶対パスで指定します。</param>
                /// <param name="storedDirectoryPath">展開先のパスを絶対パスで指定します。</param>
                /// <returns>展開されたプロジェクト情報</returns>
                /// <exception cref="System.ArgumentException">指定された文字列の値は無効です。</exception>
                /// <exception cref="System.ArgumentNullException">空の参照(Visual Basic では Nothing)が指定された引数に対して許可されていません。</exception>
                /// <exception cref="System.UnauthorizedAccessException">現在の操作を実行するのに必要なアクセス許可が、呼び出し元にありません。</exception>
                /// <exception cref="Telrivia.SmaPri.SmaPriException">解凍処理でエラーが発生しました。 または 解凍処理でエラーが発生しました。</exception>
                /// <exception cref="Telrivia.SmaPri.Zip.ZipParseException">書式配置ファイルの解凍に失敗しました。</exception>
                /// <exception cref="System.IO.FileNotFoundException">指定したアーカイブファイルが見つかりません。</exception>
                /// <exception cref="System.IO.IOException">入出力エラーが発生しました。</exception>
                /// <exception cref="Telrivia.SmaPri.SmaPriException">解凍処理でエラーが発生しました。</exception>
                /// <exception cref="Telrivia.SmaPri.FormatException">解凍したプロジェクトの読み込みに失敗しました。</exception>
                /// <exception cref="System.IO.IOException">入出力エラーが発生しました。 または 指定したパスが存在しないか、またはファイルではありません。</exception>
                /// <exception cref="System.IO.IOException">入出力エラーが発生しました。 または 指定したパスが存在しないか、またはファイルではありません。</exception>
                /// <exception cref="System.IO.IOException">入出力エラーが発生しました。 または 指定したパスが存在しないか、またはファイルではありません。</exception>
                /// <exception cref="System.IO.IOException">入出力エラーが発生しました。 または 指定したパスが存在しないか、またはファイルではありません。</exception>
                /// <exception cref="System.IO.IOException">入出力エラーが発生しました。 または 指定したパスが存在しないか、またはファイルではありません。</exception>
                /// <exception cref="System.IO.IOException">入出力エラーが発生しました。 または 指定したパスが存在しないか、またはファイルではありません。</exception>
                /// <exception cref="System.IO.IOException">入出力エラーが発生しました。 または 指定したパスが存在しないか、またはファイルではありません。</exception>
                /// <exception cref="System.ArgumentNullException">空の参照(Visual Basic では Nothing)が指定された引数に対して許可されていません。</exception>
                /// <exception cref="Telrivia.SmaPri.Zip.ZipParseException">書式配置ファイルの解凍に失敗しました。</exception>
                /// <exception cref="Telrivia.SmaPri.SmaPriException">解凍処理でエラーが発生しました。</exception>
                /// <exception cref="Telrivia.SmaPri.FormatException">解凍したプロジェクトの読み込みに失敗しました。</exception>
                /// <exception cref="Telrivia.SmaPri.IndexException">索引ファイル未存在で、プロジェクトを作成できません。 または 索引ファイル未存在で、プロジェクトを作成できません。</exception>
                /// <exception cref="Telrivia.SmaPri.IndexException">索引ファイル未存在で、プロジェクトを作成できません。 または 索引ファイル未存在で、プロジェクトを作成できません。</exception>
                /// <exception cref="Telrivia.SmaPri.IndexException">索引ファイル未存在で、プロジェクトを作成できません。 または 索引ファイル未存在で、プロジェクトを作成できません。</exception>
                /// <exception cref="Telrivia.SmaPri.IndexException">索引ファイル未存在で、プロジェクトを作成できません。 または 索引ファイル未存在で、プロジェクトを作成できません。</exception>
                /// <exception cref="Telrivia.SmaPri.IndexException">索引ファイル未存在で、プロジェクトを作成できません。 または 索引ファイル未存在で、プロジェクトを作成できません。</exception>
                public static Index Extract(String archivePathName, String storedDirectoryPath)
                {
                    //
                    //  ナル文字禁止？
                    //
                    if (archivePathName == null)
                    {
                        // Null checks come before the length checks so that a null argument gives
                        // ArgumentNullException rather than a NullReferenceException from Length.
                        String message=String.Format(CultureInfo.InvariantCulture,ExceptionMessages.ArgumentIsNull,"archivePathName");
                        throw new ArgumentNullException(message);
                    }
                    //
                    //  ナル文字禁止？
                    //
                    if (storedDirectoryPath == null)
                    {
                        String message = String.Format(CultureInfo.InvariantCulture, ExceptionMessages.ArgumentIsNull, "storedDirectoryPath");
                        throw new ArgumentNullException(message);
                    }
                    //
                    //  長さ0は禁止？
                    //
                    if (archivePathName.Length <= 0)
                    {
                        // Length cannot be negative, so this rejects only the empty string;
                        // whitespace-only or otherwise odd paths are not checked here.
                        throw new ArgumentException(ExceptionMessages.ArchiveFilePathNotSpecified);    //「解凍元アーカイブファイルのファイル名が指定されていません。」
                    }
                    //
                    //  長さ0は禁止？
                    //
                    if (storedDirectoryPath.Length <= 0)
                    {
                        throw new ArgumentException(ExceptionMessages.StoredDirectoryOfArchiveFileNotSpecified);    //「解凍したファイルを格納するディレクトリが指定されていません。」
                    }

                    //
                    //  公開メソッドを呼ぶエッセンス
                    //
                    FileInfo archive = new FileInfo(archivePathName);
                    // Neither constructor requires the path to exist. The archive's existence is
                    // checked by the overload called next, and the target directory is created as
                    // files are written into it.
                    DirectoryInfo storedDirectory = new DirectoryInfo(storedDirectoryPath);

                    // All remaining validation and the extraction itself happen in the FileInfo
                    // overload.
                    Index retval = Extract(archive, storedDirectory);
                    return retval;
                }
                /// <summary>
                /// 書式配置ファイルを指定したフォルダに展開し、展開されたプロジェクトを取得します。
                /// </summary>
                /// <param name="archive">取得の書式配置ファイルのファイル情報を指定します。</param>
                /// <param name="storedDirectory">展開対象のディレクトリのファイル情報を指定します。</param>
                /// <returns>展開されたプロジェクト情報</returns>
                /// <exception cref="System.ArgumentException">要素 Directory は存在しないか、またはファイルではありません。</exception>
                /// <exception cref="System.ArgumentNullException">空の参照(Visual Basic では Nothing)が指定された引数に対して許可されていません。</exception>
                /// <exception cref="System.UnauthorizedAccessException">現在の操作を実行するのに必要なアクセス許可が、呼び出し元にありません。</exception>
                /// <exception cref="Telrivia.SmaPri.Zip.ZipParseException">書式配置ファイルの解凍に失敗しました。</exception>
                /// <exception cref="System.IO.FileNotFoundException">要素 Archive は存在しないか、またはファイルではありません。</exception>
                /// <exception cref="System.IO.IOException">入出力エラーが発生しました。</exception>
                /// <exception cref="Telrivia.SmaPri.SmaPriException">解凍処理でエラーが発生しました。</exception>
                /// <exception cref="Telrivia.SmaPri.FormatException">解凍したプロジェクトの読み込みに失敗しました。</exception>
                /// <exception cref="System.IO.IOException">入出力エラーが発生しました。 または 指定したパスが存在しないか、またはファイルではありません。</exception>
                /// <exception cref="System.IO.IOException">入出力エラーが発生しました。 または 指定したパスが存在しないか、またはファイルではありません。</exception>
                /// <exception cref="System.IO.IOException">入出力エラーが発生しました。 または 指定したパスが存在しないか、またはファイルではありません。</exception>
                /// <exception cref="System.IO.IOException">入出力エラーが発生しました。 または 指定したパスが存在しないか、またはファイルではありません。</exception>
                /// <exception cref="System.IO.IOException">入出力エラーが発生しました。 または 指定したパスが存在しないか、またはファイルではありません。</exception>
                /// <exception cref="System.IO.IOException">入出力エラーが発生しました。 または 指定したパスが存在しないか、またはファイルではありません。</exception>
                /// <exception cref="System.IO.IOException">入出力エラーが発生しました。 または 指定したパスが存在しないか、またはファイルではありません。</exception>
                /// <exception cref="System.ArgumentNullException">空の参照(Visual Basic では Nothing)が指定された引数に対して許可されていません。</exception>
                /// <exception cref="Telrivia.SmaPri.Zip.ZipParseException">書式配置ファイルの解凍に失敗しました。</exception>
                /// <exception cref="Telrivia.SmaPri.SmaPriException">解凍処理でエラーが発生しました。</exception>
                /// <exception cref="Telrivia.SmaPri.FormatException">解凍したプロジェクトの読み込みに失敗しました。</exception>
                /// <exception cref="Telrivia.SmaPri.IndexException">索引ファイル未存在で、プロジェクトを作成できません。 または 索引ファイル未存在で、プロジェクトを作成できません。</exception>
                /// <exception cref="Telrivia.SmaPri.IndexException">索引ファイル未存在で、プロジェクトを作成できません。 または 索引ファイル未存在で、プロジェクトを作成できません。</exception>
                /// <exception cref="Telrivia.SmaPri.IndexException">索引ファイル未存在で、プロジェクトを作成できません。 または 索引ファイル未存在で、プロジェクトを作成できません。</exception>
                /// <exception cref="Telrivia.SmaPri.IndexException">索引ファイル未存在で、プロジェクトを作成できません。 または 索引ファイル未存在で、プロジェクトを作成できません。</exception>
                /// <exception cref="Telrivia.SmaPri.IndexException">索引ファイル未存在で、プロジェクトを作成できません。 または 索引ファイル未存在で、プロジェクトを作成できません。</exception>
                public static Index Extract(FileInfo archive, DirectoryInfo storedDirectory)
                {

                    //--------------------
                    //
                    //    入力検査
                    //
                    //--------------------

                    //ナル文字禁止？
                    if (archive == null)
                    {
                        // Checks run in order: null archive, null directory, then a missing
                        // archive file, so the error reported is the first one found.
                        String message = String.Format(CultureInfo.InvariantCulture, ExceptionMessages.ArgumentIsNull, "archive");
                        throw new ArgumentNullException(message);
                    }
                    //ナル文字禁止？
                    else if (storedDirectory == null)
                    {
                        String message = String.Format(CultureInfo.InvariantCulture, ExceptionMessages.ArgumentIsNull, "storedDirectory");
                        throw new ArgumentNullException(message);
                    }
                    //ファイルがない？
                    else if (!archive.Exists)
                    {
                        // The message carries the archive's full path; the target directory is not
                        // required to exist at this point.
                        String message = String.Format(CultureInfo.InvariantCulture, ExceptionMessages.FileNotFound, archive.FullName);
                        throw new FileNotFoundException(message);
                    }

                    //既存の索引ファイルを削除
                    String indexPathName = Path.Combine(storedDirectory.FullName, "INDEX.XML");
                    // The index is expected under the fixed name INDEX.XML directly inside the
                    // target directory.
                    FileInfo formatIndex = new FileInfo(indexPathName);
                    // Deleting a leftover index first means the Index loaded afterwards can come
                    // only from this archive. Without this step, a file from an earlier extraction
                    // into the same directory could be loaded when the archive has no INDEX.XML of
                    // its own. Other files already in the directory are not removed; they are
                    // overwritten only when an entry maps to the same path.
                    if (formatIndex.Exists)
                    {
                        formatIndex.Delete();
                    }


                    //--------------------
                    //
                    //   解凍
                    //
                    //--------------------

                    //アーカイブを開きます
                    using (ZipArchive format = ZipArchive.OpenOnFile(archive.FullName, FileMode.Open, FileAccess.Read,
                                                                                                            FileShare.Read, false))
                    {


                        //ファイルをすべて処理する

                        foreach (ZipFileInfo zipEntry in format.Files)
                        {
                            // Folder entries are skipped because CreateFileFromZip creates each
                            // file's parent directories itself; an empty folder in the archive
                            // therefore produces no directory.
                            if (!zipEntry.FolderFlag)
                            {
                                //派生先のファイル名を作成
                                FileInfo file = FormatArchive.GetFileFromZipEntry(storedDirectory, zipEntry);

                                //解凍するデータを解凍
                                using (Stream zipInputStream = zipEntry.GetStream(FileMode.Open, FileAccess.Read))
                                {
                                    // Entries are written in the order Files lists them. Because
                                    // the file is opened with FileMode.Create, a later entry with
                                    // the same resulting path overwrites an earlier one. An
                                    // exception from one entry stops the loop and leaves the files
                                    // already written in place.
                                    FormatArchive.CreateFileFromZip(zipInputStream, file);
                                }
                            }
                        }
                    }

                    //プロジェクトファイル読み込み
                    Index retval = new Index(formatIndex);
                    // Loading happens after the using block has closed the archive. It uses the
                    // index path computed before extraction, so an INDEX.XML entry at the archive
                    // root is the file that is read.
                    retval.Load();

                    return retval;
                }

            #endregion
        #endregion

        #region カスタマイズ実装

            #region メソッド
                #region カスタマイズ

                    /// <summary>
                    /// エントリ名から、ファイルを生成する
                    /// </summary>
                    /// <param name="storedDirectory">派生先初期ディレクトリ</param>
                    /// <param name="zipEntry">entry</param>
                    /// <returns>生成したファイル</returns>
                    /// <exception cref="System.IO.IOException">入出力エラーが発生しました。</exception>
                    private static FileInfo GetFileFromZipEntry(DirectoryInfo storedDirectory, ZipFileInfo zipEntry)
                    {
                        // Builds the destination path for one entry and refuses names that would
                        // land outside the base directory, such as names with .. segments or
                        // absolute names.
                        FileInfo file;

                        //
                        //  相対ファイル名をファイル名として扱う
                        //
                        String name = zipEntry.Name;

                        //プラットホーム識別子に置き換える
                        if (Path.DirectorySeparatorChar != '/')
                        {
                            // Entry names use '/' as separator; on platforms with another
                            // separator they are converted before the path is built.
                            name = name.Replace('/', Path.DirectorySeparatorChar);
                        }

                        //派生先ディレクトリを、ファイル名のルートにする
                        String baseDirectoryPath;
                        // Extract rejects a null directory before calling here, so calls from
                        // there take the else branch. With null, the name resolves against the
                        // current directory, and that directory becomes the bound for the check
                        // below.
                        if (storedDirectory == null)
                        {
                            file = new FileInfo(name);
                            baseDirectoryPath = Directory.GetCurrentDirectory();
                        }
                        else
                        {
                            // Path.Combine returns the name itself when the name is rooted, so an
                            // absolute entry name escapes the target here and is caught by the
                            // check below.
                            String derivationDir = Path.Combine(storedDirectory.FullName, name);
                            file = new FileInfo(derivationDir);
                            baseDirectoryPath = storedDirectory.FullName;
                        }

                        //展開先ディレクトリの外を指すエントリは扱わない
                        if (!FormatArchive.IsInsideDirectory(baseDirectoryPath, file.FullName))
                        {
                            // FullName resolves .. segments, so the check sees the real
                            // destination. For example, with base C:\out the entry ../x.xml
                            // becomes C:\x.xml, which does not start with C:\out\, and this
                            // IOException is thrown.
                            String message = String.Format(CultureInfo.InvariantCulture, "書式配置ファイルのエントリ名が展開先ディレクトリの外を指しています。: {0}", zipEntry.Name);
                            throw new IOException(message);
                        }

                        return file;
                    }

                    /// <summary>
                    /// パスが指定したディレクトリの配下にあるかどうかを判定する
                    /// </summary>
                    /// <param name="baseDirectoryPath">基準ディレクトリ</param>
                    /// <param name="fullPath">判定するパス(絶対パス)</param>
                    /// <returns>配下にあれば真</returns>
                    private static Boolean IsInsideDirectory(String baseDirectoryPath, String fullPath)
                    {
                        // Trailing separators are trimmed and exactly one is appended, so C:\out
                        // and C:\out\ both become C:\out\. A sibling such as C:\outer\a.xml then
                        // does not match merely by sharing a prefix.
                        String basePath = Path.GetFullPath(baseDirectoryPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)
                                          + Path.DirectorySeparatorChar;
                        // The comparison is ordinal and ignores case, and fullPath must already be
                        // absolute. A path equal to the base directory itself lacks the trailing
                        // separator and returns false.
                        return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
                    }

                    /// <summary>
                    /// ZIPファイルストリームからファイルを生成する
                    /// </summary>
                    /// <param name="zipInputStream">入力ストリーム</param>
                    /// <param name="file">ファイル名</param>
                    /// <exception cref="System.IO.IOException">入出力エラーが発生しました。</exception>
                    private static void CreateFileFromZip(Stream zipInputStream, FileInfo file)
                    {
                        //------------------------
                        //
                        //   ディレクトリ作成
                        //
                        //------------------------

                        DirectoryInfo parentDirectory = null;
                        {
                            String parentDirectoryPathname;
                            parentDirectoryPathname = Path.GetDirectoryName(file.FullName);
                            // GetDirectoryName yields null for a root path, in which case no
                            // directory is created.
                            if (parentDirectoryPathname == null)
                            {
                                parentDirectory = null;
                            }
                            else
                            {
                                parentDirectory = new DirectoryInfo(parentDirectoryPathname);
                            }
                        }
                        // DirectoryInfo.Create builds every missing level, so deeply nested
                        // entries need no separate folder entries.
                        if ((parentDirectory != null) && (!parentDirectory.Exists))
                        {
                            try
                            {
                                parentDirectory.Create();
                            }
                            catch (Exception e)
                            {
                                // Any failure, including a permission error, is reported as
                                // IOException with the directory path and the original as inner
                                // exception.
                                String message = String.Format(CultureInfo.InvariantCulture, ExceptionMessages.DirectoryNotCreated, parentDirectory.FullName);
                                throw new IOException(message, e);
                            }
                        }


                        //------------------------
                        //
                        //   ファイルをストリーム
                        //
                        //------------------------

                        try
                        {

                            // FileMode.Create truncates and overwrites an existing file of the
                            // same name.
                            using (FileStream output = new FileStream(file.FullName, FileMode.Create, FileAccess.Write))
                            {
                                // Data is copied in 8192-byte blocks until Read returns 0, so
                                // entries of any size are streamed without being held whole in
                                // memory.
                                Byte[] buffer = new Byte[8192];
                                Int32 count = zipInputStream.Read(buffer, 0, buffer.Length);
                                while (0 < count)
                                {
                                    // Only count bytes are written, since Read may fill less than
                                    // the whole buffer.
                                    output.Write(buffer, 0, count);
                                    count = zipInputStream.Read(buffer, 0, buffer.Length);
                                }
                            }

                        }
                        catch (Exception e)
                        {
                            // A partly written file is deleted so that a failed entry does not
                            // leave a truncated file behind. The error is then rethrown as
                            // IOException, wrapping an IOException as well.
                            if (file.Exists)
                            {
                                file.Delete();
                            }
                            throw new IOException(e.Message,e);
                        }
                    }
                #endregion
            #endregion
        #endregion

    }
}
