/*
 * Wraps one loaded format file and turns its raw file data into typed objects that callers can
 * query and fill in. Most scalar properties read straight from the file data and fall back to
 * defaults when none is loaded. The Items getter builds the typed item list on first use, and
 * every list or settings property filters that list. Input values are written into the input field
 * entries either by position or by field name. Nested comparers give sort orders by id number,
 * search name or search barcode, and Clone rebuilds the item list so the copy's items point at the
 * copy.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Text;
using System.Xml;
using Telrivia.SmaPri.Strings;

namespace Telrivia.SmaPri
{
    /// <summary>
    /// Represents a format file.
    /// </summary>
    public class Format : XmlFormatFile
    {
        /// <summary>
        /// Both search keys are fixed at construction, are not read from the file data, and are the
        /// keys the SearchNameComparer and SearchBarcodeComparer sort on.
        /// </summary>
        private string mSearchName;
        private string mSearchBarcode;
        /// <summary>
        /// Built once per instance from the search index and handed to every item the Items getter
        /// creates, so all items of this format share one project finder.
        /// </summary>
        private ProjectItemFinder mProjectFinder;

        /// <summary>
        /// Lazily filled cache of typed items. It stays null until Items is first read with file
        /// data present, and Clone copies it only once it exists.
        /// </summary>
        private List<FormatItem> mItems;

        /// <summary>
        /// Null means "use the machine clock at each read"; see the CurrentDateTime getter.
        /// </summary>
        private DateTime? mCurrentDateTime = null;

        // Cached encoding resolved from the encoding name
        private Encoding mEncoding;

        #region Constructor


        /// <summary>
        /// Initializes a new instance of the <see cref="Format"/> class.
        /// </summary>
        /// <param name="pathName">Name of the path.</param>
        /// <param name="searchName">Name of the search.</param>
        /// <param name="searchBarcode">The search barcode.</param>
        /// <param name="index">A search index object.</param>
        public Format(string pathName, string searchName, string searchBarcode, Index index) :
            base(pathName)
        {
            // Same setup as the FileInfo constructor; only the base constructor argument differs.
            this.mSearchName = searchName;
            this.mSearchBarcode = searchBarcode;

            // The finder is created even when index is null, because this constructor does not
            // check its arguments.
            this.mProjectFinder = new ProjectItemFinder(index);
            this.mCurrentDateTime = null;
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="Format"/> class.
        /// </summary>
        /// <param name="file">The file.</param>
        /// <param name="searchName">Name of the search.</param>
        /// <param name="searchBarcode">The search barcode.</param>
        /// <param name="index">A search index object.</param>
        public Format(System.IO.FileInfo file, string searchName, string searchBarcode, Index index) :
            base(file)
        {
            this.mSearchName = searchName;
            this.mSearchBarcode = searchBarcode;

            this.mProjectFinder = new ProjectItemFinder(index);
            this.mCurrentDateTime = null;
        }

        #endregion


        /// <summary>
        /// Creates and returns a copy of this Format object.
        /// </summary>
        /// <returns>object</returns>
        public override object Clone()
        {
            // The base copy carries the same field values, so the clone would still share this
            // instance's item list; the block below replaces that list with copies.
            Format clone = (Format)base.Clone();

            // If there is some data saved in the items list, copy it to the clone's list
            if (this.mItems != null)
            {
                // A single finder bound to the clone is shared by all copied items, so lookups
                // made through an item resolve inside the clone, not the original.
                var replacementItemFinder = new FormatItemFinder(clone);

                clone.mItems = new List<FormatItem>();

                foreach (var item in this.mItems)
                {
                    FormatItem itemClone;

                    if (item == null)
                    {
                        // Null slots are kept as null so indexes in the clone match the original
                        // one to one.
                        itemClone = null;
                    }
                    else
                    {
                        itemClone = (FormatItem)item.Clone(); // Notice: This automatically copies the item's format
                        // Without this reassignment each copied item would keep the finder bound
                        // to the original format and search the original's items.
                        itemClone.FormatFinder = replacementItemFinder;
                    }

                    clone.mItems.Add(itemClone);
                }
            }

            return clone;
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            string s;

            int idNumber = this.IdNumber;
            string name = this.Name;

            // Only when both values are at their "no file data" defaults does it fall back to the
            // base text; an id of 0 with a real name still uses the bracket form.
            if (idNumber == 0 && name == null)
            {
                s = base.ToString();
            }
            else
            {
                // For id 12 and name "Shelf" this gives "[12] Shelf".
                s = Format.ToString(idNumber, name);
            }

            return s;
        }


        #region Properties


        /// <summary>
        /// Gets the id number.
        /// </summary>
        /// <value>The id number.</value>
        public Int32 IdNumber
        {
            get
            {
                int id;

                // Every file-data property below uses the same pattern: cast the base file data,
                // and return a neutral default when no file has been loaded.
                var myFileData = (FormatFileData)this.FileData;

                if (myFileData == null)
                {
                    id = 0;
                }
                else
                {
                    // Gives 0 when no file data is loaded, which ToString treats as "not loaded"
                    // when the name is also null.
                    id = myFileData.IdNumber;
                }

                return id;
            }
        }

        /// <summary>
        /// Gets the format name.
        /// </summary>
        /// <value>The format name.</value>
        public string Name
        {
            get
            {
                string s;

                var myFileData = (FormatFileData)this.FileData;

                if (myFileData == null)
                {
                    s = null;
                }
                else
                {
                    s = myFileData.Name;
                }

                return s;
            }
        }

        /// <summary>
        /// Gets the Tax/Discount rate in percent.
        /// </summary>
        /// <value>
        /// The Tax/Discount rate in percent.
        /// </value>
        public decimal? TaxDiscountPercent
        {
            get
            {
                decimal? percent;

                var myFileData = (FormatFileData)this.FileData;

                if (myFileData == null)
                {
                    // Null here means no file data is loaded; a loaded file can also supply null.
                    percent = null;
                }
                else
                {
                    percent = myFileData.TaxDiscountPercent;
                }

                return percent;
            }
        }

        /// <summary>
        /// Gets whether items with a zero price are to be printed.
        /// </summary>
        /// <value>
        /// <see langword="true"/> if items with a zero price are to be printed; otherwise, <see langword="false"/>.
        /// </value>
        public bool ZeroPricePrinting
        {
            get
            {
                bool zeroPricePrint;

                var myFileData = (FormatFileData)this.FileData;

                if (myFileData == null)
                {
                    // Both flags default to false when nothing is loaded.
                    zeroPricePrint = false;
                }
                else
                {
                    zeroPricePrint = myFileData.ZeroPricePrinting;
                }

                return zeroPricePrint;
            }
        }

        /// <summary>
        /// Gets whether to retrieve the length from the printer.
        /// </summary>
        /// <value>
        /// <see langword="true"/> if to query length from printer; otherwise, <see langword="false"/>.
        /// </value>
        public bool VariableSize
        {
            get
            {
                bool val;

                var myFileData = (FormatFileData)this.FileData;

                if (myFileData == null)
                {
                    val = false;
                }
                else
                {
                    val = myFileData.VariableSize;
                }

                return val;
            }
        }

        /// <summary>
        /// Gets the height.
        /// </summary>
        /// <value>The height.</value>
        public int Height
        {
            get
            {
                int val;

                var myFileData = (FormatFileData)this.FileData;

                if (myFileData == null)
                {
                    val = 0;
                }
                else
                {
                    // Negative sizes in the file are clamped, so a stored height of -3 is reported
                    // as 0; the property is never negative.
                    val = Math.Max(0, myFileData.Height);
                }

                return val;
            }
        }

        /// <summary>
        /// Gets the width.
        /// </summary>
        /// <value>The width.</value>
        public int Width
        {
            get
            {
                int val;

                var myFileData = (FormatFileData)this.FileData;

                if (myFileData == null)
                {
                    val = 0;
                }
                else
                {
                    // Same clamping as Height: a stored width of -1 is reported as 0.
                    val = Math.Max(0, myFileData.Width);
                }

                return val;
            }
        }

        /// <summary>
        /// Gets the search name.
        /// </summary>
        /// <value>The search name.</value>
        public string SearchName
        {
            // Returns the value passed to the constructor, unchanged and possibly null.
            get { return this.mSearchName; }
        }

        /// <summary>
        /// Gets the search barcode.
        /// </summary>
        /// <value>The search barcode.</value>
        public string SearchBarcode
        {
            get { return this.mSearchBarcode; }
        }

        /// <summary>
        /// Gets the speed settings.
        /// </summary>
        /// <value>
        /// The speed settings.
        /// </value>
        public SpeedSettings SpeedSettings
        {
            get
            {
                // Each settings getter returns the first item of its type in file order, and null
                // when none exists or no file is loaded; any later items of the same type are
                // ignored.
                SpeedSettings speed = null;

                // Reading Items may build the item list on this first access.
                var items = this.Items;

                if (items != null)
                {
                    foreach (var item in items)
                    {
                        if (item is SpeedSettings)
                        {
                            speed = (SpeedSettings)item;
                            break;
                        }
                    }
                }

                return speed;
            }
        }

        /// <summary>
        /// Gets the depth settings.
        /// </summary>
        /// <value>
        /// The depth settings.
        /// </value>
        public DepthSettings DepthSettings
        {
            get
            {
                // Same first-match lookup as SpeedSettings, for depth settings.
                DepthSettings depth = null;

                var items = this.Items;

                if (items != null)
                {
                    foreach (var item in items)
                    {
                        if (item is DepthSettings)
                        {
                            depth = (DepthSettings)item;
                            break;
                        }
                    }
                }

                return depth;
            }
        }

        /// <summary>
        /// Gets the position correction settings.
        /// </summary>
        /// <value>
        /// The position correction settings.
        /// </value>
        public PositionCorrectionSettings PositionCorrectionSettings
        {
            get
            {
                // Same first-match lookup, for position correction settings.
                PositionCorrectionSettings correction = null;

                var items = this.Items;

                if (items != null)
                {
                    foreach (var item in items)
                    {
                        if (item is PositionCorrectionSettings)
                        {
                            correction = (PositionCorrectionSettings)item;
                            break;
                        }
                    }
                }

                return correction;
            }
        }

        /// <summary>
        /// Gets the sheet cut settings.
        /// </summary>
        /// <value>
        /// The sheet cut settings.
        /// </value>
        public SheetCutSettings SheetCutSettings
        {
            get
            {
                // Same first-match lookup, for sheet cut settings.
                SheetCutSettings cut = null;

                var items = this.Items;

                if (items != null)
                {
                    foreach (var item in items)
                    {
                        if (item is SheetCutSettings)
                        {
                            cut = (SheetCutSettings)item;
                            break;
                        }
                    }
                }

                return cut;
            }
        }

        /// <summary>
        /// Gets the ejection cut settings.
        /// </summary>
        /// <value>
        /// The ejection cut settings.
        /// </value>
        public EjectionCutSettings EjectionCutSettings
        {
            get
            {
                // Same first-match lookup, for ejection cut settings.
                EjectionCutSettings cut = null;

                var items = this.Items;

                if (items != null)
                {
                    foreach (var item in items)
                    {
                        if (item is EjectionCutSettings)
                        {
                            cut = (EjectionCutSettings)item;
                            break;
                        }
                    }
                }

                return cut;
            }
        }

        /// <summary>
        /// Gets the input field entries.
        /// </summary>
        /// <value>The input field entries.</value>
        public IList<FieldEntry> InputFieldEntries
        {
            get
            {
                List<FieldEntry> inputEntries;

                var items = this.Items;

                if (items == null)
                {
                    // Null, not an empty list, signals that no format is loaded;
                    // SetInputFieldEntryValues relies on this to report FormatNotLoaded.
                    inputEntries = null;
                }
                else
                {
                    // A new list is built on every read, so changing it does not affect the
                    // format.
                    inputEntries = new List<FieldEntry>();

                    foreach (var item in items)
                    {
                        if (item is FieldEntry)
                        {
                            FieldEntry entry = (FieldEntry)item;

                            // Only entries flagged as input are kept, in file order; that order is
                            // what SetInputFieldEntryValues uses to match values by position.
                            if (entry.IsInputItem)
                            {
                                inputEntries.Add(entry);
                            }
                        }
                    }
                }

                return inputEntries;
            }
        }

        /// <summary>
        /// Gets the input field entries and display items.
        /// </summary>
        /// <value>The input field entries and display items.</value>
        public IList<FormatItem> InputFieldEntriesAndDisplays
        {
            get
            {
                List<FormatItem> inputEntriesAndDisplays;

                var items = this.Items;

                if (items == null)
                {
                    inputEntriesAndDisplays = null;
                }
                else
                {
                    inputEntriesAndDisplays = new List<FormatItem>();

                    foreach (var item in items)
                    {
                        if (item is FieldEntry)
                        {
                            // Field entries use the IsInputDisplayItem flag here, not IsInputItem,
                            // so this list can hold different entries from InputFieldEntries.
                            if (((FieldEntry)item).IsInputDisplayItem)
                            {
                                inputEntriesAndDisplays.Add(item);
                            }
                        }
                        else if (item is Display)
                        {
                            // Every Display item is kept with no flag check, placed among the
                            // entries in file order.
                            inputEntriesAndDisplays.Add(item);
                        }
                    }
                }

                return inputEntriesAndDisplays;
            }
        }

        /// <summary>
        /// Gets a collection of format items that define the layout.
        /// This omits items that define the settings for speed, depth,
        /// correction and display items etc.
        /// </summary>
        /// <value>
        /// A collection of format items.
        /// </value>
        public IList<PrintItem> PrintItems
        {
            get
            {
                List<PrintItem> printItems;

                var items = this.Items;

                if (items == null)
                {
                    // Null when nothing is loaded, as with the other lists built from Items.
                    printItems = null;
                }
                else
                {
                    printItems = new List<PrintItem>();

                    foreach (FormatItem item in items)
                    {
                        // The as-cast keeps every item whose type derives from PrintItem and skips
                        // all others; a null slot gives null and is skipped as well.
                        PrintItem printItem = item as PrintItem;

                        if (printItem != null)
                        {
                            printItems.Add(printItem);
                        }
                    }
                }

                return printItems;
            }
        }

        #endregion


        #region Internal properties


        /// <summary>
        /// Gets the project finder.
        /// </summary>
        /// <value>
        /// The project finder.
        /// </value>
        internal ProjectItemFinder ProjectFinder
        {
            get
            {
                // Shared by every item created in Items.
                return this.mProjectFinder;
            }
        }

        /// <summary>
        /// Gets the name of the encoding.
        /// </summary>
        /// <value>
        /// The name of the encoding.
        /// </value>
        internal string EncodingName
        {
            get
            {
                string name;

                // Returns the raw name from the file data, or null when nothing is loaded;
                // Encoding resolves it.
                var myFileData = (FormatFileData)this.FileData;

                if (myFileData == null)
                {
                    name = null;
                }
                else
                {
                    name = myFileData.Encoding;
                }

                return name;
            }
        }

        /// <summary>
        /// Gets the encoding.
        /// </summary>
        /// <value>
        /// The encoding.
        /// </value>
        internal Encoding Encoding
        {
            get
            {
                // The resolved encoding is cached after the first success. A failed lookup stores
                // nothing, so the next read tries again and throws again.
                if (this.mEncoding == null)
                {
                    string enc = this.EncodingName;

                    try
                    {
                        // This also throws when the name is null because no file is loaded, since
                        // GetEncoding rejects a null name.
                        this.mEncoding = Encoding.GetEncoding(enc);
                    }
                    catch (Exception ex)
                    {
                        // Any failure from the lookup is wrapped, so callers only need to catch
                        // UnsupportedEncodingException; the original error is kept as the inner
                        // exception.
                        var msg = string.Format(CultureInfo.InvariantCulture,
                            ExceptionMessages.FieldValueEncodingNotSupported, enc);
                        throw new UnsupportedEncodingException(msg, ex);
                    }
                }

                return this.mEncoding;
            }
        }


        /// <summary>
        /// Maps each file-data record to its typed item, once, and caches the result. It returns
        /// null while no file data is loaded; once built, the list is not rebuilt, even if the file
        /// data changes later.
        /// </summary>
        internal IList<FormatItem> Items
        {
            [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
            get
            {
                var fileData = (FormatFileData)FileData;

                // Both conditions are needed: a cached list is reused, and without file data
                // nothing is built and null is returned.
                if (this.mItems == null && fileData != null)
                {
                    this.mItems = new List<FormatItem>();

                    // One finder bound to this format is shared by every item, so items can find
                    // their siblings in this format.
                    var formatFinder = new FormatItemFinder(this);

                    // Record types not matched by any branch below are skipped silently, so the
                    // item list can be shorter than the file data's record list.
                    foreach (var itemFileData in fileData.Items)
                    {
                        // The first matching test wins. If one file-data class derived from
                        // another tested earlier, the earlier branch would claim it, so a new type
                        // needs to go before any type it derives from.
                        if (itemFileData is FormatCommandFileData)
                        {
                            Command item = new Command((FormatCommandFileData)itemFileData, formatFinder, this.mProjectFinder);
                            this.mItems.Add(item);
                        }
                        else if (itemFileData is FormatVariableSizeCommandFileData)
                        {
                            VariableSizeCommand item = new VariableSizeCommand((FormatVariableSizeCommandFileData)itemFileData, formatFinder, this.mProjectFinder);
                            this.mItems.Add(item);
                        }
                        else if (itemFileData is FormatTextDataFileData)
                        {
                            TextData item = new TextData((FormatTextDataFileData)itemFileData, formatFinder, this.mProjectFinder);
                            this.mItems.Add(item);
                        }
                        else if (itemFileData is FormatBinaryDataFileData)
                        {
                            BinaryData item = new BinaryData((FormatBinaryDataFileData)itemFileData, formatFinder, this.mProjectFinder);
                            this.mItems.Add(item);
                        }
                        else if (itemFileData is FormatSpeedSettingsFileData)
                        {
                            SpeedSettings item = new SpeedSettings((FormatSpeedSettingsFileData)itemFileData, formatFinder, this.mProjectFinder);
                            this.mItems.Add(item);
                        }
                        else if (itemFileData is FormatDepthSettingsFileData)
                        {
                            DepthSettings item = new DepthSettings((FormatDepthSettingsFileData)itemFileData, formatFinder, this.mProjectFinder);
                            this.mItems.Add(item);
                        }
                        else if (itemFileData is FormatPositionCorrectionSettingsFileData)
                        {
                            PositionCorrectionSettings item = new PositionCorrectionSettings((FormatPositionCorrectionSettingsFileData)itemFileData, formatFinder, this.mProjectFinder);
                            this.mItems.Add(item);
                        }
                        else if (itemFileData is FormatSheetCutSettingsFileData)
                        {
                            SheetCutSettings item = new SheetCutSettings((FormatSheetCutSettingsFileData)itemFileData, formatFinder, this.mProjectFinder);
                            this.mItems.Add(item);
                        }
                        else if (itemFileData is FormatEjectionCutSettingsFileData)
                        {
                            EjectionCutSettings item = new EjectionCutSettings((FormatEjectionCutSettingsFileData)itemFileData, formatFinder, this.mProjectFinder);
                            this.mItems.Add(item);
                        }
                        else if (itemFileData is FormatTextFieldEntryFileData)
                        {
                            TextFieldEntry item = new TextFieldEntry((FormatTextFieldEntryFileData)itemFileData, formatFinder, this.mProjectFinder);
                            this.mItems.Add(item);
                        }
                        else if (itemFileData is FormatBarcodeFieldEntryFileData)
                        {
                            BarcodeFieldEntry item = new BarcodeFieldEntry((FormatBarcodeFieldEntryFileData)itemFileData, formatFinder, this.mProjectFinder);
                            this.mItems.Add(item);
                        }
                        else if (itemFileData is FormatPriceFieldEntryFileData)
                        {
                            PriceFieldEntry item = new PriceFieldEntry((FormatPriceFieldEntryFileData)itemFileData, formatFinder, this.mProjectFinder);
                            this.mItems.Add(item);
                        }
                        else if (itemFileData is FormatDateTimeFieldEntryFileData)
                        {
                            DateTimeFieldEntry item = new DateTimeFieldEntry((FormatDateTimeFieldEntryFileData)itemFileData, formatFinder, this.mProjectFinder);
                            this.mItems.Add(item);
                        }
                        else if (itemFileData is FormatSequenceFieldEntryFileData)
                        {
                            SequenceFieldEntry item = new SequenceFieldEntry((FormatSequenceFieldEntryFileData)itemFileData, formatFinder, this.mProjectFinder);
                            this.mItems.Add(item);
                        }
                        else if (itemFileData is FormatTableFieldEntryFileData)
                        {
                            TableFieldEntry item = new TableFieldEntry((FormatTableFieldEntryFileData)itemFileData, formatFinder, this.mProjectFinder);
                            this.mItems.Add(item);
                        }
                        else if (itemFileData is FormatGraphicFieldEntryFileData)
                        {
                            GraphicFieldEntry item = new GraphicFieldEntry((FormatGraphicFieldEntryFileData)itemFileData, formatFinder, this.mProjectFinder);
                            this.mItems.Add(item);
                        }
                        else if (itemFileData is FormatBinaryFieldEntryFileData)
                        {
                            BinaryFieldEntry item = new BinaryFieldEntry((FormatBinaryFieldEntryFileData)itemFileData, formatFinder, this.mProjectFinder);
                            this.mItems.Add(item);
                        }
                        else if (itemFileData is FormatQuantityFieldEntryFileData)
                        {
                            QuantityFieldEntry item = new QuantityFieldEntry((FormatQuantityFieldEntryFileData)itemFileData, formatFinder, this.mProjectFinder);
                            this.mItems.Add(item);
                        }
                        else if (itemFileData is FormatDisplayFileData)
                        {
                            // Display items built here read their own lines lazily through their
                            // Lines property.
                            Display item = new Display((FormatDisplayFileData)itemFileData, formatFinder, this.mProjectFinder);
                            this.mItems.Add(item);
                        }
                        else if (itemFileData is FormatTextFieldValueFileData)
                        {
                            TextFieldValue item = new TextFieldValue((FormatTextFieldValueFileData)itemFileData, formatFinder, this.mProjectFinder);
                            this.mItems.Add(item);
                        }
                        else if (itemFileData is FormatGraphicFieldValueFileData)
                        {
                            GraphicFieldValue item = new GraphicFieldValue((FormatGraphicFieldValueFileData)itemFileData, formatFinder, this.mProjectFinder);
                            this.mItems.Add(item);
                        }
                        else if (itemFileData is FormatBinaryFieldValueFileData)
                        {
                            BinaryFieldValue item = new BinaryFieldValue((FormatBinaryFieldValueFileData)itemFileData, formatFinder, this.mProjectFinder);
                            this.mItems.Add(item);
                        }
                        else if (itemFileData is FormatFieldLengthFileData)
                        {
                            FieldLength item = new FieldLength((FormatFieldLengthFileData)itemFileData, formatFinder, this.mProjectFinder);
                            this.mItems.Add(item);
                        }
                    }
                }

                // The list is returned as is, not wrapped read-only, so internal callers that
                // change it change this format's cache.
                return this.mItems;
            }
        }

        /// <summary>
        /// Gets or sets the current date time that is the time substituted
        /// by the system date and time variables.
        /// If it is <see langword="null"/>, the current date time is the
        /// computer date and time on the machine.
        /// This value is provided by the print provider.
        /// The date and time value printed is the local time.
        /// </summary>
        /// <value>
        /// The date time.
        /// </value>
        internal DateTime? CurrentDateTime
        {
            // The getter never returns null, even though the type allows it.
            get
            {
                DateTime time;

                if (!this.mCurrentDateTime.HasValue)
                {
                    // When no time is set, each read takes the clock again, so two reads can
                    // differ; callers that need one consistent time should read once or set a
                    // value.
                    time = DateTime.Now;
                }
                else
                {
                    time = this.mCurrentDateTime.Value;
                }

                return time;
            }
            set
            {
                // Setting null goes back to the live machine clock.
                this.mCurrentDateTime = value;
            }
        }

        #endregion


        /// <summary>
        /// Assigns values to the input field entries by position: value i goes to entry i in
        /// InputFieldEntries order. Fewer values than entries is allowed and leaves the remaining
        /// entries unchanged.
        /// </summary>
        public void SetInputFieldEntryValues(IList<string> inputValues)
        {
            if (inputValues == null)
            {
                string msg = ExceptionMessages.ArgumentIsNull;
                msg = string.Format(CultureInfo.InvariantCulture, msg, "inputValues");
                throw new ArgumentNullException(msg);
            }

            IList<FieldEntry> inputEntries = this.InputFieldEntries;

            // Null, as opposed to an empty list, means no format is loaded.
            if (inputEntries == null)
            {
                string msg = ExceptionMessages.FormatNotLoaded;
                throw new FieldValueException(msg);
            }
            else
            {
                int entryCount = inputEntries.Count;
                int inputCount = inputValues.Count;

                // More values than entries is rejected before anything is assigned; for 3 entries
                // and 4 values the message reports 3.
                if (entryCount < inputCount)
                {
                    string msg = string.Format(CultureInfo.InvariantCulture,
                        ExceptionMessages.InputValueTooMuch, entryCount);
                    throw new FieldValueException(msg);
                }

                // Assignments are not rolled back: if entry 2 fails, entries 0 and 1 keep their
                // new values.
                for (int i = 0; i < inputCount; i++)
                {
                    string value = inputValues[i];

                    FieldEntry entry = inputEntries[i];

                    try
                    {
                        // The entry's Value setter is where a value is checked; both exception
                        // types it may raise are caught below.
                        entry.Value = value;
                    }
                    catch (InputCheckException ex)
                    {
                        string form;

                        // The message form follows the position: index 0 takes the 1st form,
                        // indexes 1 and 2 take the 2nd and 3rd forms, and index 3 or higher takes
                        // the general form.
                        switch (i)
                        {
                            case 0:
                                form = ExceptionMessages.InputErrorAt1stItem;
                                break;

                            case 1:
                                form = ExceptionMessages.InputErrorAt2ndItem;
                                break;

                            case 2:
                                form = ExceptionMessages.InputErrorAt3rdItem;
                                break;

                            default:
                                form = ExceptionMessages.InputErrorAtNthItem;
                                break;
                        }

                        // The number shown is one-based, so a failure at index 3 reports item 4
                        // with that entry's field name and the inner message.
                        string msg = string.Format(form, i + 1, entry.FieldName, ex.Message);
                        throw new InputCheckException(msg, ex);
                    }
                    catch (FieldValueException ex)
                    {
                        string form;

                        // Same position-to-form choice as the InputCheckException branch above.
                        switch (i)
                        {
                            case 0:
                                form = ExceptionMessages.InputErrorAt1stItem;
                                break;

                            case 1:
                                form = ExceptionMessages.InputErrorAt2ndItem;
                                break;

                            case 2:
                                form = ExceptionMessages.InputErrorAt3rdItem;
                                break;

                            default:
                                form = ExceptionMessages.InputErrorAtNthItem;
                                break;
                        }

                        string msg = string.Format(form, i + 1, entry.FieldName, ex.Message);
                        // Value errors are converted to InputCheckException as well, so callers
                        // see one exception type for a bad value while the original error stays as
                        // the inner exception.
                        throw new InputCheckException(msg, ex);
                    }
                } // end for
            }
        }

        /// <summary>
        /// Assigns values to input field entries by field name. Keys are handled in the
        /// dictionary's own enumeration order, and entries not named by any key keep their values.
        /// </summary>
        public void SetInputFieldEntryValues(IDictionary<string, string> inputValues)
        {
            if (inputValues == null)
            {
                string msg = string.Format(CultureInfo.InvariantCulture,
                    ExceptionMessages.ArgumentIsNull, "inputValues");
                throw new ArgumentNullException(msg);
            }

            IList<FieldEntry> inputEntries = this.InputFieldEntries;

            if (inputEntries == null)
            {
                string msg = ExceptionMessages.FormatNotLoaded;
                throw new FieldValueException(msg);
            }
            else
            {
                // Assignments are not rolled back: a bad value or an unknown key stops the loop
                // and leaves earlier keys applied.
                foreach (string key in inputValues.Keys)
                {
                    bool found = false;

                    foreach (FieldEntry entry in inputEntries)
                    {
                        string name = entry.FieldName;

                        // Names are compared with == (ordinal and case-sensitive). Only the first
                        // entry with a matching name receives the value, and any later entry with
                        // the same name is left unchanged.
                        if (key == name)
                        {
                            string value = inputValues[key];

                            try
                            {
                                entry.Value = value;
                            }
                            catch (InputCheckException ex)
                            {
                                string msg = string.Format(ExceptionMessages.
                                    InputErrorAtNamedItem, entry.FieldName, ex.Message);
                                // Both exception types are rewrapped as InputCheckException whose
                                // message names the field, since a position means little for keyed
                                // input.
                                throw new InputCheckException(msg, ex);
                            }
                            catch (FieldValueException ex)
                            {
                                string msg = string.Format(ExceptionMessages.
                                    InputErrorAtNamedItem, entry.FieldName, ex.Message);
                                throw new InputCheckException(msg, ex);
                            }

                            found = true;
                            break;
                        }
                    } // end foreach entry

                    // A key that matches no input entry is an error; unlike a value error, this
                    // one surfaces as FieldValueException.
                    if (!found)
                    {
                        string msg = ExceptionMessages.NoInputEntry;

                        msg = string.Format(CultureInfo.InvariantCulture, msg, key);

                        throw new FieldValueException(msg);
                    }
                } // end foreach key
            }
        }


        #region Internal methods


        /// <summary>
        /// Builds the bracketed label used by ToString: id 5 with a null name gives "[5]", and id 5
        /// with "Shelf" gives "[5] Shelf".
        /// </summary>
        internal static string ToString(Int32 idNumber, string name)
        {
            // The invariant culture keeps the id digits the same whatever the current culture is.
            var idStr = idNumber.ToString(CultureInfo.InvariantCulture);

            var str = "[" + idStr + "]";

            if (name != null)
            {
                str += " " + name;
            }

            return str;
        }


        /// <summary>
        /// Orders formats by ascending id number, using the difference of the two ids as the
        /// result.
        /// </summary>
        internal class IdNumberComparer : IComparer<Format>
        {
            public int Compare(Format x, Format y)
            {
                return x.IdNumber - y.IdNumber;
            }
        }

        internal class SearchNameComparer : IComparer<Format>
        {
            public int Compare(Format x, Format y)
            {
                // A null search name is treated as empty, so nulls and empty names sort together
                // before any non-empty name.
                string xKey = x.SearchName;
                if (xKey == null) xKey = string.Empty;

                string yKey = y.SearchName;
                if (yKey == null) yKey = string.Empty;

                // This uses a culture-aware comparison, so the order can change with the thread's
                // current culture.
                var cmp = string.Compare(xKey, yKey, StringComparison.CurrentCulture);

                if (cmp == 0)
                {
                    // Equal names fall back to the id order, so formats that share a name still
                    // get a stable order.
                    cmp = x.IdNumber - y.IdNumber;
                }

                return cmp;
            }
        }

        internal class SearchBarcodeComparer : IComparer<Format>
        {
            public int Compare(Format x, Format y)
            {
                // Null barcodes become empty, as in SearchNameComparer.
                string xKey = x.SearchBarcode;
                if (xKey == null) xKey = string.Empty;

                string yKey = y.SearchBarcode;
                if (yKey == null) yKey = string.Empty;

                // Barcodes use an ordinal comparison, so "A1" and "a1" differ and the order does
                // not depend on culture.
                var cmp = string.Compare(xKey, yKey, StringComparison.Ordinal);

                if (cmp == 0)
                {
                    cmp = x.IdNumber - y.IdNumber;
                }

                return cmp;
            }
        }


        /// <summary>
        /// Each of these factories returns a new comparer instance typed as the interface, so
        /// callers don't name the nested classes.
        /// </summary>
        internal static IComparer<Format> GetIdNumberComparer()
        {
            IComparer<Format> c = new IdNumberComparer();
            return c;
        }

        internal static IComparer<Format> GetSearchNameComparer()
        {
            IComparer<Format> c = new SearchNameComparer();
            return c;
        }

        internal static IComparer<Format> GetSearchBarcodeComparer()
        {
            IComparer<Format> c = new SearchBarcodeComparer();
            return c;
        }


        /// <summary>
        /// Creates a format file data object instance.
        /// </summary>
        /// <param name="reader">An XML reader.</param>
        /// <returns>
        /// An XML format file data object.
        /// </returns>
        internal override XmlFormatFileData CreateFileData(XmlReader reader)
        {
            // Parses the reader's content into FormatFileData, which every getter in this class
            // then casts FileData to.
            var data = FormatFileData.Read(reader);
            return data;
        }


        #endregion
    }
}
