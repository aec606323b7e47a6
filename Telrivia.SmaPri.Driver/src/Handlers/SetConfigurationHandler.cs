/*
 * Handles a settings-update request. It reads the "__"-prefixed request parameters and decides
 * whether the print target is a printer driver or a Bluetooth printer. It applies the new target
 * to the shared PrinterConnection only while no printer is connected. For the driver target, it
 * opens the named driver just to confirm that it exists. Otherwise, CreatePrinter builds a
 * BluetoothPrinter from the parameters, using UserDefaults for each value the request omits. When
 * the result is OK, every parameter is stored in UserDefaults without its prefix. The result, or
 * the message of a ParameterException as an NG result, is then written through Response.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;

using Telrivia.Printers;
using Telrivia.SmaPri.Utility;
using Telrivia.SmaPri.Driver.Spoolers;
using Telrivia.SmaPri.Driver.Printers;

namespace Telrivia.SmaPri.Driver.Handlers
{
    /// <summary>
    /// 設定更新のアクション。
    /// </summary>
    internal class SetConfigurationHandler : IActionHandler
    {
        #region [Private fields]

        /// <summary>
        /// [CA1051] : 参照可能なインスタンス フィールド
        /// 
        /// プリンタ接続のコネクタ
        /// </summary>
        private PrinterConnection mPrinterConnection;

        #endregion

        #region [Constructors]

        /// <summary>
        /// 初期化、プリンタ接続を指定
        /// </summary>
        /// <param name="printerConnection">プリンタ接続</param>
        public SetConfigurationHandler(PrinterConnection printerConnection)
        {
            // プリンタ接続
            this.mPrinterConnection = printerConnection;
        }

        #endregion

        #region [IActionHandler members]

        /// <summary>
        /// ハンドリング、アクションの実行
        /// </summary>
        /// <param name="path">Path</param>
        /// <param name="parameters">Requestパラメータ名と値のコレクション</param>
        /// <param name="attachedFiles">添付ファイル</param>
        /// <param name="httpResponse">Http Response</param>
        public void HandleAction(string path, NameValueCollection parameters, IDictionary<string, FileInfo> attachedFiles, HttpListenerResponse httpResponse)
        {
            // Every path through the try block and its ParameterException handler assigns both
            // locals, so the response step below can use them.
            Response.ResultTypes resultType;
            string oResponseMessage;
            try
            {
                // The stored defaults supply each value the request leaves out, and they also
                // receive the saved settings at the end.
                UserDefaults defaults = UserDefaults.StandardUserDefaults;

                // プリンタインターフェース指定を取得
                string printerInterfaceTypeString = parameters["__printer_interface_type"];
                // Only a missing key falls back here, not an empty value. The stored destination's
                // enum name is used, so a request without this key keeps the present interface.
                if (printerInterfaceTypeString == null)
                {
                    // 未指定なら現在状態
                    printerInterfaceTypeString = Enum.GetName(typeof(DestinationType), defaults.DestinationType);
                }

                // プリンタドライバ出力先の名前
                string destinationPrinterDriverName = Enum.GetName(typeof(DestinationType), DestinationType.Driver);

                // プリンタドライバ名
                string printerDriverName;

                // The comparison is case-insensitive and uses the invariant culture, so "driver"
                // and "DRIVER" both select the driver branch.
                if (string.Compare(printerInterfaceTypeString, destinationPrinterDriverName, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
                {
                    // With __printer_driver_name absent, the stored name is used. The comparison
                    // below is then false, and the result is OK without touching the connection.
                    printerDriverName = parameters["__printer_driver_name"];
                    if (printerDriverName == null)
                    {
                        printerDriverName = defaults.PrinterDriverName;
                    }

                    // プリンタドライバ名が変更されていれば
                    if (printerDriverName != defaults.PrinterDriverName)
                    {
                        // The driver is created only to check the name and is disposed at once. A
                        // PrinterDriverException from it is rethrown as a ParameterException
                        // naming __printer_driver_name, which the outer handler turns into NG.
                        try
                        {
                            using (PrinterDriver printerDriver = PrinterDriver.Create(printerDriverName))
                            {
                                // プリンタドライバが見つからない場合
                                if (printerDriver == null)
                                {
                                    // A null driver means the name was not found, so the result is
                                    // reported as no target set.
                                    resultType = Response.ResultTypes.NG;
                                    oResponseMessage = Strings.ErrorMessages.TargetNotSet;
                                }
                                else
                                {
                                    // 接続中でないことを確認しながらプリンタ接続オブジェクトを更新
                                    lock (this.mPrinterConnection)
                                    {
                                        // The connected-printer check and the change happen under
                                        // one lock on the connection, so other code locking the
                                        // same object cannot connect in between.
                                        if (this.mPrinterConnection.ConnectedPrinter == null)
                                        {
                                            // A null printer is passed and the connection's
                                            // current timeout is kept.
                                            this.mPrinterConnection.ChangeParameters(null, this.mPrinterConnection.ConnectionTimeout, true);
                                            resultType = Response.ResultTypes.OK;
                                            oResponseMessage = "SUCCESSFUL";
                                        }
                                        else
                                        {
                                            // A printer is connected, so the change is refused.
                                            // The NG result also skips saving the parameters.
                                            resultType = Response.ResultTypes.NG;
                                            oResponseMessage = Strings.ErrorMessages.FailedToChangePortBecauseOfConnecting;
                                        }
                                    }
                                }
                            }
                        }
                        catch (PrinterDriverException e)
                        {
                            throw new ParameterException("__printer_driver_name", e.Message, e);
                        }
                    }
                    else
                    {
                        // An unchanged driver name counts as success, so the parameters are still
                        // saved.
                        resultType = Response.ResultTypes.OK;
                        oResponseMessage = "SUCCESSFUL";
                    }
                }
                else
                {
                    // パラメータからプリンタを生成
                    Printer printer = CreatePrinter(parameters, defaults);
                    // CreatePrinter returns null when the request named no printer parameter or no
                    // Bluetooth address could be found. Both cases are reported as no target set.
                    if (printer == null)
                    {
                        resultType = Response.ResultTypes.NG;
                        oResponseMessage = Strings.ErrorMessages.TargetNotSet;
                    }
                    else
                    {
                        // 受信タイムアウト
                        string receiveTimeoutString = parameters["__receive_timeout"];
                        // A missing timeout takes the stored string. If that string does not parse
                        // as Int32, the stored integer is used instead: "5000" gives 5000, while
                        // "abc" gives defaults.ReceiveTimeout.
                        if (receiveTimeoutString == null)
                        {
                            receiveTimeoutString = defaults.ReceiveTimeoutString;
                        }
                        int receiveTimeout;
                        bool isDefinedReceiveTimeout = Int32.TryParse(receiveTimeoutString, out receiveTimeout);
                        if (!isDefinedReceiveTimeout)
                        {
                            receiveTimeout = defaults.ReceiveTimeout;
                        }

                        // [Parameter has not been changed]
                        string printerString = (printer == null) ? string.Empty : printer.ToString();
                        // The printers are compared by their ToString text. A printer built from
                        // the same settings as the current default therefore counts as unchanged
                        // and only refreshes the read timeout.
                        Printer defaultPrinter = this.mPrinterConnection.DefaultPrinter;
                        string defaultPrinterString = (defaultPrinter == null) ? string.Empty : defaultPrinter.ToString();
                        if (printerString != defaultPrinterString)
                        {
                            // 接続中でないことを確認しながらプリンタ接続オブジェクトにプリンタを設定
                            lock (this.mPrinterConnection)
                            {
                                if (this.mPrinterConnection.ConnectedPrinter == null)
                                {
                                    // The new printer replaces the default only while nothing is
                                    // connected. Its ReadTimeout is set after the swap.
                                    this.mPrinterConnection.ChangeParameters(printer, this.mPrinterConnection.ConnectionTimeout, true);

                                    // ReadTimeout
                                    printer.ReadTimeout = receiveTimeout;
                                    resultType = Response.ResultTypes.OK;
                                    oResponseMessage = "SUCCESSFUL";
                                }
                                else
                                {
                                    resultType = Response.ResultTypes.NG;
                                    oResponseMessage = Strings.ErrorMessages.FailedToChangePortBecauseOfConnecting;
                                }
                            }
                        }
                        else
                        {
                            // Only the existing default printer's read timeout is updated here. No
                            // default printer means no timeout is applied.
                            if (defaultPrinter != null)
                            {
                                defaultPrinter.ReadTimeout = receiveTimeout;
                            }
                            resultType = Response.ResultTypes.OK;
                            oResponseMessage = "SUCCESSFUL";
                        }
                    }
                }

                // 成功
                if (resultType == Response.ResultTypes.OK)
                {
                    // 設定値を保存
                    foreach (string key in parameters.Keys)
                    {
                        // Only keys starting with "__" are accepted, and the prefix is stripped
                        // before storing: "__crc_enabled" is stored as "crc_enabled". Any other
                        // key throws a ParameterException with that key and an empty message,
                        // which makes the result NG. Keys handled earlier in the loop stay stored.
                        if (key.StartsWith("__"))
                        {
                            try
                            {
                                string name = key.Substring(2);
                                defaults.SetParameter(name, parameters[key]);
                            }
                            catch (Exception e)
                            {
                                // Any failure from SetParameter becomes a ParameterException
                                // naming the full key, so it ends as an NG response instead of
                                // escaping the handler.
                                throw new ParameterException(key, e.Message, e);
                            }
                        }
                        else
                        {
                            throw new ParameterException(key);
                        }
                    }
                }
            }
            catch (ParameterException e)
            {
                // Parameter errors are not rethrown. They become an NG response whose message is
                // the exception's text.
                resultType = Response.ResultTypes.NG;
                oResponseMessage = e.Message;
            }

            try
            {
                // 応答
                Response response = new Response(parameters, httpResponse);
                // The response is written for both OK and NG results, with the request path passed
                // along.
                response.Output(resultType, path, oResponseMessage);
            }
            catch (IOException e)
            {
                // IOException and HttpResponseException pass through unchanged. Any other
                // exception is logged and wrapped below, with the handler's type name in the
                // message.
                throw e;
            }
            catch (HttpResponseException e)
            {
                throw e;
            }
            catch (Exception e)
            {
                Type type = this.GetType();
                string message = "Failed to output http response. (" + type.Name + ")";
                Log.Error(message, e);
                throw new HttpResponseException(message, e);
            }
        }

        #endregion

        #region [public]

        /// <summary>
        /// プリンタを生成
        /// </summary>
        /// <param name="parameters">新しいパラメータ値を指定</param>
        /// <param name="userDefaults">デフォルトパラメータ値</param>
        /// <returns>プリンタ</returns>
        public static Printer CreatePrinter(NameValueCollection parameters, UserDefaults userDefaults)
        {
            // プリンタファクトリ
            PrinterFactory printerFactory = new PrinterFactory(userDefaults);

            // インタフェース指定
            bool useBluetoothInterface;
            // This flag becomes true as soon as any printer parameter is present. If it stays
            // false, the method returns null and the caller reports no target.
            bool useSpecificParameters = false;
            string printerInterfaceTypeString = parameters["__printer_interface_type"];
            // Here an empty value is treated the same as a missing one, whereas HandleAction
            // checks only for null.
            if (String.IsNullOrEmpty(printerInterfaceTypeString))
            {
                // 指定なしの場合は、現在の状態
                useBluetoothInterface = printerFactory.IsBluetoothPrinterEnabled(false);
            }
            else
            {
                // 特定の指定あり
                useSpecificParameters = true;
                // Bluetooth is the only interface name accepted explicitly, compared
                // case-insensitively. Any other name throws a ParameterException for
                // __printer_interface_type.
                string bluetoothTypeString = Enum.GetName(typeof(DestinationType), DestinationType.Bluetooth);
                if (string.Compare(printerInterfaceTypeString, bluetoothTypeString, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
                {
                    useBluetoothInterface = true;
                }
                else
                {
                    throw new ParameterException("__printer_interface_type", string.Format(Telrivia.SmaPri.Driver.Strings.ErrorMessages.InvalidEnumParameter2, bluetoothTypeString, ""));
                }
            }

            // 指定されたアドレス
            string specifiedBluetoothAddressString;

            // 値取得
            if (useBluetoothInterface)
            {
                // If the interface came from the stored state and no address is given, the
                // factory's stored address is used. If the interface was given explicitly, an
                // address is required.
                specifiedBluetoothAddressString = parameters["__bluetooth_device_address"];
                if (String.IsNullOrEmpty(specifiedBluetoothAddressString))
                {
                    // プリンタインターフェース指定されたときのみチェックが必要
                    if (String.IsNullOrEmpty(printerInterfaceTypeString))
                    {
                        // 以下のif文処理しないので、ここで値だけ設定しておく 
                        specifiedBluetoothAddressString = printerFactory.BluetoothAddress;
                    }
                    else
                    {
                        throw new ParameterNotSpecifiedException("__bluetooth_device_address", Telrivia.SmaPri.Driver.Strings.ErrorMessages.BluetoothDeviceAddressNotSpecified);
                    }
                }
                else
                {
                    useSpecificParameters = true;

                    try
                    {
                        // The converted value is discarded; the call serves only to check the
                        // address format. Any exception it throws is reported as
                        // InvalidBluetoothAddress.
                        BluetoothDevice.StringAddressToNative(specifiedBluetoothAddressString);
                    }
                    catch (Exception e)
                    {
                        throw new ParameterException("__bluetooth_device_address", Strings.ErrorMessages.InvalidBluetoothAddress, e);
                    }
                }
            }
            else
            {
                // This branch is reached only when no interface was given and the stored state has
                // Bluetooth disabled. The empty address makes the method return null.
                specifiedBluetoothAddressString = string.Empty;
            }

            // プロトコル
            PrinterProtocolType protocolType;
            // __printer_type is matched case-insensitively against three enum names.
            // PrinterType.Mobile's name maps to Status3Lapin, Status3's to Status3, and
            // Status4_1Port's to Status4. Any other text raises an error listing the three
            // accepted names.
            string protocolString = parameters["__printer_type"];
            if (String.IsNullOrEmpty(protocolString))
            {
                protocolType = printerFactory.Protocol;
            }
            else
            {
                useSpecificParameters = true;
                string protocolUtBatchString = Enum.GetName(typeof(PrinterType), PrinterType.Mobile);
                string protocolPtBatchString = Enum.GetName(typeof(PrinterType), PrinterType.Status3);
                string protocolXlString = Enum.GetName(typeof(PrinterType), PrinterType.Status4_1Port);
                if (String.Compare(protocolString, protocolUtBatchString, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
                {
                    protocolType = PrinterProtocolType.Status3Lapin;
                }
                else if (String.Compare(protocolString, protocolPtBatchString, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
                {
                    protocolType = PrinterProtocolType.Status3;
                }
                else if (String.Compare(protocolString, protocolXlString, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
                {
                    protocolType = PrinterProtocolType.Status4;
                }
                else
                {
                    string message = string.Format(Telrivia.SmaPri.Driver.Strings.ErrorMessages.InvalidEnumParameter3, protocolUtBatchString, protocolPtBatchString, protocolXlString);
                    throw new ParameterException("__printer_type", message);
                }
            }

            // [CRC付加]
            bool crcEnabled;
            string useCrcString = parameters["__crc_enabled"];
            if (String.IsNullOrEmpty(useCrcString))
            {
                crcEnabled = printerFactory.CrcEnabled;
            }
            else
            {
                useSpecificParameters = true;
                // Boolean.Parse accepts only "true" or "false" in any case; any other text throws
                // a FormatException, which is reported as a parameter error.
                try
                {
                    crcEnabled = Boolean.Parse(useCrcString);
                }
                catch (FormatException e)
                {
                    throw new ParameterException("__crc_enabled", e.Message, e);
                }
            }

            Printer printer;
            // Worked example: a request with only "__crc_enabled=true", while Bluetooth is enabled
            // in the stored state and a stored address exists. It yields a BluetoothPrinter at the
            // stored address, with the stored protocol and CRC on.
            if (!useSpecificParameters)
            {
                printer = null;
            }
            else
            {
                if (useBluetoothInterface && !String.IsNullOrEmpty(specifiedBluetoothAddressString))
                {
                    printer = new BluetoothPrinter(specifiedBluetoothAddressString, protocolType, crcEnabled);
                }
                else
                {
                    printer = null;
                }
            }
            return printer;
        }

        #endregion      
    }
}
