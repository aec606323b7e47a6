/*
 * Sends raw printer commands through the running service and changes its destination at run time.
 * Commands are written with ^ in place of ESC. Each input form (plain text, base64, file URL and
 * direct mode) must reach the printer process as the same bytes, with CRC off and with CRC on. The
 * configuration test first sends printing to a spooler folder, then reads the destination back
 * from /Printer/Port and UserDefaults, then switches back to Bluetooth. Each of its steps relies
 * on the settings saved by the step before.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Telrivia.SmaPri.Utility;
using Xunit;

namespace Telrivia.Tests
{
    /// <summary>/Printer/SendCommand, /SetConfiguration and /Printer/Port through the running service.</summary>
    public class SendCommandAndConfigurationTests
    {
        /// <summary>
        /// The service must turn each ^ into ESC, so Command arrives as Sent; the file and base64
        /// forms are built with real ESC characters instead.
        /// </summary>
        private const string Command = "^A^H0100^V0100^XMABC^Q1^Z";
        private const string Sent = "<ESC>A<ESC>H0100<ESC>V0100<ESC>XMABC<ESC>Q1<ESC>Z";

        /// <summary>
        /// Uses the Status4_1Port printer type, matching the status4 protocol the printer process
        /// is started with in these tests.
        /// </summary>
        private static Dictionary<string, string> Bluetooth(bool crc)
        {
            return new Dictionary<string, string>
            {
                { "DestinationType", "Bluetooth" },
                { "BluetoothDeviceAddress", PrinterStandInProcess.Address },
                { "PrinterType", "Status4_1Port" },
                { "CrcEnabled", crc.ToString() },
            };
        }

        private static string Text(XmlDocument document, string xpath)
        {
            XmlNode node = document.SelectSingleNode(xpath);
            return node == null ? null : node.InnerText;
        }

        [Fact]
        public void CommandsReachThePrinterAsTheSameBytes()
        {
            using (PrinterStandInProcess printer = new PrinterStandInProcess("status4"))
            using (ServiceHostProcess host = new ServiceHostProcess(Bluetooth(false)))
            {
                string commandFile = Path.Combine(printer.Folder, "command.txt");
                File.WriteAllText(commandFile, Command.Replace('^', '\x1b'));
                // The base64 form carries the same ESC bytes as the file, so all forms must end up
                // identical at the printer.
                string base64 = Convert.ToBase64String(Encoding.ASCII.GetBytes(Command.Replace('^', '\x1b')));

                foreach (NameValueCollection form in new[]
                {
                    new NameValueCollection { { "__command", Command } },
                    new NameValueCollection { { "__command", base64 }, { "__encoding", "base64" } },
                    new NameValueCollection { { "__command_url", new Uri(commandFile).AbsoluteUri } },
                    new NameValueCollection { { "__command", Command }, { "__mode", "direct" } },
                })
                {
                    // All four forms go to host.ConfigPort, and each must answer OK with status
                    // code 41.
                    XmlDocument answer = host.Post("/Printer/SendCommand", form, host.ConfigPort);
                    Assert.Equal("OK", Text(answer, "/response/result"));
                    Assert.Equal("41", Text(answer, "/response/statusCode"));
                }
                // Each form yields one identical frame, four in all, in post order.
                Assert.Equal(new[] { Sent, Sent, Sent, Sent }, printer.Frames());

                // Giving both __command and __command_url in one request is answered NG.
                XmlDocument both = host.Post("/Printer/SendCommand", new NameValueCollection { { "__command", Command }, { "__command_url", new Uri(commandFile).AbsoluteUri } });
                Assert.Equal("NG", Text(both, "/response/result"));
            }
        }

        [Fact]
        public void WithCrcTheFramesAreCheckedAndTcCharactersAreRequired()
        {
            // CRC is switched on for both the printer process and the host.
            using (PrinterStandInProcess printer = new PrinterStandInProcess("status4", crc: true))
            using (ServiceHostProcess host = new ServiceHostProcess(Bluetooth(true)))
            {
                Assert.Equal("OK", Text(host.Post("/Printer/SendCommand", new NameValueCollection { { "__command", Command } }), "/response/result"));
                Assert.Equal(new[] { Sent }, printer.Frames());

                // With CRC on, setting __tc_character to false makes the service refuse the
                // command with the expected message, and no frame is added.
                XmlDocument noTc = host.Post("/Printer/SendCommand", new NameValueCollection { { "__command", Command }, { "__tc_character", "false" } });
                Assert.Equal("NG", Text(noTc, "/response/result"));
                Assert.Contains("TC等の固定長可変文字フィールドを含む固定長フォーマットを使用するには拡張が必要です", Text(noTc, "/response/message"));
                Assert.Single(printer.Frames());
            }
        }

        [Fact]
        public void SetConfigurationSwitchesBetweenThePrinterDriverAndTheBluetoothPrinter()
        {
            // The spooler folder lists two drivers, X and Y; its path goes into the environment
            // before the host starts, so the host inherits it.
            string spooler = TestData.NewDirectory();
            File.WriteAllLines(Path.Combine(spooler, "printers.txt"), new[] { "X", "Y" });
            Environment.SetEnvironmentVariable("TELRIVIA_SPOOLER_DIR", spooler);
            using (PrinterStandInProcess printer = new PrinterStandInProcess())
            using (ServiceHostProcess host = new ServiceHostProcess(Bluetooth(false)))
            {
                // Posted to ConfigPort, this switches output to driver X.
                XmlDocument toDriver = host.Post("/SetConfiguration", new NameValueCollection
                {
                    { "__printer_interface_type", "driver" }, { "__printer_driver_name", "X" },
                }, host.ConfigPort);
                Assert.Equal("OK", Text(toDriver, "/response/result"));

                XmlDocument port = host.Post("/Printer/Port", new NameValueCollection());
                Assert.Equal("driver", Text(port, "/response/deviceType"));
                Assert.Equal("X", Text(port, "/response/driverName"));
                // The two bonded devices are the two lines PrinterStandInProcess wrote to its
                // device list.
                Assert.Equal("2", Text(port, "/response/bondedBluetoothDevices/@count"));
                Assert.Equal(new[] { "X", "Y" }, port.SelectNodes("/response/drivers/printer/@name").Cast<XmlNode>().Select(n => n.Value));

                XmlDocument printed = host.Post("/Format/Print", new NameValueCollection
                {
                    { "__format_archive_url", new Uri(TestData.Archive("minimal")).AbsoluteUri },
                    { "__format_id_number", "2" }, { "code", "7" }, { "__setting_job_name", "Job1" },
                });
                Assert.Equal("OK", Text(printed, "/response/result"));
                // Printing through the driver answers without a statusCode element.
                Assert.Null(printed.SelectSingleNode("/response/statusCode"));
                Assert.Equal("OK", Text(host.Post("/Printer/SendCommand", new NameValueCollection { { "__command", Command }, { "__setting_job_name", "Job2" } }), "/response/result"));
                // Each job lands as a file named after its job name with .prn in the driver's
                // folder, while nothing reaches the Bluetooth printer.
                Assert.Contains("XM7", File.ReadAllText(Path.Combine(spooler, "X", "Job1.prn")));
                Assert.Equal(Sent, File.ReadAllText(Path.Combine(spooler, "X", "Job2.prn")).Replace("\x1b", "<ESC>"));
                Assert.Empty(printer.Frames());

                // With a delete-next-job file in the spooler folder, the next command's answer
                // must carry the expected message.
                File.WriteAllText(Path.Combine(spooler, "delete-next-job"), "");
                XmlDocument deleted = host.Post("/Printer/SendCommand", new NameValueCollection { { "__command", Command } });
                Assert.Equal("印刷ジョブは削除されました", Text(deleted, "/response/message"));

                // Switches back to Bluetooth with printer type status3, CRC on and a receive
                // timeout of 3000.
                XmlDocument toBluetooth = host.Post("/SetConfiguration", new NameValueCollection
                {
                    { "__printer_interface_type", "bluetooth" }, { "__bluetooth_device_address", PrinterStandInProcess.Address },
                    { "__printer_type", "status3" }, { "__crc_enabled", "true" }, { "__receive_timeout", "3000" },
                }, host.ConfigPort);
                Assert.Equal("OK", Text(toBluetooth, "/response/result"));
                // The value yes for __crc_enabled is refused, and the values saved by the previous
                // request must still stand, as read below from this test process's UserDefaults.
                XmlDocument badCrc = host.Post("/SetConfiguration", new NameValueCollection
                {
                    { "__printer_interface_type", "bluetooth" }, { "__bluetooth_device_address", PrinterStandInProcess.Address }, { "__crc_enabled", "yes" },
                }, host.ConfigPort);
                Assert.Equal("NG", Text(badCrc, "/response/result"));
                UserDefaults defaults = UserDefaults.StandardUserDefaults;
                Assert.Equal(DestinationType.Bluetooth, defaults.DestinationType);
                Assert.Equal(PrinterType.Status3, defaults.PrinterType);
                Assert.True(defaults.CrcEnabled);
                Assert.Equal(3000, defaults.ReceiveTimeout);

                // /Printer/Port must now report Bluetooth, the printer process address and CRC on.
                port = host.Post("/Printer/Port", new NameValueCollection());
                Assert.Equal("bluetooth", Text(port, "/response/deviceType"));
                Assert.Equal(PrinterStandInProcess.Address, Text(port, "/response/address"));
                Assert.Equal("true", Text(port, "/response/crc"));

                // Sent to the default port, a three-part address is refused with a message about
                // the Bluetooth destination.
                XmlDocument malformed = host.Post("/SetConfiguration", new NameValueCollection
                {
                    { "__printer_interface_type", "bluetooth" }, { "__bluetooth_device_address", "00:11:22" },
                });
                Assert.Equal("NG", Text(malformed, "/response/result"));
                Assert.Contains("Bluetoothの接続先が不正です", Text(malformed, "/response/message"));
            }
        }
    }
}
