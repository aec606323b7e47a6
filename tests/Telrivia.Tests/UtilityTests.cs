/*
 * Unit tests for the printer utility layer. They cover the display texts of status enum values,
 * how UserDefaults turns string parameters into typed settings and refuses bad ones, how bonded
 * Bluetooth devices read from a list file are filtered by name, and the parsing of Bluetooth
 * addresses. Two of the tests set process-wide environment variables before calling the code under
 * test.
 */
using System;
using System.IO;
using System.Linq;
using Telrivia.Printers;
using Telrivia.SmaPri.Utility;
using Xunit;

namespace Telrivia.Tests
{
    public class UtilityTests
    {
        [Fact]
        public void PrinterStatusValueHasItsDisplayText()
        {
            Assert.Equal("ヘッドオープン", EnumDisplayStringsAttribute.GetDisplayString(PrinterDetailStatusType.ErrorHeadOpen));
            Assert.Equal("オンライン", EnumDisplayStringsAttribute.GetDisplayString(PrinterOnlineStatusType.Online));
        }

        [Fact]
        public void SetParameterStoresWhatTheToolSendsAndRefusesBadValues()
        {
            // Stored settings go to a fresh temporary folder, unless MONO_REGISTRY_PATH is already
            // set.
            TestData.UseOwnRegistry();
            UserDefaults defaults = UserDefaults.StandardUserDefaults;

            defaults.SetParameter("printer_interface_type", "driver");
            defaults.SetParameter("printer_type", "status4_1port");
            defaults.SetParameter("crc_enabled", "true");
            defaults.SetParameter("receive_timeout", "3000");

            Assert.Equal(DestinationType.Driver, defaults.DestinationType);
            Assert.Equal(PrinterType.Status4_1Port, defaults.PrinterType);
            Assert.True(defaults.CrcEnabled);
            Assert.Equal(3000, defaults.ReceiveTimeout);

            // An unknown value, a non-numeric number or an unknown key must throw, and the checks
            // after it show the earlier values survive each failed call.
            Assert.ThrowsAny<Exception>(() => defaults.SetParameter("printer_type", "laser"));
            Assert.ThrowsAny<Exception>(() => defaults.SetParameter("receive_timeout", "soon"));
            Assert.ThrowsAny<Exception>(() => defaults.SetParameter("color", "red"));
            Assert.Equal(PrinterType.Status4_1Port, defaults.PrinterType);
            Assert.Equal(3000, defaults.ReceiveTimeout);
        }

        [Fact]
        public void BondedDevicesAreFilteredByName()
        {
            string list = Path.Combine(TestData.NewDirectory(), "bluetooth.txt");
            File.WriteAllLines(list, new[]
            {
                "00:11:22:33:44:01,TELRIVIA RP-D10,true,9101",
                "00:11:22:33:44:02,telrivia lower,true,9102",
                "00:11:22:33:44:03,,true,9103",
                "00:11:22:33:44:04,TELRIVIA far,false,9104",
            });
            // GetBondedDevices is expected to read the device list from the file this variable
            // names.
            Environment.SetEnvironmentVariable("TELRIVIA_BLUETOOTH_DEVICES", list);

            var bonded = BluetoothFinder.GetBondedDevices();
            // Four lines are written and three are expected back; only the last has false in its
            // third field.
            Assert.Equal(3, bonded.Count);

            var filter = new BluetoothDeviceFilter(true, "TELRIVIA");
            // Only the exact-case "TELRIVIA" name passes, so neither the lowercase name nor the
            // empty one is shown.
            Assert.Equal(new[] { "TELRIVIA RP-D10 (00:11:22:33:44:01)" }, bonded.Where(filter.IsDisplayedDevice).Select(d => d.ToString()));
            // An empty filter name lets all three bonded devices through.
            Assert.Equal(3, bonded.Count(new BluetoothDeviceFilter(true, "").IsDisplayedDevice));
        }

        [Fact]
        public void BluetoothAddressesAreParsed()
        {
            // Hex digits of either case are accepted, and the six octets pack in order into the
            // low 48 bits.
            Assert.Equal(0x001122AABBCCUL, BluetoothDevice.StringAddressToNative("00:11:22:aa:BB:cc"));
            Assert.Throws<FormatException>(() => BluetoothDevice.StringAddressToNative("00:11:22:33:44"));
            Assert.Throws<FormatException>(() => new BluetoothDevice("00-11-22-33-44-55"));
        }
    }
}
