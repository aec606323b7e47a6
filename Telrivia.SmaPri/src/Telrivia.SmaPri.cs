/*
 * Wraps parsed XML file data for a print project: an index file that lists format files, table
 * files and fonts, plus format items such as depth settings, depths, text data and binary data,
 * and tables made of rows. Each wrapper holds a parsed FileData object and exposes it through
 * typed properties, casting it to the concrete file-data type and falling back to defaults when
 * nothing is loaded. The index resolves relative paths against its own directory, loads each
 * referenced format or table on first use and caches it by full path, and rejects duplicate ID
 * numbers or search barcodes while looking entries up. Lists that are built lazily are either
 * deep-copied or reset to null on Clone, so a copy builds or holds its own. The readers take
 * attributes first and then element content from an XmlReader, and a converter maps
 * rounding-method names or digit codes to an enum value.
 */
using Microsoft.CSharp;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Resources;
using System.Security.Cryptography;
using System.Windows;
using System.Xml;

namespace Telrivia
{
	namespace SmaPri
	{
		public class DepthSettings : Telrivia.SmaPri.FormatSettings

		{
			/// <summary>
			/// Built lazily by the Depths getter from the file data and then reused. Clone copies
			/// each element, so a clone can change its list without touching the source.
			/// </summary>
			private System.Collections.Generic.List<Telrivia.SmaPri.Depth> mDepths;

			/// <summary>
			/// The chosen value, or null when unset. Null means GetCommands falls back to
			/// DefaultValue. Non-null values are checked by CheckValue before they are stored.
			/// </summary>
			private string mValue;

			public override object Clone()
			{
				// The base clone copies the reference to mDepths. The block below replaces it with
				// a fresh list of cloned Depth objects and keeps null entries as null in the same
				// positions.
				DepthSettings clone = (DepthSettings)base.Clone();
				if (mDepths != null)
				{
					clone.mDepths = new System.Collections.Generic.List<Telrivia.SmaPri.Depth>();
					foreach (Depth depth in mDepths)
					{
						Depth item = ((depth != null) ? ((Depth)depth.Clone()) : null);
						clone.mDepths.Add(item);
					}
				}
				return clone;
			}

			internal override Command[] GetCommands(int page, int pageCount)
			{
				Command[] commands;
				// A set Value wins over the default. An explicit empty string does not fall back:
				// it is not null, so the result is still no commands.
				string text = Value;
				if (text == null)
				{
					text = DefaultValue;
				}
				// If both the value and the default are null or empty, no commands are produced.
				// For example, Value null with DefaultValue "" gives an empty array.
				if (string.IsNullOrEmpty(text))
				{
					commands = new Command[0];
				}
				else
				{
					FormatDepthSettingsFileData formatDepthSettingsFileData = (FormatDepthSettingsFileData)FileData;
					FormatItemFinder formatFinder = FormatFinder;
					ProjectItemFinder projectFinder = ProjectFinder;
					string substitutionString = formatDepthSettingsFileData.SubstitutionString;
					System.Collections.Generic.IList<FormatCommandFileData> commands2 = formatDepthSettingsFileData.Commands;
					Command[] array2;
					// One Command is built for each command entry in the file data, in the same
					// order. In each one, the file's substitution string is replaced by the chosen
					// value text.
					commands = (array2 = new Command[commands2.Count]);
					for (int i = 0; i < array2.Length; i++)
					{
						array2[i] = new Command(commands2[i], formatFinder, projectFinder);
						array2[i].PutSubstitution(substitutionString, text);
					}
				}
				return commands;
			}

			public System.Collections.Generic.IList<Telrivia.SmaPri.Depth> Depths
			{
				get
				{
					// The list is built only on first access, from the format's depth entries.
					// Later calls reuse it even if FileData changes.
					if (mDepths == null)
					{
						mDepths = new System.Collections.Generic.List<Telrivia.SmaPri.Depth>();
						FormatItemFinder formatFinder = FormatFinder;
						ProjectItemFinder projectFinder = ProjectFinder;
						FormatDepthSettingsFileData formatDepthSettingsFileData = (FormatDepthSettingsFileData)FileData;
						foreach (FormatDepthFileData depth in formatDepthSettingsFileData.Depths)
						{
							Depth item = new Depth(depth, formatFinder, projectFinder);
							mDepths.Add(item);
						}
					}
					// Callers get a read-only wrapper, so they cannot add or remove depths through
					// this property.
					return mDepths.AsReadOnly();
				}
			}

			public string DefaultValue
			{
				get
				{
					FormatDepthSettingsFileData formatDepthSettingsFileData = (FormatDepthSettingsFileData)FileData;
					string result = formatDepthSettingsFileData.DefaultValue;
					return result;
				}
			}

			public string Value
			{
				get
				{
					return mValue;
				}
				set
				{
					// Assigning null skips validation and clears the choice, so later calls fall
					// back to DefaultValue and IsValueSet becomes false.
					if (value != null)
					{
						CheckValue(value);
					}
					mValue = value;
				}
			}

			public bool IsValueSet
			{
				get
				{
					bool result = Value != null;
					return result;
				}
			}

			/// <summary>
			/// Accepts the empty string, the default value, or any depth's SettingValue, checked in
			/// that order. The Depths list is only built when the first two checks fail. Anything
			/// else throws InputCheckException. For example, with depths "10" and "20" and default
			/// "10", the value "30" throws.
			/// </summary>
			protected void CheckValue(string value)
			{
				bool valid = false;
				if (!valid && value == string.Empty)
				{
					valid = true;
				}
				if (!valid && value == DefaultValue)
				{
					valid = true;
				}
				if (!valid)
				{
					foreach (Depth depth in Depths)
					{
						if (value == depth.SettingValue)
						{
							valid = true;
							break;
						}
					}
				}
				if (!valid)
				{
					throw new InputCheckException(Telrivia.SmaPri.Strings.ExceptionMessages.InputCheckDepthInvalidValue);
				}
			}

			internal DepthSettings(FormatDepthSettingsFileData fileData, FormatItemFinder formatFinder, ProjectItemFinder projectFinder)
				: base(fileData, formatFinder, projectFinder)
			{
			}
		}
		/// <summary>
		/// A single selectable depth. Its SettingValue is what DepthSettings.CheckValue compares a
		/// candidate value against.
		/// </summary>
		public class Depth : FormatItem
		{
			public override object Clone()
			{
				Depth result = (Depth)base.Clone();
				return result;
			}

			public string SettingValue
			{
				get
				{
					FormatDepthFileData formatDepthFileData = (FormatDepthFileData)FileData;
					string result = formatDepthFileData.SettingValue;
					return result;
				}
			}

			internal Depth(FormatDepthFileData fileData, FormatItemFinder formatFinder, ProjectItemFinder projectFinder)
				: base(fileData, formatFinder, projectFinder)
			{
			}
		}
		internal class TextData : Telrivia.SmaPri.PrintItem
		{
			public override object Clone()
			{
				TextData result = (TextData)base.Clone();
				return result;
			}

			public CommandType Type
			{
				get
				{
					FormatTextDataFileData formatTextDataFileData = (FormatTextDataFileData)FileData;
					// The raw type string from the file is mapped to a CommandType by
					// CommandTypeConverter each time the property is read. Nothing is cached.
					CommandType result = CommandTypeConverter.ValueOfFileData(formatTextDataFileData.Type);
					return result;
				}
			}

			/// <summary>
			/// Returns the text stored in the file data as is, with no substitution applied.
			/// </summary>
			public string GetTextData()
			{
				FormatTextDataFileData formatTextDataFileData = (FormatTextDataFileData)FileData;
				string result = formatTextDataFileData.TextData;
				return result;
			}

			internal TextData(FormatTextDataFileData fileData, FormatItemFinder formatFinder, ProjectItemFinder projectFinder)
				: base(fileData, formatFinder, projectFinder)
			{
			}
		}
		/// <summary>
		/// Holds one font entry of the index file. It is filled only by Read, because the
		/// constructor is private.
		/// </summary>
		internal sealed class IndexFontFileData : ICloneable
		{
			public const string ElementNameRoot = "font";

			private const string AttributeNameIdNumber = "idNumber";

			private const string AttributeNameName = "name";

			private const string AttributeNameFamily = "family";

			private const string AttributeNameSubFamily = "subFamily";

			private const string AttributeNameSelection = "selection";

			private int mIdNumber;

			private string mName;

			private string mFamily;

			private string mSubFamily;

			private string mSelection;

			private string mFilePathName;

			private IndexFontFileData()
			{
				// Name and path start as empty strings so they are never null even when the
				// attribute or content is missing. Family, SubFamily and Selection stay null when
				// absent.
				mName = string.Empty;
				mFilePathName = string.Empty;
			}

			public object Clone()
			{
				// A shallow copy is enough because every field is an int or a string.
				IndexFontFileData fileData = (IndexFontFileData)MemberwiseClone();
				return fileData;
			}

			public int IdNumber
			{
				get
				{
					return mIdNumber;
				}
			}

			public string Name
			{
				get
				{
					return mName;
				}
			}

			public string Family
			{
				get
				{
					return mFamily;
				}
			}

			public string SubFamily
			{
				get
				{
					return mSubFamily;
				}
			}

			public string Selection
			{
				get
				{
					return mSelection;
				}
			}

			public string FilePathName
			{
				get
				{
					return mFilePathName;
				}
			}

			/// <summary>
			/// Expects the reader on a font start element and throws XmlException otherwise. It
			/// reads the known attributes, ignores unknown ones, then returns to the element and
			/// reads its text content as the font file path. That read advances the reader past the
			/// element.
			/// </summary>
			public static IndexFontFileData Read(XmlReader reader)
			{
				IndexFontFileData indexFontFileData = new IndexFontFileData();
				if (!reader.IsStartElement("font"))
				{
					throw new XmlException();
				}
				if (reader.HasAttributes)
				{
					for (bool flag = reader.MoveToFirstAttribute(); flag; flag = reader.MoveToNextAttribute())
					{

						string text = reader.LocalName;
						switch (text)
						{
							case "idNumber":
								// An idNumber that is not a valid integer is ignored, so IdNumber
								// stays 0 rather than failing the whole read.
								try
								{
									indexFontFileData.mIdNumber = reader.ReadContentAsInt();
								}
								catch
								{
								}
								break;
							case "name":
								indexFontFileData.mName = reader.ReadContentAsString();
								break;
							case "family":
								indexFontFileData.mFamily = reader.ReadContentAsString();
								break;
							case "subFamily":
								indexFontFileData.mSubFamily = reader.ReadContentAsString();
								break;
							case "selection":
								indexFontFileData.mSelection = reader.ReadContentAsString();
								break;
						}
					}
				}
				// Attribute reads leave the reader on an attribute node. It has to be moved back
				// to the element before its content can be read.
				reader.MoveToElement();
				indexFontFileData.mFilePathName = reader.ReadElementContentAsString();
				return indexFontFileData;
			}
		}
		public class Index : XmlFormatFile
		{
			internal const string FileName = "INDEX.XML";

			/// <summary>
			/// Cache of loaded formats keyed by their full combined path. Entries that resolve to
			/// the same file share one Format instance.
			/// </summary>
			private Dictionary<string, Format> mFormats;

			private Dictionary<string, Table> mTables;

			private List<EmbeddedFontInfo> mFonts;

			public Index(string pathName)
				: base(pathName)
			{
			}

			public Index(FileInfo file)
				: base(file)
			{
			}

			public override object Clone()
			{
				// The caches are cleared instead of copied, so the clone reloads formats, tables
				// and fonts on first use rather than sharing the source's instances.
				Index index = (Index)base.Clone();
				index.mFormats = null;
				index.mTables = null;
				index.mFonts = null;
				return index;
			}

			public string ProjectName
			{
				get
				{
					string projectName;
					IndexFileData indexFileData = (IndexFileData)FileData;
					if (indexFileData == null)
					{
						projectName = null;
					}
					else
					{
						projectName = indexFileData.ProjectName;
					}
					return projectName;
				}
			}

			public bool CommercialUse
			{
				get
				{
					bool commercialUse;
					IndexFileData indexFileData = (IndexFileData)FileData;
					if (indexFileData == null)
					{
						commercialUse = false;
					}
					else
					{
						commercialUse = indexFileData.CommercialUse;
					}
					return commercialUse;
				}
			}

			public string PrinterType
			{
				get
				{
					string printer;
					IndexFileData indexFileData = (IndexFileData)FileData;
					if (indexFileData == null)
					{
						printer = null;
					}
					else
					{
						printer = indexFileData.Printer;
					}
					return printer;
				}
			}

			public int Resolution
			{
				get
				{
					int result;
					IndexFileData indexFileData = (IndexFileData)FileData;
					if (indexFileData == null)
					{
						result = 0;
					}
					else
					{
						// Negative resolutions from the file are clamped to 0. For example, -300
						// becomes 0, and 0 is also what is returned when nothing is loaded.
						result = Math.Max(0, indexFileData.Resolution);
					}
					return result;
				}
			}

			public bool AutoEjectionCut
			{
				get
				{
					bool autoEjectionCut;
					IndexFileData indexFileData = (IndexFileData)FileData;
					if (indexFileData == null)
					{
						// When no index data is loaded, this property defaults to true, unlike the
						// other flags here, which default to false.
						autoEjectionCut = true;
					}
					else
					{
						autoEjectionCut = indexFileData.AutoEjectionCut;
					}
					return autoEjectionCut;
				}
			}

			public int MaxHeight
			{
				get
				{
					int maxHeight;
                    IndexFileData indexFileData = (IndexFileData)FileData;
					if (indexFileData == null)
					{
						maxHeight = 0;
					}
					else
					{
						// Clamped the same way as Resolution, so callers never see a negative
						// maximum height.
						maxHeight = Math.Max(0, indexFileData.MaxHeight);
					}
					return maxHeight;
				}
			}

			public string SbplVersion
			{
				get
				{
					string sbplVersion;
					IndexFileData indexFileData = (IndexFileData)FileData;
					if (indexFileData == null)
					{
						sbplVersion = null;
					}
					else
					{
						sbplVersion = indexFileData.SbplVersion;
					}
					return sbplVersion;
				}
			}

			public IList<EmbeddedFontInfo> Fonts
			{
				get
				{
					// Built once, on first access, with font paths resolved against the index
					// file's directory. The cached list itself is returned rather than a read-only
					// wrapper. If no data is loaded, it stays an empty list and is not rebuilt
					// later.
					if (mFonts == null)
					{
						mFonts = new List<EmbeddedFontInfo>();
						IndexFileData indexFileData = (IndexFileData)FileData;
						if (indexFileData != null)
						{
							string directoryName = Path.GetDirectoryName(PathName);
							foreach (IndexFontFileData font in indexFileData.Fonts)
							{
								EmbeddedFontInfo item = new EmbeddedFontInfo(font, directoryName);
								mFonts.Add(item);
							}
						}
					}
					return mFonts;
				}
			}

			/// <summary>
			/// Loads every listed format through the path cache and sorts by ID number. Returns
			/// null, not an empty list, when the index has no data loaded.
			/// </summary>
			public IList<Format> GetFormats()
			{
				List<Format> list;
				IndexFileData indexFileData = (IndexFileData)FileData;
				if (indexFileData == null)
				{
					list = null;
				}
				else
				{
					list = new List<Format>();
					foreach (IndexFormatFileData format in indexFileData.Formats)
					{
						Format format2 = GetFormat(format);
						list.Add(format2);
					}
					IComparer<Format> idNumberComparer = Format.GetIdNumberComparer();
					list.Sort(idNumberComparer);
				}
				return list;
			}

			public Format GetFormatByIdNumber(int idNumber)
			{
				Format result;
				IndexFileData indexFileData = (IndexFileData)FileData;
				if (indexFileData == null)
				{
					result = null;
				}
				else
				{
					IndexFormatFileData indexFormatFileData = null;
					// All entries are scanned, even after a match, so that a second entry with the
					// same ID is detected and reported as a duplicate instead of being ignored.
					foreach (IndexFormatFileData format in indexFileData.Formats)
					{
						int formatIdNumber = format.IdNumber;
						if (formatIdNumber == idNumber)
						{
							if (indexFormatFileData == null)
							{
								indexFormatFileData = format;
								continue;
							}
							throw new InvalidXmlDocumentException(Telrivia.SmaPri.Strings.ExceptionMessages.DuplicateFormatNumber);
						}
					}
					if (indexFormatFileData == null)
					{
						result = null;
					}
					else
					{
						result = GetFormat(indexFormatFileData);
					}
				}
				return result;
			}

			/// <summary>
			/// Exact, ordinal-style string equality. Entries with a null or empty search name never
			/// match, so a null or empty argument always yields an empty list.
			/// </summary>
			public IList<Format> FindFormatBySearchName(string searchName)
			{
				if (searchName == null)
				{
					searchName = string.Empty;
				}
				List<Format> list;
				IndexFileData indexFileData = (IndexFileData)FileData;
				if (indexFileData == null)
				{
					list = null;
				}
				else
				{
					list = new List<Format>();
					foreach (IndexFormatFileData format in indexFileData.Formats)
					{
						string text = format.SearchName;
						if (text == null)
						{
							text = string.Empty;
						}
						if (text.Length > 0 && text == searchName)
						{
							Format format2 = GetFormat(format);
							list.Add(format2);
						}
					}
					IComparer<Format> searchNameComparer = Format.GetSearchNameComparer();
					list.Sort(searchNameComparer);
				}
				return list;
			}

			/// <summary>
			/// Returns the single format whose search barcode equals the argument. A second entry
			/// with the same non-empty barcode throws, and no match returns null.
			/// </summary>
			public Format GetFormatBySearchBarcode(string searchBarcode)
			{
				if (searchBarcode == null)
				{
					searchBarcode = string.Empty;
				}
				Format result;
				IndexFileData indexFileData = (IndexFileData)FileData;
				if (indexFileData == null)
				{
					result = null;
				}
				else
				{
					IndexFormatFileData indexFormatFileData = null;
					foreach (IndexFormatFileData format in indexFileData.Formats)
					{
						string text = format.SearchBarcode;
						if (text == null)
						{
							text = string.Empty;
						}
						if (text.Length > 0 && text == searchBarcode)
						{
							if (indexFormatFileData == null)
							{
								indexFormatFileData = format;
								continue;
							}
							throw new InvalidXmlDocumentException(Telrivia.SmaPri.Strings.ExceptionMessages.DuplicateSearchBarcode);
						}
					}
					if (indexFormatFileData == null)
					{
						result = null;
					}
					else
					{
						result = GetFormat(indexFormatFileData);
					}
				}
				return result;
			}

			/// <summary>
			/// Prefix match on the search name. An empty or null prefix matches every entry that
			/// has a non-empty search name, so it returns all searchable formats sorted by search
			/// name.
			/// </summary>
			public IList<Format> FindFormatBySearchNameStartsWith(string searchName)
			{
				if (searchName == null)
				{
						searchName = string.Empty;
				}
				List<Format> list;
				IndexFileData indexFileData = (IndexFileData)FileData;
				if (indexFileData == null)
				{
					list = null;
				}
				else
				{
					list = new List<Format>();
					foreach (IndexFormatFileData format in indexFileData.Formats)
					{
						string text = format.SearchName;
						if (text == null)
						{
							text = string.Empty;
						}
						if (text.Length > 0 && text.StartsWith(searchName))
						{
							Format format2 = GetFormat(format);
							list.Add(format2);
						}
					}
					IComparer<Format> searchNameComparer = Format.GetSearchNameComparer();
					list.Sort(searchNameComparer);
				}
				return list;
			}

			/// <summary>
			/// Same prefix rule as the search-name variant, but on barcodes and sorted with the
			/// barcode comparer. For example, "49" matches "4901" and "49".
			/// </summary>
			public IList<Format> FindFormatBySearchBarcodeStartsWith(string searchBarcode)
			{
				if (searchBarcode == null)
				{
					searchBarcode = string.Empty;
				}
				List<Format> list;
				IndexFileData indexFileData = (IndexFileData)FileData;
				if (indexFileData == null)
				{
					list = null;
				}
				else
				{
					list = new List<Format>();
					foreach (IndexFormatFileData format in indexFileData.Formats)
					{
						string text = format.SearchBarcode;
						if (text == null)
						{
							text = string.Empty;
						}
						if (text.Length > 0 && text.StartsWith(searchBarcode))
						{
							Format format2 = GetFormat(format);
							list.Add(format2);
						}
					}
					IComparer<Format> searchBarcodeComparer = Format.GetSearchBarcodeComparer();
					list.Sort(searchBarcodeComparer);
				}
				return list;
			}

			/// <summary>
			/// Mirrors GetFormats for table entries: each table is loaded through the table cache,
			/// the list is sorted by ID number, and null is returned when no data is loaded.
			/// </summary>
			public IList<Table> GetTables()
			{
				List<Table> list;
				IndexFileData indexFileData = (IndexFileData)FileData;
				if (indexFileData == null)
				{
					list = null;
				}
				else
				{
					list = new List<Table>();
					foreach (IndexTableFileData table in indexFileData.Tables)
					{
						Table table2 = GetTable(table);
						list.Add(table2);
					}
					IComparer<Table> idNumberComparer = Table.GetIdNumberComparer();
					list.Sort(idNumberComparer);
				}
				return list;
			}

			/// <summary>
			/// Scans all table entries so that duplicate IDs throw, and returns null when no entry
			/// has the ID.
			/// </summary>
			public Table GetTableByIdNumber(int idNumber)
			{
				Table result;
				IndexFileData indexFileData = (IndexFileData)FileData;
				if (indexFileData == null)
				{
					result = null;
				}
				else
				{
					IndexTableFileData indexTableFileData = null;
					foreach (IndexTableFileData table in indexFileData.Tables)
					{
						int tableIdNumber = table.IdNumber;
						if (tableIdNumber == idNumber)
						{
							if (indexTableFileData == null)
							{
								indexTableFileData = table;
								continue;
							}
							throw new InvalidXmlDocumentException(Telrivia.SmaPri.Strings.ExceptionMessages.DuplicateTableNumber);
						}
					}
					if (indexTableFileData == null)
					{
						result = null;
					}
					else
					{
						result = GetTable(indexTableFileData);
					}
				}
				return result;
			}

			/// <summary>
			/// Resolves a font ID to a file on disk. If the index's own path exists, that path is
			/// used. Otherwise the stored font index is searched by family and subfamily. Returns
			/// null when the ID is not listed.
			/// </summary>
			public FileInfo GetFontFileByIdNumber(int idNumber)
			{
				FileInfo result;
				EmbeddedFontInfo embeddedFontInfo = null;
				foreach (EmbeddedFontInfo font in Fonts)
				{
					int fontIdNumber = font.IdNumber;
					if (fontIdNumber == idNumber)
					{
						if (embeddedFontInfo == null)
						{
							embeddedFontInfo = font;
							continue;
						}
						// Duplicate font IDs are an error in the index document, not a case of
						// first match wins.
						throw new InvalidXmlDocumentException(Telrivia.SmaPri.Strings.ExceptionMessages.DuplicateFontNumber);
					}
				}
				if (embeddedFontInfo == null)
				{
					result = null;
				}
				else
				{
					FileInfo fileInfo = embeddedFontInfo.File;
					if (fileInfo == null)
					{
						result = null;
					}
					else if (fileInfo.Exists)
					{
						result = fileInfo;
					}
					else
					{
						result = null;
					}
					// Reached when the index gives no path or the path does not exist. The font is
					// then looked up by family and subfamily in the shared stored-font index.
					if (result == null)
					{
						StoredFontIndex @default = StoredFontIndex.Default;
						StoredFontInfo fontInfo = @default.GetFontInfo(embeddedFontInfo.Family, embeddedFontInfo.SubFamily);
						if (fontInfo != null)
						{
							result = fontInfo.File;
						}
						if (result == null)
						{
							// No stored font was found. This throws only when the index named no
							// file at all. If a path was given but does not exist, the method
							// returns null instead.
							if (embeddedFontInfo != null && fileInfo == null)
							{
								string text = string.Format(CultureInfo.InvariantCulture, Telrivia.SmaPri.Strings.ExceptionMessages.FontFileNotSpecified, embeddedFontInfo.Name);
								throw new InvalidXmlDocumentException(text);
							}
						}
						else if (!result.Exists)
						{
							string text2 = string.Format(CultureInfo.InvariantCulture, Telrivia.SmaPri.Strings.ExceptionMessages.FileNotFound, result.FullName);
							throw new FileNotFoundException(text2);
						}
					}
				}
				return result;
			}

			internal override XmlFormatFileData CreateFileData(XmlReader reader)
			{
				// Called by the base class while loading, to parse the index root element into
				// IndexFileData.
				IndexFileData result = IndexFileData.Read(reader);
				return result;
			}

			private Format GetFormat(IndexFormatFileData formatFileData)
			{
				Format value;
				string text = formatFileData.FilePathName;
				// An entry without a file path cannot be loaded. The error message names the entry
				// by its ID and name, such as "[3] Label".
				if (string.IsNullOrEmpty(text))
				{
					string text2 = Format.ToString(formatFileData.IdNumber, formatFileData.Name);
					string text3 = string.Format(CultureInfo.InvariantCulture, Telrivia.SmaPri.Strings.ExceptionMessages.FormatFileNotSpecified, text2);
					throw new InvalidXmlDocumentException(text3);
				}
				// Paths in the index use '/', so they are converted to the platform's separator.
				// For example, "formats/a.xml" becomes "formats\a.xml" on Windows before it is
				// combined with the index's directory.
				if (Path.DirectorySeparatorChar != '/')
				{
					text = text.Replace('/', Path.DirectorySeparatorChar);
				}
				string directoryName = Path.GetDirectoryName(PathName);
				// Path.Combine returns the second argument unchanged when it is rooted, so an
				// absolute path in the index bypasses the index directory.
				string userFileName = System.IO.Path.Combine(directoryName, text);
				FileInfo file = new FileInfo(userFileName);
				if (mFormats == null)
				{
					mFormats = new Dictionary<string, Format>();
				}
				if (mFormats.ContainsKey(userFileName))
				{
					value = mFormats[userFileName];
				}
				else
				{
					value = null;
				}
				// On a cache miss, the Format is created with the entry's search name and barcode
				// and a reference back to this index. It is loaded right away and stored, so later
				// lookups skip both file access and parsing.
				if (value == null)
				{
					value = new Format(file, formatFileData.SearchName, formatFileData.SearchBarcode, this);
					value.Load();
					mFormats[userFileName] = value;
				}
				return value;
			}

			private Table GetTable(IndexTableFileData tableFileData)
			{
				Table value;
				string text = tableFileData.FilePathName;
				if (string.IsNullOrEmpty(text))
				{
					string text2 = Table.ToString(tableFileData.IdNumber, tableFileData.Name);
					string text3 = string.Format(CultureInfo.InvariantCulture, Telrivia.SmaPri.Strings.ExceptionMessages.TableFileNotSpecified, text2);
					throw new InvalidXmlDocumentException(text3);
				}
				// Same path normalization as GetFormat. Tables need only the file itself, not the
				// search data or the index reference.
				if (Path.DirectorySeparatorChar != '/')
				{
					text = text.Replace('/', Path.DirectorySeparatorChar);
				}
				string directoryName = Path.GetDirectoryName(PathName);
				string userFileName = System.IO.Path.Combine(directoryName, text);
				FileInfo file = new FileInfo(userFileName);
				if (mTables == null)
				{
					mTables = new Dictionary<string, Table>();
				}
				if (mTables.ContainsKey(userFileName))
				{
					value = mTables[userFileName];
				}
				else
				{
					value = null;
				}
				// Loaded once per full path and cached, so lookups by list or by ID return the
				// same Table instance.
				if (value == null)
				{
					value = new Table(file);
					value.Load();
					mTables[userFileName] = value;
				}
				return value;
			}
		}
		internal sealed class FormatBinaryDataFileData : FormatPrintItemFileData
		{
			public const string ElementNameRoot = "binaryData";

			private const string AttributeNameType = "type";

			private string mType;

			/// <summary>
			/// Starts as an empty array rather than null, so BinaryData is non-null even when the
			/// element has no content.
			/// </summary>
			private byte[] mBinaryData;

			public FormatBinaryDataFileData()
			{
				mType = string.Empty;
				mBinaryData = new byte[0];
			}

			public override object Clone()
			{
				FormatBinaryDataFileData formatBinaryDataFileData = (FormatBinaryDataFileData)base.Clone();
				if (mBinaryData != null)
				{
					// The byte array is copied so the clone and the source do not share the same
					// buffer.
					byte[] array = new byte[mBinaryData.Length];
					Array.Copy(mBinaryData, array, mBinaryData.Length);
					formatBinaryDataFileData.mBinaryData = array;
				}
				return formatBinaryDataFileData;
			}

			public string Type
			{
				get
				{
					return mType;
				}
			}

			public byte[] BinaryData
			{
				get
				{
					return mBinaryData;
				}
			}

			/// <summary>
			/// Requires a binaryData start element. It reads the base and type attributes first,
			/// then returns to the element to decode its BinHex content.
			/// </summary>
			public static FormatBinaryDataFileData Read(XmlReader reader)
			{
				FormatBinaryDataFileData formatBinaryDataFileData = new FormatBinaryDataFileData();
				if (!reader.IsStartElement("binaryData"))
				{
					throw new XmlException();
				}
				formatBinaryDataFileData.ReadRootAttributes(reader);
				reader.MoveToElement();
				try
				{
					// BinHex content is decoded in 1024-byte chunks until a read returns 0, and
					// the chunks are collected in a memory stream. For example, 2500 decoded bytes
					// arrive as reads of 1024, 1024 and 452 bytes.
					using (MemoryStream memoryStream = new MemoryStream())
					{
						byte[] array = new byte[1024];
						int num = reader.ReadElementContentAsBinHex(array, 0, array.Length);
						while (num > 0)
						{
							memoryStream.Write(array, 0, num);
							num = reader.ReadElementContentAsBinHex(array, 0, array.Length);
						}
						formatBinaryDataFileData.mBinaryData = memoryStream.ToArray();
					}
					return formatBinaryDataFileData;
				}
				catch
				{
					return formatBinaryDataFileData;
				}
			}

			protected override void ReadRootAttributes(XmlReader reader)
			{
				// The base class reads the attributes shared by all print items first. This
				// override then scans again for the type attribute alone.
				base.ReadRootAttributes(reader);
				if (reader.HasAttributes)
				{
					for (bool flag = reader.MoveToFirstAttribute(); flag; flag = reader.MoveToNextAttribute())
					{
						string text = reader.LocalName;
						string text2 = text;
						if (text != null && text2 == "type")
						{
							mType = reader.ReadContentAsString();
						}
					}
				}
			}
		}
		public class Table : Telrivia.SmaPri.XmlFormatFile
		{
			/// <summary>
			/// Built lazily by the Rows getter. Clone copies each row, and null entries stay null.
			/// </summary>
			private List<TableRow> mRows;

			public Table(string pathName)
				: base(pathName)
			{
			}

			public Table(FileInfo file)
				: base(file)
			{
			}

			public override object Clone()
			{
				Table table = (Table)base.Clone();
				if (mRows != null)
				{
					table.mRows = new List<TableRow>();
					foreach (TableRow mRow in mRows)
					{
						TableRow item = ((mRow != null) ? ((TableRow)mRow.Clone()) : null);
						table.mRows.Add(item);
					}
				}
				return table;
			}

			public override string ToString()
			{
				string result;
				int idNumber = IdNumber;
				string name = Name;
				// Only when the ID is 0 and the name is null, which is also the case before any
				// data is loaded, does the base string representation apply.
				if (idNumber == 0 && name == null)
				{
					result = base.ToString();
				}
				else
				{
					result = ToString(idNumber, name);
				}
				return result;
			}

			public int IdNumber
			{
				get
				{
					int result;
					TableFileData tableFileData = (TableFileData)FileData;
					if (tableFileData == null)
					{
						result = 0;
					}
					else
					{
						result = tableFileData.IdNumber;
					}
					return result;
				}
			}

			public string Name
			{
				get
				{
					string name;
					TableFileData tableFileData = (TableFileData)FileData;
					if (tableFileData == null)
					{
						name = null;
					}
					else
					{
						name = tableFileData.Name;
					}
					return name;
				}
			}

			public IList<TableRow> Rows
			{
				get
				{
					TableFileData tableFileData = (TableFileData)FileData;
					// The rows are built only once file data exists. Before loading, this returns
					// null rather than an empty list. Each row is given the table's path.
					if (mRows == null && tableFileData != null)
					{
						mRows = new List<TableRow>();
						string pathName = PathName;
						foreach (TableRowFileData row in tableFileData.Rows)
						{
							TableRow item = new TableRow(row, pathName);
							mRows.Add(item);
						}
					}
					if (mRows == null)
					{
						return null;
					}
					return mRows.AsReadOnly();
				}
			}

			/// <summary>
			/// Linear search that returns the first row whose registration number matches, or null
			/// when none matches or no rows are loaded.
			/// </summary>
			public TableRow GetRow(int registrationNumber)
			{
				TableRow result;
				IList<TableRow> rows = Rows;
				if (rows == null)
				{
					result = null;
				}
				else
				{
					result = null;
					foreach (TableRow item in rows)
					{
						if (item.RegistrationNumber == registrationNumber)
						{
							result = item;
							break;
						}
					}
				}
				return result;
			}

			/// <summary>
			/// Formats as "[id]", with " name" added when the name is non-empty. For example, (7,
			/// "Sizes") gives "[7] Sizes" and (7, "") gives "[7]".
			/// </summary>
			internal static string ToString(int idNumber, string name)
			{
				string text = idNumber.ToString(CultureInfo.InvariantCulture);
				string text2 = "[" + text + "]";
				if (!string.IsNullOrEmpty(name))
				{
					text2 = text2 + " " + name;
				}
				return text2;
			}

			internal static IComparer<Table> GetIdNumberComparer()
			{
				IdNumberComparer result = new IdNumberComparer();
				return result;
			}

			internal override XmlFormatFileData CreateFileData(XmlReader reader)
			{
				TableFileData result = TableFileData.Read(reader);
				return result;
			}

			internal class IdNumberComparer : IComparer<Table>
			{
				/// <summary>
				/// Orders tables by ascending ID, using the sign of the difference between the two
				/// IDs.
				/// </summary>
				public int Compare(Table x, Table y)
				{
					int result = x.IdNumber - y.IdNumber;
					return result;
				}
			}
		}
	}
}
namespace Telrivia.SmaPri
{
	internal static class RoundingMethodTypeConverter
	{
		/// <summary>
		/// Matching is case-insensitive and accepts either a name or its digit code ("0" to "3").
		/// For example, "ROUNDUP" and "1" both give RoundUp. Any other value, including null, falls
		/// back to RoundedNearest.
		/// </summary>
		internal static RoundingMethodType ValueOfFileData(string value)
		{
			RoundingMethodType result;
			if (string.Compare(value, "roundDown", StringComparison.OrdinalIgnoreCase) == 0 || string.Compare(value, "0", StringComparison.OrdinalIgnoreCase) == 0)
			{
				result = RoundingMethodType.RoundDown;
			}
			else if (string.Compare(value, "roundUp", StringComparison.OrdinalIgnoreCase) == 0 || string.Compare(value, "1", StringComparison.OrdinalIgnoreCase) == 0)
			{
				result = RoundingMethodType.RoundUp;
			}
			else if (string.Compare(value, "roundedNearest", StringComparison.OrdinalIgnoreCase) == 0 || string.Compare(value, "2", StringComparison.OrdinalIgnoreCase) == 0)
			{
				result = RoundingMethodType.RoundedNearest;
			}
			else if (string.Compare(value, "RoundUpFirstDecimalPlace", StringComparison.OrdinalIgnoreCase) == 0 || string.Compare(value, "3", StringComparison.OrdinalIgnoreCase) == 0)
			{
				result = RoundingMethodType.RoundUpFirstDecimalPlace;
			}
			else
			{
				result = RoundingMethodType.RoundedNearest;
			}
			return result;
		}
	}
}
