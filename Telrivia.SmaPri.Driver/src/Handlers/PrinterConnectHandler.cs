using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;

using Telrivia.Printers;

using StringResources = Telrivia.SmaPri.Driver.Strings;
using StringErrorMessages = Telrivia.SmaPri.Driver.Strings.ErrorMessages;
using Telrivia.SmaPri.Driver.Printers;
using Telrivia.SmaPri.Utility;

namespace Telrivia.SmaPri.Driver.Handlers
{
	/// <summary>
	/// Action handle for (make a) connection to a printer.
	/// </summary>
	internal class PrinterConnectHandler : IActionHandler
	{
		/// <summary>
		/// Device type name of driver printer (i.e. "driver").
		/// </summary>
		public const string DeviceTypeDriver = "driver";
		/// <summary>
		/// Device type name of Bluetooth printer (i.e. "bluetooth").
		/// </summary>
		public const string DeviceTypeBluetooth = "bluetooth";
		/// <summary>
		/// Device type name of TCP/IP printer (i.e. "tcpip").
		/// </summary>
		public const string DeviceTypeTcpip = "tcpip";
		/// <summary>
		/// Name of protocol type of Status3 (i.e. "status3").
		/// </summary>
		public const string ProtocolTypeStatus3 = "status3";
		/// <summary>
		/// Name of protocol type of Status3 Lapin (i.e. "status3_lapin").
		/// </summary>
		public const string ProtocolTypeStatus3Lapin = "status3_lapin";
		/// <summary>
		/// Name of protocol type of Status4 (i.e. "status4").
		/// </summary>
		public const string ProtocolTypeStatus4 = "status4";

		/// <summary>
		/// Parameter name for device type ("__device_type").
		/// </summary>
		public const string ParameterNameDeviceType = "__device_type";

		/// <summary>
		/// Parameter name for address ("__address").
		/// </summary>
		public const string ParameterNameAddress = "__address";

		/// <summary>
		/// Parameter name for protocol type ("__protocol").
		/// </summary>
		public const string ParameterNameProtocol = "__protocol";

		/// <summary>
		/// Parameter name for CRC (cyclic redundancy check) ("__crc").
		/// </summary>
		public const string ParameterNameCrc = "__crc";

		#region IActionHandler メンバ

		/// <summary>
		/// Not an HTTP action; any request routed here fails with NotSupportedException. Callers
		/// use the static CreatePrinter instead.
		/// </summary>
		public void HandleAction(string path, NameValueCollection parameters, IDictionary<string, System.IO.FileInfo> attachedFiles, System.Net.HttpListenerResponse httpResponse)
		{
			throw new NotSupportedException();
		}

		#endregion
		/// <summary>
		/// Create printer object with specified connection parameters and defaults.
		/// </summary>
		/// <remarks>
		/// <para>
		/// The <paramref name="parameters"/> contains printer connection information in xml.
		/// </para>
		/// </remarks>
		/// <param name="parameters">Connection parameter</param>
		/// <param name="userDefaults">User default parameters</param>
		/// <returns>Printer object</returns>
		/// <exception cref="ParameterException">Requested parameter is invalid or insufficient</exception>
		public static Printer CreatePrinter(NameValueCollection parameters, UserDefaults userDefaults)
		{
			// Every parameter that is missing or empty falls back to the setting held by this
			// factory, built from the user defaults.
			PrinterFactory printerFactory = new PrinterFactory(userDefaults);

			// Set by any explicit request parameter. Without one, the method returns null even
			// when the defaults describe a usable printer.
			bool hasConnectionInfo = false;

			bool useBluetooth;
			string bluetoothTypeName;
			string bluetoothAddress;
			PrinterProtocolType protocol;
			bool checksum;
			Telrivia.Printers.Printer printer;

			{
				bluetoothTypeName = parameters[ParameterNameDeviceType];
				if (String.IsNullOrEmpty(bluetoothTypeName))
				{
					// No device type was requested, so Bluetooth depends on the default setting.
					// Any explicit type other than "bluetooth" is rejected below, "tcpip"
					// included.
					useBluetooth = printerFactory.IsBluetoothPrinterEnabled(false);
				}
				else
				{
					hasConnectionInfo = true;
					// Case-insensitive with the invariant culture, so "Bluetooth" and "BLUETOOTH"
					// are both accepted.
					if (String.Compare(bluetoothTypeName, DeviceTypeBluetooth, true, CultureInfo.InvariantCulture) == 0)
					{
						useBluetooth = true;
					}
					else
					{
						// The message lists both "bluetooth" and "tcpip" as choices, yet only
						// "bluetooth" passes this check.
						string message = String.Format(
							StringErrorMessages.InvalidEnumParameter2,
							DeviceTypeBluetooth,
							DeviceTypeTcpip);
						throw new ParameterException(ParameterNameDeviceType, message);
					}
				}
			}

			{
				string address = parameters[ParameterNameAddress];
				if (useBluetooth)
				{
					if (String.IsNullOrEmpty(address))
					{
						// Once a device type is given explicitly, the address must come with it.
						// The default address is used only when the device type also came from
						// defaults.
						if (!string.IsNullOrEmpty(bluetoothTypeName))
						{
							throw new ParameterNotSpecifiedException(ParameterNameAddress);
						}
						bluetoothAddress = printerFactory.BluetoothAddress;
					}
					else
					{
						hasConnectionInfo = true;
						bluetoothAddress = address;
						try
						{
							// Called only to validate the address, and its result is discarded.
							// Any failure is rethrown as a ParameterException on "__address".
							BluetoothDevice.StringAddressToNative(bluetoothAddress);
						}
						catch (Exception e)
						{
							throw new ParameterException(ParameterNameAddress, StringErrorMessages.InvalidBluetoothAddress, e);
						}
					}
				}
				else
				{
					// An empty address makes the final check produce null, so a non-Bluetooth
					// setting never yields a printer.
					bluetoothAddress = string.Empty;
				}
			}

			{
				string protocolName = parameters[ParameterNameProtocol];
				if (String.IsNullOrEmpty(protocolName))
				{
					protocol = printerFactory.Protocol;
				}
				else
				{
					hasConnectionInfo = true;
					// The protocol names are matched case-insensitively. Any name outside the
					// three listed ones is rejected.
					if (String.Compare(protocolName, ProtocolTypeStatus3, true, CultureInfo.InvariantCulture) == 0)
					{
						protocol = PrinterProtocolType.Status3;
					}
					else if (String.Compare(protocolName, ProtocolTypeStatus3Lapin, true, CultureInfo.InvariantCulture) == 0)
					{
						protocol = PrinterProtocolType.Status3Lapin;
					}
					else if (String.Compare(protocolName, ProtocolTypeStatus4, true, CultureInfo.InvariantCulture) == 0)
					{
						protocol = PrinterProtocolType.Status4;
					}
					else
					{
						string message = String.Format(
							StringErrorMessages.InvalidEnumParameter3,
							ProtocolTypeStatus3,
							ProtocolTypeStatus3Lapin,
							ProtocolTypeStatus4);
						throw new ParameterException(ParameterNameProtocol, message);
					}
				}
			}

			{
				string bln = parameters[ParameterNameCrc];
				if (String.IsNullOrEmpty(bln))
				{
					checksum = printerFactory.CrcEnabled;
				}
				else
				{
					hasConnectionInfo = true;
					// Accepts only "true" or "false", in any case and with surrounding whitespace.
					// Other text is reported as a parameter error.
					try
					{
						checksum = Boolean.Parse(bln);
					}
					catch (FormatException e)
					{
						throw new ParameterException(ParameterNameCrc, e.Message, e);
					}
				}
			}

			if (hasConnectionInfo)
			{
				// A Bluetooth printer needs a non-empty address, and the default address may be
				// empty. In that case null is returned.
				if (useBluetooth && !string.IsNullOrEmpty(bluetoothAddress))
				{
					printer = new BluetoothPrinter(bluetoothAddress, protocol, checksum);
				}
				else
				{
					printer = null;
				}
			}
			else
			{
				printer = null;
			}
			return printer;
		}
	}
}
