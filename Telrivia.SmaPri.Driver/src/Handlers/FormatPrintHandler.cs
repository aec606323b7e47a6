/*
 * Serves a form-format print request from start to finish. It reads the two status-check
 * parameters, loads the format archive index and clones each requested format. It then writes the
 * user's input values and the print-operation and offset settings into the clones, builds the
 * print command and sends it through a CommandWriter. Known print, input and parameter failures
 * become an NG result with a message, so an HTTP response is still written; failures while writing
 * that response are rethrown as IO or HttpResponseException. The helpers must run in the order
 * HandleAction uses, because the command builder reads whatever the clones hold when it is
 * created.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using Telrivia.Printers;
using Telrivia.SmaPri.Driver.Formats;
using Telrivia.SmaPri.Driver.Printers;
using Telrivia.SmaPri.Driver.Spoolers;
using Telrivia.SmaPri.Driver.Strings;
using Telrivia.SmaPri.Driver.Utility;
using Telrivia.SmaPri.Utility;
using System.IO;
using System;
using System.Text.RegularExpressions;
using System.Web;
using System.Text;

namespace Telrivia.SmaPri.Driver.Handlers
{
    /// <summary>
    /// フォームフィード印刷を実行するハンドラです。
    /// </summary>
    class FormatPrintHandler : IActionHandler
    {
        /// <summary>
        /// 複数フォームフォーマット印刷のフォーマットパラメーター名
        /// </summary>
        #region Field
        private const string ParameterNameFormatMultipleFormatPrefix = "__format[{0}].";

        #endregion Field
        /// <summary>
        /// 開始前の状態チェックパラメーター名
        /// </summary>
        #region Property
        public const string ParameterNameCheckReadyStatus = "__check_ready_status";
        
        #endregion Property
        /// <summary>
        /// &quot;開始前の状態チェックパラメーター&quot;値：正常を確認してから印刷を開始
        /// </summary>
        #region Field
        private const string CheckReadyStatusWaiting = "waiting";
        
        /// <summary>
        /// &quot;開始前の状態チェックパラメーター&quot;値：印刷開始
        /// </summary>
        private const string CheckReadyStatusNone = "none";
        
        /// <summary>
        /// &quot;正常を確認してから印刷を開始する(&quot;開始前の状態チェックパラメーター&quot;未指定&amp;&amp;&quot;印刷前後の状態チェックパラメーター&quot;未指定)&quot;場合の開始前の状態チェックパラメーターの値
        /// </summary>
        private const string DefaultValueCheckReadyStatus = "waiting";
        
        #endregion Field
        /// <summary>
        /// 状態チェックタイミングパラメーター名
        /// </summary>
        #region Property
        public const string ParameterNameStatusCheckTiming = "__status_check_timing";
        
        #endregion Property
        /// <summary>
        /// &quot;状態チェックタイミングパラメーター&quot;値：印刷前&amp;印刷後
        /// </summary>
        #region Field
        private const string StatusCheckTimingBoth = "both";
        
        /// <summary>
        /// &quot;状態チェックタイミングパラメーター&quot;値：印刷開始前
        /// </summary>
        private const string StatusCheckTimingBefore = "before";
        
        /// <summary>
        /// &quot;状態チェックタイミングパラメーター&quot;値：印刷終了後
        /// </summary>
        private const string StatusCheckTimingAfter = "after";
        
        /// <summary>
        /// &quot;状態チェックタイミングパラメーター&quot;値：なし
        /// </summary>
        private const string StatusCheckTimingNone = "none";
        
        /// <summary>
        /// &quot;正常を確認してから印刷を開始する(&quot;開始前の状態チェックパラメーター&quot;未指定&amp;&amp;&quot;印刷前後の状態チェックパラメーター&quot;未指定)&quot;場合の状態チェックタイミングパラメーターの値
        /// </summary>
        private const string DefaultValueStatusCheckTiming = "before";
        
        #endregion Field
        /// <summary>
        /// 印刷動作設定パラメータ名
        /// </summary>
        #region Field
        private const string ParameterNameSettingPrintOperation = "__setting_print_operation";
        
        /// <summary>
        /// &quot;印刷動作設定&quot;パラメータの印刷終了時カットパラメータの値：排紙カット
        /// </summary>
        private const string SettingPrintOperationCutEjectionCut = "E";
        
        /// <summary>
        /// &quot;印刷動作設定&quot;パラメータの印刷終了時カットパラメータの値：フォーマットバイナリに従う
        /// </summary>
        private const string SettingPrintOperationCutFollowFormat = "S";
        
        /// <summary>
        /// &quot;印刷動作設定&quot;パラメータの濃度設定パラメータの値：フォーマットバイナリに従う
        /// </summary>
        private const string SettingPrintOperationDepthFollowFormat = "S";
        
        /// <summary>
        /// &quot;印刷動作設定&quot;パラメータの速度設定パラメータの値：フォーマットバイナリに従う
        /// </summary>
        private const string SettingPrintOperationSpeedFollowFormat = "S";
        
        #endregion Field
        /// <summary>
        /// 印刷位置補正パラメータ名
        /// </summary>
        #region Field
        private const string ParameterNameSettingPrintOffset = "__setting_print_offset";
        
        #endregion Field
        /// <summary>
        /// スプーラジョブ名パラメータ名
        /// </summary>
        #region Field
        public const string ParameterNameSettingJobName = "__setting_job_name";
        
        #endregion Field
        /// <summary>
        /// 登録フォームです。
        /// </summary>
        #region Field
        private RegisteredFormat mRegisteredFormat;
        
        /// <summary>
        /// プリンタへの通信経路です。
        /// </summary>
        private PrinterConnection mPrinterConnection;
        
        #endregion Field
        /// <summary>
        /// 登録フォームとプリンタへの通信経路を指定して、フォームフィード印刷ハンドラを初期化します。
        /// </summary>
        /// <param name="registeredFormat">登録フォーム</param>
        /// <param name="printerConnection">プリンタへの通信経路</param>
        #region Method
        public FormatPrintHandler(RegisteredFormat registeredFormat, PrinterConnection printerConnection)
        {
            // HandleAction uses both fields. The registered format is passed to
            // FormatHandler.GetIndex. The connection feeds the CommandWriter and the status-check
            // helpers, and it supplies the fallback printer model when the writer reports none.
            mRegisteredFormat = registeredFormat;
            mPrinterConnection = printerConnection;
        }

        #endregion Method
        /// <summary>
        /// ハンドラ処理を行います。
        /// </summary>
        /// <param name="path">処理対象パス</param>
        /// <param name="parameters">パラメータ</param>
        /// <param name="attachedFiles">添付ファイル (キー: パラメーター名, 値: ファイル情報)</param>
        /// <param name="httpResponse">HTTP 応答</param>
        #region Method
        public void HandleAction(string path, NameValueCollection parameters, IDictionary<string, FileInfo> attachedFiles, 
            System.Net.HttpListenerResponse httpResponse)
        {
            // 上流のアプリケーションから利用されるので、
            // ローカルの OS やターゲットのプリンタの言語設定に依存しない振る舞いが求められる。
            // よって、速度は若干低下するが、このメソッドでは 
            // CultureInfo.CurrentCulture (ローカルの読み込み環境) は参照・利用せず、
            // 必ず CultureInfo.InvariantCulture (文化構成不変) を利用すること。

            Index index;
            // Every path through the try and catch blocks below assigns each of these, which the
            // response section needs before it reads them. The error branches use a null printer
            // and a status code of 0.
            Response.ResultTypes resultType;
            string resultMessage;
            Printer connectedPrinter;
            int printerStatusCode;
            PrinterProtocolType protocol;

            // Decides which Response.Output overload is used at the end: when true, the shorter
            // form without protocol and printer status code is written.
            bool isFailedToOpenPrinterDriver = false;

            // The standard user defaults supply the destination type and the driver name. They
            // also supply the multi-item sending switch used by the status-check helpers and the
            // printer factory used as the protocol fallback.
            UserDefaults userDefaults = UserDefaults.StandardUserDefaults;

            // Parameter, file-version, in-progress and driver exceptions end up here when they are
            // thrown anywhere inside, including from the status-parameter helpers and
            // SetSettingsParameters. Each sets a null index, so the response carries no printer
            // type or resolution.
            try {
                // プリンタドライバで印刷するか
                PrinterDriver printerDriver;
                // A PrinterDriver is created only for the driver destination. For any other
                // destination, null is passed on to CommandWriter and nothing needs disposing. A
                // PrinterDriverException from creation reaches the outer catch.
                if (userDefaults.DestinationType == DestinationType.Driver) {
                    // プリンタドライバ モニタを起動
                    printerDriver = PrinterDriver.Create(userDefaults.PrinterDriverName);
                } else {
                    printerDriver = null;
                }
                // The finally below disposes the driver on every exit from this block, including
                // exceptions that continue to the outer catches.
                try {
                    // プリンタドライバを取得できたか
                    isFailedToOpenPrinterDriver = (printerDriver != null);

                    // 複数フォーマット指定か
                    int[] formatIdNumbers = FormatInputItemHandler.GetFormatIdNumbers(parameters);
                    // Multiple-format mode is assumed whenever the plain __format_id_number
                    // parameter is absent; the ids themselves come from FormatInputItemHandler.
                    // Both status-check modes are worked out next, before the archive is touched,
                    // so an invalid status parameter fails with a ParameterException before any
                    // format is loaded.
                    bool isMultipleFormat = (parameters["__format_id_number"] == null);

                    // 印刷前の状態
                    CommandWriter.StatusCheckType checkStatusBeforePrint = GetCheckStatusBeforePrint(parameters, mPrinterConnection, userDefaults);
                    // 印刷後の状態
                    CommandWriter.StatusCheckType checkStatusAfterPrint = GetCheckStatusAfterPrint(parameters, mPrinterConnection, userDefaults);

                    // 利用するフォームフォーマットファイルを用意する
                    index = FormatHandler.GetIndex(parameters, attachedFiles, mRegisteredFormat, false);
                    // A null index means no format archive could be obtained, and the request ends
                    // NG. Because the index stays null, the response later omits printer type,
                    // resolution and version.
                    if (index == null) {
                        // フォームフォーマットファイルを読み込めない
                        resultType = Response.ResultTypes.NG;
                        resultMessage = ErrorMessages.NoFormatArchiveRegistered;
                        connectedPrinter = null;
                        printerStatusCode = 0;
                    } else {
                        // Covers the cloning, input and settings work. Format-load and input-value
                        // errors become NG results here, while parameter errors from the settings
                        // step pass on to the outer catches.
                        try {
                            // 印刷結果
                            resultType = Response.ResultTypes.OK;
                            resultMessage = "SUCCESSFUL";
                            connectedPrinter = null;
                            printerStatusCode = 0;

                            // フォームフォーマットを用意
                            Format[] formats = new Format[formatIdNumbers.Length];
                            // Each id is looked up and cloned in order, and a missing id sets NG
                            // with that id in the message and stops the loop. For ids {1, 3} where
                            // 3 is absent, formats[0] holds a clone of 1, formats[1] stays null
                            // and the message names 3.
                            for (int i = 0; i < formatIdNumbers.Length && resultType == Response.ResultTypes.OK; i++) {
                                // フォームフォーマットを用意
                                Format format = index.GetFormatByIdNumber(formatIdNumbers[i]);
                                if (format == null) {
                                    resultType = Response.ResultTypes.NG;
                                    resultMessage = string.Format(CultureInfo.InvariantCulture, ErrorMessages.NoFormat, formatIdNumbers[i]);
                                } else {
                                    // フォームフォーマットはクローンなので変更しても
                                    // オープン中ファイルや登録ファイルに影響を与えない
                                    formats[i] = (Format)((XmlFormatFile)format).Clone();
                                }
                            }
                            // フォームフォーマットのサイズ固定・可変の混合チェック
                            bool isFixedSize = false;
                            // The first format's VariableSize is the reference, and any later
                            // format with a different value makes the request NG. For three
                            // formats with true, true, false, the third fails with
                            // MixedFormatVariableType. The loop is skipped once the result is NG,
                            // so null entries left by the lookup above are never read.
                            for (int i = 0; i < formats.Length && resultType == Response.ResultTypes.OK; i++) {
                                if (i == 0) {
                                    isFixedSize = formats[i].VariableSize;
                                } else {
                                    bool v = formats[i].VariableSize;
                                    if (v != isFixedSize) {
                                        resultType = Response.ResultTypes.NG;
                                        resultMessage = ErrorMessages.MixedFormatVariableType;
                                    }
                                }
                            }
                            // エラー終了時はフォーマットは使わないので印刷可能フォーマットをクリアする
                            if (resultType == Response.ResultTypes.NG) {
                                // Clearing the array on NG keeps the partly filled clones from
                                // being used; nothing after this reads them unless the result is
                                // OK.
                                formats = null;
                            }
                            // Only an all-OK lookup reaches command building; an NG result here
                            // keeps printer null and status code 0.
                            if (resultType == Response.ResultTypes.OK) {
                                // 印刷のコマンドを作る

                                // 入力欄設定値を設定
                                IDictionary<string, string> inputParameters = FormatPrintHandler.GetInputParameters(parameters);
                                // Input values are applied before the print settings. Both change
                                // the cloned formats in place before FormatCommandBuilder reads
                                // them. The settings step can throw ParameterException, which the
                                // outer catch turns into NG.
                                SetInputParameters(formats, isMultipleFormat, inputParameters);
                                SetSettingsParameters(formats, parameters);
                                // スプーラで印刷するコマンドを作る
                                CommandWriter writer;
                                string spoolerJobName;
                                System.Collections.Generic.IList<byte[]> printCommand;
                                // The builder is disposed when the using block ends, so the page
                                // count, the writer and the command list are all taken inside it.
                                // The writer receives the page count when it is constructed.
                                using (FormatCommandBuilder commandBuilder = new FormatCommandBuilder(formats)) {
                                    int printCommandCount = commandBuilder.GetPrintCommandPageCount();
                                    writer = new CommandWriter(mPrinterConnection, printerDriver, printCommandCount);
                                    spoolerJobName = FormatPrintHandler.GetSpoolerJobName(parameters);
                                    if (string.IsNullOrEmpty(spoolerJobName)) {
                                        // An empty or missing __setting_job_name falls back to the
                                        // first format's name as the spooler job name.
                                        spoolerJobName = formats[0].Name;
                                    }
                                    printCommand = commandBuilder.GetPrintCommand();
                                }

                                // 印刷コマンドの送信
                                try {
                                    // A false return means the status checks did not pass, and the
                                    // message is then derived from the writer's last printer
                                    // status. Connection, status and deleted-job exceptions are
                                    // mapped to NG, each with its own message.
                                    bool successfulPrint = writer.WritePrintCommand
                                        (spoolerJobName, printCommand, null, checkStatusBeforePrint, false, checkStatusAfterPrint);
                                    if (successfulPrint) {
                                        resultType = Response.ResultTypes.OK;
                                        resultMessage = "SUCCESSFUL";
                                    } else {
                                        resultType = Response.ResultTypes.NG;
                                        // The same last status also supplies the status code
                                        // reported below, so the message and the code describe one
                                        // reading.
                                        resultMessage = PrinterStatusHandler.GetStatusMessage(writer.LastPrinterStatus);
                                    }
                                } catch (PrinterConnectionException ex) {
                                    resultType = Response.ResultTypes.NG;
                                    resultMessage = ex.Message;
                                } catch (PrinterStatusException ex) {
                                    resultType = Response.ResultTypes.NG;
                                    resultMessage = PrinterStatusHandler.GetStatusMessage(ex.PrinterStatus);
                                } catch (PrintJobAlreadyDeletedException) {
                                    // A print job that is gone by the time it is sent is reported
                                    // with the PrintJobIsDeleted message instead of the exception
                                    // text.
                                    resultType = Response.ResultTypes.NG;
                                    resultMessage = ErrorMessages.PrintJobIsDeleted;
                                }

                                // 印刷処理終了後のプリンタの状態
                                connectedPrinter = writer.ConnectedPrinter;
                                {
                                    // The printer model and status code are taken from the writer
                                    // whether the send succeeded or failed. The code is 0 when the
                                    // writer recorded no status.
                                    PrinterStatus s = writer.LastPrinterStatus;
                                    if (s == null) {
                                        printerStatusCode = 0;
                                    } else {
                                        printerStatusCode = s.StatusCode;
                                    }
                                }
                            }
                        } catch (InvalidXmlDocumentException ex) {
                            // The load-failure message gets the exception text appended in
                            // parentheses when it has any, giving the base message followed by "
                            // (detail)".
                            resultType = Response.ResultTypes.NG;
                            resultMessage = ErrorMessages.FailedToLoadFormat;
                            string s = ex.Message;
                            if (!string.IsNullOrEmpty(s)) {
                                resultMessage += " (" + s + ")";
                            }
                            connectedPrinter = null;
                            printerStatusCode = 0;
                        } catch (InputCheckException ex) {
                            // Input and field-value exceptions arrive with messages that
                            // SetInputParameter already prefixed with the parameter name, so the
                            // message is used unchanged.
                            resultType = Response.ResultTypes.NG;
                            resultMessage = ex.Message;
                            connectedPrinter = null;
                            printerStatusCode = 0;
                        } catch (FieldValueException ex) {
                            resultType = Response.ResultTypes.NG;
                            resultMessage = ex.Message;
                            connectedPrinter = null;
                            printerStatusCode = 0;
                        }
                    }
                } finally {
                    // Disposal happens after the result is set and before any outer catch runs.
                    if (printerDriver != null) {
                        printerDriver.Dispose();
                    }
                }
            } catch (ParameterException ex) {
                // Parameter and file-version exceptions are turned into text by
                // Response.GetExceptionMessage rather than by reading their Message directly.
                index = null;
                resultType = Response.ResultTypes.NG;
                resultMessage = Response.GetExceptionMessage(ex);
                connectedPrinter = null;
                printerStatusCode = 0;
            } catch (FileVersionException ex) {
                index = null;
                resultType = Response.ResultTypes.NG;
                resultMessage = Response.GetExceptionMessage(ex);
                connectedPrinter = null;
                printerStatusCode = 0;
            } catch (FormatPrintInProgressException) {
                index = null;
                resultType = Response.ResultTypes.NG;
                // This case reports the literal message "IN PROGRESS" rather than the exception
                // text.
                resultMessage = "IN PROGRESS";
                connectedPrinter = null;
                printerStatusCode = 0;
            } catch (PrinterDriverException ex) {
                index = null;
                resultType = Response.ResultTypes.NG;
                resultMessage = ex.Message;
                connectedPrinter = null;
                printerStatusCode = 0;

                // A driver failure always selects the shorter response form, whatever the flag
                // held before.
                isFailedToOpenPrinterDriver = true;
            }

            // 印刷後までの処理でプリンタモデルを検出できていなければ接続開始前の時点のもの
            if (connectedPrinter == null) {
                // The protocol is found by falling back in three steps: first the printer the
                // writer detected, then the one the connection detected before sending, and then
                // the protocol that PrinterFactory builds from the user defaults.
                connectedPrinter = mPrinterConnection.ConnectedPrinter;
            }
            // 接続開始前の時点でもプリンタモデルを検出できていなければユーザデフォルト値のもの
            if (connectedPrinter == null) {
                PrinterFactory printerFactory = new PrinterFactory(userDefaults);
                protocol = printerFactory.Protocol;
            } else {
                protocol = connectedPrinter.Protocol;
            }

            // HTTP レスポンスを返す
            try {
                // フォームフォーマットが無い場合はプリンタモデルや解像度は未指定
                string printerType;
                int resolution;
                string sbplVersion;
                // Without an index there is no printer type, resolution or version to report, so
                // null and 0 are sent.
                if (index == null) {
                    printerType = null;
                    resolution = 0;
                    sbplVersion = null;
                } else {
                    printerType = index.PrinterType;
                    resolution = index.Resolution;
                    sbplVersion = index.SbplVersion;
                }

                Response response = new Response(parameters, httpResponse);
                // The long form adds the protocol and the printer status code to the response.
                if (isFailedToOpenPrinterDriver) {
                    response.Output(resultType, path, resultMessage, printerType,
                        resolution, sbplVersion);
                } else {
                    response.Output(resultType, path, resultMessage, printerType,
                        resolution, sbplVersion, protocol, printerStatusCode);
                }
            } catch (System.IO.IOException) {
                // IO and HTTP response exceptions propagate unchanged. Any other failure while
                // writing the response is logged and rethrown as an HttpResponseException whose
                // message names this handler's type.
                throw;
            } catch (HttpResponseException) {
                throw;
            } catch (Exception ex) {
                Type t = this.GetType();
                string message = "Failed to output http response. (" + t.Name + ")";
                Log.Error(message, ex);
                throw new HttpResponseException(message, ex);
            }
        }

        /// <summary>
        /// パラメータ入力から、印刷前(印刷開始前)の状態チェック方法を取得します。
        /// </summary>
        /// <param name="parameters">パラメータ</param>
        /// <param name="printerConnection">プリンタへの通信経路</param>
        /// <param name="userDefaults">ユーザデフォルトのストア</param>
        /// <returns>印刷前(印刷開始前)の状態チェック方法</returns>
        /// <exception cref="ParameterException">ユーザ入力のパラメーターが正しくない。</exception>
        public static CommandWriter.StatusCheckType GetCheckStatusBeforePrint(NameValueCollection parameters, 
            PrinterConnection printerConnection, UserDefaults userDefaults)
        {
            // Combines __check_ready_status and __status_check_timing into one before-print mode,
            // treating missing and empty values alike. If both are blank, the defaults waiting and
            // before apply. If only one is given, the other is filled with none, so the given one
            // decides. When both are given, they must agree on whether to check before sending. An
            // explicitly given ready-status parameter forces a single-item check; otherwise the
            // user default's multi-item switch picks multi or single.
            bool specifiedStatusCheckTimingBefore;  // "開始前の状態チェックパラメーター指定"が 出力前とみなす値
            bool specifiedCheckReadyStatus;  // "開始前の状態チェックパラメーター指定"が 状態 OK を確認するとする値
            CommandWriter.StatusCheckType checkStatus;
            
            // 開始前の状態チェックパラメーターを取得
            string checkReadyStatus = parameters[ParameterNameCheckReadyStatus];
            if (checkReadyStatus == null) {
                checkReadyStatus = string.Empty;
            }
            // These flags record whether each raw parameter was blank before the defaults below
            // replace it. The agreement check and the choice between single and multi depend on
            // this raw state, not on the filled-in value.
            bool allowBlankCheckStatus = (checkReadyStatus.Length <= 0);
            // 状態チェックタイミングパラメーターを取得
            string statusCheckTiming = parameters[ParameterNameStatusCheckTiming];
            if (statusCheckTiming == null) {
                statusCheckTiming = string.Empty;
            }
            bool allowBlankStatusCheckTiming = (statusCheckTiming.Length <= 0);

            // 入力値の補正
            if (checkReadyStatus.Length <= 0) {
                // Example: with only __status_check_timing=after, the ready status becomes none
                // and the timing stays after, so no check runs before printing.
                if (allowBlankStatusCheckTiming) {
                    // どちらも指定されていない場合、デフォルト値を適用する。
                    checkReadyStatus = FormatPrintHandler.DefaultValueCheckReadyStatus;
                } else {
                    // "状態チェックタイミング" の値のみ入力されている場合、"開始前の状態チェックパラメーター" は状態チェックしない値を補う。
                    checkReadyStatus = FormatPrintHandler.CheckReadyStatusNone;
                }
            }
            // Example: with only __check_ready_status=waiting, the timing becomes none, and the
            // ready status alone turns the check on.
            if (statusCheckTiming.Length <= 0) {
                if (allowBlankCheckStatus) {
                    // どちらも指定されていない場合、デフォルト値を適用する。
                    statusCheckTiming = FormatPrintHandler.DefaultValueStatusCheckTiming;
                }
                else {
                    // "開始前の状態チェックパラメーター" の値のみ入力されている場合、"状態チェックタイミング" は状態チェックしない値を補う。
                    statusCheckTiming = FormatPrintHandler.StatusCheckTimingNone;
                }
            }

            // パラメータ入力の値が正しいかチェック
            //印刷前の状態
            if (string.Compare(checkReadyStatus, CheckReadyStatusWaiting, StringComparison.OrdinalIgnoreCase) == 0) {
                // 送信直前に状態チェック
                specifiedCheckReadyStatus = true;
            } else if (string.Compare(checkReadyStatus, CheckReadyStatusNone, StringComparison.OrdinalIgnoreCase) == 0) {
                // 送信直前に状態チェックしない
                specifiedCheckReadyStatus = false;
            } else {
                // The comparisons ignore case, so WAITING is accepted. Any other value raises a
                // ParameterException naming the parameter, with a message listing the two accepted
                // values.
                string me = string.Format(ErrorMessages.InvalidEnumParameter2, CheckReadyStatusWaiting, CheckReadyStatusNone);
                throw new ParameterException(FormatPrintHandler.ParameterNameCheckReadyStatus, me);
            }

            // 状態チェックタイミング
            if (string.Compare(statusCheckTiming, FormatPrintHandler.StatusCheckTimingBoth, StringComparison.OrdinalIgnoreCase) == 0) {
                // Both "both" and "before" ask for a check before sending; "after" and "none" do
                // not.
                specifiedStatusCheckTimingBefore = true;
            } else if (string.Compare(statusCheckTiming, FormatPrintHandler.StatusCheckTimingBefore, StringComparison.OrdinalIgnoreCase) == 0) {
                specifiedStatusCheckTimingBefore = true;
            } else if (string.Compare(statusCheckTiming, FormatPrintHandler.StatusCheckTimingAfter, StringComparison.OrdinalIgnoreCase) == 0) {
                specifiedStatusCheckTimingBefore = false;
            } else if (string.Compare(statusCheckTiming, FormatPrintHandler.StatusCheckTimingNone, StringComparison.OrdinalIgnoreCase) == 0) {
                specifiedStatusCheckTimingBefore = false;
            } else {
                string me = string.Format(ErrorMessages.InvalidEnumParameter4, FormatPrintHandler.StatusCheckTimingBoth,
                    FormatPrintHandler.StatusCheckTimingBefore, FormatPrintHandler.StatusCheckTimingAfter, FormatPrintHandler.StatusCheckTimingNone);
                throw new ParameterException(FormatPrintHandler.ParameterNameStatusCheckTiming, me);
            }

            // 入力パラメーターの指定関係が正しいかチェック
            if (!allowBlankStatusCheckTiming) { // "状態チェックタイミング" が何か入力されている時
                // "開始前の状態チェックパラメーター" も入力されている場合
                if (!allowBlankCheckStatus) {
                    // Example: waiting with after disagree, as do none with both, and each pair
                    // raises ParameterExclusiveException; waiting with both agree. This check runs
                    // only when both raw parameters were non-blank, so filled-in defaults never
                    // cause a conflict.
                    if (specifiedStatusCheckTimingBefore != specifiedCheckReadyStatus) {  // "開始前の状態チェックパラメーター" と "状態チェックタイミング" の送信前の状態チェックの値が異なる場合
                        throw new ParameterExclusiveException(FormatPrintHandler.ParameterNameCheckReadyStatus, FormatPrintHandler.ParameterNameStatusCheckTiming);
                    }
                }
            }

            // 全ての入力パラメーターを元に送信前に状態チェック動作を決める
            if (specifiedStatusCheckTimingBefore || specifiedCheckReadyStatus) { // 送信前の状態チェックが指定されている場合
                // 送信直前に状態チェック
                if (! allowBlankCheckStatus) { // "開始前の状態チェックパラメーター" が入力されている場合
                    // Worked case: with no parameters, the ready flag is blank, the defaults turn
                    // the check on, and MultiItemSending set to true yields MultiItemSending. With
                    // __check_ready_status=waiting given, SingleItemSending is chosen regardless
                    // of that switch.
                    checkStatus = CommandWriter.StatusCheckType.SingleItemSending;  // マルチアイテム送信の設定にかかわらず、シングル状態チェック
                } else if (userDefaults.MultiItemSending) { // マルチアイテム送信が有効
                    checkStatus = CommandWriter.StatusCheckType.MultiItemSending;  // マルチ状態チェック
                } else { // マルチアイテム送信が無効
                    checkStatus = CommandWriter.StatusCheckType.SingleItemSending;  // シングル状態チェック
                }
            } else {
                // 状態チェックしない
                checkStatus = CommandWriter.StatusCheckType.None;
            }
            return checkStatus;
        }

        /// <summary>
        /// パラメータ入力から、印刷後(印刷中・印刷終了後)の状態チェック方法を取得します。
        /// </summary>
        /// <param name="parameters">パラメータ</param>
        /// <param name="printerConnection">プリンタへの通信経路</param>
        /// <param name="userDefaults">ユーザデフォルトのストア</param>
        /// <returns>印刷後(印刷中・印刷終了後)の状態チェック方法</returns>
        /// <exception cref="ParameterException">ユーザ入力のパラメーターが正しくない。</exception>
        public static CommandWriter.StatusCheckType GetCheckStatusAfterPrint(NameValueCollection parameters, 
            PrinterConnection printerConnection, UserDefaults userDefaults)
        {
            // Only __status_check_timing decides the after-print mode. A missing value takes the
            // default "before", which means no check after printing. Only null is replaced, so an
            // empty value matches none of the four names and raises ParameterException. "both" and
            // "after" turn the check on, and the user default's multi-item switch then picks multi
            // or single.
            bool specifiedStatusCheckTimingAfter;  // "状態チェックタイミングパラメーター指定"が 出力後とみなす値
            CommandWriter.StatusCheckType checkStatus;
            
            // 状態チェックタイミングパラメーターを取得
            string statusCheckTiming = parameters[ParameterNameStatusCheckTiming];
            if (statusCheckTiming == null) {
                statusCheckTiming = FormatPrintHandler.DefaultValueStatusCheckTiming;
            }

            // パラメータ入力の値が正しいかチェック
            if (string.Compare(statusCheckTiming, FormatPrintHandler.StatusCheckTimingBoth, StringComparison.OrdinalIgnoreCase) == 0) {
                specifiedStatusCheckTimingAfter = true;
            } else if (string.Compare(statusCheckTiming, FormatPrintHandler.StatusCheckTimingBefore, StringComparison.OrdinalIgnoreCase) == 0) {
                specifiedStatusCheckTimingAfter = false;
            } else if (string.Compare(statusCheckTiming, FormatPrintHandler.StatusCheckTimingAfter, StringComparison.OrdinalIgnoreCase) == 0) {
                specifiedStatusCheckTimingAfter = true;
            } else if (string.Compare(statusCheckTiming, FormatPrintHandler.StatusCheckTimingNone, StringComparison.OrdinalIgnoreCase) == 0) {
                specifiedStatusCheckTimingAfter = false;
            } else {
                string me = string.Format(ErrorMessages.InvalidEnumParameter4, 
                    FormatPrintHandler.StatusCheckTimingBoth, FormatPrintHandler.StatusCheckTimingBefore, FormatPrintHandler.StatusCheckTimingAfter, FormatPrintHandler.StatusCheckTimingNone);
                throw new ParameterException(FormatPrintHandler.ParameterNameStatusCheckTiming, me);
            }

            // 全ての入力パラメーターを元に送信後に状態チェック動作を決める
            if (specifiedStatusCheckTimingAfter) {
                // 送信後に状態チェック
                if (userDefaults.MultiItemSending) { // マルチアイテム送信が有効
                    // Unlike the before-print mode, no parameter here can force a single-item
                    // check.
                    checkStatus = CommandWriter.StatusCheckType.MultiItemSending;  // マルチ状態チェック
                } else { // マルチアイテム送信が無効
                    checkStatus = CommandWriter.StatusCheckType.SingleItemSending;  // シングル状態チェック
                }
            } else {
                // 状態チェックしない
                checkStatus = CommandWriter.StatusCheckType.None;
            }
            return checkStatus;
        }

        /// <summary>
        /// パラメータからスプーラのジョブ名を取得します。
        /// </summary>
        /// <param name="parameters">パラメータ</param>
        /// <returns>スプーラのジョブ名</returns>
        public static string GetSpoolerJobName(NameValueCollection parameters) {
            // スプーラジョブ名
            string spoolerJobName = parameters[FormatPrintHandler.ParameterNameSettingJobName];
            // A missing job name becomes the empty string, which HandleAction treats as unset and
            // replaces with the first format's name.
            if (spoolerJobName == null) {
                spoolerJobName = string.Empty;
            }
            return spoolerJobName;
        }

        /// <summary>
        /// パラメータから入力項目の値の辞書を抽出します。
        /// </summary>
        /// <param name="parameters">パラメータ</param>
        /// <returns>入力項目の値の辞書 (キー: パラメータ名, 値: 設定値)</returns>
        public static IDictionary<string, string> GetInputParameters(NameValueCollection parameters) {
            // Returns every parameter whose name is not in this reserved list and does not contain
            // an indexed __format_id_number[n] name, keyed by its unchanged name. Names with the
            // __format[i]. prefix are not reserved, so they reach SetInputParameters. The
            // NameValueCollection indexer returns several values for one name as a single
            // comma-separated string.
            Dictionary<string, string> inputValues = new Dictionary<string, string>();
            List<string> standardParameterNames = new List<string>();
            standardParameterNames.Add("__format_archive_attach");
            standardParameterNames.Add("__format_archive_url");
            standardParameterNames.Add("__format_archive_update");
            standardParameterNames.Add("__format_id_number");
            standardParameterNames.Add(FormatPrintHandler.ParameterNameCheckReadyStatus);
            standardParameterNames.Add(FormatPrintHandler.ParameterNameStatusCheckTiming);
            standardParameterNames.Add(FormatPrintHandler.ParameterNameSettingPrintOperation);
            standardParameterNames.Add(FormatPrintHandler.ParameterNameSettingPrintOffset);
            standardParameterNames.Add(FormatPrintHandler.ParameterNameSettingJobName);
            standardParameterNames.Add("__success_redirect_url");
            standardParameterNames.Add("__success_html_text");
            standardParameterNames.Add("__success_xsl_text");
            standardParameterNames.Add("__failure_redirect_url");
            standardParameterNames.Add("__failure_html_text");
            standardParameterNames.Add("__failure_xsl_text");
            // Matches names such as __format_id_number[0]. IsMatch is not anchored, so a longer
            // name that contains such a piece is excluded as well.
            string formatIdParameterPattern = Regex.Escape("__format_id_number") + @"\[(\d+)\]";
            Regex formatIdParameterRegex = new Regex(formatIdParameterPattern);
            foreach (string parameterName in parameters.Keys) {
                bool isStandardParameter = false;
                isStandardParameter |= standardParameterNames.Contains(parameterName);
                isStandardParameter |= formatIdParameterRegex.IsMatch(parameterName);
                if (! isStandardParameter) {
                    string value = parameters[parameterName];
                    inputValues[parameterName] = value;
                }
            }
            return inputValues;
        }

        /// <summary>
        /// フォームフォーマットに入力設定値を設定します。
        /// </summary>
        /// <param name="formats">フォームフォーマット</param>
        /// <param name="isMultipleFormat">複数フォームフォーマット指定かどうか</param>
        /// <param name="inputParameters">パラメータ文字列 (キー: 入力項目名, 値: 入力値)</param>
        /// <exception cref="InputCheckException">入力チェックエラー</exception>
        public void SetInputParameters(Format[] formats, bool isMultipleFormat, IDictionary<string, string> inputParameters)
        {
            // In multiple-format mode, each parameter is routed by its __format[i]. prefix:
            // __format[1].name=abc becomes the field "name" with the value abc for formats[1]. The
            // trailing "]." keeps __format[1]. from matching __format[10]., and the prefix is
            // passed on so error messages show the full parameter name. Any parameter that no
            // format index matches, such as an unprefixed name or __format[5].x with two formats,
            // raises FieldValueException with NoInputEntry.
            if (isMultipleFormat) {
                {
                    Dictionary<string, string> confirmedKeys = new Dictionary<string, string>();
                    for (int i = 0; i < formats.Length; i++) {
                        string format2FieldNamePrefix = string.Format(CultureInfo.InvariantCulture, FormatPrintHandler.ParameterNameFormatMultipleFormatPrefix, i);
                        // 指定フォーマットのプレフィックスを持つパラメータのみを取得
                        Dictionary<string, string> scopedInputParameters = new Dictionary<string, string>();
                        foreach (string parameterName in inputParameters.Keys) {
                            if (parameterName.StartsWith(format2FieldNamePrefix)) {
                                string fieldParameterName = parameterName.Substring(format2FieldNamePrefix.Length);
                                string fieldParamterValue = inputParameters[parameterName];
                                scopedInputParameters[fieldParameterName] = fieldParamterValue;
                                confirmedKeys[parameterName] = fieldParamterValue;
                            }
                        }
                        SetInputParameters(formats[i], scopedInputParameters, format2FieldNamePrefix);
                    }
                    foreach (string parameterName in inputParameters.Keys) {
                        if (! confirmedKeys.ContainsKey(parameterName)) {
                            string m = string.Format(CultureInfo.InvariantCulture, ErrorMessages.NoInputEntry, parameterName);
                            throw new FieldValueException(m);
                        }
                    }
                }
                // The print quantity is read from the last format's first QuantityFieldEntry,
                // after its input values were set. It is that entry's Value, or its DefaultValue
                // when Value is null, and it stays null when that format has no quantity entry.
                string printQuantityParameterValue = null;
                {
                    IList<FieldEntry> inputFieldEntries = formats[formats.Length - 1].InputFieldEntries;
                    QuantityFieldEntry quantityFieldEntry = null;
                    foreach (FieldEntry entry in inputFieldEntries) {
                        if (entry is QuantityFieldEntry) {
                            quantityFieldEntry = (QuantityFieldEntry)entry;
                            break;
                        }
                    }
                    if (quantityFieldEntry == null) {
                        printQuantityParameterValue = null;
                    } else {
                        printQuantityParameterValue = quantityFieldEntry.Value;
                        if (printQuantityParameterValue == null) {
                            printQuantityParameterValue = quantityFieldEntry.DefaultValue;
                        }
                    }
                }
                { // 可変サイズの場合に印刷枚数を最後のフォーマットの値に設定
                    {
                        // Every variable-size format except the last must not receive its own
                        // quantity. If its first quantity entry has a non-null Value,
                        // FieldValueException is raised naming the prefixed field; otherwise the
                        // entry is set to the last format's quantity. Example: three variable-size
                        // formats whose last quantity is 5 give formats 0 and 1 a quantity of 5,
                        // while __format[0].qty=2 fails.
                        for (int i = 0; i < formats.Length - 1; i++) {
                            Format format = formats[i];
                            if (format.VariableSize) {
                                IList<FieldEntry> inputFieldEntries = format.InputFieldEntries;
                                foreach (FieldEntry entry in inputFieldEntries) {
                                    if (entry is QuantityFieldEntry) {
                                        string fieldValue= entry.Value;
                                        if(fieldValue != null) {
                                            string formatPrefixName = string.Format(CultureInfo.InvariantCulture, FormatPrintHandler.ParameterNameFormatMultipleFormatPrefix, i);
                                            string fieldName = entry.FieldName;
                                            string parameterName = formatPrefixName + fieldName;
                                            string m = string.Format(CultureInfo.InvariantCulture, ErrorMessages.InvalidInputValue
                                                                     , parameterName, ErrorMessages.InvalidPrintQuantityForVariableSizeFormat);
                                            throw new FieldValueException(m);
                                        }
                                        entry.Value = printQuantityParameterValue;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            } else {
                // In single-format mode every format receives the whole unprefixed set of input
                // values, and each call rejects any value that format has no field for.
                foreach (Format format in formats) {
                    SetInputParameters(format, inputParameters, null);
                }
            }
        }
        /// <summary>
        /// フォームフォーマットに入力設定値を設定します。
        /// </summary>
        /// <param name="format">フォームフォーマット</param>
        /// <param name="inputParameters">パラメータ文字列 (キー: 入力項目名, 値: 入力値)</param>
        /// <param name="parameterNameDisplayPrefix">パラメータ名表示用のプレフィックス (null = プレフィックス無し)</param>
        /// <exception cref="InputCheckException">入力チェックエラー</exception>
        public void SetInputParameters(Format format, IDictionary<string, string> inputParameters, string parameterNameDisplayPrefix)
        {
            // Error messages are built as prefix plus field name, so a null prefix becomes empty
            // and the names appear bare.
            if (parameterNameDisplayPrefix == null) {
                parameterNameDisplayPrefix = string.Empty;
            }
            // デコード→エンコードの標準が曖昧なので、どちらでも入力できるようにしておく。
            Dictionary<string, string> inputParameters2 = new Dictionary<string, string>();
            // Maps each URL-decoded key back to its original key, so a field matches whether the
            // client sent its name plain or percent-encoded; for example, the key a%20b matches a
            // field named "a b". When two keys decode to the same text, the one enumerated later
            // wins.
            foreach (string k in inputParameters.Keys) {
                string dk = HttpUtility.UrlDecode(k, Encoding.UTF8);
                inputParameters2[dk] = k;
            }

            {
                Dictionary<string, string> confirmedParameterNames = new Dictionary<string, string>();
                {
                    IList<FieldEntry> inputEntries = format.InputFieldEntries;
                    foreach (FieldEntry inputEntry in inputEntries) {
                        string fieldName = inputEntry.FieldName;
                        // A field with a null name is matched as the empty name.
                        if (fieldName == null) {
                            fieldName = string.Empty;
                        }
                        // An exact match on the raw key is preferred. The decoded map is used only
                        // when the raw key is absent, and the value is then read through the
                        // original key.
                        bool containsDecode = inputParameters.ContainsKey(fieldName);
                        bool containsEncode = inputParameters2.ContainsKey(fieldName);
                        if (containsDecode || containsEncode) {
                            string inputValueKey;
                            if (containsDecode) {
                                inputValueKey = fieldName;
                            } else {
                                inputValueKey = inputParameters2[fieldName];
                            }
                            string inputValue = inputParameters[inputValueKey];
                            // Consumed keys are recorded by their original spelling, so the loop
                            // below can compare them with the incoming keys. Every key that no
                            // field consumed raises FieldValueException, shown with the display
                            // prefix, for example __format[0].unknown.
                            confirmedParameterNames[inputValueKey] = inputValue;
                            SetInputParameter(inputEntry, inputValue, parameterNameDisplayPrefix);
                        }
                    }
                    foreach(string parameterName in inputParameters.Keys) {
                        if (! confirmedParameterNames.ContainsKey(parameterName)) {
                            string param = parameterNameDisplayPrefix + parameterName;
                            string m = string.Format(CultureInfo.InvariantCulture, ErrorMessages.NoInputEntry, param);
                            throw new FieldValueException(m);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 入力メソッドに入力値を設定します。
        /// </summary>
        /// <param name="inputEntry">入力項目入力メソッド</param>
        /// <param name="inputValue">入力値</param>
        /// <param name="parameterNameDisplayPrefix">パラメータ名表示用のプレフィックス</param>
        /// <exception cref="InputCheckException">入力チェックエラー</exception>
        private void SetInputParameter(FieldEntry inputEntry, string inputValue, string parameterNameDisplayPrefix)
        {
            // A graphic field takes an image in one of three forms: a png or jpeg data URI, a URL
            // that is downloaded, or plain base64. The graphic is cleared first, so it stays null
            // if any later step fails. The bytes go to a temporary file, are converted to a
            // Windows bitmap and are set on the entry, and the temporary file is deleted in every
            // case.
            if (inputEntry is GraphicFieldEntry) {
                GraphicFieldEntry me = (GraphicFieldEntry)inputEntry;
                me.Graphic = null;

                // URL指定の判定
                Uri u;
                try {
                    // A value starting with a slash is never parsed as a URI, and a value that new
                    // Uri rejects also yields null; both then take the base64 path.
                    u = inputValue.StartsWith("/", StringComparison.Ordinal) ? null : new Uri(inputValue);
                } catch {
                    u = null;
                }

                // 取得して Windows ビットマップに変換
                byte[] bitmapData;
                try {
                    // 画像を一時ファイルに保存
                    string imageFilePath = Path.GetTempFileName();
                    FileInfo imageFile = new FileInfo(imageFilePath);
                    try {
                        // Data URI SCHEME 判定
                        bool isDataUriScheme = false;
                        // Data URIs parse as URIs too, so this test sends them to the base64 path
                        // even though u is not null.
                        isDataUriScheme = isDataUriScheme || inputValue.StartsWith("data:image/png;base64,");
                        isDataUriScheme = isDataUriScheme || inputValue.StartsWith("data:image/jpeg;base64,");
                        // URL指定か
                        if (u == null || isDataUriScheme) {
                            // 画像ファイルの保存
                            try {
                                // BASE64 デコードして画像ファイルの保存
                                byte[] fileData;
                                if (isDataUriScheme) {
                                    // The payload is everything after the first comma of the data
                                    // URI.
                                    int index = inputValue.IndexOf(',');
                                    string base64EncodedData = inputValue.Substring(index + 1);
                                    fileData = Convert.FromBase64String(base64EncodedData);
                                } else {
                                    fileData = Convert.FromBase64String(inputValue);
                                }
                                using (FileStream fileStream = imageFile.OpenWrite()) {
                                    fileStream.Write(fileData, 0, fileData.Length);
                                }
                            } catch (Exception ex) {
                                // Any decode or write failure is reported as
                                // InvalidBase64Parameter for the prefixed field name, with the
                                // original exception kept as the inner exception.
                                string fieldName = inputEntry.FieldName;
                                if (fieldName == null) {
                                    fieldName = string.Empty;
                                }
                                string parameterName = parameterNameDisplayPrefix + fieldName;
                                string m = string.Format(CultureInfo.InvariantCulture, ErrorMessages.InvalidInputValue
                                    , parameterName, ErrorMessages.InvalidBase64Parameter);
                                throw new FieldValueException(m, ex);
                            }
                        } else {
                            // 画像ファイルの保存
                            try {
                                using (FileStream fileStream = imageFile.OpenWrite()) {
                                    Uri url = u;
                                    // The downloaded body is streamed straight into the temporary
                                    // file.
                                    UrlDownloader.DownloadFile(url, fileStream);
                                }
                            } catch (Exception ex) {
                                // A download failure is logged with its URL and reported as
                                // FailedToDownload for the prefixed field name.
                                Log.Error("Image file specified url can not be downloaded. (" + u + ")", ex);
                                string fieldName = inputEntry.FieldName;
                                if (fieldName == null) {
                                    fieldName = string.Empty;
                                }
                                string inputValueEx = string.Format(CultureInfo.InvariantCulture, ErrorMessages.FailedToDownload, inputValue);
                                string parameterName = parameterNameDisplayPrefix + fieldName;
                                string m = string.Format(CultureInfo.InvariantCulture, ErrorMessages.InvalidInputValue
                                    , parameterName, inputValueEx);
                                throw new FieldValueException(m, ex);
                            }
                        }

                        // ビットマップファイルの読み込み
                        if (0 < imageFile.Length) {
                            using (FileStream fs = imageFile.OpenRead()) {
                                bitmapData = FormatPrintHandler.ConvertToWindowsBitmap(fs);
                            }
                        } else {
                            bitmapData = new byte[0];
                        }
                        // ビットマップデータは null を返す場合がある
                        if (bitmapData == null) {
                            string fieldName = inputEntry.FieldName;
                            if (fieldName == null) {
                                fieldName = string.Empty;
                            }
                            string bitmapDataEx = string.Format(CultureInfo.InvariantCulture, ErrorMessages.InvalidBitmapData, inputValue);
                            string parameterName = parameterNameDisplayPrefix + fieldName;
                            string m = string.Format(CultureInfo.InvariantCulture, ErrorMessages.InvalidInputValue, 
                                parameterName, bitmapDataEx);
                            throw new FieldValueException(m);
                        }
                    } finally {
                        // The temporary file is deleted whether or not the image was stored and
                        // converted.
                        imageFile.Delete();
                    }
                } catch (FieldValueException) {
                    // Field-value errors raised above pass through unchanged. Any other failure,
                    // such as creating the temporary file, becomes an InvalidBitmapData error for
                    // the prefixed field.
                    throw;
                } catch {
                    string fieldName = inputEntry.FieldName;
                    if (fieldName == null) {
                        fieldName = string.Empty;
                    }
                    string bitmapDataEx = string.Format(CultureInfo.InvariantCulture, ErrorMessages.InvalidBitmapData, inputValue);
                    string parameterName = parameterNameDisplayPrefix + fieldName;
                    string m = string.Format(CultureInfo.InvariantCulture, ErrorMessages.InvalidInputValue, 
                        parameterName, bitmapDataEx);
                    throw new FieldValueException(m);
                }

                // 入力項目にビットマップを設定
                try {
                    // The Graphic setter can reject the bitmap with FieldValueException, and its
                    // message is then wrapped with the prefixed field name.
                    me.Graphic = bitmapData;
                } catch (FieldValueException ex) {
                    string fieldName = inputEntry.FieldName;
                    if (fieldName == null) {
                        fieldName = string.Empty;
                    }
                    string parameterName = parameterNameDisplayPrefix + fieldName;
                    string m = string.Format(CultureInfo.InvariantCulture, ErrorMessages.InvalidInputValue
                        , parameterName, ex.Message);
                    throw new FieldValueException(m, ex);
                }
            } else {
                try {
                    // For other fields the Value setter checks the input. Both exception types are
                    // rethrown as the same type with the prefixed name, so HandleAction's separate
                    // catches still apply.
                    inputEntry.Value = inputValue;
                } catch (InputCheckException ex) {
                    string fieldName = inputEntry.FieldName;
                    if (fieldName == null) {
                        fieldName = string.Empty;
                    }
                    string parameterName = parameterNameDisplayPrefix + fieldName;
                    string m = string.Format(CultureInfo.InvariantCulture, ErrorMessages.InvalidInputValue
                        , parameterName, ex.Message);
                    throw new InputCheckException(m, ex);
                } catch (FieldValueException ex) {
                    string fieldName = inputEntry.FieldName;
                    if (fieldName == null) {
                        fieldName = string.Empty;
                    }
                    string parameterName = parameterNameDisplayPrefix + fieldName;
                    string m = string.Format(CultureInfo.InvariantCulture, ErrorMessages.InvalidInputValue
                        , parameterName, ex.Message);
                    throw new FieldValueException(m, ex);
                }
            }
        }

        /// <summary>
        /// フォームフォーマットに印刷設定を適用します。
        /// </summary>
        /// <param name="formats">フォームフォーマット</param>
        /// <param name="parameters">パラメータ文字列</param>
        /// <exception cref="ParameterException">パラメータ値が異常</exception>
        public void SetSettingsParameters(Format[] formats, NameValueCollection parameters) {
            // Each format gets the same operation and offset settings. Then every format except
            // the last has an ejection cut that was set to true turned off, so only the last
            // format ejects. Example: E with three formats leaves formats 0 and 1 at false and
            // format 2 at true; a null value, meaning follow the format, is left as is.
            for (int i = 0; i < formats.Length; i++) {
                Format format = formats[i];
                SetSettingsParameters(format, parameters);
                if (i < formats.Length - 1) {
                    EjectionCutSettings c = format.EjectionCutSettings;
                    if (c != null) {
                        bool? v = c.Value;
                        if (v.HasValue) {
                            if (v.Value) {
                                c.Value = false;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// フォームフォーマットに印刷設定を適用します。
        /// </summary>
        /// <param name="format">フォームフォーマット</param>
        /// <param name="parameters">パラメータ文字列</param>
        /// <exception cref="ParameterException">パラメータ値が異常</exception>
        public void SetSettingsParameters(Format format, NameValueCollection parameters) {
            // 印刷動作設定パラメータを取得
            string setting = parameters[FormatPrintHandler.ParameterNameSettingPrintOperation];
            // With no parameter, every part defaults to S, meaning follow the format. The value is
            // split on commas into cut, depth and speed, and missing parts become empty strings.
            // Example: 3E,5 gives the cut 3E, the depth 5 and an empty speed.
            if (setting == null) {
                setting = string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}"
                                  , FormatPrintHandler.SettingPrintOperationCutFollowFormat
                                  , FormatPrintHandler.SettingPrintOperationDepthFollowFormat
                                  , FormatPrintHandler.SettingPrintOperationSpeedFollowFormat);
            }
            string[] settings = setting.Split(',');
            // ここから型安全な記法に書き換えるためダミーの文字列で埋める。
            string settingSheetCut;
            // String.Split always returns at least one element, so the cut part is always present,
            // though it may be empty.
            if (0 < settings.Length) {
                settingSheetCut = settings[0];
            } else {
                settingSheetCut = null;
            }
            if (settingSheetCut == null) {
                settingSheetCut = string.Empty;
            }
            string settingDepth;
            if (1 < settings.Length) {
                settingDepth = settings[1];
            } else {
                settingDepth = null;
            }
            if (settingDepth == null) {
                settingDepth = string.Empty;
            }
            string settingSpeed;
            if (2 < settings.Length) {
                settingSpeed = settings[2];
            } else {
                settingSpeed = null;
            }
            if (settingSpeed == null) {
                settingSpeed = string.Empty;
            }

            SheetCutSettings sheetCutSettings = format.SheetCutSettings;  // シートカット設定インスタンス
            EjectionCutSettings ejectionCutSettings = format.EjectionCutSettings;  // 排紙カット設定インスタンス

            // S for the cut part, in any case, sets both cut settings to null so that the format's
            // own values apply.
            if (string.Compare(settingSheetCut, FormatPrintHandler.SettingPrintOperationCutFollowFormat, StringComparison.OrdinalIgnoreCase) == 0) {
                if (sheetCutSettings != null) {
                    sheetCutSettings.Value = null;
                }
                if (ejectionCutSettings != null) {
                    ejectionCutSettings.Value = null;
                }
            } else {
                // 印刷終了時カットパラメータの分析
                int lastIndex = settingSheetCut.Length;

                // Otherwise a trailing E, in any case, turns on the ejection cut and is stripped,
                // and what remains is the number of sheets per cut. Examples: E gives ejection on
                // and a sheet cut of -1; 3E gives ejection on and 3; 3 gives ejection off and 3;
                // an empty part gives ejection off and -1.
                string settingSheetCutLastCharacter;
                if (lastIndex - 1 < 0) {
                    settingSheetCutLastCharacter = string.Empty;
                } else {
                    settingSheetCutLastCharacter = settingSheetCut.Substring(lastIndex - 1, 1);
                }
                string settingSheetCutLastRemoved;
                if (string.Compare(settingSheetCutLastCharacter, FormatPrintHandler.SettingPrintOperationCutEjectionCut,
                                   StringComparison.OrdinalIgnoreCase) == 0) {
                    // Requesting an ejection cut or a sheet count from a format that lacks that
                    // setting raises ParameterException. A remainder that is not an integer, or
                    // that the setter rejects, raises one with InvalidNumberParameter.
                    if (ejectionCutSettings == null) {
                        throw new ParameterException(FormatPrintHandler.ParameterNameSettingPrintOperation, ErrorMessages.EjectionCutCanNotSpecified);
                    }
                    ejectionCutSettings.Value = true;
                    settingSheetCutLastRemoved = settingSheetCut.Substring(0, lastIndex - 1);
                } else {
                    if (ejectionCutSettings != null) {
                        ejectionCutSettings.Value = false;
                    }
                    settingSheetCutLastRemoved = settingSheetCut;
                }

                if (0 < settingSheetCutLastRemoved.Length) {
                    if (sheetCutSettings == null) {
                        throw new ParameterException(FormatPrintHandler.ParameterNameSettingPrintOperation, ErrorMessages.NumberOfSheetsCutCanNotSpecified);
                    }
                    try {
                        int numberOfSheetsCut = int.Parse(settingSheetCutLastRemoved, CultureInfo.InvariantCulture);
                        sheetCutSettings.Value = numberOfSheetsCut;
                    } catch (Exception ex) {
                        throw new ParameterException(FormatPrintHandler.ParameterNameSettingPrintOperation, ErrorMessages.InvalidNumberParameter, ex);
                    }
                } else {
                    if (sheetCutSettings != null) {
                        // -1 is written when the cut part carries no sheet count.
                        sheetCutSettings.Value = -1;
                    }
                }
            }

            // 濃度設定
            DepthSettings depthSettings = format.DepthSettings;  // 濃度設定インスタンス
            // Depth follows the same pattern. S sets null to follow the format, any other
            // non-empty text is stored unchanged, and an empty part stores the empty string. A
            // non-empty value for a format without depth settings raises ParameterException.
            if (string.Compare(settingDepth, FormatPrintHandler.SettingPrintOperationDepthFollowFormat, StringComparison.OrdinalIgnoreCase) == 0) {
                if (depthSettings != null) {
                    depthSettings.Value = null;
                }
            } else {
                if (0 < settingDepth.Length) {
                    if (depthSettings == null) {
                        throw new ParameterException(FormatPrintHandler.ParameterNameSettingPrintOperation, ErrorMessages.DepthCanNotSpecified);
                    }
                    depthSettings.Value = settingDepth;
                } else {
                    if (depthSettings != null) {
                        depthSettings.Value = string.Empty;
                    }
                }
            }

            // 速度設定
            SpeedSettings speedSettings = format.SpeedSettings;  // 速度設定インスタンス
            // Speed is handled exactly like depth, with its own error message.
            if (string.Compare(settingSpeed, FormatPrintHandler.SettingPrintOperationSpeedFollowFormat, StringComparison.OrdinalIgnoreCase) == 0) {
                if (speedSettings != null) {
                    speedSettings.Value = null;
                }
            } else {
                if (0 < settingSpeed.Length) {
                    if (speedSettings == null) {
                        throw new ParameterException(FormatPrintHandler.ParameterNameSettingPrintOperation, ErrorMessages.SpeedCanNotSpecified);
                    }
                    speedSettings.Value = settingSpeed;
                } else {
                    if (speedSettings != null) {
                        speedSettings.Value = string.Empty;
                    }
                }
            }

            // 印刷位置補正パラメータを取得
            string offsetParameter = parameters[FormatPrintHandler.ParameterNameSettingPrintOffset];
            // The offset parameter has the form vertical,horizontal. Example: -10,20 sets vertical
            // -10 and horizontal 20; 5 sets only vertical 5; ,7 sets only horizontal 7. A blank
            // part stores null, which also happens when the parameter is absent. A non-integer
            // part, or any value for a format without position correction settings, raises
            // ParameterException naming __setting_print_offset.
            if (offsetParameter == null) {
                offsetParameter = string.Empty;
            }
            string[] offsets = offsetParameter.Split(',');
            // ここから型安全な記法に書き換えるためダミーの文字列で埋める。
            string offsetParameterVertical;
            if (0 < offsets.Length) {
                offsetParameterVertical = offsets[0];
            } else {
                offsetParameterVertical = null;
            }
            if (offsetParameterVertical == null) {
                offsetParameterVertical = string.Empty;
            }
            string offsetParameterHorizontal;
            if (1 < offsets.Length) {
                offsetParameterHorizontal = offsets[1];
            } else {
                offsetParameterHorizontal = null;
            }
            if (offsetParameterHorizontal == null) {
                offsetParameterHorizontal = string.Empty;
            }

            PositionCorrectionSettings offsetSettings = format.PositionCorrectionSettings;  // 印刷位置補正設定インスタンス
            if (0 < offsetParameterVertical.Length) {
                if (offsetSettings == null) {
                    throw new ParameterException(FormatPrintHandler.ParameterNameSettingPrintOffset, ErrorMessages.PositionCorrectionCanNotSpecified);
                }
                try {
                    int offsetVertical = int.Parse(offsetParameterVertical, CultureInfo.InvariantCulture);
                    offsetSettings.VerticalValue = offsetVertical;
                } catch (Exception ex) {
                    throw new ParameterException(FormatPrintHandler.ParameterNameSettingPrintOffset, ErrorMessages.InvalidNumberParameter, ex);
                }
            } else {
                if (offsetSettings != null) {
                    offsetSettings.VerticalValue = null;
                }
            }
            if (0 < offsetParameterHorizontal.Length) {
                if (offsetSettings == null) {
                    throw new ParameterException(FormatPrintHandler.ParameterNameSettingPrintOffset, ErrorMessages.PositionCorrectionCanNotSpecified);
                }
                try {
                    int offsetHorizontal = int.Parse(offsetParameterHorizontal, CultureInfo.InvariantCulture);
                    offsetSettings.HorizontalValue = offsetHorizontal;
                } catch (Exception ex) {
                    throw new ParameterException(FormatPrintHandler.ParameterNameSettingPrintOffset, ErrorMessages.InvalidNumberParameter, ex);
                }
            } else {
                if (offsetSettings != null) {
                    offsetSettings.HorizontalValue = null;
                }
            }
        }
        /// <summary>
        /// WindowsBitmap データに変換する。
        /// </summary>
        /// <param name="bitmapData">ビットマップデータ</param>
        /// <returns>WindowsBitmap データ</returns>
        private static byte[] ConvertToWindowsBitmap(Stream bitmapData) {
            // Decodes any image format System.Drawing can read, saves it as a BMP to a temporary
            // file and reads that file back into a byte array sized to the file's length. Any
            // failure, including an undecodable image, returns null, which SetInputParameter
            // reports as InvalidBitmapData. The temporary file is deleted in the finally block.
            byte[] windowsBitmap;
            try {
                Image image = Image.FromStream(bitmapData);
                string imageFilePath = Path.GetTempFileName();
                FileInfo imageFile = new FileInfo(imageFilePath);
                try {
                    using (Stream ws = imageFile.OpenWrite()) {
                        image.Save(ws, ImageFormat.Bmp);
                    }
                    long length = imageFile.Length;
                    windowsBitmap = new byte[(int)length];
                    using (FileStream fs = imageFile.OpenRead()) {
                        fs.Read(windowsBitmap, 0, windowsBitmap.Length);
                    }
                } finally {
                    imageFile.Delete();
                }
            } catch {
                windowsBitmap = null;
            }
            return windowsBitmap;
        }

        #endregion Method
    }
}
