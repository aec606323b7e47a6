/*
 * Answers a port-settings query with the current print destination, the bonded Bluetooth devices
 * to offer and the installed printer driver names. The destination type in the user defaults
 * decides whether a driver name or a printer object is reported. For non-driver destinations the
 * connection's connected printer is used, falling back to its default printer. Output errors other
 * than IOException and HttpResponseException are logged and rethrown as HttpResponseException.
 */
using System;
using System.IO.Ports;
using System.Net;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using System.Linq;
using Telrivia.Printers;
using Telrivia.SmaPri.Driver.Printers;
using Telrivia.SmaPri.Utility;

namespace Telrivia.SmaPri.Driver.Handlers
{
  internal class PrinterPortHandler : IActionHandler
  {
    /// <summary>
    /// Shared connection that supplies the connected and default printers; it is passed in and not
    /// disposed here.
    /// </summary>
    private PrinterConnection mPrinterConnection;

    #region コンストラクタ
    public PrinterPortHandler(PrinterConnection printerConnection)
    {
      this.mPrinterConnection = printerConnection;
    }
    #endregion

    #region IActionHandler メンバ
    public void HandleAction(
      string path,
      NameValueCollection parameters,
      IDictionary<string, FileInfo> attachedFiles,
      HttpListenerResponse httpResponse
      )
    {
      // プリンタドライバ名
      string printerDriverName;
      Printer connectedPrinter;
      string resultMessage;

      // デフォルト設定
      var userDefaults = UserDefaults.StandardUserDefaults;
      var destinationType = userDefaults.DestinationType;
      // Driver destinations report only the configured driver name, and every other destination
      // reports only a printer object, so at most one of the two is set.
      if (destinationType == DestinationType.Driver)
      {
        printerDriverName = userDefaults.PrinterDriverName;
        connectedPrinter = null;
      }
      else
      {
        printerDriverName = null;
        connectedPrinter = this.mPrinterConnection.ConnectedPrinter;
        if ((object)connectedPrinter == null)
        {
          connectedPrinter = this.mPrinterConnection.DefaultPrinter;
        }
      }

      // With neither a driver name nor a printer, the reply still carries result type OK, but its
      // message is NO PORT SET.
      if (string.IsNullOrEmpty(printerDriverName) && ((object)connectedPrinter == null))
      {
        resultMessage = "NO PORT SET";
      }
      else
      {
        resultMessage = "SUCCESSFUL";
      }

      // ポートの一覧を取得する
      // Bluetooth
      var bondedDevices = BluetoothFinder.GetBondedDevices();

      string sppBluetoothAddress;
      // A stored Bluetooth address counts as selected only when Bluetooth is the destination;
      // otherwise no device is force-added below.
      if (destinationType == DestinationType.Bluetooth)
      {
        sppBluetoothAddress = userDefaults.BluetoothDeviceAddress;
      }
      else
      {
        sppBluetoothAddress = null;
      }

      #region Bluetoothデバイス取得
      var displayedBluetoothDevices = new List<BluetoothDevice>();
      // When no bonded device list is returned, the reply gets an empty Bluetooth array rather
      // than null.
      if (bondedDevices != null)
      {
        BluetoothDevice sppSelectedDevice = null;

        var bluetoothDeviceFilter = new BluetoothDeviceFilter();

        foreach (BluetoothDevice device in bondedDevices)
        {
          // The address comparison ignores case, and only the first matching bonded device is kept
          // as the selection.
          if (((object)sppSelectedDevice == null) && !string.IsNullOrEmpty(sppBluetoothAddress) && (string.Compare(device.Address, sppBluetoothAddress, true, CultureInfo.InvariantCulture) == 0))
          {
            // sppSelectedDeviceが未確定で、バインド済みデバイスがsppSelectedDeviceとして選択中のBluetoothデバイスの場合はsppSelectedDeviceに登録しておく
            sppSelectedDevice = device;
          }

          var isDisplayedDevice = bluetoothDeviceFilter.IsDisplayedDevice(device);

          if (isDisplayedDevice)
          {
            displayedBluetoothDevices.Add(device);
          }
        }

        // sppSelectedDeviceがdisplayedBluetoothDevicesに含まれていない場合は登録しておく
        if (((object)sppSelectedDevice != null) && (!displayedBluetoothDevices.Contains(sppSelectedDevice)))
        {
          // The selected device is appended even when the filter hides it, so the configured
          // device appears in the reply as long as it is still bonded.
          displayedBluetoothDevices.Add(sppSelectedDevice);
        }
      }

      var bluetoothDeviceList = displayedBluetoothDevices.ToArray();
      #endregion

      #region プリンタドライバ名取得
      // プリンタドライバ
      var printerDriverNameList = PrinterDriverSercher.Get();

      var printerDriverNameArray = printerDriverNameList.ToArray();
      #endregion

      // レスポンス出力
      try
      {
        var response = new Telrivia.SmaPri.Driver.Handlers.Response(parameters, httpResponse);

        // The overload follows the destination: a driver name for Driver, otherwise the connected
        // or default printer, which may be null.
        if (destinationType == DestinationType.Driver)
        {
          response.Output(Telrivia.SmaPri.Driver.Handlers.Response.ResultTypes.OK, path, resultMessage, printerDriverName, bluetoothDeviceList, printerDriverNameArray);
        }
        else
        {
          response.Output(Telrivia.SmaPri.Driver.Handlers.Response.ResultTypes.OK, path, resultMessage, connectedPrinter, bluetoothDeviceList, printerDriverNameArray);
        }
      }
      catch (System.IO.IOException ex)
      {
        throw ex;
      }
      catch (HttpResponseException ex)
      {
        throw ex;
      }
      catch (Exception ex)
      {
        // Unexpected output errors are logged with this handler's type name and rethrown as
        // HttpResponseException, while the two catches above pass their exceptions up without
        // wrapping.
        Type myType = this.GetType();
        string message = "Failed to output http response. (" + myType.Name + ")";

        Log.Error(message, ex);
        throw new HttpResponseException(message, ex);
      }
    }
    #endregion
  }
}
