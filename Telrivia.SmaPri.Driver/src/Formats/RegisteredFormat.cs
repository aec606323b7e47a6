using System;
using System.Globalization;
using System.IO;
using System.Net;

using Telrivia.SmaPri.Driver.Utility;
using Telrivia.SmaPri.Utility;

using Microsoft.Win32;
using StringResources = Telrivia.SmaPri.Driver.Strings;
using StringErrorMessages = Telrivia.SmaPri.Driver.Strings.ErrorMessages;

namespace Telrivia.SmaPri.Driver.Formats
{
	/// <summary>
	/// Registered format information.
	/// </summary>
	internal class RegisteredFormat
	{
		/// <summary>
		/// Application data directory relative to common data.
		/// </summary>
		private const string ApplicationDataDirectory = @"TELRIVIA\SmaPri Driver";

		/// <summary>
		/// Format archive file name.
		/// </summary>
		private const string FormatArchiveFileName = "archive.zip";

		/// <summary>
		/// Name of directory for extracting format archive.
		/// </summary>
		private const string FormatArchiveExtractionDirectoryName = "archive";

		/// <summary>
		/// Serial number appended to the extraction directory.
		/// </summary>
		private static int ExtractionDirectorySerialNumber;

		/// <summary>
		/// Format index of the registered format archive.
		/// </summary>
		private Index mIndex;

		/// <summary>
		/// URL of the registered format archive.
		/// </summary>
		private Uri mRegisteredFormatUrl;

		/// <summary>
		/// Type of format update.
		/// </summary>
		public enum FormatUpdateType
		{
			/// <summary>
			/// No update is required.
			/// </summary>
			NoUpdate,
			/// <summary>
			/// Update may be required.
			/// </summary>
			Update,
			/// <summary>
			/// Update may be required but ignore error.
			/// </summary>
			UpdateWithoutError,
		}

		/// <summary>
		/// Occurs when specified format is registered.
		/// </summary>
		public event EventHandler<FormatRegisteredEventArgs> Registered;

		/// <summary>
		/// Get the format index of the format archive.
		/// </summary>
		/// <returns>Format index</returns>
		public Index GetIndex()
		{
			// The index is cached after the first successful extraction. A failed extraction
			// leaves it null so the next call tries again.
			if (mIndex == null)
			{
				FileInfo indexFile = RegisteredFormatArchive;
				if (indexFile.Exists)
				{
					try
					{
						DirectoryInfo extractionBaseDirectory = FormatArchiveExtractionDirectory;
						// Removes every older numbered extraction directory before a fresh one is
						// created beside them.
						FileUtility.RemoveDirectories(extractionBaseDirectory.Parent, extractionBaseDirectory.Name + "\\d*");

						// The counter is static and shared by every instance, so each extraction
						// gets a new directory such as "archive1", then "archive2". It is
						// incremented without locking.
						++ExtractionDirectorySerialNumber;
						DirectoryInfo extractionDirectory = new DirectoryInfo(extractionBaseDirectory.FullName + ExtractionDirectorySerialNumber);
						FileUtility.PrepareDirectory(extractionDirectory, true);

						mIndex = FormatArchive.Extract(indexFile, extractionDirectory);
						Log.Information("The registered format archive file is extracted. (" + extractionDirectory.FullName + ")");
						bool commercialUse = mIndex.CommercialUse;
						if (!commercialUse)
						{
							Log.Warning("This format archive file can not be used for commercial use.");
						}
						// This event fires again whenever the index has to be re-extracted from
						// the stored archive, not just on a new registration.
						OnRegister(commercialUse);
					}
					catch (Exception e)
					{
						// 展開失敗（ファイルがロックされていた。など）したら例外を記録して再度 GetIndex() を呼べるように null を残していく
						Log.Error("Failed to extract the format archive file.", e);
					}
				}
			}
			if (mIndex != null)
			{
				// Runs on every call, the cached case included. It can throw FileVersionException
				// even after extraction has succeeded.
				CheckIndexVersion(mIndex);
			}
			return mIndex;
		}

		/// <summary>
		/// Register format archive file.
		/// </summary>
		/// <remarks>
		/// <para>
		/// The <paramref name="url"/> must be a valid URL string.
		/// </para>
		/// <para>
		/// All existed format archive file would be overwrite without any confirmation.
		/// </para>
		/// </remarks>
		/// <param name="url">URL to format archive file</param>
		/// <param name="allowOverride">Allow registration of lower version archive file</param>
		/// <param name="update">Update format archive file even if the server contains same as registered one</param>
		/// <returns>Format index registered</returns>
		/// <exception cref="WebException">Failed to download or register format archive specified by URL</exception>
		/// <exception cref="ArgumentException"><paramref name="url"/> contains invalid character(s)</exception>
		/// <exception cref="IOException">Copying of format archive file was failed.</exception>
		/// <exception cref="InvalidFormatArchiveException">The downloaded file was invalid as format archive file</exception>
		/// <exception cref="ArgumentNullException"><paramref name="url"/> is null</exception>
		/// <exception cref="UriFormatException">The specified URL does not represent a valid HTTP URL</exception>
		/// <exception cref="ProtocolViolationException">The request does not use http URL or GET method</exception>
		public Index RegisterFormatArchive(Uri url, bool allowOverride, FormatUpdateType update)
		{
			Index index;

			// Returns null when the archive on the server matches the one already registered. The
			// current index is then used instead.
			FileInfo formatArchive = DownloadFormat(url, allowOverride, update);
			if (formatArchive == null)
			{
				index = GetIndex();
			}
			else
			{
				try
				{
					index = InnerRegisterFormatArchive(formatArchive, url);
				}
				finally
				{
					// The downloaded temporary file is always deleted. The registered copy was
					// already made by CopyTo.
					formatArchive.Delete();
				}
			}

			return index;
		}

		/// <summary>
		/// Register specified format archive.
		/// </summary>
		/// <param name="formatArchiveFile"> </param>
		/// <returns>Format index registered</returns>
		/// <exception cref="IOException">Copying of format archive file was failed.</exception>
		/// <exception cref="InvalidFormatArchiveException"><paramref name="formatArchiveFile"/> was invalid as format archive file</exception>
		/// <exception cref="ArgumentNullException"><paramref name="formatArchiveFile"/> is null</exception>
		public Index RegisterFormatArchive(FileInfo formatArchiveFile)
		{
			Index index = InnerRegisterFormatArchive(formatArchiveFile, null);

			return index;
		}

		/// <summary>
		/// Register specified format archive.
		/// </summary>
		/// <param name="formatArchive"> </param>
		/// <param name="url"> </param>
		/// <returns>Format index of registered format archive</returns>
		/// <exception cref="IOException">Failed to copy format archive file.</exception>
		/// <exception cref="InvalidFormatArchiveException"><paramref name="formatArchive"/> was invalid as format archive file</exception>
		private Index InnerRegisterFormatArchive(FileInfo formatArchive, Uri url)
		{
			// Cleared first so that an extraction failure does not leave the previous archive's
			// index in place.
			mIndex = null;

			DirectoryInfo extractionBaseDirectory = FormatArchiveExtractionDirectory;
			FileUtility.RemoveDirectories(extractionBaseDirectory.Parent, extractionBaseDirectory.Name + "\\d*");

			++ExtractionDirectorySerialNumber;
			DirectoryInfo extractionDirectory = new DirectoryInfo(extractionBaseDirectory.FullName + ExtractionDirectorySerialNumber);
			FileUtility.PrepareDirectory(extractionDirectory, true);

			mIndex = FormatArchive.Extract(formatArchive, extractionDirectory);
			Log.Information("The registered format archive file is extracted. (" + extractionDirectory.FullName + ")");

			FileInfo registeredFormatArchive = RegisteredFormatArchive;
			if (registeredFormatArchive.Exists)
			{
				// CopyTo is called without overwrite, so the old file has to be deleted first. If
				// the copy then fails, no registered archive is left.
				registeredFormatArchive.Delete();
			}
			try
			{
				formatArchive.CopyTo(registeredFormatArchive.FullName);
			}
			catch (IOException ex)
			{
				Log.Error("Failed to copy the format archive file.", ex);
				// If the copy fails, the index is cleared so that it does not describe an archive
				// that was never stored.
				mIndex = null;
				throw;
			}
			// Only kept in memory, so after a restart the next URL registration always downloads.
			mRegisteredFormatUrl = url;
			string logMessage = "The format archive file is registered.";
			if (url != null)
			{
				logMessage += " (" + url.ToString() + ")";
			}
			Log.Information(logMessage);

			if (mIndex != null)
			{
				CheckIndexVersion(mIndex);
			}
			// This point is reached only when mIndex is not null, because Extract has assigned it
			// and the copy has succeeded.
			bool commercialUse = mIndex.CommercialUse;
			if (!commercialUse)
			{
				Log.Warning("This format archive file can not be used for commercial use.");
			}
			OnRegister(commercialUse);

			return mIndex;
		}

		/// <summary>
		/// Registered format archive.
		/// </summary>
		private static FileInfo RegisteredFormatArchive
		{
			get
			{
				string commonApplicationDataDirectory = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
				string applicationDataDirectory = Path.Combine(commonApplicationDataDirectory, ApplicationDataDirectory);
				string formatArchivePath = Path.Combine(applicationDataDirectory, FormatArchiveFileName);
				FileInfo fileInfo = new FileInfo(formatArchivePath);
				return fileInfo;
			}
		}

		/// <summary>
		/// Extraction directory name of format archive.
		/// </summary>
		private static DirectoryInfo FormatArchiveExtractionDirectory
		{
			get
			{
				string commonApplicationDataDirectory = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
				string applicationDataDirectory = Path.Combine(commonApplicationDataDirectory, ApplicationDataDirectory);
				string formatArchiveDataDirectory = Path.Combine(applicationDataDirectory, FormatArchiveExtractionDirectoryName);
				DirectoryInfo directoryInfo = new DirectoryInfo(formatArchiveDataDirectory);
				return directoryInfo;
			}
		}

		/// <summary>
		/// Check index file version.
		/// </summary>
		/// <param name="index">Format index</param>
		private static void CheckIndexVersion(Index index)
		{
			try
			{
				System.Reflection.Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();
				System.Reflection.AssemblyName name = asm.GetName();
				Version currentVersion = name.Version;
				Version formatVersion = index.Version;
				// A product major version of 0 is treated as 1, so archives with major version 1
				// are still accepted.
				int currentMajorVersion = Math.Max(currentVersion.Major, 1);
				if (currentMajorVersion < formatVersion.Major)
				{
					string message = string.Format("The major version of the index file ({0}) is larger than product major version ({1}).", formatVersion, currentVersion);
					Log.Warning(message);

					string majorFormatVersion = formatVersion.ToString(2);
					string majorCurrentVersion = currentVersion.ToString(2);
					throw new FileVersionException(majorFormatVersion, majorCurrentVersion);
				}
			}
			catch (FileVersionException)
			{
				throw;
			}
			catch
			{
			}
		}

		/// <summary>
		/// Download format archive file specified by URL into a temporary file if required.
		/// </summary>
		/// <param name="url">URL to format archive file</param>
		/// <param name="force">Download even if the server contains same as registered one</param>
		/// <param name="update">Type of format update</param>
		/// <returns>The file downloaded, or null if no download was required</returns>
		public FileInfo DownloadFormat(Uri url, bool force, FormatUpdateType update)
		{
			FileInfo archiveFile;
			try
			{
				WebRequest request = UrlDownloader.CreateRequest(url);
				using (WebResponse response = request.GetResponse())
				{
					bool needToDownload;
					if (force)
					{
						needToDownload = true;
					}
					else
					{
						needToDownload = IsNeedToDownloadFormat(request, response, update);
					}
					if (needToDownload)
					{
						archiveFile = DownloadToTemporaryFile(response);
					}
					else
					{
						archiveFile = null;
						Log.Information("Specified format archive file was not downloaded because of the same as registered one.");
					}
				}
			}
			catch (WebException)
			{
				// Retry once.
				WebRequest request = UrlDownloader.CreateRequest(url);
				using (WebResponse response = request.GetResponse())
				{
					bool needToDownload;
					if (force)
					{
						needToDownload = true;
					}
					else
					{
						needToDownload = IsNeedToDownloadFormat(request, response, update);
					}
					if (needToDownload)
					{
						archiveFile = DownloadToTemporaryFile(response);
					}
					else
					{
						archiveFile = null;
						Log.Information("Specified format archive file was not downloaded because of the same as registered one.");
					}
				}
			}

			return archiveFile;
		}

		/// <summary>
		/// ダウンロードする必要があるか判定する。
		/// </summary>
		/// <param name="request">リクエスト</param>
		/// <param name="response">レスポンス</param>
		/// <param name="update">更新強制</param>
		/// <returns>ダウンロードする必要があれば true。</returns>
		private bool IsNeedToDownloadFormat(WebRequest request, WebResponse response, FormatUpdateType update)
		{
			bool result;
			Uri url = request.RequestUri;
			// Downloads whenever there is no earlier registration from a URL, or when the URL
			// differs. The server is only consulted when the same URL is registered again.
			if (mRegisteredFormatUrl == null || url == null)
			{
				result = true;
			}
			else if (mRegisteredFormatUrl == url)
			{
				FileInfo registeredFormatArchive = RegisteredFormatArchive;
				if (registeredFormatArchive.Exists)
				{
					switch (update)
					{
						case FormatUpdateType.NoUpdate:
							result = false;
							break;
						case FormatUpdateType.Update:
						case FormatUpdateType.UpdateWithoutError:
							// The default is false. Only a newer timestamp or a different size
							// turns it to true.
							result = false;
							try
							{
								DateTime? lastModified = UrlDownloader.GetLastModified(response);
								DateTime? archiveLastWrite;
								try
								{
									if (registeredFormatArchive.Exists)
									{
										archiveLastWrite = registeredFormatArchive.LastWriteTime;
									}
									else
									{
										archiveLastWrite = null;
									}
								}
								catch
								{
									archiveLastWrite = null;
								}
								if (!lastModified.HasValue || !archiveLastWrite.HasValue)
								{
									result = true;
								}
								else
								{
									TimeSpan delta = lastModified.Value - archiveLastWrite.Value;
									// The server time must be at least 2 seconds newer before a
									// download happens. This allows for coarse file-time
									// precision. A server time that is older never causes a
									// download.
									if (delta.TotalMilliseconds >= 2000)
									{
										result = true;
									}
								}

								long responseLength;
								try
								{
									responseLength = response.ContentLength;
								}
								catch
								{
									responseLength = -1;
								}
								long archiveLength;
								try
								{
									archiveLength = registeredFormatArchive.Length;
								}
								catch
								{
									archiveLength = -1;
								}
								// A ContentLength of -1 means the length is unknown, so it does
								// not count as a difference.
								if (responseLength >= 0 && responseLength != archiveLength)
								{
									result = true;
								}

								string lastModifiedString;
								if (!lastModified.HasValue)
								{
									lastModifiedString = "unknown";
								}
								else
								{
									lastModifiedString = lastModified.Value.ToString(CultureInfo.InvariantCulture);
								}

								string m = "Information for format archive file ({0}) is retrieved.\n(Last modified: {1}, Content length: {2}.)";
								string logMessage  = string.Format(m, url, lastModifiedString, responseLength);
								Log.Information(logMessage);
							}
							catch (Exception ex)
							{
								if (update == FormatUpdateType.UpdateWithoutError)
								{
									// When errors are to be ignored, a failed check keeps the
									// registered archive instead of downloading.
									result = false;

									string m = "Error in retrieving information for the format archive file ({0}) is ignored.";
									string logMessage = string.Format(CultureInfo.InvariantCulture, m, url);
									Log.Warning(logMessage, ex);
								}
								else
								{
									throw;
								}
							}
							break;
						default:
							result = false;
							break;
					}
				}
				else
				{
					result = true;
				}
			}
			else
			{
				result = true;
			}

			return result;
		}

		/// <summary>
		/// Download and save specified file into a temporary file.
		/// </summary>
		/// <param name="response">WebResponse to URL to format archive file to be downloaded</param>
		/// <returns>The file downloaded</returns>
		private FileInfo DownloadToTemporaryFile(WebResponse response)
		{
			string archiveFilePath = Path.GetTempFileName();
			FileInfo archiveFile = new FileInfo(archiveFilePath);

			DateTime? lastModified;
			try
			{
				using (FileStream downloadStream = new FileStream(archiveFile.FullName, FileMode.Create, FileAccess.Write))
				{
					UrlDownloader.DownloadFile(response, downloadStream);
					// 更新日時をコピー
					lastModified = UrlDownloader.GetLastModified(response);
				}
			}
			catch (Exception)
			{
				archiveFile.Delete();
				throw;
			}
			if (lastModified.HasValue)
			{
				// Copies the server's timestamp onto the temporary file. CopyTo keeps it, and the
				// 2-second comparison relies on it for the next check.
				archiveFile.LastWriteTime = lastModified.Value;
			}

			return archiveFile;
		}

		/// <summary>
		/// Call <see cref="Registered"/> event.
		/// </summary>
		/// <param name="commercialUse">true if the format archive is for commercial use</param>
		protected void OnRegister(bool commercialUse)
		{
			// The handler is copied into a local first, so a concurrent unsubscribe cannot leave
			// it null between the check and the call.
			EventHandler<FormatRegisteredEventArgs> h = Registered;
			if (h != null)
			{
				FormatRegisteredEventArgs args = new FormatRegisteredEventArgs(commercialUse);
				h(this, args);
			}
		}
	}
}
