/*
 * Checks the format library directly, without the service. The minimal archive is extracted and
 * its formats are listed, then values are set on format 1 and FormatCommandBuilder turns them into
 * one command frame. Bad values must throw at the moment they are assigned, whether set on a
 * single entry or through SetInputFieldEntryValues.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Telrivia.SmaPri;
using Xunit;

namespace Telrivia.Tests
{
    public class FormatLibraryTests
    {
        private static Telrivia.SmaPri.Index Extract()
        {
            // Each call extracts into a new directory, so tests never share extracted files.
            return FormatArchive.Extract(new FileInfo(TestData.Archive("minimal")), new DirectoryInfo(TestData.NewDirectory()));
        }

        private static string Escaped(byte[] bytes)
        {
            // ESC is shown as <ESC> so the expected frame can be written the same way as the
            // Label1 constant in PrintingTests.
            return Encoding.UTF8.GetString(bytes).Replace("\x1b", "<ESC>");
        }

        [Fact]
        public void ExtractedArchiveListsItsFormats()
        {
            Telrivia.SmaPri.Index index = Extract();

            Assert.Equal("MinimalTest", index.ProjectName);
            // Formats must come back in id order, each written as id, colon and name.
            Assert.Equal(new[] { "1:Label1", "2:Label2", "3:Logo" }, index.GetFormats().Select(f => f.IdNumber + ":" + f.Name));
        }

        [Fact]
        public void FieldValuesBuildTextBarcodeAndQuantityCommands()
        {
            Format format = Extract().GetFormatByIdNumber(1);
            format.SetInputFieldEntryValues(new Dictionary<string, string> { { "item", "Hello" }, { "jan", "490123456789" }, { "qty", "3" } });

            IList<byte[]> commands = new FormatCommandBuilder(format).GetPrintCommand();

            // All three field values go into a single frame, which ends with the quantity command
            // Q000003 built from qty 3.
            Assert.Single(commands);
            Assert.Equal("<ESC>A<ESC>V0050<ESC>H0050<ESC>L0202<ESC>XMHello<ESC>V0100<ESC>H0050<ESC>B3031004901234567894<ESC>Q000003<ESC>Z",
                Escaped(commands[0]));
        }

        [Fact]
        public void BadValuesAreRejectedWithInputCheckException()
        {
            Format format = Extract().GetFormatByIdNumber(1);

            // the barcode takes digits only, the text at most 20 bytes, the barcode exactly 12 digits
            Assert.Throws<CharacterCheckException>(() => format.InputFieldEntries.Single(e => e.FieldName == "jan").Value = "49012345678X");
            Assert.Throws<LengthCheckException>(() => format.InputFieldEntries.Single(e => e.FieldName == "item").Value = new string('x', 21));
            // A 4-digit barcode value must be refused with an InputCheckException subtype whose
            // message names the field jan and the required length 12.
            InputCheckException ex = Assert.ThrowsAny<InputCheckException>(
                () => format.SetInputFieldEntryValues(new Dictionary<string, string> { { "jan", "4901" } }));
            Assert.Contains("jan", ex.Message);
            Assert.Contains("12", ex.Message);
        }
    }
}
