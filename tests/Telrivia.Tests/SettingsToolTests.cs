using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Telrivia.SmaPri.Utility;
using Xunit;

namespace Telrivia.Tests
{
    /// <summary>The settings tool's window, opened as the tool opens it, against the service under its host.</summary>
    public class SettingsToolTests
    {
        private static Dictionary<string, string> Bluetooth()
        {
            return new Dictionary<string, string>
            {
                { "DestinationType", "Bluetooth" },
                { "BluetoothDeviceAddress", PrinterStandInProcess.Address },
                { "PrinterType", "Status3" },
            };
        }

        [Fact]
        public void WindowShowsTheServiceTheUrlThePrinterAndTheVersions()
        {
            using (PrinterStandInProcess printer = new PrinterStandInProcess())
            using (ServiceHostProcess host = new ServiceHostProcess(Bluetooth()))
            using (ToolWindow tool = new ToolWindow(host))
            {
                // The state and label texts are compared in the tool's own language, exactly as
                // displayed.
                Assert.Equal("開始", tool.Text("labelServiceStatus"));
                Assert.Equal("http://localhost:" + host.ServerPort + "/", tool.Text("labelServerPort"));
                Assert.Equal("Bluetooth:", tool.Text("labelDestinationType"));
                Assert.Equal("TELRIVIA Printer (" + PrinterStandInProcess.Address + ")", tool.Text("comboBoxPrinter"));
                Assert.Equal("Ver. 1.0.0.0", tool.Text("labelServiceVersion"));
                Assert.Equal("Ver. 1.0.0.0", tool.Text("labelConfigurationToolVersion"));
                // The warning label and service buttons are read on the second tab, which is
                // selected first.
                tool.Do(w => ToolWindow.Control<TabControl>(w, "tabControl").SelectedIndex = 1);
                Assert.False(tool.Do(w => ToolWindow.Control<Label>(w, "labelWarning").Visible));
                Assert.True(tool.Do(w => ToolWindow.Control<Button>(w, "buttonServiceStop").Enabled));
            }
        }

        [Fact]
        public void AnotherUserGetsTheReadOnlyViewWithTheWarning()
        {
            using (ServiceHostProcess host = new ServiceHostProcess())
            using (ToolWindow tool = new ToolWindow(host, "nobody"))
            {
                tool.Do(w => ToolWindow.Control<TabControl>(w, "tabControl").SelectedIndex = 1);
                Assert.True(tool.Do(w => ToolWindow.Control<Label>(w, "labelWarning").Visible));
                Assert.Equal("設定を変更するには管理者として実行してください。", tool.Text("labelWarning"));
                Assert.False(tool.Do(w => ToolWindow.Control<Button>(w, "buttonServiceStop").Enabled));
                Assert.False(tool.Do(w => ToolWindow.Control<ComboBox>(w, "comboBoxServerPort").Enabled));
                Assert.False(tool.Do(w => ToolWindow.Control<Button>(w, "buttonLog").Enabled));
            }
        }

        [Fact]
        public void ServiceButtonsStopStartPauseAndContinueTheService()
        {
            using (ServiceHostProcess host = new ServiceHostProcess())
            using (ToolWindow tool = new ToolWindow(host))
            {
                tool.Click("buttonServiceStop");
                // WaitForText returns the label text once it matches, so each step waits for the
                // window to catch up. The list reply then confirms the host's own state.
                Assert.Equal("停止", tool.WaitForText("labelServiceStatus", "停止"));
                Assert.Equal("Stopped", host.Control("list").Split('|')[2]);
                tool.Click("buttonServiceStart");
                Assert.Equal("開始", tool.WaitForText("labelServiceStatus", "開始"));
                tool.Click("buttonServicePause");
                Assert.Equal("一時停止", tool.WaitForText("labelServiceStatus", "一時停止"));
                Assert.Equal("Paused", host.Control("list").Split('|')[2]);
                tool.Click("buttonServiceContinue");
                Assert.Equal("開始", tool.WaitForText("labelServiceStatus", "開始"));
                Assert.Equal("Running", host.Control("list").Split('|')[2]);
            }
        }
    }
}

namespace Telrivia.Tests
{
    using System;
    using System.Threading;
    using System.Xml;

    /// <summary>The settings tool's jobs that change the service and its settings.</summary>
    public class SettingsToolApplyTests
    {
        private static string Text(XmlDocument document, string xpath)
        {
            XmlNode node = document.SelectSingleNode(xpath);
            return node == null ? null : node.InnerText;
        }

        [Fact]
        public void StartModePortAndLogLevelAreApplied()
        {
            using (ServiceHostProcess host = new ServiceHostProcess())
            using (ToolWindow tool = new ToolWindow(host))
            {
                int port = ServiceHostProcess.FreePorts(1)[0];
                tool.Do(w => ToolWindow.Control<TabControl>(w, "tabControl").SelectedIndex = 1);
                // The start mode and log level are chosen by their displayed texts. The asserts
                // below read them back as "Manual" and Warning.
                tool.Choose("comboBoxServiceStartMode", "手動");
                tool.Choose("comboBoxLogLevel", "警告");
                tool.Do(w =>
                {
                    ComboBox portBox = ToolWindow.Control<ComboBox>(w, "comboBoxServerPort");
                    portBox.Text = port.ToString();
                    // Setting Text in code does not raise the combo box's TextUpdate event, so it
                    // is raised explicitly for the tool to register the typed port.
                    ToolWindow.Raise(portBox, "OnTextUpdate");
                });
                tool.Click("buttonApply");

                Assert.Empty(tool.Messages);
                // Field 5 of the list reply holds the start mode.
                Assert.Equal("Manual", host.Control("list").Split('|')[5]);
                Assert.Equal("OK", Text(host.Post("/Format", new NameValueCollection { { "__format_archive_url", new Uri(TestData.Archive("minimal")).AbsoluteUri } }, port), "/response/result"));
                Assert.Equal(System.Diagnostics.SourceLevels.Warning, UserDefaults.StandardUserDefaults.LogLevel);
                // Drops every entry up to the "Log level changed" entry and that entry itself. For
                // example, [Info A, Info "Log level changed", Warning B] leaves [Warning B], which
                // holds no Information entries.
                Assert.DoesNotContain(host.LogMessages().SkipWhile(m => !m.Contains("Log level changed")).Skip(1), m => m.StartsWith("Information:"));

                tool.Do(w =>
                {
                    ComboBox portBox = ToolWindow.Control<ComboBox>(w, "comboBoxServerPort");
                    // Port 0 is outside 1 to 65535, so applying shows one range message and keeps
                    // the earlier port in the stored settings.
                    portBox.Text = "0";
                    ToolWindow.Raise(portBox, "OnTextUpdate");
                });
                tool.Click("buttonApply");
                Assert.Equal("サーバーポート番号 には 1 から 65535 までの値を入力してください。", tool.Messages.Single());
                Assert.Equal(port, UserDefaults.StandardUserDefaults.ServerPort);
            }
            using (ServiceHostProcess host = new ServiceHostProcess())
            {
                // The start mode is changed through the host before the tool opens, so the tool
                // must show the host's value.
                host.Control("startmode SmaPriDriver Manual");
                using (ToolWindow tool = new ToolWindow(host))
                {
                    Assert.Equal("手動", tool.Text("comboBoxServiceStartMode"));
                }
            }
        }

        [Fact]
        public void ImportSettingsLocationAndPermissionsAreStored()
        {
            using (ServiceHostProcess host = new ServiceHostProcess())
            using (ToolWindow tool = new ToolWindow(host))
            {
                string location = Path.Combine(TestData.NewDirectory(), "settings.ini");
                tool.Do(w =>
                {
                    ToolWindow.Control<TabControl>(w, "tabControl").SelectedIndex = 1;
                    ToolWindow.Control<TextBox>(w, "textBoxImportSettingsFileLocation").Text = location;
                    CheckBox settings = ToolWindow.Control<CheckBox>(w, "checkBoxPrinterSettingsEnabled");
                    ToolWindow.Raise(settings, "OnClick");
                });
                // The value expected after apply is the opposite of the stored one, because the
                // checkbox was clicked once.
                bool restricted = !UserDefaults.StandardUserDefaults.RestrictionPrinterSettingsEnabled;
                tool.Click("buttonApply");
                Assert.Equal(location, UserDefaults.StandardUserDefaults.ImportSettingsFileLocation);
                Assert.Equal(restricted, UserDefaults.StandardUserDefaults.RestrictionPrinterSettingsEnabled);

                // A bare file name is rejected. The message is built from the location title
                // label, and the stored location stays the earlier path.
                tool.Do(w => ToolWindow.Control<TextBox>(w, "textBoxImportSettingsFileLocation").Text = "settings.ini");
                tool.Click("buttonApply");
                Assert.Equal(tool.Text("labelImportSettingsFileLocationTitle") + " のパスが正しくありません。", tool.Messages.Single());
                Assert.Equal(location, UserDefaults.StandardUserDefaults.ImportSettingsFileLocation);
            }
        }

        [Fact]
        public void TestPrintGoesThroughTheService()
        {
            using (PrinterStandInProcess printer = new PrinterStandInProcess())
            using (ServiceHostProcess host = new ServiceHostProcess(new Dictionary<string, string>
            {
                { "DestinationType", "Bluetooth" }, { "BluetoothDeviceAddress", PrinterStandInProcess.Address },
            }))
            using (ToolWindow tool = new ToolWindow(host))
            {
                tool.Click("buttonTestPrint");
                Assert.Equal("テスト印刷が完了しました。", tool.Messages.Single());
                string frame = printer.Frames().Single();
                Assert.Contains("<SMAPRI TESTPRINT>\rDRIVER 1.0.0.0\r", frame);
                Assert.Contains("\r" + DateTime.Now.ToString("yyyy-MM-dd") + "\r", frame);

                host.Control("stop SmaPriDriver");
                tool.WaitForText("labelServiceStatus", "停止");
                tool.Click("buttonTestPrint");
                // Last is used because the earlier completion message is still in Messages. The
                // printer must not get a second frame.
                Assert.Equal("サービスが実行されていないため、テスト印刷できません。", tool.Messages.Last());
                Assert.Single(printer.Frames());
            }
        }

        [Fact]
        public void LogButtonShowsTheServiceLog()
        {
            using (ServiceHostProcess host = new ServiceHostProcess())
            {
                string output = Path.Combine(host.Root, "eventvwr.txt");
                Environment.SetEnvironmentVariable("EVENTVWR_OUTPUT", output);
                // The stub directory goes first in PATH, so the event viewer the tool launches is
                // the stub, which writes to the file named by EVENTVWR_OUTPUT.
                Environment.SetEnvironmentVariable("PATH", Path.Combine(Path.GetDirectoryName(TestData.DataDirectory), "..", "stubs", "eventvwr")
                    + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
                using (ToolWindow tool = new ToolWindow(host))
                {
                    tool.Click("buttonLog");
                    // Polls for up to 50 × 100 ms, about 5 seconds, until the stub's output holds
                    // the service's start entry.
                    for (int i = 0; i < 50 && !(File.Exists(output) && File.ReadAllText(output).Contains("Service started.")); i++)
                    {
                        Thread.Sleep(100);
                    }
                    Assert.Empty(tool.Messages);
                    Assert.Contains("SmaPriDriver Service started.", File.ReadAllText(output));
                }
            }
        }
    }
}
