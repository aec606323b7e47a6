/*
 * Turns one or more Format objects into lists of printer command byte arrays. Formats are first
 * grouped so that consecutive variable-size formats share a group while every other format stands
 * alone. Each group is then split into runs whose summed Height fits the project's MaxHeight. Each
 * format's items are encoded into chunks that are stitched together across a run, with header-type
 * output taken only from a run's first format and footer-type output only from its last. When a
 * group uses a sequence value or splits into several runs, the quantity field of its last format
 * sets how many pages it produces, and the page-count and single-page methods share that
 * numbering.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Globalization;

namespace Telrivia.SmaPri
{
    /// <summary>
    /// Builds print commands for the formats given at construction; it holds no unmanaged
    /// resources, so disposal only marks the instance.
    /// </summary>
    public class FormatCommandBuilder : IDisposable
    {
        /// <summary>
        /// Formats in print order. The array passed in is stored as is, so a caller's later changes
        /// to it are seen here; a null array makes every grouping call throw on its Length.
        /// </summary>
        private Format[] mFormats;
        /// <summary>
        /// Set on the first Dispose call; no other method checks it.
        /// </summary>
        private bool mDisposed = false;

        /// <summary>
        /// Wraps a single format in a one-element array, which yields one group and, for that
        /// group, one or more height runs.
        /// </summary>
        public FormatCommandBuilder(Format format)
        {
            mFormats = new Format[] { format };
        }

        public FormatCommandBuilder(Format[] formats)
        {
            mFormats = formats;
        }

        /// <summary>
        /// Runs only when Dispose was never called, because Dispose suppresses finalization.
        /// </summary>
        ~FormatCommandBuilder()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The flag guards an empty release step, so both the managed and finalizer paths only set
        /// the flag; cleanup added by an override belongs inside the check so it runs once.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!mDisposed)
            {
            }
            mDisposed = true;
        }

        /// <summary>
        /// Total pages across all groups, matching the page numbers that GetPrintCommand(int,
        /// DateTime) accepts; an empty format array gives 0.
        /// </summary>
        public int GetPrintCommandPageCount()
        {
            IList<IList<Format>> formatGroup = GetFormatGroups();
            int pageCount = 0;
            foreach (IList<Format> group in formatGroup)
            {
                pageCount += GetPrintCommandPageCount(group);
            }
            return pageCount;
        }

        /// <summary>
        /// A group counts as quantity pages only when one of its formats carries a sequence value
        /// or the group spans several height runs; otherwise it is one page whatever the quantity.
        /// Example: heights 60 and 60 with MaxHeight 100 split into two runs, so a quantity of 5 on
        /// the last format yields 5.
        /// </summary>
        public static int GetPrintCommandPageCount(IList<Format> group)
        {
            int quantity;
            bool useSequence = false;
            foreach (Format f in group)
            {
                // Stops at the first format with a sequence value; the assignment just before the
                // break decides the flag.
                useSequence = IsIncludeSequenceValue(f);
                if (useSequence) break;
            }
            IList<IList<Format>> formatGroupList = SplitGroupByHeight(group);
            if (useSequence || formatGroupList.Count > 1)
            {
                // Quantity is read from the group's last format only.
                var format = group[group.Count - 1];
                quantity = GetPrintQuantity(format);
            }
            else
            {
                quantity = 1;
            }
            return quantity;
        }

        /// <summary>
        /// Builds commands for every group and throws them away, so missing field values,
        /// unparsable quantities or encoding failures surface as FieldValueException before
        /// anything is printed. Numbered groups are built once as page 1 and plain groups as page
        /// 0, so no group is built once per copy.
        /// </summary>
        public void CheckCommand()
        {
            IList<IList<Format>> formatGroup = GetFormatGroups();
            // One timestamp for every group, so date fields agree across the check.
            var now = DateTime.Now;
            foreach (IList<Format> group in formatGroup)
            {
                bool useSequence = false;
                foreach (Format f in group)
                {
                    useSequence = IsIncludeSequenceValue(f);
                    if (useSequence) break;
                }
                IList<IList<Format>> formatGroupList = SplitGroupByHeight(group);
                if (useSequence || formatGroupList.Count > 1)
                {
                    GetPrintCommand(group, 1, now);
                }
                else
                {
                    GetPrintCommand(group, 0, now);
                }
            }
        }

        /// <summary>
        /// Builds every copy of every group in order, all with the same print time, and
        /// concatenates their chunks.
        /// </summary>
        public IList<byte[]> GetPrintCommand()
        {
            var printDateTime = DateTime.Now;
            IList<IList<Format>> formatGroup = GetFormatGroups();
            var commandList = new List<byte[]>();
            foreach (IList<Format> group in formatGroup)
            {
                var commands = GetPrintCommand(group, printDateTime);
                commandList.AddRange(commands);
            }
            return commandList;
        }

        /// <summary>
        /// Produces all copies of one group. For a numbered group there is one pass per copy,
        /// numbered from 1; a plain group still gets one pass, with page 0.
        /// </summary>
        protected IList<byte[]> GetPrintCommand(
            IList<Format> group, DateTime printDateTime)
        {
            var commandList = new List<byte[]>();
            bool useSequence = false;
            foreach (Format f in group)
            {
                useSequence = IsIncludeSequenceValue(f);
                if (useSequence) break;
            }
            IList<IList<Format>> formatGroupList = SplitGroupByHeight(group);
            int quantity;
            if (useSequence || formatGroupList.Count > 1)
            {
                var format = group[group.Count - 1];
                quantity = GetPrintQuantity(format);
            }
            else
            {
                // Zero, not 1 as in the page count, marks an unnumbered group: the page passed
                // below is 0 and the last run also receives 0 as its page count.
                quantity = 0;
            }

            // A quantity of 0 or below still prints once. Example: quantity 3 with two height runs
            // builds run 0 and run 1 for pages 1, 2 and 3, six passes in all.
            int loopCount = Math.Max(quantity, 1);
            for (int loop = 0; loop < loopCount; loop++)
            {
                int formatGroupCount = formatGroupList.Count;
                for (int g = 0; g < formatGroupCount; g++)
                {
                    var formatGroup = formatGroupList[g];
                    // Total height of the run, handed to variable-size commands as the sheet size.
                    int formatGroupHeight = 0;
                    foreach (Format f in formatGroup)
                    {
                        formatGroupHeight += f.Height;
                    }
                    // Offset of the current format within its run, handed on as its vertical
                    // origin; 0 for the first format.
                    int tempHeight = 0;
                    // Holds the bytes that join the formats of one run into a single chunk; a new
                    // buffer per run keeps runs apart.
                    using (var ms = new MemoryStream())
                    {
                        int formatCount = formatGroup.Count;
                        for (int index = 0; index < formatCount; index++)
                        {
                            Format format = formatGroup[index];
                            // The first format may emit header-type output and the last may emit
                            // footer-type output; a lone format does both.
                            bool isFirstIndex = (index == 0);
                            bool isLastIndex = (index == formatCount - 1);

                            // The print time is set only while this format is built and is cleared
                            // in finally, even when building throws.
                            format.CurrentDateTime = printDateTime;
                            try
                            {
                                int quantity2Set;
                                if (quantity == 0) quantity2Set = 0;
                                else quantity2Set = loop + 1;

                                int nextQuantity2Set;
                                // Only the final run receives the copy count; earlier runs see 0.
                                if (g < formatGroupList.Count - 1)
                                    nextQuantity2Set = 0;
                                else
                                    nextQuantity2Set = quantity;

                                var commands = GetPrintCommand(format, quantity2Set, nextQuantity2Set, isFirstIndex, isLastIndex, formatGroupHeight, tempHeight);


                                int commandCount = commands.Count;
                                // Stitching: the first format's last chunk is held in the buffer,
                                // middle formats append all their chunks to it, and the last
                                // format's first chunk closes it, so each seam becomes one
                                // command. Example: A=[a1,a2], B=[b1], C=[c1,c2] gives a1,
                                // a2+b1+c1, c2.
                                if (isFirstIndex && !isLastIndex && commandCount > 0)
                                {
                                    for (int i = 0; i < commandCount - 1; i++)
                                    {
                                        commandList.Add(commands[i]);
                                    }
                                    var command = commands[commandCount - 1];
                                    ms.Write(command, 0, command.Length);
                                }
                                else if (!isFirstIndex && isLastIndex && commandCount > 0)
                                {
                                    var command = commands[0];
                                    ms.Write(command, 0, command.Length);
                                    var msCommand = ms.ToArray();
                                    commandList.Add(msCommand);
                                    for (int i = 1; i < commandCount; i++)
                                    {
                                        commandList.Add(commands[i]);
                                    }
                                }
                                else if (!isFirstIndex && isLastIndex && ms.Length > 0)
                                {
                                    commandList.Add(ms.ToArray());
                                }
                                else if (isFirstIndex && isLastIndex)
                                {
                                    commandList.AddRange(commands);
                                }
                                else
                                {
                                    for (int i = 0; i < commandCount; i++)
                                    {
                                        var command = commands[i];
                                        ms.Write(command, 0, command.Length);
                                    }
                                }
                            }
                            finally
                            {
                                format.CurrentDateTime = null;
                            }
                            // Advances the origin by this format's Height for the next format in
                            // the run.
                            tempHeight += format.Height;
                        }
                    }
                }
            }
            

            return commandList;
        }

        /// <summary>
        /// Returns the commands for one 1-based page counted across all groups, or null when the
        /// page is beyond the total. Example: with groups of 1 and 3 pages, page 3 skips the first
        /// group (3 &gt; 1), pageBase becomes 1, and the second group builds its page 2.
        /// </summary>
        public IList<byte[]> GetPrintCommand(int page, DateTime printDateTime)
        {
            IList<byte[]> commands = null;
            IList<IList<Format>> formatGroup = GetFormatGroups();
            int pageBase = 0;
            foreach (IList<Format> group in formatGroup)
            {
                int pageCount = GetPrintCommandPageCount(group);
                if (page <= pageBase + pageCount)
                {
                    bool useSequence = false;
                    foreach (Format f in group)
                    {
                        useSequence = IsIncludeSequenceValue(f);
                        if (useSequence) break;
                    }
                    IList<IList<Format>> formatGroupList = SplitGroupByHeight(group);
                    if (useSequence || formatGroupList.Count > 1)
                    {
                        int p = page - pageBase;
                        commands = GetPrintCommand(group, p, printDateTime);
                        break;
                    }
                    else
                    {
                        // A one-page group is built as page 0, which gives every run a page count
                        // of 0.
                        commands = GetPrintCommand(group, 0, printDateTime);
                        break;
                    }
                }
                pageBase += pageCount;
            }
            return commands;
        }

        /// <summary>
        /// Builds one page of a group: each height run once, with the given page. Only the last run
        /// of a numbered page receives the quantity of the group's last format as its page count;
        /// page 0 gives 0 everywhere.
        /// </summary>
        protected IList<byte[]> GetPrintCommand(
            IList<Format> group, int page, DateTime printDateTime)
        {
            var commandList = new List<byte[]>();
            IList<IList<Format>> formatGroupList = SplitGroupByHeight(group);
            int formatGroupCount = formatGroupList.Count;
            for (int g = 0; g < formatGroupCount; g++)
            {
                IList<Format> formatGroup = formatGroupList[g];
                int formatGroupHeight = 0;
                foreach (Format f in formatGroup)
                {
                    formatGroupHeight += f.Height;
                }
                int tempHeight = 0;
                using (var ms = new MemoryStream())
                {
                    int formatCount = formatGroup.Count;
                    for (int index = 0; index < formatCount; index++)
                    {
                        Format format = formatGroup[index];
                        bool isFirstIndex = (index == 0);
                        bool isLastIndex = (index == formatCount - 1);

                        format.CurrentDateTime = printDateTime;
                        try
                        {
                            int quantity;
                            if (page == 0 || g < formatGroupCount - 1)
                            {
                                quantity = 0;
                            }
                            else
                            {
                                // Quantity is read again for each format of the last run, and
                                // GetPrintQuantity throws if the value is not an integer.
                                var f = group[group.Count - 1];
                                quantity = GetPrintQuantity(f);
                            }

                            // The chunks are joined as in the all-copies builder, so the seam
                            // chunks of consecutive formats merge into one command.
                            var commands = GetPrintCommand(format, page, quantity, isFirstIndex, isLastIndex, formatGroupHeight, tempHeight);
                            int commandCount = commands.Count;
                            if (isFirstIndex && !isLastIndex && commandCount > 0)
                            {
                                for (int i = 0; i < commandCount - 1; i++)
                                {
                                    commandList.Add(commands[i]);
                                }
                                var command = commands[commandCount - 1];
                                ms.Write(command, 0, command.Length);
                            }
                            else if (!isFirstIndex && isLastIndex && commandCount > 0)
                            {
                                var command = commands[0];
                                ms.Write(command, 0, command.Length);
                                var msCommand = ms.ToArray();
                                commandList.Add(msCommand);
                                for (int i = 1; i < commandCount; i++)
                                {
                                    commandList.Add(commands[i]);
                                }
                            }
                            else if (!isFirstIndex && isLastIndex && ms.Length > 0)
                            {
                                commandList.Add(ms.ToArray());
                            }
                            else if (isFirstIndex && isLastIndex)
                            {
                                commandList.AddRange(commands);
                            }
                            else
                            {
                                for (int i = 0; i < commandCount; i++)
                                {
                                    var command = commands[i];
                                    ms.Write(command, 0, command.Length);
                                }
                            }
                        }
                        finally
                        {
                            format.CurrentDateTime = null;
                        }
                        // Origin of the next format in this run.
                        tempHeight += format.Height;
                    }
                }
            }

            return commandList;
        }

        /// <summary>
        /// Encodes one format's items into chunks. Command and settings strings are written as byte
        /// 0x1B plus the text in the format's encoding; text, binary and field-value bytes are
        /// appended as produced. A chunk is cut after a "Z" command while in the mode opened by
        /// "A", or while only footer output is allowed, and leftover bytes join the last chunk.
        /// Returns null when the format has no items and an empty list when nothing is output.
        /// </summary>
        protected IList<byte[]> GetPrintCommand(Format format,
            int page, int pageCount, bool header, bool footer,
            int verticalSheetSize, int verticalFormatOrigin)
        {
            IList<FormatItem> items = format.Items;
            if (items == null) return null;

            var commands = new List<byte[]>();
            // Set by an "A" command and cleared by the "Z" that cuts a chunk; it lasts only within
            // this format.
            bool jag2Mode = false;

            using (var ms = new MemoryStream())
            {
                int itemCount = items.Count;
                for (int i = 0; i < itemCount; i++)
                {
                    FormatItem item = items[i];
                    if (item is Command || item is FormatSettings)
                    {
                        Command[] command2Outputs;
                        if (item is Command)
                        {
                            FormatItem nextItem;
                            if (i + 1 < itemCount)
                                nextItem = items[i + 1];
                            else
                                nextItem = null;
                            // In a variable-size format, a following VariableSizeCommand takes the
                            // place of this command: it receives the run's height and this
                            // format's offset, and its generated commands are written instead of
                            // the current one.
                            bool variableSize = format.VariableSize;
                            if (variableSize && (nextItem is VariableSizeCommand))
                            {
                                var variableSizeCommand = (VariableSizeCommand)nextItem;
                                variableSizeCommand.VerticalSheetSize = verticalSheetSize;
                                variableSizeCommand.VerticalOrigin = verticalFormatOrigin;
                                command2Outputs = variableSizeCommand.GetCommands();
                            }
                            else
                            {
                                command2Outputs = new[] { (Command)item };
                            }
                        }
                        else if (item is FormatSettings)
                        {
                            // Settings expand to commands built from the page and page count.
                            command2Outputs = ((FormatSettings)item).GetCommands(page, pageCount);
                        }
                        else
                        {
                            command2Outputs = new Command[0];
                        }

                        foreach (var command in command2Outputs)
                        {
                            CommandType commandType = command.Type;
                            // Header-type commands pass only for a run's first format and
                            // footer-type ones only for its last; all other types always pass.
                            bool isOutputCommand = IsOutputCommandType(commandType, header, footer);
                            if (isOutputCommand && command.IsPrintable)
                            {
                                string cmd = command.GetCommand();
                                ms.WriteByte((byte)0x1B);
                                try
                                {
                                    var encoding = format.Encoding;
                                    var bytes = encoding.GetBytes(cmd);
                                    ms.Write(bytes, 0, bytes.Length);
                                }
                                catch (Exception e)
                                {
                                    var encodingName = format.EncodingName;
                                    var message = string.Format(
                                        CultureInfo.InvariantCulture,
                                        Strings.ExceptionMessages.FieldValueEncodingNotSupported,
                                        encodingName);
                                    throw new FieldValueException(message, e);
                                }

                                // The whole command string is compared, so only a command that is
                                // exactly "A" or "Z" affects chunking.
                                if (cmd == "A")
                                {
                                    jag2Mode = true;
                                }
                                else if (jag2Mode || (!header && footer))
                                {
                                    if (cmd == "Z")
                                    {
                                        // The "Z" bytes stay in the chunk being cut, and the
                                        // buffer is then emptied for the next chunk.
                                        if (ms.Length > 0)
                                        {
                                            var bytes = ms.ToArray();
                                            commands.Add(bytes);
                                            ms.SetLength(0);
                                        }
                                        jag2Mode = false;
                                    }
                                }

                            }
                        }
                    }
                    else if (item is TextData)
                    {
                        var textData = (TextData)item;
                        CommandType dataType = textData.Type;
                        bool isOutputData = IsOutputCommandType(dataType, header, footer);
                        if (isOutputData && textData.IsPrintable)
                        {
                            string td = textData.GetTextData();
                            var encoding = format.Encoding;
                            // Text is passed through ToPrintString with the format's encoding
                            // before it is turned into bytes.
                            td = FormatItem.ToPrintString(td, encoding, true);
                            var bytes = encoding.GetBytes(td);
                            ms.Write(bytes, 0, bytes.Length);
                        }
                    }
                    else if (item is BinaryData)
                    {
                        var binaryData = (BinaryData)item;
                        CommandType dataType = binaryData.Type;
                        bool isOutputData = IsOutputCommandType(dataType, header, footer);
                        if (isOutputData && binaryData.IsPrintable)
                        {
                            var bd = binaryData.GetBinaryData();
                            // Write failures are rethrown as FieldValueException with the same
                            // message.
                            try
                            {
                                ms.Write(bd, 0, bd.Length);
                            }
                            catch (Exception e)
                            {
                                var message = e.Message;
                                throw new FieldValueException(message, e);
                            }
                        }
                    }
                    else if (item is FieldValue)
                    {
                        var fieldValue = (FieldValue)item;
                        CommandType type;
                        // A quantity text field counts as footer output, so only a run's last
                        // format writes it; other field values are print output.
                        if (fieldValue is TextFieldValue)
                        {
                            if (((TextFieldValue)item).IsQuantity)
                                type = CommandType.Footer;
                            else
                                type = CommandType.Print;
                        }
                        else
                        {
                            type = CommandType.Print;
                        }
                        bool isOutput = IsOutputCommandType(type, header, footer);
                        if (isOutput && fieldValue.IsPrintable)
                        {
                            // Field bytes depend on the page number; a null result means the value
                            // was never set and aborts the build.
                            var command = fieldValue.GetPrintCommand(page);
                            if (command == null)
                                throw new FieldValueException(Strings.ExceptionMessages.FieldValueNotSet);

                            try
                            {
                                ms.Write(command, 0, command.Length);
                            }
                            catch (Exception e)
                            {
                                var message = e.Message;
                                throw new FieldValueException(message, e);
                            }
                        }
                    }
                }
                // Bytes left after the last cut are appended to the last chunk rather than forming
                // a new one. Example: chunks [x] with buffer y give [x+y]; no chunks with buffer y
                // give [y].
                if (ms.Length > 0)
                {
                    int count = commands.Count;
                    byte[] commandTemp;
                    if (count > 0)
                        commandTemp = commands[count - 1];
                    else
                        commandTemp = new byte[0];

                    byte[] msBytes = ms.ToArray();
                    var command = new byte[commandTemp.Length + msBytes.Length];
                    if (commandTemp.Length > 0)
                        Array.Copy(commandTemp, 0, command, 0, commandTemp.Length);
                    if (msBytes.Length > 0)
                        Array.Copy(msBytes, 0, command, commandTemp.Length, msBytes.Length);

                    if (count > 0)
                        commands.RemoveAt(count - 1);
                    commands.Add(command);
                }
            }

            return commands;
        }

        /// <summary>
        /// Consecutive variable-size formats form one group; each fixed-size format, and each
        /// variable-size format that follows a fixed-size one, starts a new group. Example: V, V,
        /// F, V gives [V, V], [F], [V]. An empty array gives no groups.
        /// </summary>
        protected IList<IList<Format>> GetFormatGroups()
        {
            var formatGroup = new List<IList<Format>>();
            for (int i = 0; i < mFormats.Length; i++)
            {
                Format format = mFormats[i];
                bool isNewGroup;
                if (format.VariableSize)
                {
                    if (i <= 0)
                        isNewGroup = true;
                    else
                        isNewGroup = !mFormats[i - 1].VariableSize;
                }
                else
                {
                    isNewGroup = true;
                }
                IList<Format> group;
                if (isNewGroup)
                {
                    group = new List<Format>();
                    formatGroup.Add(group);
                }
                else
                {
                    group = formatGroup[formatGroup.Count - 1];
                }
                group.Add(format);
            }

            return formatGroup;
        }

        /// <summary>
        /// Splits a group into runs in order, starting a new run when adding the next format's
        /// Height would exceed the MaxHeight of the first format's project; a format taller than
        /// MaxHeight still gets a run of its own. Example: MaxHeight 100 with heights 40, 50, 30
        /// gives [40, 50], [30]. An empty group throws on group[0].
        /// </summary>
        protected static IList<IList<Format>> SplitGroupByHeight(IList<Format> group)
        {
            var formatGroupList = new List<IList<Format>>();
            var f = group[0];
            var projectFinder = f.ProjectFinder;
            int maxHeight = projectFinder.MaxHeight;

            int formatsCount = group.Count;
            int total = 0;
            for (int count = 0; count < formatsCount; count++)
            {
                Format format = group[count];
                int formatHeight = format.Height;
                bool isNewGroup;
                if (count == 0)
                    isNewGroup = true;
                else if (maxHeight < total + formatHeight)
                    isNewGroup = true;
                else
                    isNewGroup = false;

                IList<Format> formatGroup;
                if (isNewGroup)
                {
                    formatGroup = new List<Format>();
                    formatGroupList.Add(formatGroup);
                    // Reset before adding, so total holds only the current run's height.
                    total = 0;
                }
                else
                {
                    formatGroup = formatGroupList[formatGroupList.Count - 1];
                }
                formatGroup.Add(format);
                total += formatHeight;
            }

            return formatGroupList;
        }

        /// <summary>
        /// Reads the copy count from the format's quantity field: the last QuantityFieldEntry wins,
        /// no entry means 1, and a missing or non-integer value throws FieldValueException. The
        /// value is parsed with the invariant culture, and 0 or negative numbers are returned as
        /// they are.
        /// </summary>
        protected static int GetPrintQuantity(Format format)
        {
            QuantityFieldEntry qe = null;
            foreach (FormatItem item in format.Items)
            {
                if (item is QuantityFieldEntry)
                    qe = (QuantityFieldEntry)item;
            }
            if (qe == null) return 1;

            int qfid = qe.FieldIdNumber;
            var fif = new FormatItemFinder(format);
            var pif = format.ProjectFinder;
            // Resolves the field named by the entry's id from this format's items and its project.
            var fv = new FieldValue(qfid, fif, pif, null);
            string value = fv.GetFieldValueString();
            if (value == null)
                value = string.Empty;

            int quantity;
            try
            {
                quantity = Int32.Parse(value, CultureInfo.InvariantCulture);
            }
            catch
            {
                throw new FieldValueException(
                    Strings.ExceptionMessages.FieldValueQuantityNotSet);
            }
            return quantity;
        }

        /// <summary>
        /// True when any text field value in the format is a sequence value; other item types are
        /// ignored.
        /// </summary>
        protected static bool IsIncludeSequenceValue(Format format)
        {
            bool useSequence = false;
            foreach (FormatItem item in format.Items)
            {
                if (item is TextFieldValue)
                {
                    bool flag = ((TextFieldValue)item).IsSequenceValue;
                    if (flag)
                    {
                        useSequence = true;
                        break;
                    }
                }
            }
            return useSequence;
        }

        /// <summary>
        /// Filters output by type: header types need the header flag, footer types need the footer
        /// flag, and every other type passes.
        /// </summary>
        private static bool IsOutputCommandType(
            CommandType type, bool header, bool footer)
        {
            switch (type)
            {
                case CommandType.Header: return header;
                case CommandType.Footer: return footer;
                default: return true;
            }
        }
  }
}
