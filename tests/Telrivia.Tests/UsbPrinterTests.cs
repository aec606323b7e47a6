/*
 * Tests UsbPrinter from Telrivia.Printers against a PrinterStandInProcess that is published as a
 * USB device through a device list file named by the TELRIVIA_USB_DEVICES environment variable.
 * Each test builds that process with UsbPrinterStandIn, then connects, reads status or prints, and
 * checks the results. The helper sets a process-wide environment variable, so each call also
 * changes it for any later test.
 */
using System;
using System.IO;
using System.Text;
using Telrivia.Printers;
using Xunit;

namespace Telrivia.Tests
{
    /// <summary>Telrivia.Printers' UsbPrinter against the printer stand-in listed as a USB device (the USB stand-in).</summary>
    public class UsbPrinterTests
    {
        /// <summary>
        /// Writes one device line ending with the process's Port, so UsbPrinter can find the device
        /// by the ID A1. The protocol and crc arguments go straight to the process.
        /// </summary>
        private static PrinterStandInProcess UsbPrinterStandIn(string protocol = "status3", bool crc = false)
        {
            PrinterStandInProcess printer = new PrinterStandInProcess(protocol, crc);
            string devices = Path.Combine(printer.Folder, "usb.txt");
            File.WriteAllText(devices, "vid_0828,pid_0001,A1," + printer.Port + "\n");
            Environment.SetEnvironmentVariable("TELRIVIA_USB_DEVICES", devices);
            return printer;
        }

        [Fact]
        public void TheReadmeExampleConnectsReadsTheStatusPrintsAndCancels()
        {
            using (PrinterStandInProcess standIn = UsbPrinterStandIn())
            {
                // the README's example
                using (UsbPrinter printer = new UsbPrinter("A1", PrinterProtocolType.Status3, false))
                {
                    printer.Connect();
                    PrinterStatus status = printer.GetStatus();
                    Console.WriteLine(status.OnlineStatus + " " + status.DetailStatus);
                    // The ESC bytes show up as <ESC> in what Frames returns, so the assertion
                    // after disposal checks these exact bytes.
                    printer.WritePrintCommand(Encoding.ASCII.GetBytes("\x1b" + "A\x1bH0100\x1bV0100\x1bXMABC\x1bQ1\x1bZ"));
                    printer.CancelPrint();
                    printer.Close();

                    Assert.Equal(PrinterOnlineStatusType.Online, status.OnlineStatus);
                    Assert.Equal(PrinterDetailStatusType.OnlineIdle, status.DetailStatus);
                }
                // The process recorded exactly one frame, the print data as it was sent.
                Assert.Equal(new[] { "<ESC>A<ESC>H0100<ESC>V0100<ESC>XMABC<ESC>Q1<ESC>Z" }, standIn.Frames());
            }
        }

        [Fact]
        public void UsbErrorsAndStatusesAreReported()
        {
            using (PrinterStandInProcess standIn = UsbPrinterStandIn())
            {
                using (UsbPrinter first = new UsbPrinter("a1", PrinterProtocolType.Status3, false))
                using (UsbPrinter second = new UsbPrinter("A1", PrinterProtocolType.Status3, false))
                {
                    first.Connect();
                    // Only one connection to the device may be open. The second connection fails
                    // while the first holds it, and the test expects the lowercase "a1" to reach
                    // the device listed as A1.
                    IOException used = Assert.Throws<IOException>(() => second.Connect());
                    Assert.Equal("USB ポートは他のプロセスが使用中です", used.Message);

                    // The status the process reports is what the next GetStatus call on the open
                    // connection returns.
                    standIn.ReportStatus("c");
                    Assert.Equal(PrinterDetailStatusType.ErrorPaperEnd, first.GetStatus().DetailStatus);
                    first.Close();
                }

                using (UsbPrinter other = new UsbPrinter("B2", PrinterProtocolType.Status3, false))
                {
                    Assert.Equal("USB プリンタが接続されていません", Assert.Throws<IOException>(() => other.Connect()).Message);
                }
                // Points the device list at a file this test never writes, so even an empty ID
                // finds no printer.
                Environment.SetEnvironmentVariable("TELRIVIA_USB_DEVICES", Path.Combine(standIn.Folder, "none.txt"));
                using (UsbPrinter any = new UsbPrinter("", PrinterProtocolType.Status3, false))
                {
                    Assert.Equal("USB プリンタが接続されていません", Assert.Throws<IOException>(() => any.Connect()).Message);
                }
            }

            // Status4 over USB: the printer answers each print frame, here NAK to a frame whose CRC does not match
            using (PrinterStandInProcess standIn = UsbPrinterStandIn("status4", true))
            using (UsbPrinter printer = new UsbPrinter("A1", PrinterProtocolType.Status4, false))
            {
                printer.Connect();
                // With crc true, the process rejects this frame's trailing check bytes, and the
                // test expects WritePrintCommand to raise PrinterErrorException.
                Assert.Throws<PrinterErrorException>(() => printer.WritePrintCommand(Encoding.ASCII.GetBytes("\x02\x1b" + "A\x1bZ\x03" + "00"), false));
            }
        }
    }
}
