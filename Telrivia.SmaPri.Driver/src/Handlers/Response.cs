/*
 * Turns the outcome of a driver action into an HTTP reply. Each public Output overload first
 * builds an ordered list of path/value pairs whose keys are XPath-like paths under /response, such
 * as /response/printer/@resolution or /response/format[0]/@name, and every list starts with the
 * root attributes followed by the result, function and message entries. The private Output then
 * picks one rendering from the request parameters stored by the constructor, in this priority: a
 * redirect URL carrying the pairs as a query string, an HTML template with <%= %> placeholders, an
 * XSL stylesheet applied to the XML form, or the XML itself. Any error while writing is logged and
 * rethrown as HttpResponseException.
 */
using System;
using System.IO;
using System.Net;

using System.Collections.Generic;
using System.Collections.Specialized;
using System.Xml;
using System.Text;
using System.Globalization;
using System.Web;
using System.Windows.Forms;

using Telrivia.SmaPri.Driver.Strings;

using Telrivia.Printers;

using Telrivia.SmaPri.Driver.Formats;
using Telrivia.SmaPri.Driver.Tables;
using Telrivia.SmaPri.Utility;

namespace Telrivia.SmaPri.Driver.Handlers
{
    /// <summary>
    /// Holds one HTTP reply target together with the request parameters that decide how it is
    /// rendered; nothing is written until an Output overload runs, and every overload writes to the
    /// same HttpListenerResponse given to the constructor.
    /// </summary>
    internal class Response
    {
        /// <summary>
        /// Its member name, OK or NG, is written as the text of /response/result and also selects
        /// whether the success or the failure parameter set is consulted in the private Output.
        /// </summary>
        internal enum ResultTypes
        {
            OK,
            NG
        }

        // パラメータ名
        public const string ParameterNameSuccessRedirectUrl = "__success_redirect_url";
        /// <summary>
        /// These parameter names are read from the request: the __success_ set is used for OK
        /// results and the __failure_ set for NG, and within a set the redirect URL takes
        /// precedence over the HTML text, which takes precedence over the XSL text.
        /// </summary>
        public const string ParameterNameSuccessHtmlText = "__success_html_text";
        public const string ParameterNameSuccessXslText = "__success_xsl_text";
        public const string ParameterNameFailureRedirectUrl = "__failure_redirect_url";
        public const string ParameterNameFailureHtmlText = "__failure_html_text";
        public const string ParameterNameFailureXslText = "__failure_xsl_text";

        // レスポンス形式のバージョン
        private const string ResponseFormatVersion = "1.0";

        // レスポンスのXMLのルート要素名
        private const string ResponseRootElementPath = "/response";

        // レスポンスのXMLの日時表記形式
        private const string XmlDateTimeFormat = "yyyy-MM-dd'T'HH:mm:sszzz";

        // 出力先のHTTPレスポンス
        private HttpListenerResponse mHttpResponse = null;

        // HTTPリクエストのパラメータ
        private NameValueCollection mParameters = null;

        /// <summary>
        /// コンストラクタ
        /// 出力先のHTTPレスポンスを指定します。
        /// </summary>
        /// <param name="parameters"></param>
        /// <param name="httpResponse"></param>
        public Response(NameValueCollection parameters, HttpListenerResponse httpResponse)
        {
            // The listener response is only written by the private Output, so it must be non-null
            // by the time an Output overload is called.
            mHttpResponse = httpResponse;

            // Must be non-null when Output runs, because Output calls Get on it; a missing key
            // yields null, which makes Output fall through to the next rendering choice.
            mParameters = parameters;
        }

        /// <summary>
        /// ドライバの動作結果のレスポンスを作成し、
        /// 出力先のHTTPレスポンスに設定して、出力を完了させます。
        /// </summary>
        /// <param name="result">結果の種別：成功<code>OK</code>／失敗<code>NG</code></param>
        /// <param name="function">実行した機能名</param>
        /// <param name="message">結果に対応するメッセージ</param>
        /// <param name="printer">対象のプリンタの名前</param>
        /// <param name="resolution">対象のプリンタの解像度（dpi）（必須では無い）</param>
        /// <param name="sbplVersion">プリンタでのSBPLのバージョン</param>
        /// <param name="formats">対象のフォーマット</param>
        public void Output(ResultTypes result, string function,
                           string message, string printer,
                           int resolution, string sbplVersion,
                           Format[] formats)
        {
            // Adds the printer block and one indexed /format[i] entry per format; formats must not
            // be null here because its Length is read without a check, and no input field entries
            // are written.
            var response = CreateResponse(result, function, message,
                                          printer, resolution, sbplVersion,
                                          formats);

            Output(result, response);
        }

        /// <summary>
        /// ドライバの動作結果のレスポンスを作成し、
        /// 出力先のHTTPレスポンスに設定して、出力を完了させます。
        /// </summary>
        /// <param name="result">結果の種別：成功<code>OK</code>／失敗<code>NG</code></param>
        /// <param name="function">実行した機能名</param>
        /// <param name="message">結果に対応するメッセージ</param>
        /// <param name="printer">対象のプリンタの名前</param>
        /// <param name="resolution">対象のプリンタの解像度（dpi）（必須では無い）</param>
        /// <param name="sbplVersion">プリンタでのSBPLのバージョン</param>
        /// <param name="formats">対象のフォーマット</param>
        public void Output(ResultTypes result, string function,
                           string message, string printer,
                           int resolution, string sbplVersion,
                           Format[] formats,bool isMultipleFormat,
                           SpeedSettings speedSettings,DepthSettings depthSettings,
                           PositionCorrectionSettings positionCorrectionSettings,
                           SheetCutSettings sheetCutSettings,
                           EjectionCutSettings ejectionCutSettings,
                           Table[] tables,
                           bool outputTableString, bool outputTableGraphic)
        {
            // The full variant: formats may be null, but tables must not be, since the table loop
            // reads tables.Length unconditionally; the matching CreateResponse describes how
            // isMultipleFormat and the two table flags shape the output.
            var response = CreateResponse(result, function, message,
                                          printer, resolution, sbplVersion, formats,
                                          isMultipleFormat, speedSettings,
                                          depthSettings, positionCorrectionSettings,
                                          sheetCutSettings, ejectionCutSettings,
                                          tables, outputTableString, outputTableGraphic);

            Output(result, response);
        }

        /// <summary>
        /// ドライバの動作結果のレスポンスを作成し、
        /// 出力先のHTTPレスポンスに設定して、出力を完了させます。
        /// </summary>
        /// <param name="result">結果の種別：成功<code>OK</code>／失敗<code>NG</code></param>
        /// <param name="function">実行した機能名</param>
        /// <param name="message">結果に対応するメッセージ</param>
        /// <param name="printer">対象のプリンタの名前</param>
        /// <param name="resolution">対象のプリンタの解像度（dpi）（必須では無い）</param>
        /// <param name="sbplVersion">プリンタでのSBPLのバージョン</param>
        public void Output(ResultTypes result, string function,
                           string message, string printer,
                           int resolution, string sbplVersion)
        {
            // Printer name, resolution and SBPL version only, with no format entries.
            var response = CreateResponse(result, function, message,
                                          printer, resolution, sbplVersion);
            Output(result, response);
        }

        /// <summary>
        /// ドライバの動作結果のレスポンスを作成し、
        /// 出力先のHTTPレスポンスに設定して、出力を完了させます。
        /// </summary>
        /// <param name="result">結果の種別：成功<code>OK</code>／失敗<code>NG</code></param>
        /// <param name="function">実行した機能名</param>
        /// <param name="message">結果に対応するメッセージ</param>
        /// <param name="printer">対象のプリンタの名前</param>
        /// <param name="resolution">対象のプリンタの解像度（dpi）（必須では無い）</param>
        /// <param name="sbplVersion">プリンタでのSBPLのバージョン</param>
        /// <param name="protocol">プリンタとのプロトコルの種別</param>
        /// <param name="statusCode">プリンタから返されたステータスのコード</param>
        public void Output(ResultTypes result, string function,
                           string message, string printer,
                           int resolution, string sbplVersion,
                           PrinterProtocolType protocol, int statusCode)
        {
            // Adds the printer block plus a /statusCode entry; the protocol type attribute is
            // included only for a non-zero status code.
            var response = CreateResponse(result, function, message,
                                          printer, resolution, sbplVersion,
                                          protocol, statusCode);
            Output(result, response);
        }

        /// <summary>
        /// ドライバの動作結果のレスポンスを作成し、出力先のHTTPレスポンスに設定して、出力を完了させます。
        /// </summary>
        /// <param name="result">結果の種別：成功<code>OK</code>／失敗<code>NG</code></param>
        /// <param name="function">実行した機能名</param>
        /// <param name="message">結果に対応するメッセージ</param>
        /// <param name="protocol">プリンタとのプロトコルの種別</param>
        /// <param name="statusCode">プリンタから返されたステータスのコード</param>
        public void Output(ResultTypes result, string function,
                           string message, PrinterProtocolType protocol,
                           int statusCode)
        {
            // Same status code handling as the overload above, but without the printer, resolution
            // and SBPL version entries.
            var response = CreateResponse(result, function, message,
                                          protocol, statusCode);
            Output(result, response);
        }

        /// <summary>
        /// ドライバの動作結果のレスポンスを作成し、出力先のHTTPレスポンスに設定して、出力を完了させます。
        /// </summary>
        /// <param name="result">結果の種別：成功<code>OK</code>／失敗<code>NG</code></param>
        /// <param name="function">実行した機能名</param>
        /// <param name="message">結果に対応するメッセージ</param>
        /// <param name="encoding">受信したデータのエンコーディング</param>
        /// <param name="receivedData">プリンタから返された受信データ</param>
        public void Output(ResultTypes result, string function, string message, string encoding, string receivedData)
        {
            // Either received-data entry is left out entirely when its argument is null, instead
            // of being written as an empty value.
            IList<KeyValuePair<string, string>> response =
                CreateResponse(result, function, message, encoding, receivedData);
            Output(result, response);
        }

        /// <summary>
        /// ドライバの動作結果のレスポンスを作成し、出力先のHTTPレスポンスに設定して、出力を完了させます。
        /// </summary>
        /// <param name="result">結果の種別：成功<code>OK</code>／失敗<code>NG</code></param>
        /// <param name="function">実行した機能名</param>
        /// <param name="message">結果に対応するメッセージ</param>
        /// <param name="driverName">ドライバと対象のプリンタの名前</param>
        /// <param name="bondedDevices">ボンディング済みデバイス</param>
        /// <param name="printerDrivers">プリンタドライバ</param>
        public void Output(ResultTypes result, string function, string message,
                           string driverName, BluetoothDevice[] bondedDevices,
                           string[] printerDrivers)
        {
            // Reports a driver-type device with its name, the bonded devices and the driver names;
            // both arrays must be non-null because their Length is read directly.
            var response = CreateResponse(result, function, message, driverName,
                                          bondedDevices, printerDrivers);
            Output(result, response);
        }

        /// <summary>
        /// ドライバの動作結果のレスポンスを作成し、出力先のHTTPレスポンスに設定して、出力を完了させます。
        /// </summary>
        /// <param name="result">結果の種別：成功<code>OK</code>／失敗<code>NG</code></param>
        /// <param name="function">実行した機能名</param>
        /// <param name="message">結果に対応するメッセージ</param>
        /// <param name="printer">対象のプリンタ</param>
        /// <param name="bondedDevices">ボンディング済みデバイス</param>
        /// <param name="printerDrivers">プリンタドライバ</param>
        public void Output(ResultTypes result, string function, string message,
                           Printer printer, BluetoothDevice[] bondedDevices,
                           string[] printerDrivers)
        {
            // Describes a Printer object; a null printer is accepted and yields empty deviceType,
            // address, protocol and crc entries, but the two arrays must still be non-null.
            var response = CreateResponse(result, function, message, printer,
                                          bondedDevices, printerDrivers);
            Output(result, response);
        }

        /// <summary>
        /// ドライバの動作結果のレスポンスを作成し、
        /// 出力先のHTTPレスポンスに設定して、出力を完了させます。
        /// </summary>
        /// <param name="result">結果の種別：成功<code>OK</code>／失敗<code>NG</code></param>
        /// <param name="function">実行した機能名</param>
        /// <param name="message">結果に対応するメッセージ</param>
        /// <param name="discoveredDevices">発見済みのBluetoothデバイス</param>
        public void Output(ResultTypes result, string function, string message, BluetoothDevice[] discoveredDevices)
        {
            // Lists discovered Bluetooth devices together with their bonded flag; the array must
            // be non-null.
            var response = CreateResponse(result, function, message, discoveredDevices);
            Output(result, response);
        }

        /// <summary>
        /// ドライバの動作結果のレスポンスを作成し、出力先のHTTPレスポンスに設定して、出力を完了させます。
        /// </summary>
        /// <param name="result">結果の種別：成功<code>OK</code>／失敗<code>NG</code></param>
        /// <param name="function">実行した機能名</param>
        /// <param name="message">結果に対応するメッセージ</param>
        public void Output(ResultTypes result, string function, string message)
        {
            // Smallest reply: only the root attributes, result, function and message.
            var response = CreateResponse(result, function, message);
            Output(result, response);
        }

        /// <summary>
        /// 指定されたパラメータ関連の例外からメッセージを取得します。
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public static string GetExceptionMessage(ParameterException e)
        {
            // Picks one of eight message formats: a non-empty detail message selects the
            // WithDetailMessage variant, and the exception's concrete type selects the wording.
            // The two-parameter kinds, exclusive and not-specified-or, pass both parameter names;
            // the others pass one.
            string message;
            var detailMessage = e.Message;
            if (!String.IsNullOrEmpty(detailMessage))
            {
                // The type tests run as an else-if chain in this order, so an exception that would
                // match more than one test gets the format of the first match.
                if (e is ParameterExclusiveException)
                {
                    // 指定されたパラメータ名が排他的でエラー
                    ParameterExclusiveException ee = (ParameterExclusiveException)e;
                    var formatString = ErrorMessages.InvalidExclusiveParameterWithDetailMessage;
                    // Arguments are the first parameter name, the second parameter name and the
                    // detail, available to the format as {0}, {1} and {2}.
                    message = string.Format(formatString, ee.ParameterName, ee.ParameterName2, detailMessage);
                }
                else if (e is ParameterNotSpecifiedOrException)
                {
                    // 指定されたパラメータ名か、もう一方のパラメータ名のいずれを指定してもエラー
                    ParameterNotSpecifiedOrException ee = (ParameterNotSpecifiedOrException)e;
                    var formatString = ErrorMessages.ParameterNotSpecifiedOrWithDetailMessage;
                    message = string.Format(formatString, ee.ParameterName, ee.ParameterName2, detailMessage);
                }
                else
                {
                    string formatString;
                    if (e is ParameterNotSpecifiedException)
                    {
                        // パラメータがエラー
                        formatString = ErrorMessages.ParameterNotSpecifiedWithDetailMessage;
                    }
                    else
                    {
                        // パラメータがエラー
                        formatString = ErrorMessages.InvalidParameterWithDetailMessage;
                    }
                    // Single-name kinds pass the parameter name as {0} and the detail as {1}; only
                    // the not-specified kind gets its own wording, every other kind uses the
                    // invalid-parameter format.
                    message = string.Format(formatString, e.ParameterName, detailMessage);
                }
            }
            else
            {
                // Without a detail message the same type tests apply, but the shorter formats are
                // used.
                if (e is ParameterExclusiveException)
                {
                    // 指定されたパラメータ名が排他的でエラー
                    ParameterExclusiveException ee = (ParameterExclusiveException)e;
                    var formatString = ErrorMessages.InvalidExclusiveParameter;
                    // The null or empty detail is still passed as a third argument; string.Format
                    // ignores arguments that the format does not reference.
                    message = string.Format(formatString, ee.ParameterName, ee.ParameterName2, detailMessage);
                }
                else if (e is ParameterNotSpecifiedOrException)
                {
                    // 指定されたパラメータ名か、もう一方のパラメータ名のいずれを指定してもエラー
                    ParameterNotSpecifiedOrException ee = (ParameterNotSpecifiedOrException)e;
                    var formatString = ErrorMessages.ParameterNotSpecifiedOr;
                    message = string.Format(formatString, ee.ParameterName, ee.ParameterName2, detailMessage);
                }
                else
                {
                    string formatString;
                    if (e is ParameterNotSpecifiedException)
                    {
                        // パラメータがエラー
                        formatString = ErrorMessages.ParameterNotSpecified;
                    }
                    else
                    {
                        // パラメータがエラー
                        formatString = ErrorMessages.InvalidParameter;
                    }
                    message = string.Format(CultureInfo.InvariantCulture, formatString, e.ParameterName);
                }
            }
            return message;
        }
        /// <summary>
        /// 指定された例外のメッセージを取得します。
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public static string GetExceptionMessage(FileVersionException e)
        {
            // Same pattern for file version errors: a non-empty detail selects the
            // WithDetailMessage format, which receives the file version as {0} and the detail as
            // {1}; otherwise only the version is passed.
            string message;
            var detailMessage = e.Message;
            if (!String.IsNullOrEmpty(detailMessage))
            {
                message = string.Format(CultureInfo.InvariantCulture,
                                        ErrorMessages.InvalidIndexVersionWithDetailMessage, 
                                        e.FileVersion, detailMessage);

            }
            else
            {
                message = string.Format(CultureInfo.InvariantCulture,
                                        ErrorMessages.InvalidIndexVersion, 
                                        e.FileVersion);
            }
            return message;
        }


        /// <summary>
        /// 各指定された情報から、レスポンス情報を作成します。
        /// 対象フォーマットが指定されたフォーマットだけの場合（送り方が他のプリンタと違うプリンタで使用）
        /// </summary>
        /// <param name="result">結果の種別：成功<code>OK</code>／失敗<code>NG</code></param>
        /// <param name="function">実行した機能名</param>
        /// <param name="message">結果に対応するメッセージ</param>
        /// <param name="printer">対象のプリンタの名前</param>
        /// <param name="resolution">対象のプリンタの解像度（dpi）（必須では無い）</param>
        /// <param name="sbplVersion">プリンタSBPLのバージョン</param>
        /// <param name="formats">出力対象のSBPLのフォーマット</param>
        /// <returns></returns>
        private IList<KeyValuePair<string, string>> CreateResponse(
           ResultTypes result, string function,
           string message, string printer,
           int resolution, string sbplVersion,
           Format[] formats)
        {
            // A resolution of zero or less is stored as null, which CreateXml and
            // CreateRedirectUrl both turn into an empty value, so the resolution attribute is
            // still present but empty. For example 203 becomes "203" and 0 becomes null.
            string resolutionString;
            if (resolution <= 0)
            {
                resolutionString = null;
            }
            else
            {
                resolutionString = resolution.ToString(CultureInfo.InvariantCulture);
            }

            // Starting from the common header keeps the root attributes, result, function and
            // message ahead of the printer entries in the list.
            var response = CreateResponse(result, function, message);

            var pair = new KeyValuePair<string, string>(
                ResponseRootElementPath + "/printer", printer);
            response.Add(pair);

            pair = new KeyValuePair<string, string>(
                ResponseRootElementPath + "/printer/@resolution", resolutionString);
            response.Add(pair);

            pair = new KeyValuePair<string, string>(
                ResponseRootElementPath + "/SBPLVersion", sbplVersion);
            response.Add(pair);

            // Formats are numbered by array position: with two formats the keys are
            // /response/format[0]/@idNumber and /response/format[0]/@name, then the same pair for
            // format[1].
            for (var i = 0; i < formats.Length; i++)
            {
                var format = formats[i];
                var idx = i.ToString(CultureInfo.InvariantCulture);
                var formatPath = "/format[" + idx + "]";

                var fmtIdNumberString = format.IdNumber.ToString(CultureInfo.InvariantCulture);
                var pair1 = new KeyValuePair<string, string>(
                    ResponseRootElementPath + formatPath + "/@idNumber", fmtIdNumberString);
                response.Add(pair1);

                var pair2 = new KeyValuePair<string, string>(
                    ResponseRootElementPath + formatPath + "/@name", format.Name);
                response.Add(pair2);
            }
            return response;
        }

        /// <summary>
        /// 各指定された情報から、レスポンス情報を作成します。
        /// 対象フォーマットを指定し、送り方は同じでもセル型ならば
        /// </summary>
        /// <param name="result">結果の種別：成功<code>OK</code>／失敗<code>NG</code></param>
        /// <param name="function">実行した機能名</param>
        /// <param name="message">結果に対応するメッセージ</param>
        /// <param name="printer">対象のプリンタの名前</param>
        /// <param name="resolution">対象のプリンタの解像度（dpi）（必須では無い）</param>
        /// <param name="sbplVersion">プリンタSBPLのバージョン</param>
        /// <param name="formats">出力対象のSBPLのフォーマット</param>
        /// <param name="isMultipleFormat">複数フォーマットフラグ</param>
        /// <param name="speedSettings">スピード設定</param>
        /// <param name="depthSettings">濃度設定</param>
        /// <param name="positionCorrectionSettings">印字開始位置補正設定</param>
        /// <param name="sheetCutSettings">シートカット設定</param>
        /// <param name="ejectionCutSettings">エジェクションカット設定</param>
        /// <param name="tables">テーブル情報</param>
        /// <param name="outputTableString">テーブル文字列出力</param>
        /// <param name="outputTableGraphic">テーブル画像出力</param>
        /// <returns></returns>
        private IList<KeyValuePair<string, string>> CreateResponse(
            ResultTypes result, string function,
            string message, string printer,
            int resolution, string sbplVersion,
            Format[] formats,bool isMultipleFormat,
            SpeedSettings speedSettings,
            DepthSettings depthSettings,
            PositionCorrectionSettings positionCorrectionSettings,
            SheetCutSettings sheetCutSettings,
            EjectionCutSettings ejectionCutSettings,
            Table[] tables,
            bool outputTableString,bool outputTableGraphic)
        {
            // Resolution is handled as in the simpler overload: zero or negative becomes null.
            string resolutionString;
            if (resolution <= 0)
            {
                resolutionString = null;
            }
            else
            {
                resolutionString = resolution.ToString(CultureInfo.InvariantCulture);
            }
            var response = CreateResponse(result, function, message);

            var pair = new KeyValuePair<string, string>(
                ResponseRootElementPath + "/printer", printer);
            response.Add(pair);

            pair = new KeyValuePair<string, string>(
                ResponseRootElementPath + "/printer/@resolution", resolutionString);
            response.Add(pair);

            pair = new KeyValuePair<string, string>(
                ResponseRootElementPath + "/SBPLVersion", sbplVersion);
            response.Add(pair);

            // A null formats array omits every format and input entry, and an empty array does the
            // same.
            if (formats != null)
            {
                for (var i = 0; i < formats.Length; i++)
                {
                    var format = formats[i];

                    var fmtIdNumberString = format.IdNumber.ToString(CultureInfo.InvariantCulture);
                    var fmtName = format.Name;

                    // In multiple-format mode each format gets its own indexed /format[i] element
                    // holding its own input fields; otherwise every format writes to the same
                    // unindexed /format path and only the input fields of formats[0] are added
                    // later, at the root level.
                    if (isMultipleFormat)
                    {
                        var formatPath = string.Format(
                            CultureInfo.InvariantCulture, "/format[{0}]", i);
                        var pair1 = new KeyValuePair<string, string>(
                            ResponseRootElementPath + formatPath + "/@idNumber",
                            fmtIdNumberString);
                        response.Add(pair1);

                        var pair2 = new KeyValuePair<string, string>(
                            ResponseRootElementPath + formatPath + "/@name",
                            fmtName);
                        response.Add(pair2);

                        var ifes = format.InputFieldEntries;
                        // The input field collection is copied into an array sized from its Count
                        // so that AddInputFieldEntryElements can walk it by index.
                        var inputFieldEntries = new FieldEntry[ifes.Count];
                        ifes.CopyTo(inputFieldEntries, 0);

                        var variableSize = format.VariableSize;
                        // Quantity inputs are dropped from every variable-size format except the
                        // last one in the array. With three variable-size formats, format[0] and
                        // format[1] lose their quantity input and format[2] keeps it; a format
                        // that is not variable size keeps it in every position.
                        var isRemoveQuantity = variableSize
                            && i < formats.Length - 1;
                        AddInputFieldEntryElements(
                            ResponseRootElementPath + formatPath,
                            inputFieldEntries, isRemoveQuantity, response);

                    }
                    else
                    {
                        // With several formats in this mode the same key is added once per format;
                        // ReplaceHtml keeps only the first value for a repeated key.
                        var pair1 = new KeyValuePair<string, string>(
                            ResponseRootElementPath + "/format/@idNumber",
                            fmtIdNumberString);
                        response.Add(pair1);

                        var pair2 = new KeyValuePair<string, string>(
                            ResponseRootElementPath + "/format/@name", fmtName);
                        response.Add(pair2);
                    }
                }
            }

            if (speedSettings != null)
            {
                // Each speed setting becomes /speed[i] with its setting value, numeric speed and a
                // default flag that is true for entries whose setting value equals DefaultValue;
                // with no match every entry reports false, and with duplicates each match reports
                // true.
                var defaultValue = speedSettings.DefaultValue;
                var speeds = speedSettings.Speeds;
                var speedCount = speeds.Count;
                for (var i = 0; i < speedCount; i++)
                {
                    var speed = speeds[i];
                    var idx = i.ToString(CultureInfo.InvariantCulture);
                    var speedPath = "/speed[" + idx + "]";
                    var settingValue = speed.SettingValue;
                    var valueNumber = speed.Value;
                    var valueString = valueNumber.ToString(CultureInfo.InvariantCulture);
                    string defaultString;
                    // bool.ToString gives "True" or "False"; lowering it produces the XML-style
                    // "true" or "false".
                    if (settingValue == defaultValue)
                    {
                        defaultString = true.ToString().ToLowerInvariant();
                    }
                    else
                    {
                        defaultString = false.ToString().ToLowerInvariant();
                    }

                    var pair1 = new KeyValuePair<string, string>(
                        ResponseRootElementPath + speedPath + "/@settingValue",
                        settingValue);
                    response.Add(pair1);

                    var pair2 = new KeyValuePair<string, string>(
                        ResponseRootElementPath + speedPath + "/@speedValue",
                        valueString);
                    response.Add(pair2);

                    var pair3 = new KeyValuePair<string, string>(
                        ResponseRootElementPath + speedPath + "/@default",
                        defaultString);
                    response.Add(pair3);
                }
            }

            if (depthSettings != null)
            {
                // Depth entries mirror the speed entries but carry no numeric value, only the
                // setting value and the default flag.
                var defaultValue = depthSettings.DefaultValue;
                var depths = depthSettings.Depths;
                var depthCount = depths.Count;
                for (var i = 0; i < depthCount; i++)
                {
                    var depth = depths[i];
                    var idx = i.ToString(CultureInfo.InvariantCulture);
                    var depthPath = "/depth[" + idx + "]";
                    var settingValue = depth.SettingValue;
                    string defaultString;
                    if (settingValue == defaultValue)
                    {
                        defaultString = true.ToString().ToLowerInvariant();
                    }
                    else
                    {
                        defaultString = false.ToString().ToLowerInvariant();
                    }

                    var pair1 = new KeyValuePair<string, string>(
                        ResponseRootElementPath + depthPath + "/@settingValue",
                        settingValue);
                    response.Add(pair1);

                    var pair2 = new KeyValuePair<string, string>(
                        ResponseRootElementPath + depthPath + "/@default",
                        defaultString);
                    response.Add(pair2);
                }
            }

            if (positionCorrectionSettings != null)
            {
                // The four limits are formatted with the invariant culture so the text does not
                // vary with regional settings, and are split into vertical and horizontal
                // correction elements, each with @minValue and @maxValue.
                var minVerticalValue = positionCorrectionSettings.VerticalMinValue;
                var minVerticalValueString
                    = minVerticalValue.ToString(CultureInfo.InvariantCulture);
                var maxVerticalValue = positionCorrectionSettings.VerticalMaxValue;
                var maxVerticalValueString
                    = maxVerticalValue.ToString(CultureInfo.InvariantCulture);

                var minHorizontalValue
                    = positionCorrectionSettings.HorizontalMinValue;
                var minHorizontalValueString
                    = minHorizontalValue.ToString(CultureInfo.InvariantCulture);
                var maxHorizontalValue
                    = positionCorrectionSettings.HorizontalMaxValue;
                var maxHorizontalValueString
                    = maxHorizontalValue.ToString(CultureInfo.InvariantCulture);

                var pair1 = new KeyValuePair<string, string>(
                    ResponseRootElementPath
                    + "/verticalPositionCorrection/@minValue",
                    minVerticalValueString);
                response.Add(pair1);

                var pair2 = new KeyValuePair<string, string>(
                    ResponseRootElementPath
                    + "/verticalPositionCorrection/@maxValue",
                    maxVerticalValueString);
                response.Add(pair2);

                var pair3 = new KeyValuePair<string, string>(
                    ResponseRootElementPath
                    + "/horizontalPositionCorrection/@minValue",
                    minHorizontalValueString);
                response.Add(pair3);

                var pair4 = new KeyValuePair<string, string>(
                    ResponseRootElementPath
                    + "/horizontalPositionCorrection/@maxValue",
                    maxHorizontalValueString);
                response.Add(pair4);
            }

            if (sheetCutSettings != null)
            {
                // Sheet-cut settings contribute a maximum and a default count under
                // /numberOfSheetsCut.
                var maxValue = sheetCutSettings.MaxValue;
                var maxValueString = maxValue.ToString(CultureInfo.InvariantCulture);
                var defaultValue = sheetCutSettings.DefaultValue;
                var defaultValueString = defaultValue.ToString(CultureInfo.InvariantCulture);

                var pair1 = new KeyValuePair<string, string>(
                    ResponseRootElementPath + "/numberOfSheetsCut/@maxValue",
                    maxValueString);
                response.Add(pair1);

                var pair2 = new KeyValuePair<string, string>(
                    ResponseRootElementPath + "/numberOfSheetsCut/@defaultValue",
                    defaultValueString);
                response.Add(pair2);
            }

            if (ejectionCutSettings != null)
            {
                // The default is lowercased after formatting, so a value that formats as "True" is
                // sent as "true".
                var defaultValue = ejectionCutSettings.DefaultValue;
                var defaultValueString = defaultValue.ToString(CultureInfo.InvariantCulture);
                defaultValueString = defaultValueString.ToLowerInvariant();

                pair = new KeyValuePair<string, string>(
                    ResponseRootElementPath + "/ejectionSheetCut/@defaultValue",
                    defaultValueString);
                response.Add(pair);
            }

            // Single-format mode only: the first format's input fields go directly under /response
            // as /response/input[i], with no quantity removal; later formats contribute no input
            // fields here.
            if ((!isMultipleFormat) && formats != null && formats.Length > 0)
            {
                var ifes = formats[0].InputFieldEntries;
                var inputFieldEntries = new FieldEntry[ifes.Count];
                ifes.CopyTo(inputFieldEntries, 0);
                AddInputFieldEntryElements(ResponseRootElementPath,
                    inputFieldEntries, false, response);
            }

            // Each table is written at /table[i] using its array position, so a skipped table
            // leaves a gap: if table 0 is skipped, the first table written is table[1].
            for (var i = 0; i < tables.Length; i++)
            {
                var table = tables[i];
                var rows = table.Rows;

                // グラフィックファイル名がなければテーブルイメージは出力しない
                var hasGraphicFileName = false;
                // A table counts as having graphics if any row has a non-empty graphic file name;
                // the scan stops at the first such row.
                foreach (var row in rows)
                {
                    if (!string.IsNullOrEmpty(row.GraphicFileName))
                    {
                        hasGraphicFileName = true;
                        break;
                    }
                }

                // A table is written when table strings are requested, or when graphics are
                // requested and it has at least one graphic file. For example outputTableString
                // false, outputTableGraphic true and no row with a file name skips the table,
                // while outputTableString true writes it regardless.
                if (!outputTableString && (!hasGraphicFileName ||
                    outputTableGraphic == false))
                {
                    continue;
                }

                var idx = i.ToString(CultureInfo.InvariantCulture);
                var tablePath = "/table[" + idx + "]";
                var tableIdNumberString = table.IdNumber.ToString(
                    CultureInfo.InvariantCulture);
                var tableName = table.Name;
                var pair1 = new KeyValuePair<string, string>(
                    ResponseRootElementPath + tablePath + "/@idNumber",
                    tableIdNumberString);
                response.Add(pair1);

                var pair2 = new KeyValuePair<string, string>(
                    ResponseRootElementPath + tablePath + "/@name",
                    tableName);
                response.Add(pair2);

                var recordCount = rows.Count;
                // Every row of a written table gets its registration number and string value, even
                // when the table was kept only for its graphics.
                for (var j = 0; j < recordCount; j++)
                {
                    var row = rows[j];

                    var jdx = j.ToString(CultureInfo.InvariantCulture);
                    var rowPath = "/record[" + jdx + "]";
                    var registrationNumber = row.RegistrationNumber;
                    var registrationNumberString = registrationNumber.ToString(
                        CultureInfo.InvariantCulture);
                    var pair3 = new KeyValuePair<string, string>(
                        ResponseRootElementPath + tablePath + rowPath
                        + "/@registrationNumber", registrationNumberString);
                    response.Add(pair3);

                    var stringValue = row.StringValue;
                    var pair4 = new KeyValuePair<string, string>(
                        ResponseRootElementPath + tablePath + rowPath
                        + "/stringValue", stringValue);
                    response.Add(pair4);

                    // Rows without a file name get no graphicValue entry; continue moves straight
                    // to the next row because the graphic is the last entry added per row.
                    if (outputTableGraphic)
                    {
                        var graphicFileName = row.GraphicFileName;
                        if (string.IsNullOrEmpty(graphicFileName))
                        {
                            continue;
                        }

                        // The file is read whole into a buffer sized from FileInfo.Length; any
                        // exception while sizing, opening or reading leaves graphicBytes null
                        // instead of failing the response.
                        var graphicFileInfo = new FileInfo(graphicFileName);
                        byte[] graphicBytes;
                        try
                        {
                            graphicBytes = new byte[graphicFileInfo.Length];
                            using (var fs = graphicFileInfo.OpenRead())
                            {
                                fs.Read(graphicBytes, 0, graphicBytes.Length);
                            }
                        }
                        catch
                        {
                            graphicBytes = null;
                        }

                        string graphicString;
                        // Three outcomes: an unreadable file gives null, an empty file gives an
                        // empty string, anything else gives Base64 text; the first two both end up
                        // as empty text in XML or URL output.
                        if (graphicBytes == null)
                        {
                            graphicString = null;
                        }
                        else if (graphicBytes.Length <= 0)
                        {
                            graphicString = String.Empty;
                        }
                        else
                        {
                            graphicString = Convert.ToBase64String(graphicBytes);
                        }

                        var pair5 = new KeyValuePair<string, string>(
                            ResponseRootElementPath + tablePath + rowPath + "/graphicValue",
                            graphicString);
                        response.Add(pair5);
                    }
                }
            }

            return response;
        }

        /// <summary>
        /// Appends one /input[i] group per field entry under the given parent path, with type,
        /// name, optional tableIdNumber, length and defaultValue keys added in that order.
        /// </summary>
        private void AddInputFieldEntryElements(string parentElementName,
            FieldEntry[] inputFieldEntries,
            bool isRemoveQuantity,
            IList<KeyValuePair<string, string>> response)
        {
            for (var i = 0; i < inputFieldEntries.Length; i++)
            {
                string nodeName;
                string defaultValue;
                var fieldEntry = inputFieldEntries[i];
                // The index comes from the array position and is computed before a quantity entry
                // may be skipped, so skipping leaves a gap: entries text, quantity, barcode with
                // removal give input[0] for the text and input[2] for the barcode.
                var idx = i.ToString(CultureInfo.InvariantCulture);
                var inputPath = "/input[" + idx + "]";

                // The type name comes from the first matching runtime type test; an entry matching
                // none of them gets an empty type.
                if (fieldEntry is TextFieldEntry)
                {
                    nodeName = "text";
                }
                else if (fieldEntry is BarcodeFieldEntry)
                {
                    nodeName = "barcode";
                }
                else if (fieldEntry is PriceFieldEntry)
                {
                    nodeName = "price";
                }
                else if (fieldEntry is DateTimeFieldEntry)
                {
                    nodeName = "dateTime";
                }
                else if (fieldEntry is SequenceFieldEntry)
                {
                    nodeName = "sequence";
                }
                else if (fieldEntry is TableFieldEntry)
                {
                    nodeName = "table";
                }
                else if (fieldEntry is GraphicFieldEntry)
                {
                    nodeName = "graphic";
                }
                else if (fieldEntry is QuantityFieldEntry)
                {
                    nodeName = "quantity";
                }
                else
                {
                    nodeName = String.Empty;
                }

                // Removal applies only to entries recognised as quantity fields by the type tests
                // above.
                if (isRemoveQuantity && nodeName == "quantity")
                {
                    continue;
                }

                var fieldName = fieldEntry.FieldName;

                var lengthString = fieldEntry.Length.ToString(CultureInfo.InvariantCulture);

                // Any exception from reading DefaultGraphic or DefaultValue yields a null default
                // rather than aborting the whole response.
                try
                {
                    if (fieldEntry is GraphicFieldEntry)
                    {
                        // Graphic defaults are raw bytes and are sent as Base64; a null or
                        // zero-length array becomes null, so no empty Base64 string is produced.
                        var value = ((GraphicFieldEntry)fieldEntry).DefaultGraphic;
                        if (value == null)
                        {
                            defaultValue = null;
                        }
                        else if (value.Length <= 0)
                        {
                            defaultValue = null;
                        }
                        else
                        {
                            defaultValue = Convert.ToBase64String(value);
                        }
                    }
                    else
                    {
                        defaultValue = fieldEntry.DefaultValue;
                    }
                }
                catch
                {
                    defaultValue = null;
                }

                var typeNamePair = new KeyValuePair<string, string>(
                    parentElementName + inputPath + "/@type",
                    nodeName);
                response.Add(typeNamePair);

                var namePair = new KeyValuePair<string, string>(
                    parentElementName + inputPath + "/@name",
                    fieldName);
                response.Add(namePair);

                // Only table fields get a tableIdNumber attribute, placed between the name and the
                // length entries.
                if (fieldEntry is TableFieldEntry)
                {
                    var tableIdNumber = ((TableFieldEntry)fieldEntry).TableIdNumber;
                    var tableIdNumberString = tableIdNumber.ToString(CultureInfo.InvariantCulture);
                    var tableIdNumberPair = new KeyValuePair<string, string>(
                        parentElementName + inputPath + "/@tableIdNumber", tableIdNumberString);
                    response.Add(tableIdNumberPair);
                }


                var lengthPair = new KeyValuePair<string, string>(
                    parentElementName + inputPath + "/@length",
                    lengthString);
                response.Add(lengthPair);

                var defaultValuePair = new KeyValuePair<string, string>(
                    parentElementName + inputPath + "/@defaultValue",
                    defaultValue);
                response.Add(defaultValuePair);
            }
        }

        /// <summary>
        /// 各指定された情報から、レスポンス情報を作成します。
        /// </summary>
        /// <param name="result">結果の種別：成功<code>OK</code>／失敗<code>NG</code></param>
        /// <param name="function">実行した機能名</param>
        /// <param name="message">結果に対応するメッセージ</param>
        /// <param name="printer">対象のプリンタの名前</param>
        /// <param name="resolution">対象のプリンタの解像度（dpi）（必須では無い）</param>
        /// <param name="sbplVersion">プリンタSBPLのバージョン</param>
        /// <returns></returns>
        private IList<KeyValuePair<string, string>> CreateResponse(
            ResultTypes result, string function,
            string message, string printer,
            int resolution, string sbplVersion)
        {
            // Appends the printer name, its resolution attribute, null when zero or negative, and
            // the SBPL version after the common header.
            string resolutionString;
            if (resolution <= 0)
            {
                resolutionString = null;
            }
            else
            {
                resolutionString = resolution.ToString(CultureInfo.InvariantCulture);
            }

            var response = CreateResponse(result, function, message);

            var pair = new KeyValuePair<string, string>(
            ResponseRootElementPath + "/printer", printer);
            response.Add(pair);

            pair = new KeyValuePair<string, string>(
                ResponseRootElementPath + "/printer/@resolution", resolutionString);
            response.Add(pair);

            pair = new KeyValuePair<string, string>(
                ResponseRootElementPath + "/SBPLVersion", sbplVersion);
            response.Add(pair);

            return response;
        }

        /// <summary>
        /// 各指定された情報から、レスポンス情報を作成します。
        /// </summary>
        /// <param name="result">結果の種別：成功<code>OK</code>／失敗<code>NG</code></param>
        /// <param name="function">実行した機能名</param>
        /// <param name="message">結果に対応するメッセージ</param>
        /// <param name="printer">対象のプリンタの名前</param>
        /// <param name="resolution">対象のプリンタの解像度（dpi）（必須では無い）</param>
        /// <param name="sbplVersion">プリンタでのSBPLのバージョン</param>
        /// <param name="protocol">プリンタとのプロトコルの種別</param>
        /// <param name="statusCode">プリンタから返されたステータスのコード</param>
        /// <returns></returns>
        private IList<KeyValuePair<string, string>> CreateResponse(
            ResultTypes result, string function,
            string message, string printer,
            int resolution, string sbplVersion,
            PrinterProtocolType protocol, int statusCode)
        {
            // Builds on the printer-level response, then appends the status code entries.
            var response = CreateResponse(
                result, function, message, printer, resolution, sbplVersion);

            // The @type attribute naming the protocol is added only for a non-zero code, so a zero
            // code yields a bare /statusCode.
            if (statusCode != 0)
            {
                var protocolString = GetProtocolTypeString(protocol);
                var pair = new KeyValuePair<string, string>(
                    ResponseRootElementPath + "/statusCode/@type", protocolString);
                response.Add(pair);
            }

            // X2 gives uppercase hexadecimal with at least two digits: 0 becomes "00", 10 becomes
            // "0A" and 300 becomes "12C"; a negative value gives the eight-digit two's-complement
            // form, such as "FFFFFFFF" for -1.
            var statusCodeString = statusCode.ToString("X2");
            var keyPair = new KeyValuePair<string, string>(
                ResponseRootElementPath + "/statusCode", statusCodeString);
            response.Add(keyPair);

            return response;
        }

        /// <summary>
        /// 各指定された情報から、レスポンス情報を作成します。
        /// </summary>
        /// <param name="result">結果の種別：成功<code>OK</code>／失敗<code>NG</code></param>
        /// <param name="function">実行した機能名</param>
        /// <param name="message">結果に対応するメッセージ</param>
        /// <param name="protocol">プリンタとのプロトコルの種別</param>
        /// <param name="statusCode">プリンタから返されたステータスのコード</param>
        /// <returns></returns>
        private IList<KeyValuePair<string, string>> CreateResponse(
            ResultTypes result, string function,
            string message, PrinterProtocolType protocol, int statusCode)
        {
            // Same status code logic as the printer overload, without the printer entries.
            var response = CreateResponse(result, function, message);

            if (statusCode != 0)
            {
                var protocolString = GetProtocolTypeString(protocol);
                var protocolPair = new KeyValuePair<string, string>(
                    ResponseRootElementPath + "/statusCode/@type", protocolString);
                response.Add(protocolPair);
            }

            var statusCodeString = statusCode.ToString("X2");
            var pair = new KeyValuePair<string, string>(
                ResponseRootElementPath + "/statusCode", statusCodeString);
            response.Add(pair);

            return response;
        }

        /// <summary>
        /// 各指定された情報から、レスポンス情報を作成します。
        /// </summary>
        /// <param name="result">結果の種別：成功<code>OK</code>／失敗<code>NG</code></param>
        /// <param name="function">実行した機能名</param>
        /// <param name="message">結果に対応するメッセージ</param>
        /// <param name="encoding">受信したデータのエンコーディング</param>
        /// <param name="receivedData">プリンタから返された受信データ</param>
        /// <returns></returns>
        private IList<KeyValuePair<string, string>> CreateResponse(
            ResultTypes result, string function,
            string message, string encoding, string receivedData)
        {
            var response = CreateResponse(result, function, message);

            // Unlike most entries, these two are added only when non-null, so a null argument
            // removes the attribute or element instead of producing an empty one.
            if (encoding != null)
            {
                KeyValuePair<string, string> encodingPair = new KeyValuePair<string, string>(ResponseRootElementPath + "/receiveData/@encoding", encoding);
                response.Add(encodingPair);
            }

            if (receivedData != null)
            {
                KeyValuePair<string, string> dataPair = new KeyValuePair<string, string>(ResponseRootElementPath + "/receiveData", receivedData);
                response.Add(dataPair);
            }

            return response;
        }

        /// <summary>
        /// 各指定された情報から、レスポンス情報を作成します。
        /// </summary>
        /// <param name="result">結果の種別：成功<code>OK</code>／失敗<code>NG</code></param>
        /// <param name="function">実行した機能名</param>
        /// <param name="message">結果に対応するメッセージ</param>
        /// <param name="driverName">ドライバと対象のプリンタの名前</param>
        /// <param name="bondedDevices">ボンディング済みデバイス</param>
        /// <param name="printerDrivers">プリンタドライバ</param>
        /// <returns></returns>
        private IList<KeyValuePair<string, string>> CreateResponse(
            ResultTypes result, string function,
            string message, string driverName,
            BluetoothDevice[] bondedDevices, string[] printerDrivers)
        {
            var response = CreateResponse(result, function, message);

            // The device type is fixed to "driver" here, whereas the Printer-based overload
            // derives it from the printer's type.
            var condition = "driver";
            var conditionPair = new KeyValuePair<string, string>(
                ResponseRootElementPath + "/deviceType", condition);
            response.Add(conditionPair);

            var driverPair = new KeyValuePair<string, string>(
                ResponseRootElementPath + "/driverName", driverName);
            response.Add(driverPair);

            // The count attribute precedes the indexed device entries; each device puts its name
            // in an attribute and its address in the element text.
            var countString = bondedDevices.Length.ToString(CultureInfo.InvariantCulture);
            var countPair = new KeyValuePair<string, string>(
                ResponseRootElementPath + "/bondedBluetoothDevices/@count", countString);
            response.Add(countPair);

            for (var i = 0; i < bondedDevices.Length; i++)
            {
                var device = bondedDevices[i];
                var devicePath = "/bondedBluetoothDevices/device[" + i + "]";
                var namePair = new KeyValuePair<string, string>(
                    ResponseRootElementPath + devicePath + "/@name", device.Name);
                response.Add(namePair);

                var addressPair = new KeyValuePair<string, string>(
                    ResponseRootElementPath + devicePath, device.Address);
                response.Add(addressPair);
            }

            // Driver names follow the same count-then-items pattern under /drivers, each as a
            // printer[i]/@name attribute.
            countString = printerDrivers.Length.ToString(CultureInfo.InvariantCulture);
            countPair = new KeyValuePair<string, string>(
                ResponseRootElementPath + "/drivers/@count", countString);
            response.Add(countPair);

            for (var i = 0; i < printerDrivers.Length; i++)
            {
                var driverPath = "/drivers/printer[" + i + "]";
                var driverNamePair = new KeyValuePair<string, string>(
                    ResponseRootElementPath + driverPath + "/@name", printerDrivers[i]);
                response.Add(driverNamePair);
            }

            return response;
        }

        /// <summary>
        /// 各指定された情報から、レスポンス情報を作成します。
        /// </summary>
        /// <param name="result">結果の種別：成功<code>OK</code>／失敗<code>NG</code></param>
        /// <param name="function">実行した機能名</param>
        /// <param name="message">結果に対応するメッセージ</param>
        /// <param name="printer">対象のプリンタ</param>
        /// <param name="bondedDevices">ボンディング済みデバイス</param>
        /// <param name="printerDrivers">プリンタドライバ</param>
        /// <returns></returns>
        private IList<KeyValuePair<string, string>> CreateResponse(
            ResultTypes result, string function,
            string message, Printer printer,
            BluetoothDevice[] bondedDevices, string[] printerDrivers)
        {
            string typeValue, addressValue, protocoleValue, crcValue;
            var response = CreateResponse(result, function, message);

            // A null printer still produces all four entries below, each empty.
            if (printer == null)
            {
                typeValue = String.Empty;
                addressValue = String.Empty;
                protocoleValue = String.Empty;
                crcValue = String.Empty;
            }
            else
            {
                // Only Bluetooth printers supply an address here; any other printer type reports
                // an empty deviceType and address.
                if (printer is BluetoothPrinter)
                {
                    typeValue = "bluetooth";
                    addressValue = ((BluetoothPrinter)printer).Address;
                }
                else
                {
                    typeValue = String.Empty;
                    addressValue = String.Empty;
                }

                // Protocols other than the three listed map to an empty string; this mapping is
                // separate from GetProtocolTypeString, which is used only for status codes.
                switch (printer.Protocol)
                {
                    case PrinterProtocolType.Status3:
                        protocoleValue = "status3";
                        break;
                    case PrinterProtocolType.Status3Lapin:
                        protocoleValue = "status3_lapin";
                        break;
                    case PrinterProtocolType.Status4:
                        protocoleValue = "status4";
                        break;
                    default:
                        protocoleValue = String.Empty;
                        break;
                }

                var crcEnabled = printer.CrcEnabled;
                // Lowercased so the flag reads "true" or "false".
                crcValue = crcEnabled.ToString(CultureInfo.InvariantCulture).ToLowerInvariant();
            }

            var conditionPair = new KeyValuePair<string, string>(
                ResponseRootElementPath + "/deviceType", typeValue);
            response.Add(conditionPair);

            var addressPair = new KeyValuePair<string, string>(
                ResponseRootElementPath + "/address", addressValue);
            response.Add(addressPair);

            var protocolPair = new KeyValuePair<string, string>(
                ResponseRootElementPath + "/protocol", protocoleValue);
            response.Add(protocolPair);

            var crcPair = new KeyValuePair<string, string>(
                ResponseRootElementPath + "/crc", crcValue);
            response.Add(crcPair);

            // Bonded devices and drivers are written exactly as in the driverName overload.
            var countString = bondedDevices.Length.ToString(CultureInfo.InvariantCulture);
            var countPair = new KeyValuePair<string, string>(
                ResponseRootElementPath + "/bondedBluetoothDevices/@count", countString);
            response.Add(countPair);

            for (var i = 0; i < bondedDevices.Length; i++)
            {
                var device = bondedDevices[i];
                var devicePath = "/bondedBluetoothDevices/device[" + i + "]";
                var namePair = new KeyValuePair<string, string>(
                    ResponseRootElementPath + devicePath + "/@name", device.Name);
                response.Add(namePair);

                var adPair = new KeyValuePair<string, string>(
                    ResponseRootElementPath + devicePath, device.Address);
                response.Add(adPair);
            }

            countString = printerDrivers.Length.ToString(CultureInfo.InvariantCulture);
            countPair = new KeyValuePair<string, string>(
                ResponseRootElementPath + "/drivers/@count", countString);
            response.Add(countPair);

            for (var i = 0; i < printerDrivers.Length; i++)
            {
                var driverPath = "/drivers/printer[" + i + "]";
                var driverNamePair = new KeyValuePair<string, string>(
                    ResponseRootElementPath + driverPath + "/@name", printerDrivers[i]);
                response.Add(driverNamePair);
            }

            return response;
        }

        /// <summary>
        /// 各指定された情報から、レスポンス情報を作成します。
        /// </summary>
        /// <param name="result">結果の種別：成功<code>OK</code>／失敗<code>NG</code></param>
        /// <param name="function">実行した機能名</param>
        /// <param name="message">結果に対応するメッセージ</param>
        /// <param name="discoveredDevices">発見済みのBluetoothデバイス</param>
        /// <returns></returns>
        private IList<KeyValuePair<string, string>> CreateResponse(
            ResultTypes result, string function,
            string message, BluetoothDevice[] discoveredDevices)
        {
            // A count attribute comes first, then each discovered device with its name and
            // lowercased bonded flag as attributes and its address as element text.
            var response = CreateResponse(result, function, message);
            var countString = discoveredDevices.Length.ToString(CultureInfo.InvariantCulture);
            var pair = new KeyValuePair<string, string>(
                ResponseRootElementPath + "/bluetoothDevices/@count", countString);
            response.Add(pair);

            for (var i = 0; i < discoveredDevices.Length; i++)
            {
                var device = discoveredDevices[i];
                var devicePath = "/bluetoothDevices/device[" + i + "]";
                var pair1 = new KeyValuePair<string, string>(
                    ResponseRootElementPath + devicePath + "/@name", device.Name);
                response.Add(pair1);

                var bondedString = device.IsBonded.ToString(CultureInfo.InvariantCulture)
                                                           .ToLowerInvariant();
                var pari2 = new KeyValuePair<string, string>(
                    ResponseRootElementPath + devicePath + "/@bonded", bondedString);
                response.Add(pari2);

                var pair3 = new KeyValuePair<string, string>(
                    ResponseRootElementPath + devicePath, device.Address);
                response.Add(pair3);
            }

            return response;
        }

        /// <summary>
        /// 各指定された情報から、レスポンス情報を作成します。
        /// </summary>
        /// <param name="result">結果の種別：成功<code>OK</code>／失敗<code>NG</code></param>
        /// <param name="function">実行した機能名</param>
        /// <param name="message">結果に対応するメッセージ</param>
        /// <returns></returns>
        private IList<KeyValuePair<string, string>> CreateResponse(ResultTypes result, string function, string message)
        {
            // Every response list starts from the parameterless CreateResponse, then adds result,
            // function and message in that order.
            var response = CreateResponse();
            var resultPair = new KeyValuePair<string, string>(
                ResponseRootElementPath + "/result", Enum.GetName(typeof(ResultTypes), result));
            response.Add(resultPair);

            var conditionPair = new KeyValuePair<string, string>(
                ResponseRootElementPath + "/function", function);
            response.Add(conditionPair);

            // Control characters are replaced with "?" because XML 1.0 does not allow them in
            // text; message must not be null, since ReplaceControlCode calls ToCharArray on it.
            var messageString = ReplaceControlCode(message, "?");
            var messagePair = new KeyValuePair<string, string>(
                ResponseRootElementPath + "/message", messageString);
            response.Add(messagePair);

            // The log line uses the original, unreplaced message; OK results are logged at
            // information level and NG results at warning level.
            var log = "Action response: ";
            log += "result=" + Enum.GetName(typeof(ResultTypes), result);
            log += ", ";
            log += "function=" + function;
            log += ", ";
            log += "message=" + message;
            if (result == ResultTypes.OK)
            {
                Log.Information(log);
            }
            else
            {
                Log.Warning(log);
            }

            return response;
        }

        /// <summary>
        /// レスポンス情報を作成します。
        /// </summary>
        /// <returns></returns>
        private IList<KeyValuePair<string, string>> CreateResponse()
        {
            // These four root attributes come first in every response. In redirect URLs all of
            // them except productVersion are dropped, because CreateRedirectUrl skips names
            // starting with @ after renaming productVersion.
            var response = new List<KeyValuePair<string, string>>();
            var pair = new KeyValuePair<string, string>(
                ResponseRootElementPath + "/@version", ResponseFormatVersion);
            response.Add(pair);

            pair = new KeyValuePair<string, string>(
                ResponseRootElementPath + "/@productName", Application.ProductName);
            response.Add(pair);

            pair = new KeyValuePair<string, string>(
                ResponseRootElementPath + "/@productVersion", Application.ProductVersion);
            response.Add(pair);

            // Local time with its UTC offset; zzz writes the offset as sign, hours and minutes,
            // such as +09:00.
            var dateTimeString = DateTime.Now.ToString(
                XmlDateTimeFormat, CultureInfo.InvariantCulture);
            pair = new KeyValuePair<string, string>(
                ResponseRootElementPath + "/@creationTime", dateTimeString);
            response.Add(pair);

            return response;
        }

        /// <summary>
        /// Maps the protocol to the status code type attribute: only Status3Lapin gives "lapin",
        /// every other value, Status3 and Status4 included, gives "standard".
        /// </summary>
        private static string GetProtocolTypeString(PrinterProtocolType protocol)
        {
            string value;
            switch (protocol)
            {
                case PrinterProtocolType.Status3Lapin:
                    value = "lapin";
                    break;
                default:
                    value = "standard";
                    break;
            }
            return value;
        }

        /// <summary>
        /// 指定された各要素のマップの内容に、指定された出力形式を用いて、HTTPレスポンスを完了させます。
        /// </summary>
        /// <param name="result">結果の種別：成功<code>OK</code>／失敗<code>NG</code></param>
        /// <param name="responses">出力される情報のキー＝パターン名／値＝出力する情報</param>
        private void Output(ResultTypes result, IList<KeyValuePair<string, string>> responses)
        {
            string redirectUrl;
            string htmlText;
            string styleSheetText;
            // OK reads the __success_ parameters and NG the __failure_ ones;
            // NameValueCollection.Get returns null for an absent key, so that choice falls
            // through, but a present empty value still selects its branch.
            switch (result)
            {
                case ResultTypes.OK:
                    redirectUrl = mParameters.Get(ParameterNameSuccessRedirectUrl);
                    htmlText = mParameters.Get(ParameterNameSuccessHtmlText);
                    styleSheetText = mParameters.Get(ParameterNameSuccessXslText);
                    break;
                case ResultTypes.NG:
                    redirectUrl = mParameters.Get(ParameterNameFailureRedirectUrl);
                    htmlText = mParameters.Get(ParameterNameFailureHtmlText);
                    styleSheetText = mParameters.Get(ParameterNameFailureXslText);
                    break;
                default:
                    redirectUrl = null;
                    htmlText = null;
                    styleSheetText = null;
                    break;
            }

            // Exactly one branch runs, in the order redirect, HTML template, XSL, plain XML; only
            // the first non-null choice is used.
            if (redirectUrl != null)
            {
                try
                {
                    var response = CreateRedirectUrl(responses, redirectUrl);
                    // HttpListenerResponse.Redirect sets the Location header and a redirect
                    // status, so the data reaches the client only through the query string.
                    mHttpResponse.Redirect(response);
                }
                catch (Exception e)
                {
                    // Each branch logs a failure and rethrows it wrapped in HttpResponseException,
                    // so the caller sees one exception type for all four renderings.
                    var message = "Failed to output http redirect response.";
                    Log.Error(message, e);
                    throw new HttpResponseException(message, e);
                }
            }
            else if (htmlText != null)
            {
                try
                {
                    var response = ReplaceHtml(responses, htmlText);
                    // The template result is encoded as UTF-8 to match the declared content
                    // encoding, and ContentLength64 is set from the byte count before writing.
                    mHttpResponse.StatusCode = 200;
                    mHttpResponse.ContentType = "text/html";
                    mHttpResponse.ContentEncoding = Encoding.UTF8;
                    var responseBytes = Encoding.UTF8.GetBytes(response);
                    mHttpResponse.ContentLength64 = responseBytes.Length;
                    mHttpResponse.OutputStream.Write(responseBytes, 0, responseBytes.Length);
                }
                catch (Exception e)
                {
                    var message = "Failed to output http response with html.";
                    Log.Error(message, e);
                    throw new HttpResponseException(message, e);
                }
            }
            else if (styleSheetText != null)
            {
                try
                {
                    Encoding encoding;
                    // The stylesheet's output settings decide the encoding, which is passed back
                    // so the header matches the bytes produced.
                    var responseBytes = TransformXsl(responses, styleSheetText, out encoding);
                    mHttpResponse.StatusCode = 200;
                    mHttpResponse.ContentType = "text/html";
                    mHttpResponse.ContentEncoding = encoding;
                    mHttpResponse.ContentLength64 = responseBytes.Length;
                    mHttpResponse.OutputStream.Write(responseBytes, 0, responseBytes.Length);
                }
                catch (Exception e)
                {
                    var message = "Failed to output http response with xsl transformed html.";
                    Log.Error(message, e);
                    throw new HttpResponseException(message, e);
                }
            }
            else
            {
                try
                {
                    var response = CreateXml(responses);
                    mHttpResponse.StatusCode = 200;
                    // Only the plain XML reply carries the Access-Control-Allow-Origin header,
                    // letting browser scripts from any origin read it; the redirect, HTML and XSL
                    // replies do not set it.
                    mHttpResponse.Headers.Add("Access-Control-Allow-Origin", "*");
                    mHttpResponse.ContentType = "text/xml";

                    // UTF-8 bytes match the encoding named in the declaration that CreateXml
                    // writes.
                    var responseBytes = Encoding.UTF8.GetBytes(response);
                    mHttpResponse.ContentLength64 = responseBytes.Length;
                    mHttpResponse.OutputStream.Write(responseBytes, 0, responseBytes.Length);
                }
                catch (Exception e)
                {
                    var message = "Failed to output http response with xml.";
                    Log.Error(message, e);
                    throw new HttpResponseException(message, e);
                }
            }
        }

        /// <summary>
        /// 指定された各要素のマップの内容とリダイレクトURLのテキストから、レスポンスのURL文字列を作成して返します。
        /// </summary>
        /// <param name="responses">出力される情報</param>
        /// <param name="redirectUrl">レスポンスのURL文字列のベース（リダイレクトURL）</param>
        /// <returns>指定された情報とURL文字列ベースから作成された文字列</returns>
        private string CreateRedirectUrl(IList<KeyValuePair<string, string>> responses,
                                         string redirectUrl)
        {
            var buffer = new StringBuilder();
            // start skips the 9-character root path and its slash, so
            // "/response/printer/@resolution" becomes "printer/@resolution" and then
            // "printer.@resolution".
            var start = ResponseRootElementPath.Length + 1;
            foreach (var map in responses)
            {
                var name = map.Key;
                name = name.Substring(start);
                name = name.Replace('/', '.');

                var value = map.Value;
                // Null values become empty strings, so such a key still appears as "name=" rather
                // than being omitted.
                if (value == null)
                {
                    value = String.Empty;
                }
                // Root attributes become names like "@version"; productVersion is renamed so it
                // passes the @ filter below, and the other root attributes are dropped. Nested
                // attributes such as printer.@resolution do not start with @ and are kept.
                if (name == "@productVersion")
                {
                    name = "productVersion";
                }

                if (name.StartsWith("@"))
                {
                    continue;
                }

                if (buffer.Length <= 0)
                {
                    var separator = GetUrlSeparatorToRedirectUrl(redirectUrl);
                    if (separator != null)
                    {
                        buffer.Append(separator);
                    }
                }
                else
                {
                    buffer.Append("&");
                }

                // HttpUtility.UrlEncode writes spaces as "+", which is then rewritten as "%20"; a
                // literal plus in the data was already encoded as %2b, so only spaces change.
                // Brackets in indexed names are percent-encoded as well.
                var encodedName = HttpUtility.UrlEncode(name, Encoding.UTF8);
                var encodedValue = HttpUtility.UrlEncode(value, Encoding.UTF8);

                encodedName = encodedName.Replace("+", "%20");
                encodedValue = encodedValue.Replace("+", "%20");

                buffer.Append(encodedName + "=" + encodedValue);
            }

            var url = redirectUrl + buffer;
            return url;
        }

        /// <summary>
        /// 指定された各要素のマップの内容とHTMLの置換え対象のテキストから、置き換え後のHTMLのテキストを作成して返します。
        /// </summary>
        /// <param name="responses">出力される情報</param>
        /// <param name="htmlText">置換え対象のテキスト</param>
        /// <returns>指定された情報と置換え対象のテキストから作成またはそのままのHTMLのテキスト</returns>
        private string ReplaceHtml(IList<KeyValuePair<string, string>> responses,
                                   string htmlText)
        {
            // The lookup keeps the first value for each key; later duplicates, such as repeated
            // unindexed /format keys, are ignored.
            var map = new Dictionary<string, string>();
            foreach (var kv in responses)
            {
                if (!map.ContainsKey(kv.Key))
                {
                    map.Add(kv.Key, kv.Value);
                }
            }

            var replacementMap = new Dictionary<string, string>();
            var start = 0;
            // Scans the template left to right for <%= ... %> tags; the loop ends when no further
            // start tag, or no end tag after it, is found, leaving an unterminated tag as plain
            // text.
            while (start >= 0)
            {
                const string startTag = "<%=";
                const string endTag = "%>";

                int tagStart = htmlText.IndexOf(startTag, start);
                int tagEnd;
                if (tagStart < 0)
                {
                    tagEnd = -1;
                }
                else
                {
                    tagEnd = htmlText.IndexOf(endTag, tagStart);
                    if (tagEnd >= 0)
                    {
                        tagEnd += endTag.Length;
                    }
                }

                if (tagStart >= 0 && tagEnd >= 0)
                {
                    // replacementTarget is the whole tag including its delimiters, and varName is
                    // the text between them.
                    var replacementTarget = htmlText.Substring(tagStart, tagEnd - tagStart);
                    var varName = replacementTarget.Substring(
                        startTag.Length,
                        replacementTarget.Length - endTag.Length - startTag.Length);
                    varName = varName.Trim();

                    // 指定された要素名の形式にする
                    varName = varName.Replace('.', '/');
                    // A tag written as <%= response.printer %> becomes the key /response/printer,
                    // so template names must include the response root.
                    varName = "/" + varName;

                    string replacementValue;
                    if (map.ContainsKey(varName))
                    {
                        replacementValue = map[varName];
                    }
                    else
                    {
                        replacementValue = null;
                    }

                    // Fallback for attributes written like elements: /response/format[0]/name is
                    // retried as /response/format[0]/@name. A stored null value also triggers this
                    // retry. A name with a single segment such as /response has pos 0 and is not
                    // retried.
                    if (replacementValue == null)
                    {
                        // 属性を要素として記述した場合に対応させる
                        var pos = varName.LastIndexOf('/');
                        if (pos > 0)
                        {
                            var className = varName.Substring(0, pos + 1) + "@" +
                                            varName.Substring(pos + 1);

                            if (map.ContainsKey(className))
                            {
                                replacementValue = map[className];
                            }
                        }
                    }

                    // Each distinct tag text is resolved once; identical tags elsewhere in the
                    // page share that result.
                    if (!replacementMap.ContainsKey(replacementTarget))
                    {
                        replacementMap.Add(replacementTarget, replacementValue);
                    }

                    // Scanning resumes after the end tag, so tags are never read as overlapping.
                    start = tagEnd;
                }
                else
                {
                    start = -1;
                }
            }

            // Each tag text is replaced everywhere it occurs; unresolved tags are replaced with
            // empty text rather than left in the page.
            var replacedHtmlText = htmlText;
            foreach (var key in replacementMap.Keys)
            {
                var value = replacementMap[key];
                if (value == null)
                {
                    value = String.Empty;
                }
                replacedHtmlText = replacedHtmlText.Replace(key, value);
            }

            return replacedHtmlText;
        }


        
        /// <summary>
        /// 指定された各要素のマップの内容とスタイルシートのテキストから、変換結果のテキストを作成して返します。
        /// </summary>
        /// <param name="responses">出力される情報</param>
        /// <param name="styleSheetText">スタイルシートのテキスト</param>
        /// <param name="encoding">エンコーディングの出力先</param>
        /// <returns>XML形式の文字列</returns>
        private byte[] TransformXsl(IList<KeyValuePair<string, string>> responses,
                                    string styleSheetText,
                                    out Encoding encoding)
        {
            // The stylesheet is applied to the same XML the plain XML reply would send.
            var xmlString = CreateXml(responses);
            // Trimming matters because an XML declaration is only valid at the very start of a
            // document, so leading whitespace in the parameter would make loading fail.
            var styleSheetString = styleSheetText.Trim();
            using (var stringReaderX = new StringReader(styleSheetString))
            using (var readerX = XmlReader.Create(stringReaderX))
            {
                // The stylesheet is compiled from the request text on each call; nothing is kept
                // between calls.
                var xslt = new System.Xml.Xsl.XslCompiledTransform();
                xslt.Load(readerX);

                using (var stringReaderD = new StringReader(xmlString))
                using (var readerD = XmlReader.Create(stringReaderD))
                {
                    var outputStream = new MemoryStream();
                    using (var writer = XmlWriter.Create(outputStream, xslt.OutputSettings))
                    {
                        xslt.Transform(readerD, writer);
                        // Flushing before ToArray puts all transformed output into the memory
                        // stream, and the encoding is read while the writer is still open.
                        writer.Flush();
                        var bytes = outputStream.ToArray();
                        encoding = writer.Settings.Encoding;
                        return bytes;
                    }
                }
            }
        }

        /// <summary>
        /// 指定された各要素のマップの内容からXML形式の文字列を作成し、作成された文字列を返します。
        /// </summary>
        /// <param name="responseMap">内容を格納したマップ</param>
        /// <returns>XML形式の文字列</returns>
        private string CreateXml(IList<KeyValuePair<string, string>> responseMap)
        {
            // Null values become empty strings before being handed to the path tree, and the pairs
            // are added in list order; the tree then writes itself after a UTF-8 XML declaration.
            var rootElement = new XmlIndexedPathElement(ResponseRootElementPath);
            foreach (var map in responseMap)
            {
                var key = map.Key;
                var value = map.Value;
                if (value == null)
                {
                    value = String.Empty;
                }
                rootElement.Add(key, value);
            }

            var buffer = new StringBuilder();
            buffer.Append("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n");
            rootElement.write(buffer, "");
            var response = buffer.ToString();
            return response;
        }

        /// <summary>
        /// 指定されたリダイレクトURLを作成するのに使われるセパレータ文字列を取得して返します。
        /// </summary>
        /// <param name="redirectUrl">リダイレクトURL</param>
        /// <returns></returns>
        private static string GetUrlSeparatorToRedirectUrl(string redirectUrl)
        {
            string value;
            // Returns null when the URL already ends with ? or &, "&" when it already contains a
            // query, and "?" otherwise.
            if (!redirectUrl.EndsWith("?") && !redirectUrl.EndsWith("&"))
            {
                var idx = redirectUrl.IndexOf('?');
                if (idx < 0)
                {
                    value = "?";
                }
                else
                {
                    value = "&";
                }
            }
            else
            {
                value = null;
            }
            return value;
        }

        /// <summary>
        /// 指定された文字列に含まれる制御文字を置き換え文字列で置き換えて返します。制御文字とは次のものとします。
        /// U+0000 ～ U+0008
        /// U+000B
        /// U+000C
        /// U+000E ～ U+001F
        /// </summary>
        /// <param name="sourceString">制御文字が含まれる場合がある指定された文字列</param>
        /// <param name="replacement">指定された文字列に含まれる制御文字を置き換えるための文字列</param>
        /// <returns>指定された文字列に含まれる制御文字が置き換えられた文字列</returns>
        private static string ReplaceControlCode(string sourceString, string replacement)
        {
            var resultBuffer = new StringBuilder();
            var charArray = sourceString.ToCharArray();
            var i = 0;
            while (i < charArray.Length)
            {
                // A valid surrogate pair is copied as a unit and the index advances by two; a lone
                // surrogate is treated as a single character and copied.
                var twoCharacters = (i + 1 < charArray.Length)
                                        ? Char.IsSurrogatePair(charArray[i], charArray[i + 1])
                                        : false;
                var removePassed = twoCharacters
                                       ? false
                                       : (charArray[i] >= 0x0000 && charArray[i] <= 0x001f)
                                             ? !(charArray[i] == '\t'
                                                 || charArray[i] == '\n'
                                                 || charArray[i] == '\r')
                                             : false;
                if (removePassed)
                {
                    resultBuffer.Append(replacement);
                }
                else
                {
                    resultBuffer.Append(charArray[i]);
                    if (twoCharacters)
                    {
                        resultBuffer.Append(charArray[i + 1]);
                    }
                }

                i += (twoCharacters) ? 2 : 1;
            }
            return resultBuffer.ToString();
        }
    }
}
