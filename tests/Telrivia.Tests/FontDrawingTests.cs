/*
 * Prints text through the running service with formats from a font archive, then checks where the
 * black dots land in the bitmap of each printed frame. The print lambda posts one request and
 * takes the newest frame the printer process saved. It checks the frame's fixed leading commands
 * and bitmap header, then measures the bitmap with Ink. The printer process is created before the
 * host, so the host starts with the device list that process publishes. The bounds from six prints
 * are then compared against one another and against the bitmap size.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using System.Xml;
using Xunit;

namespace Telrivia.Tests
{
    /// <summary>Text drawn with an archive's font becomes a graphic command (gdi32 stand-in), through the service.</summary>
    public class FontDrawingTests
    {
        /// <summary>The ink of the ESC G B bitmap in a frame: columns and rows holding black dots.</summary>
        private sealed class Ink
        {
            /// <summary>
            /// Left and Top start at int.MaxValue and Right and Bottom at -1, so a frame with no
            /// black dots keeps these values and only Dots, left at 0, is meaningful.
            /// </summary>
            public int Left = int.MaxValue, Right = -1, Top = int.MaxValue, Bottom = -1, Dots;

            public Ink(string frame)
            {
                int at = frame.IndexOf("\x1bGB", StringComparison.Ordinal);
                // The three digits after ESC G B give the width in bytes and the next three the
                // height in 8-row units. For GB025008 that is 25 bytes, so 200 dots across, and 8
                // units, so 64 rows, read from 1600 bitmap bytes.
                int widthBytes = int.Parse(frame.Substring(at + 3, 3));
                int heightBytes = int.Parse(frame.Substring(at + 6, 3));
                // Latin-1 turns each character back into the byte of the same value, undoing the
                // byte-for-byte decoding done by Frames.
                byte[] bits = Encoding.GetEncoding("iso-8859-1").GetBytes(frame.Substring(at + 9, widthBytes * heightBytes * 8));
                for (int y = 0; y < heightBytes * 8; y++)
                {
                    for (int x = 0; x < widthBytes * 8; x++)
                    {
                        // Rows are widthBytes apart and the leftmost dot of a byte is its top bit.
                        // For x 9 on row 2 of a 25-byte row, the byte index is 51 and the mask is
                        // 0x40.
                        if ((bits[y * widthBytes + x / 8] & (0x80 >> (x % 8))) != 0)
                        {
                            Dots++;
                            Left = Math.Min(Left, x);
                            Right = Math.Max(Right, x);
                            Top = Math.Min(Top, y);
                            Bottom = Math.Max(Bottom, y);
                        }
                    }
                }
            }
        }

        [Fact]
        public void TextIsDrawnWithTheArchiveFontAsAGraphic()
        {
            using (PrinterStandInProcess printer = new PrinterStandInProcess())
            using (ServiceHostProcess host = new ServiceHostProcess(new Dictionary<string, string>
            {
                { "DestinationType", "Bluetooth" }, { "BluetoothDeviceAddress", PrinterStandInProcess.Address },
            }))
            {
                // The archive path becomes a file URI, the form the service takes in
                // __format_archive_url.
                string archive = new Uri(TestData.FontArchive()).AbsoluteUri;
                // Each call prints one format and returns the ink of the last saved frame, so
                // calls must run one after another for each result to belong to its own request.
                Func<int, string, Ink> print = (format, text) =>
                {
                    XmlDocument answer = host.Post("/Format/Print", new NameValueCollection
                    {
                        { "__format_archive_url", archive }, { "__format_id_number", format.ToString() }, { "text", text },
                    });
                    Assert.Equal("OK", answer.SelectSingleNode("/response/result").InnerText);
                    // Frames come back with <ESC> markers; they are turned back into ESC
                    // characters so the header offsets used by Ink line up.
                    string frame = printer.Frames().Last().Replace("<ESC>", "\x1b");
                    // Every format must produce the same leading commands and the GB025008 header,
                    // so all bounds below are compared on one 200 by 64 grid.
                    Assert.StartsWith("\x1b" + "A\x1bV0010\x1bH0010\x1bGB025008", frame);
                    return new Ink(frame);
                };

                Ink shortText = print(1, "AB");
                Ink longText = print(1, "ABABAB");
                // An empty text still yields a frame, and its bitmap must hold no black dots.
                Ink empty = print(1, "");
                Ink center = print(2, "AB");
                Ink right = print(3, "AB");
                Ink wrapped = print(4, "ABCDEFGHIJ KLMNOPQRST UVWXYZ");

                Assert.True(shortText.Dots > 0 && shortText.Left < 5, "ink at the left");
                Assert.True(longText.Right > shortText.Right + 30, "a longer text is wider");
                Assert.Equal(0, empty.Dots);
                // Bounds are dot columns of the 200-wide bitmap: centred ink must stay within
                // columns 61 to 139, while right-aligned ink must reach past column 190 and start
                // after column 120.
                Assert.True(center.Left > 60 && center.Right < 140, "centred");
                Assert.True(right.Right > 190 && right.Left > 120, "right aligned");
                // The wrapped text must span more than 30 of the 64 rows and still end inside the
                // 200 columns.
                Assert.True(wrapped.Bottom - wrapped.Top > 30, "wrapped onto a second line");
                Assert.True(wrapped.Right < 200);

                // After the prints, the third |-separated field of the list control answer must
                // still read Running, and a /Format request for the archive must still succeed.
                Assert.Equal("Running", host.Control("list").Split('|')[2]);
                Assert.Equal("OK", host.Post("/Format", new NameValueCollection { { "__format_archive_url", archive } }).SelectSingleNode("/response/result").InnerText);
            }
        }
    }
}
