/*
 * Builds printers from request parameters with PrinterConnectHandler.CreatePrinter. A bluetooth
 * device type with a valid address yields a BluetoothPrinter carrying the address, protocol and
 * CRC flag. A tcpip device type, or a malformed address, throws ParameterException.
 */
using System.Collections.Specialized;
using Telrivia.Printers;
using Telrivia.SmaPri.Driver.Handlers;
using Telrivia.SmaPri.Utility;
using Xunit;

namespace Telrivia.Tests
{
    public class PrinterConnectHandlerTests
    {
        [Fact]
        public void CreatePrinterBuildsABluetoothPrinterAndRejectsTcpIp()
        {
            // Runs before UserDefaults.StandardUserDefaults is read below.
            TestData.UseOwnRegistry();
            Printer printer = PrinterConnectHandler.CreatePrinter(new NameValueCollection
            {
                { "__device_type", "bluetooth" }, { "__address", "00:11:22:33:44:55" }, { "__protocol", "status3_lapin" }, { "__crc", "true" },
            }, UserDefaults.StandardUserDefaults);

            BluetoothPrinter bluetooth = Assert.IsType<BluetoothPrinter>(printer);
            Assert.Equal("00:11:22:33:44:55", bluetooth.Address);
            // The lower-case status3_lapin value maps to PrinterProtocolType.Status3Lapin.
            Assert.Equal(PrinterProtocolType.Status3Lapin, bluetooth.Protocol);
            Assert.True(bluetooth.CrcEnabled);

            ParameterException tcpip = Assert.Throws<ParameterException>(() => PrinterConnectHandler.CreatePrinter(
                new NameValueCollection { { "__device_type", "tcpip" } }, UserDefaults.StandardUserDefaults));
            // The rejection message must quote the accepted device type in single quotes.
            Assert.Contains("'bluetooth'", tcpip.Message);
            Assert.Throws<ParameterException>(() => PrinterConnectHandler.CreatePrinter(
                new NameValueCollection { { "__device_type", "bluetooth" }, { "__address", "nowhere" } }, UserDefaults.StandardUserDefaults));
        }
    }
}
