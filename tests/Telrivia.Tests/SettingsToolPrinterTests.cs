using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Telrivia.SmaPri.Utility;
using Xunit;

namespace Telrivia.Tests
{
    /// <summary>The printer settings dialog and the printer switch of the settings tool.</summary>
    public class SettingsToolPrinterTests
    {
        private static string Text(XmlDocument document, string xpath)
        {
            XmlNode node = document.SelectSingleNode(xpath);
            return node == null ? null : node.InnerText;
        }

        /// <summary>Fills the printer settings dialog: type, a device found by discovery with the name filter, CRC, timeout.</summary>
        private static void ChooseBluetoothPrinter(ToolWindow tool, int timeout)
        {
            // The first handler is for the printer settings dialog. Its discover click opens the
            // dialog handled by the second handler below.
            tool.OnDialog(dialog =>
            {
                ComboBox type = ToolWindow.Control<ComboBox>(dialog, "comboBoxPrinterType");
                type.SelectedItem = "Printer4.1インターフェース(Printer4I-1PORT)";
                ToolWindow.Control<RadioButton>(dialog, "radioButtonBluetooth").PerformClick();
                CheckBox filter = ToolWindow.Control<CheckBox>(dialog, "checkBoxBluetoothDeviceFilterEnabled");
                // OnClick is raised only when the box is unchecked, so the filter and CRC end up
                // checked whatever the stored setting was.
                if (!filter.Checked)
                {
                    ToolWindow.Raise(filter, "OnClick");
                }
                ToolWindow.Control<Button>(dialog, "buttonDiscoverBluetoothDevice").PerformClick();
                CheckBox crc = ToolWindow.Control<CheckBox>(dialog, "checkBoxCrcEnabled");
                if (!crc.Checked)
                {
                    ToolWindow.Raise(crc, "OnClick");
                }
                ToolWindow.Control<TextBox>(dialog, "textBoxReceiveTimeout").Text = timeout.ToString();
                ToolWindow.Control<Button>(dialog, "buttonOK").PerformClick();
            });
            tool.OnDialog(discovery =>
            {
                ListBox devices = ToolWindow.Control<ListBox>(discovery, "listBoxDevices");
                Assert.Equal(new[] { "TELRIVIA Printer (" + PrinterStandInProcess.Address + ")" }, devices.Items.Cast<object>().Select(d => d.ToString()));
                devices.SelectedIndex = 0;
                ToolWindow.Control<Button>(discovery, "buttonOK").PerformClick();
            });
            tool.Click("buttonPrinterSettings");
        }

        [Fact]
        public void PrinterSettingsGoToTheRunningServiceOrAreStored()
        {
            using (PrinterStandInProcess printer = new PrinterStandInProcess("status4", crc: true))
            using (ServiceHostProcess host = new ServiceHostProcess(new Dictionary<string, string>
            {
                { "DestinationType", "Bluetooth" }, { "BluetoothDeviceAddress", "00:11:22:33:44:66" }, { "PrinterType", "Status3" },
            }))
            using (ToolWindow tool = new ToolWindow(host))
            {
                ChooseBluetoothPrinter(tool, 3000);
                tool.Click("buttonApply");

                Assert.Empty(tool.Messages);
                XmlDocument port = host.Post("/Printer/Port", new NameValueCollection());
                Assert.Equal(PrinterStandInProcess.Address, Text(port, "/response/address"));
                Assert.Equal("status4", Text(port, "/response/protocol"));
                Assert.Equal("true", Text(port, "/response/crc"));
                Assert.Equal(3000, UserDefaults.StandardUserDefaults.ReceiveTimeout);
                Assert.Equal("OK", Text(host.Post("/Printer/SendCommand", new NameValueCollection { { "__command", "^A^Z" } }), "/response/result"));
                Assert.Single(printer.Frames());

                host.Control("stop SmaPriDriver");
                // Waits for the status label to show the stopped state before the dialog is filled
                // again.
                tool.WaitForText("labelServiceStatus", "停止");
                ChooseBluetoothPrinter(tool, 4000);
                tool.Click("buttonApply");
                Assert.Empty(tool.Messages);
                // With the service stopped, the new timeout is still written to the stored
                // settings.
                Assert.Equal(4000, UserDefaults.StandardUserDefaults.ReceiveTimeout);
            }
        }

        [Fact]
        public void SwitchingThePrinterDriverOnTheStatusTabIsApplied()
        {
            // printers.txt in this folder lists the printer drivers the spooler offers, here X and
            // Y.
            string spooler = TestData.NewDirectory();
            File.WriteAllLines(Path.Combine(spooler, "printers.txt"), new[] { "X", "Y" });
            // Set before the host starts, so both the child and the tool in this process see the
            // same list.
            Environment.SetEnvironmentVariable("TELRIVIA_SPOOLER_DIR", spooler);
            using (ServiceHostProcess host = new ServiceHostProcess(new Dictionary<string, string>
            {
                { "DestinationType", "Driver" }, { "PrinterDriverName", "X" },
            }))
            using (ToolWindow tool = new ToolWindow(host))
            {
                Assert.Equal("プリンタドライバー:", tool.Text("labelDestinationType"));
                tool.Choose("comboBoxPrinter", "Y");
                tool.Click("buttonApply");

                Assert.Empty(tool.Messages);
                Assert.Equal("Y", Text(host.Post("/Printer/Port", new NameValueCollection()), "/response/driverName"));
                Assert.Equal("Y", UserDefaults.StandardUserDefaults.PrinterDriverName);

                // An address typed before switching back to the driver does not keep OK from closing the dialog.
                tool.OnDialog(dialog =>
                {
                    ToolWindow.Control<RadioButton>(dialog, "radioButtonBluetooth").PerformClick();
                    ToolWindow.Control<ComboBox>(dialog, "comboBoxBluetoothDeviceAddress").Text = "nowhere";
                    ToolWindow.Control<RadioButton>(dialog, "radioButtonPrinterDriver").PerformClick();
                    ToolWindow.Control<Button>(dialog, "buttonOK").PerformClick();
                    // If OK did not close the dialog, it is closed with Cancel so the test moves
                    // on to the Messages check.
                    if (dialog.DialogResult != DialogResult.OK)
                    {
                        dialog.DialogResult = DialogResult.Cancel;
                    }
                });
                tool.Click("buttonPrinterSettings");
                Assert.Empty(tool.Messages);
            }
        }
    }
}
