/*
 * Drives /Format/Print on a running service whose destination is the Bluetooth printer process,
 * and compares the XML answers and the frames that process saved. Label posts format 1 of the
 * minimal archive with valid values, and Png builds a small test image. Each test starts its own
 * printer and host, the printer first. The tests cover a plain label, four forms of graphic value,
 * print settings and offsets, and an error status that either blocks a print or is reported after
 * it.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Xml;
using Xunit;

namespace Telrivia.Tests
{
    /// <summary>Printing through the running service to the printer stand-in as a bonded Bluetooth printer.</summary>
    public class PrintingTests
    {
        /// <summary>
        /// The frame for format 1 with item Hello, jan 490123456789 and qty 3, as
        /// FormatLibraryTests builds it without the service; in the barcode command the 12 jan
        /// digits are followed by one more digit, 4.
        /// </summary>
        private const string Label1 = "<ESC>A<ESC>V0050<ESC>H0050<ESC>L0202<ESC>XMHello<ESC>V0100<ESC>H0050<ESC>B3031004901234567894<ESC>Q000003<ESC>Z";

        /// <summary>
        /// Host settings for the Bluetooth destination at the printer process address; PrinterType
        /// and CrcEnabled are passed as text.
        /// </summary>
        private static Dictionary<string, string> Bluetooth(string printerType = "Status3", bool crc = false)
        {
            return new Dictionary<string, string>
            {
                { "DestinationType", "Bluetooth" },
                { "BluetoothDeviceAddress", PrinterStandInProcess.Address },
                { "PrinterType", printerType },
                { "CrcEnabled", crc.ToString() },
            };
        }

        private static string Text(XmlDocument document, string xpath)
        {
            XmlNode node = document.SelectSingleNode(xpath);
            return node == null ? null : node.InnerText;
        }

        /// <summary>
        /// Extra arguments are name, value pairs that replace or add form fields; for example,
        /// "item", "xxx" overwrites Hello. An odd count throws when more[i + 1] is read.
        /// </summary>
        private static NameValueCollection Label(string archive, params string[] more)
        {
            NameValueCollection form = new NameValueCollection
            {
                { "__format_archive_url", new Uri(archive).AbsoluteUri },
                { "__format_id_number", "1" },
                { "item", "Hello" }, { "jan", "490123456789" }, { "qty", "3" },
            };
            for (int i = 0; i < more.Length; i += 2)
            {
                form[more[i]] = more[i + 1];
            }
            return form;
        }

        /// <summary>
        /// A 16 by 8 PNG, returned as base64, whose left 8 by 8 square is black and whose right
        /// half is white.
        /// </summary>
        private static string Png()
        {
            using (Bitmap bitmap = new Bitmap(16, 8))
            using (Graphics graphics = Graphics.FromImage(bitmap))
            using (MemoryStream stream = new MemoryStream())
            {
                graphics.Clear(Color.White);
                graphics.FillRectangle(Brushes.Black, 0, 0, 8, 8);
                bitmap.Save(stream, ImageFormat.Png);
                return Convert.ToBase64String(stream.ToArray());
            }
        }

        [Fact]
        public void FormatPrintPutsTheLabelOnThePrinter()
        {
            using (PrinterStandInProcess printer = new PrinterStandInProcess())
            using (ServiceHostProcess host = new ServiceHostProcess(Bluetooth()))
            {
                XmlDocument answer = host.Post("/Format/Print", Label(TestData.Archive("minimal")));

                // A successful print answers OK, SUCCESSFUL and status code 41, and exactly one
                // frame equal to Label1 reaches the printer.
                Assert.Equal("OK", Text(answer, "/response/result"));
                Assert.Equal("SUCCESSFUL", Text(answer, "/response/message"));
                Assert.Equal("41", Text(answer, "/response/statusCode"));
                Assert.Equal(new[] { Label1 }, printer.Frames());

                // A 21-byte item breaks the 20-byte limit, so the answer is NG with a message
                // naming item and the limit, and no second frame is sent.
                XmlDocument tooLong = host.Post("/Format/Print", Label(TestData.Archive("minimal"), "item", new string('x', 21)));
                Assert.Equal("NG", Text(tooLong, "/response/result"));
                Assert.Equal("入力値が正しくありません。 'item': 20 バイト以内で入力してください。", Text(tooLong, "/response/message"));
                Assert.Single(printer.Frames());
            }
        }

        [Fact]
        public void GraphicValuesArePrintedFromBase64DataUrlsAndUrls()
        {
            using (PrinterStandInProcess printer = new PrinterStandInProcess())
            using (ServiceHostProcess host = new ServiceHostProcess(Bluetooth()))
            {
                string png = Png();
                string file = Path.Combine(printer.Folder, "logo.png");
                File.WriteAllBytes(file, Convert.FromBase64String(png));
                string jpeg;
                // The JPEG is made from the same PNG file, so the fourth request sends the same
                // picture in another image format.
                using (Image image = Image.FromFile(file))
                using (MemoryStream stream = new MemoryStream())
                {
                    image.Save(stream, ImageFormat.Jpeg);
                    jpeg = Convert.ToBase64String(stream.ToArray());
                }

                // Raw base64 PNG, a data URL, a file URL and base64 JPEG each go into the logo
                // field of format 3, and each must be accepted.
                foreach (string value in new[] { png, "data:image/png;base64," + png, new Uri(file).AbsoluteUri, jpeg })
                {
                    XmlDocument answer = host.Post("/Format/Print", new NameValueCollection
                    {
                        { "__format_archive_url", new Uri(TestData.Archive("minimal")).AbsoluteUri },
                        { "__format_id_number", "3" },
                        { "logo", value },
                    });
                    Assert.Equal("OK", Text(answer, "/response/result"));
                }

                string[] frames = printer.Frames();
                Assert.Equal(4, frames.Length);
                foreach (string frame in frames)
                {
                    // GB002001 means 2 bytes wide and one 8-row unit high, so 16 by 8 dots held in
                    // 16 bytes. The first bitmap byte must be 0xFF, meaning the first 8 dots of
                    // the top row are all black as drawn by Png, even after JPEG compression.
                    Assert.StartsWith("<ESC>A<ESC>V0010<ESC>H0010<ESC>GB002001", frame);
                    Assert.Equal('\xff', frame["<ESC>A<ESC>V0010<ESC>H0010<ESC>GB002001".Length]);
                }
            }
        }

        [Fact]
        public void PrintSettingsAndOffsetsChangeTheCommands()
        {
            using (PrinterStandInProcess printer = new PrinterStandInProcess())
            using (ServiceHostProcess host = new ServiceHostProcess(Bluetooth()))
            {
                NameValueCollection form = new NameValueCollection
                {
                    { "__format_archive_url", new Uri(TestData.Archive("minimal")).AbsoluteUri },
                    { "__format_id_number", "2" },
                    { "code", "42" },
                };
                Assert.Equal("OK", Text(host.Post("/Format/Print", form), "/response/result"));
                // Settings go into the second request only. There 5,S,5 shows up as CS5 and CT5
                // instead of the first frame's CS3 and CT1, and the offset 10,-3 adds A3V+10H-3.
                form["__setting_print_operation"] = "5,S,5";
                form["__setting_print_offset"] = "10,-3";
                Assert.Equal("OK", Text(host.Post("/Format/Print", form), "/response/result"));

                string[] frames = printer.Frames();
                Assert.Equal("<ESC>A<ESC>CS3<ESC>CT1<ESC>V0050<ESC>H0050<ESC>XM42<ESC>Q1<ESC>Z", frames[0]);
                Assert.Equal("<ESC>A<ESC>CS5<ESC>A3V+10H-3<ESC>CT5<ESC>V0050<ESC>H0050<ESC>XM42<ESC>Q1<ESC>Z", frames[1]);
            }
        }

        [Fact]
        public void AnErrorStatusStopsThePrintOrIsReportedAfterIt()
        {
            using (PrinterStandInProcess printer = new PrinterStandInProcess())
            using (ServiceHostProcess host = new ServiceHostProcess(Bluetooth()))
            {
                // Status b is set before the first print, so it is already present when the
                // service checks the printer.
                printer.ReportStatus("b");
                XmlDocument before = host.Post("/Format/Print", Label(TestData.Archive("minimal")));
                Assert.Equal("NG", Text(before, "/response/result"));
                Assert.Equal("エラー (ヘッドオープン)", Text(before, "/response/message"));
                Assert.Equal("62", Text(before, "/response/statusCode"));
                // With the default checks, the error stops the print before any frame is sent and
                // is answered with status code 62.
                Assert.Empty(printer.Frames());

                // Turning the ready check off and checking after printing sends the label first,
                // then reports the same error.
                XmlDocument after = host.Post("/Format/Print", Label(TestData.Archive("minimal"), "__check_ready_status", "none", "__status_check_timing", "after"));
                Assert.Equal("NG", Text(after, "/response/result"));
                Assert.Equal("エラー (ヘッドオープン)", Text(after, "/response/message"));
                Assert.Equal(new[] { Label1 }, printer.Frames());

                // Asking to wait for ready while also checking after is answered NG, and no frame
                // is added.
                XmlDocument clash = host.Post("/Format/Print", Label(TestData.Archive("minimal"), "__check_ready_status", "waiting", "__status_check_timing", "after"));
                Assert.Equal("NG", Text(clash, "/response/result"));
                Assert.Single(printer.Frames());
            }
        }
    }
}
