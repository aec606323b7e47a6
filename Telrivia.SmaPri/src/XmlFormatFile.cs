/*
 * Base for format files stored as XML, pairing a file location set at construction with file data
 * filled in by Load. Load checks the path, opens the file with a strict XmlReader and passes it to
 * the subclass's CreateFileData. Until a load succeeds, the version, product and creation-time
 * properties report null or DateTime.MinValue. UnescapeXmlString is a separate static helper that
 * reverses the basic XML entity escapes.
 */
using Telrivia.SmaPri.Strings;
using System;
using System.Globalization;
using System.IO;
using System.Xml;

namespace Telrivia.SmaPri
{
	public abstract class XmlFormatFile : ICloneable
	{
		private FileInfo mFile;
		private XmlFormatFileData mFileData;

		/// <summary>
		/// Subclasses parse the whole document from the prepared reader into their own file data
		/// type.
		/// </summary>
		internal abstract XmlFormatFileData CreateFileData(XmlReader reader);

		internal XmlFormatFile(string pathName)
		{
			if (string.IsNullOrEmpty(pathName))
			{
				// A null or empty path leaves no file, so PathName is null and Load fails with
				// FileNotFoundException.
				this.mFile = null;
			}
			else
			{
				this.mFile = new FileInfo(pathName);
			}
		}

		internal XmlFormatFile(FileInfo file)
		{
			this.mFile = file;
			if (this.mFile != null)
			{
				this.mFile.Refresh();
			}
		}

		public virtual object Clone()
		{
			// MemberwiseClone shares the FileInfo with the source; only the file data is cloned.
			XmlFormatFile copy = (XmlFormatFile)this.MemberwiseClone();
			if (this.mFileData != null)
			{
				copy.mFileData = (XmlFormatFileData)this.mFileData.Clone();
			}
			return copy;
		}

		public string PathName
		{
			get
			{
				string result;
				if (this.mFile == null)
				{
					result = null;
				}
				else
				{
					result = this.mFile.FullName;
				}
				return result;
			}
		}

		public Version Version
		{
			get
			{
				Version result;
				XmlFormatFileData fileData = this.FileData;
				if (fileData == null)
				{
					result = null;
				}
				else
				{
					result = fileData.Version;
				}
				return result;
			}
		}

		public string ProductName
		{
			get
			{
				string result;
				XmlFormatFileData fileData = this.FileData;
				if (fileData == null)
				{
					result = null;
				}
				else
				{
					result = fileData.ProductName;
				}
				return result;
			}
		}

		public string ProductVersion
		{
			get
			{
				string result;
				XmlFormatFileData fileData = this.FileData;
				if (fileData == null)
				{
					result = null;
				}
				else
				{
					result = fileData.ProductVersion;
				}
				return result;
			}
		}

		public DateTime CreationTime
		{
			get
			{
				DateTime result;
				XmlFormatFileData fileData = this.FileData;
				if (fileData == null)
				{
					result = DateTime.MinValue;
				}
				else
				{
					result = fileData.CreationTime;
				}
				return result;
			}
		}

		internal XmlFormatFileData FileData
		{
			get
			{
				return this.mFileData;
			}
		}

		public void Load()
		{
			// Cleared first, so a failed load leaves no earlier data behind.
			this.mFileData = null;
			string path;
			if (this.mFile == null)
			{
				path = null;
			}
			else
			{
				path = this.mFile.FullName;
			}
			if (string.IsNullOrEmpty(path))
			{
				throw new FileNotFoundException(ExceptionMessages.FilePathNotSpecified);
			}
			// FileInfo caches Exists, so this check sees the file as it was when the FileInfo was
			// created or last refreshed.
			if (!this.mFile.Exists)
			{
				string msg = string.Format(CultureInfo.InvariantCulture, ExceptionMessages.FileNotFound, new object[] { this.mFile.FullName });
				throw new FileNotFoundException(msg);
			}
			try
			{
				using (Stream fs = this.mFile.OpenRead())
				{
					XmlReaderSettings readerSettings = new XmlReaderSettings();
					readerSettings.CheckCharacters = true;
					readerSettings.ConformanceLevel = ConformanceLevel.Document;
					readerSettings.IgnoreComments = true;
					readerSettings.IgnoreProcessingInstructions = true;
					readerSettings.IgnoreWhitespace = true;
					// Any DTD makes the parse fail with XmlException; CloseInput false leaves
					// closing the stream to the outer using block.
					readerSettings.ProhibitDtd = true;
					readerSettings.CloseInput = false;
					using (XmlReader reader = XmlReader.Create(fs, readerSettings))
					{
						this.mFileData = this.CreateFileData(reader);
					}
				}
			}
			catch (XmlException ex)
			{
				// Parse errors are rethrown as InvalidXmlDocumentException naming the file, with
				// the original kept as the inner exception.
				string msg2 = string.Format(CultureInfo.InvariantCulture, ExceptionMessages.InvalidXmlFileFormat, new object[] { this.mFile.FullName });
				throw new InvalidXmlDocumentException(msg2, ex);
			}
			catch (Exception ex2)
			{
				// Any other failure, including opening the file or an error from CreateFileData,
				// becomes an IOException naming the file.
				string msg3 = string.Format(CultureInfo.InvariantCulture, ExceptionMessages.XmlFileNotRead, new object[] { this.mFile.FullName });
				throw new IOException(msg3, ex2);
			}
		}

		public static string UnescapeXmlString(string escapedString, bool isAttribute)
		{
			if (escapedString == null)
			{
				return null;
			}
			string s = escapedString;
			s = s.Replace("&lt;", "<");
			s = s.Replace("&gt;", ">");
			if (isAttribute)
			{
				// Quote entities are unescaped only for attribute values; in element text "&quot;"
				// stays as it is.
				s = s.Replace("&quot;", "\"");
			}
			// Ampersand is replaced last so text such as "&amp;lt;" ends as "&lt;" and is not
			// unescaped twice.
			s = s.Replace("&amp;", "&");
			return s;
		}
	}
}
