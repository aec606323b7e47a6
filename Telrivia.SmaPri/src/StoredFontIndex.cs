/*
 * Keeps an index of fonts stored as numbered TrueType files in one directory, saved as an XML file
 * alongside them. Load fills the list of StoredFontInfo from the file's font elements, and Save
 * writes the list back out. AddFont moves a font file into the directory under a free numbered
 * name, or reuses the entry that has the same family and subfamily. Clear deletes every file in
 * the directory except the index file. Default is built once from DefaultStoredDirectory, which
 * must be set before Default is first read.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;

namespace Telrivia.SmaPri {
  public class StoredFontIndex {
    public const string FontDirectoryName = "fonts";
    internal const string FileName = "INDEX.XML";

    /// <summary>
    /// The index's root element has the same name as the font directory, "fonts".
    /// </summary>
    const string ElementNameRoot = FontDirectoryName;

    const string ElementNameFont = "font";

    /// <summary>
    /// A counter of 7 gives the file name "0007.ttf".
    /// </summary>
    const string FontFileNameFormat = "{0:D4}.ttf";

    /// <summary>
    /// Static, so every caller of Default shares the same directory and the same index.
    /// </summary>
    static DirectoryInfo mDefaultStoredDirectory;
    static StoredFontIndex mDefault;

    FileInfo mFile;
    DirectoryInfo mStoredDirectory;
    List<StoredFontInfo> mFonts;

    #region member access

    /// <summary>
    /// A null or empty path leaves that member null; Load then yields an empty list, but Save,
    /// AddFont and Clear use the file or directory directly.
    /// </summary>
    public StoredFontIndex(string pathName, string fontStoredPath) {
      if (string.IsNullOrEmpty(pathName)) {
        this.mFile = null;
      }
      else {
        this.mFile = new FileInfo(pathName);
      }

      if (string.IsNullOrEmpty(fontStoredPath)) {
        this.mStoredDirectory = null;
      }
      else {
        this.mStoredDirectory = new DirectoryInfo(fontStoredPath);
      }

      this.mFonts = new List<StoredFontInfo>();
    }
    /// <summary>
    /// Refresh makes cached properties such as Exists reflect the disk as it is now.
    /// </summary>
    public StoredFontIndex(FileInfo file, DirectoryInfo fontStoredDirectory) {
      this.mFile = file;
      if (this.mFile != null) {
        this.mFile.Refresh();
      }

      this.mStoredDirectory = fontStoredDirectory;
      if (this.mStoredDirectory != null) {
        this.mStoredDirectory.Refresh();
      }

      this.mFonts = new List<StoredFontInfo>();
    }
    #endregion

    #region public properties

    public static DirectoryInfo DefaultStoredDirectory {
      get {
        return mDefaultStoredDirectory;
      }
      set {
        mDefaultStoredDirectory = value;
      }
    }
    /// <summary>
    /// mDefault is assigned before Load, so a load that throws still leaves the index cached,
    /// possibly partly filled, and it is not tried again.
    /// </summary>
    public static StoredFontIndex Default {
      [DebuggerStepThrough]
      get {
        if (mDefault == null) {
          string pathName = Path.Combine(mDefaultStoredDirectory.FullName, StoredFontIndex.FileName);
          FileInfo file = new FileInfo(pathName);

          StoredFontIndex storedFont = new StoredFontIndex(file, mDefaultStoredDirectory);
          mDefault = storedFont;

          try {
            if (file.Exists) {
              mDefault.Load();
            }
          }
          catch {
          }
        }
        return mDefault;
      }
    }
    public FileInfo File {
      [DebuggerStepThrough]
      get {
        return this.mFile;
      }
    }
    public IList<StoredFontInfo> Fonts {
      [DebuggerStepThrough]
      get {
        IList<StoredFontInfo> result = this.mFonts.AsReadOnly();
        return result;
      }
    }
    #endregion

    #region public methods

    /// <summary>
    /// Clears first so that repeated calls do not duplicate entries. The path /fonts/font matches
    /// only font elements directly under the root.
    /// </summary>
    public void Load() {
      this.mFonts.Clear();

      if (this.mFile != null) {
        XmlDocument document = new XmlDocument();
        document.Load(this.mFile.FullName);
        string xpath = string.Format(CultureInfo.InvariantCulture, "/{0}/{1}", ElementNameRoot, ElementNameFont);
        XmlNodeList nodes = document.SelectNodes(xpath);

        foreach (XmlNode node in nodes) {
          StoredFontInfo sourceFont = new StoredFontInfo(this.mStoredDirectory);
          sourceFont.Load(node);

          this.mFonts.Add(sourceFont);
        }
      }
    }
    /// <summary>
    /// Overwrites the index file with a UTF-8 declaration marked standalone and a root element
    /// carrying xml:space="preserve".
    /// </summary>
    public void Save() {
      XmlDocument document = new XmlDocument();
      XmlDeclaration declaration = document.CreateXmlDeclaration("1.0", Encoding.UTF8.WebName, "yes");
      document.AppendChild(declaration);

      document.PreserveWhitespace = true;

      XmlElement root = document.CreateElement(StoredFontIndex.ElementNameRoot);
      XmlAttribute xmlAttributeSpace = document.CreateAttribute("xml:space");
      xmlAttributeSpace.Value = "preserve";
      root.Attributes.Append(xmlAttributeSpace);
      document.AppendChild(root);

      foreach (StoredFontInfo font in this.mFonts) {
        font.Save(root);
      }

      XmlWriterSettings settings = new XmlWriterSettings();
      settings.CloseOutput = true;
      settings.Encoding = Encoding.UTF8;
      settings.Indent = true;
      settings.OmitXmlDeclaration = false;

      using (XmlWriter xmlWriter = XmlWriter.Create(this.mFile.FullName, settings)) {
        document.WriteTo(xmlWriter);
      }
    }
    /// <summary>
    /// Returns the first exact, case-sensitive match, or null; a null or empty family or subFamily
    /// returns null without searching.
    /// </summary>
    public StoredFontInfo GetFontInfo(string family, string subFamily) {
      StoredFontInfo ret = null;

      if (!string.IsNullOrEmpty(family) && !string.IsNullOrEmpty(subFamily)) {
        foreach (StoredFontInfo font in this.mFonts) {
          if (font.Family == family && font.SubFamily == subFamily) {
            ret = font;
            break;
          }
        }
      }
      return ret;
    }
    /// <summary>
    /// Existing file paths are upper-cased so that name clashes are found regardless of case. An
    /// entry with the same family and subfamily is reused, the last one if there are several.
    /// Otherwise numbering starts after the count of distinct files and goes on until a name is
    /// free both in the index and on disk: with 0001.ttf and 0002.ttf, the first try is 0003.ttf.
    /// </summary>
    public StoredFontInfo AddFont(string family, string subFamily, FontNatureType selection, FileInfo fontFile) {
      Dictionary<string, StoredFontInfo> dic = new Dictionary<string, StoredFontInfo>();
      StoredFontInfo storedFont = null;
      foreach (StoredFontInfo font in this.mFonts) {
        FileInfo file = font.File;

        if (file != null) {
          string fileName = file.FullName.ToUpperInvariant();
          dic[fileName] = font;
        }

        if (font.Family == family && font.SubFamily == subFamily) {
          storedFont = font;
        }
      }

      int count = dic.Count;
      while (storedFont == null) {
        count++;
        // 重複しないファイル名を生成
        string newFileName = string.Format(CultureInfo.InvariantCulture, FontFileNameFormat, count);
        string newFileFullName = Path.Combine(this.mStoredDirectory.FullName, newFileName);
        string queryKey = newFileFullName.ToUpperInvariant();

        if (!dic.ContainsKey(queryKey) && !System.IO.File.Exists(newFileFullName)) {
          storedFont = new StoredFontInfo(this.mStoredDirectory);
          storedFont.Family = family;
          storedFont.SubFamily = subFamily;
          storedFont.Selection = selection;
          storedFont.FileName = newFileName;
        }
      }

      // Any file already at the target is deleted, or the directory is created if it is missing.
      // The source is then moved, not copied, so it no longer exists at its old path.
      string toFileName = storedFont.File.FullName;
      {
        string directoryName = Path.GetDirectoryName(toFileName);

        if (Directory.Exists(directoryName)) {
          System.IO.File.Delete(toFileName);
        }
        else {
          Directory.CreateDirectory(directoryName);
        }
        System.IO.File.Move(fontFile.FullName, toFileName);

        // A reused entry is already in the list and is not added twice.
        if (!this.mFonts.Contains(storedFont)) {
          this.mFonts.Add(storedFont);
        }
        return storedFont;
      }
    }
    /// <summary>
    /// Deletes only top-level files and spares the index file, comparing paths without regard to
    /// case; errors on single files are swallowed. The list is emptied but the index file is not
    /// rewritten.
    /// </summary>
    public void Clear() {
      this.mStoredDirectory.Refresh();

      FileInfo[] files = this.mStoredDirectory.GetFiles();
      string fileName = this.mFile.FullName;
      foreach (FileInfo file in files) {
        try {
          string fullName = file.FullName;

          if (string.Compare(fullName, fileName, StringComparison.OrdinalIgnoreCase) != 0) {
            if (file.Exists) {
              file.Delete();
            }
          }
        }
        catch {
        }
      }
      this.mFonts.Clear();
    }
    #endregion
  }
}
