/*
 * Answers a format-list HTTP request: HandleAction resolves a format archive index through
 * GetIndex, copies its formats into a list, and writes one response carrying a result code, a
 * message, printer details and the formats. GetIndex takes the archive from one source: an
 * attached file, a download from a URL, or the registry's default archive. It rejects a request
 * that names both an attachment and a URL. In HandleAction, a ParameterException or
 * FileVersionException from GetIndex, a null index, and any failure while listing formats all
 * become an NG result with a message instead of an exception. Failures while writing the response
 * are rethrown or wrapped as HttpResponseException.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Net;

using Telrivia.SmaPri.Driver.Formats;
using Telrivia.SmaPri.Utility;

namespace Telrivia.SmaPri.Driver.Handlers
{
    /// <summary>
    /// フォーマット一覧のhttp要求を処理をするクラスです。
    /// </summary>
    internal class FormatHandler : IActionHandler
    {
        /// <summary>
        /// フォーマット書庫ファイルの添付パラメータ名を定義します。
        /// </summary>
        public const string ParameterNameFormatArchiveAttach = "__format_archive_attach";

        /// <summary>
        /// フォーマット書庫ファイルのURLパラメータ名を定義します。
        /// </summary>
        public const string ParameterNameFormatArchiveUrl = "__format_archive_url";

        /// <summary>
        /// フォーマット書庫ファイルの更新パラメータ名を定義します。
        /// </summary>
        public const string ParameterNameFormatArchiveUpdate = "__format_archive_update";

        // フォーマット書庫ファイルの更新指定（更新しない指定）を表す文字列を定義します。
        private const string FormatArchiveUpdateNoUpdate = "noUpdate";

        // フォーマット書庫ファイルの更新指定（フォーマット書庫ファイルを常に更新する指定）を表す文字列を定義します。
        private const string FormatArchiveUpdateUpdate = "update";

        // フォーマット書庫ファイルの更新指定（エラーが発生してもエラーにしない指定）を表す文字列を定義します。
        private const string FormatArchiveUpdateUpdateWithoutError = "updateWithoutError";

        // フォーマット書庫ファイルのアップデートのデフォルト値を定義します。
        private const string DefaultValueFormatArchiveUpdate = FormatArchiveUpdateNoUpdate;

        /// <summary>
        /// Archive registry passed in at construction and shared by every request this handler
        /// serves; GetIndex either registers an uploaded or downloaded archive into it or asks it
        /// for its default index.
        /// </summary>
        private RegisteredFormat mRegisteredFormat;

        public FormatHandler(RegisteredFormat registeredFormat)
        {
            mRegisteredFormat = registeredFormat;
        }


        /// <summary>
        /// フォーマット一覧のhttp要求が送信された場合の処理を行います。
        /// 戻り値として返すレスポンスの形式を整形し、
        /// HttpListenerResponse.OutputStreamにレスポンスを返します。
        /// </summary>
        /// <param name="path">フォーマット一覧の処理を実行するコマンド。</param>
        /// <param name="parameters">フォーマット一覧を実行する際のパラメータ情報。</param>
        /// <param name="attachedFiles">添付ファイル。</param>
        /// <param name="httpResponse">フォーマット一覧のレスポンス用クラス。</param>
        public void HandleAction(string path, NameValueCollection parameters, IDictionary<string, FileInfo> attachedFiles, HttpListenerResponse httpResponse)
        {
            // Stays empty unless listing succeeds, so every error response carries an empty format
            // array.
            List<Format> resultList = new List<Format>();
            Response.ResultTypes errResult;
            string errMessage;
            Index index;
            try
            {
                // allowOverride is true here and is used only on the URL path, where it is passed
                // on to the registry's download registration.
                index = GetIndex(parameters, attachedFiles, mRegisteredFormat, true);
                // A null index is not an exception; it is reported as NG with the
                // no-archive-registered message, and the response then carries no printer details.
                if (index == null)
                {
                    errResult = Response.ResultTypes.NG;
                    errMessage = Driver.Strings.ErrorMessages.NoFormatArchiveRegistered;
                }
                else
                {
                    try
                    {
                        // テーブルから取得したフォーマットの一覧をリストに追加します。
                        errResult = Response.ResultTypes.OK;
                        // Set before GetFormats runs; the catch below overwrites both values if
                        // listing throws, so SUCCESSFUL is sent only when the formats were added
                        // to the list.
                        errMessage = "SUCCESSFUL";
                        IList<Format> list = index.GetFormats();
                        resultList.AddRange(list);
                    }
                    catch (Exception ex)
                    {
                        errResult = Response.ResultTypes.NG;
                        errMessage = Driver.Strings.ErrorMessages.FailedToLoadFormat;
                        // The inner exception text is appended in parentheses only when it is
                        // non-empty, e.g. a message "bad entry" yields the localized load-failure
                        // text followed by " (bad entry)".
                        string exMessage = ex.Message;
                        if (!string.IsNullOrEmpty(exMessage))
                        {
                            errMessage += " (" + exMessage + ")";
                        }
                    }
                }
            }
            catch (ParameterException ex)
            {
                errResult = Response.ResultTypes.NG;
                errMessage = Response.GetExceptionMessage(ex);
                // Cleared so that index is definitely assigned on every path into the output block
                // below, which then sends empty printer details.
                index = null;
            }
            catch (FileVersionException ex)
            {
                errResult = Response.ResultTypes.NG;
                errMessage = Response.GetExceptionMessage(ex);
                index = null;
            }

            // http要求に対する応答を出力します。
            try
            {
                string printerType;
                int resolution;
                string sbplVersion;
                // Without an index the response gets a null printer type, a null SBPL version and
                // a resolution of 0.
                if (index == null)
                {
                    printerType = null;
                    resolution = 0;
                    sbplVersion = null;
                }
                else
                {
                    printerType = index.PrinterType;
                    resolution = index.Resolution;
                    sbplVersion = index.SbplVersion;
                }
                Response response = new Response(parameters,httpResponse);
                Format[] resultArray = resultList.ToArray();
                response.Output(errResult, path, errMessage, printerType, resolution, sbplVersion, resultArray);
            }
            catch (IOException)
            {
                // IOException and HttpResponseException reach the caller unchanged; any other
                // failure while writing is logged and wrapped below.
                throw;
            }
            catch (HttpResponseException)
            {
                throw;
            }
            catch (Exception ex)
            {
                // The message names the runtime class, e.g. "Failed to output http response.
                // (FormatHandler)", and the same text goes to the log and to the wrapping
                // exception.
                Type type = this.GetType();
                string logMessage = "Failed to output http response. (" + type.Name + ")";
                Log.Error(logMessage,ex);
                throw new HttpResponseException(logMessage,ex);
            }
        }

        /// <summary>
        /// フォーマット書庫ファイルのパラメータを解析してインデックスを取得します。
        /// </summary>
        /// <param name="parameters">フォーマット一覧を実行する際のパラメータ情報。</param>
        /// <param name="attachedFiles">添付ファイル。</param>
        /// <param name="registeredFormat">ドライバに登録されたフォーマット書庫を操作する機能を提供します。</param>
        /// <param name="allowOverride">既存のフォーマット書庫ファイルを上書きする場合は true、上書きしない場合は false を指定します。</param>
        /// <returns>ドライバが取得したフォーマットを基に作成されたインデックスを返します。</returns>
        /// <exception cref="ParameterException">パラメータにフォーマット書庫ファイルのURLが指定された場合にURLからフォーマット書庫ファイルをダウンロードできない場合にスローされます。</exception>
        /// <exception cref="ParameterExclusiveException">パラメータに複数のフォーマット書庫ファイルが指定された場合にスローされます。</exception>
        /// <exception cref="FileVersionException">フォーマット書庫ファイルのバージョンに矛盾がある場合にスローされます。</exception>
        public static Index GetIndex(NameValueCollection parameters, IDictionary<string, FileInfo> attachedFiles, RegisteredFormat registeredFormat, bool allowOverride)
        {
            // 添付ファイルを取得します。
            FileInfo attachedFile;
            // A missing key means no attachment; the dictionary indexer is used only after
            // ContainsKey confirms the key exists.
            if (attachedFiles.ContainsKey(ParameterNameFormatArchiveAttach))
            {
                attachedFile = attachedFiles[ParameterNameFormatArchiveAttach];
            }
            else
            {
                attachedFile = null;
            }
            if (attachedFile != null)
            {
                // A zero-length upload counts as no attachment, so an empty file field falls
                // through to the URL or default path instead of failing registration.
                if (attachedFile.Length <= 0)
                {
                    attachedFile = null;
                }
            }

            // URLを取得します。
            string url = parameters.Get(ParameterNameFormatArchiveUrl);

            // 添付ファイルとURLが指定された場合はエラーとします。
            if ((attachedFile != null) && !string.IsNullOrEmpty(url))
            {
                // Raised before anything is registered or downloaded; an empty URL value counts as
                // absent, so an attachment together with an empty URL parameter is accepted.
                throw new ParameterExclusiveException(ParameterNameFormatArchiveAttach, ParameterNameFormatArchiveUrl);
            }

            // フォーマット書庫のインデックスを取得します。
            Index index;

            // 添付ファイルが指定された場合は、この添付ファイルを基の書庫ファイルを登録して
            // インデックスを作成して返します。
            if (attachedFile != null)
            {
                try
                {
                    // A FileVersionException passes through unchanged so the caller can report the
                    // version mismatch; any other registration failure is logged and wrapped as a
                    // ParameterException naming the attachment parameter.
                    index = registeredFormat.RegisterFormatArchive(attachedFile);
                }
                catch (FileVersionException ex)
                {
                    throw ex;
                }
                catch (Exception ex)
                {
                    Log.Error("Attached format archive file can not be registered.",ex);
                    throw new ParameterException(ParameterNameFormatArchiveAttach, ex);
                }
            }
            else if (!string.IsNullOrEmpty(url))
            {
                // URLが指定された場合は、このURLからダウンロードした書庫ファイルを基に
                // インデックスを作成して返します。
                try
                {
                    // new Uri throws UriFormatException for a malformed or relative string, which
                    // the catch below turns into a ParameterException with the malformed-URL
                    // message.
                    Uri uri = new Uri(url);
                    // The update mode is read only on this URL path, and an invalid value throws a
                    // ParameterException before any download starts.
                    RegisteredFormat.FormatUpdateType formatUpdateType = GetFormatUpdateType(parameters);
                    index = registeredFormat.RegisterFormatArchive(uri, allowOverride, formatUpdateType);
                }
                catch (ParameterException ex)
                {
                    // Catch order matters: ParameterException and FileVersionException pass
                    // through as they are, UriFormatException and IOException get specific
                    // messages, and the last catch wraps everything else as a ParameterException
                    // for the URL parameter.
                    throw ex;
                }
                catch (FileVersionException ex)
                {
                    throw ex;
                }
                catch (UriFormatException ex)
                {
                    Log.Error("Command specified url can not be downloaded. (" + url + ")", ex);
                    throw new ParameterException(ParameterNameFormatArchiveUrl, Strings.ErrorMessages.MalformedUrl, ex);
                }
                catch (IOException ex)
                {
                    Log.Error("Format archive file specified url can not be downloaded. (" + url + ")", ex);
                    // The URL is inserted into the localized download-failure text, so the
                    // caller's message shows which address could not be fetched.
                    string message = string.Format(CultureInfo.InvariantCulture, Strings.ErrorMessages.FailedToDownload, url);
                    throw new ParameterException(ParameterNameFormatArchiveUrl, message, ex);
                }
                catch (Exception ex)
                {
                    Log.Error("Format archive file specified url can not be registered. (" + url + ")", ex);
                    throw new ParameterException(ParameterNameFormatArchiveUrl, ex);
                }
            }
            else
            {
                // 添付ファイルもURLも指定されなかった場合には、
                // デフォルトのフォーマット書庫ファイルを基にインデックスを作成して返します。
                index = registeredFormat.GetIndex();
            }

            // The index is returned as the chosen branch produced it, with no null check;
            // HandleAction treats a null result as no archive being registered.
            return index;
        }

        
        // フォーマット書庫ファイルの更新パラメータから更新指定の列挙を取得します。
        private static RegisteredFormat.FormatUpdateType GetFormatUpdateType(NameValueCollection parameters)
        {
            RegisteredFormat.FormatUpdateType value;
            string update = parameters.Get(ParameterNameFormatArchiveUpdate);
            // A missing or empty value falls back to noUpdate, so a URL request without this
            // parameter takes the NoUpdate mode.
            if (string.IsNullOrEmpty(update))
            {
                update = DefaultValueFormatArchiveUpdate;
            }

            // Matching is ordinal and ignores case, so "UPDATE" selects Update; any other value,
            // e.g. "always", throws a ParameterException whose message lists the three accepted
            // strings.
            if (string.Compare(update, FormatArchiveUpdateNoUpdate, StringComparison.OrdinalIgnoreCase) == 0)
            {
                value = RegisteredFormat.FormatUpdateType.NoUpdate;
            }
            else if (string.Compare(update, FormatArchiveUpdateUpdate, StringComparison.OrdinalIgnoreCase) == 0)
            {
                value = RegisteredFormat.FormatUpdateType.Update;
            }
            else if (string.Compare(update, FormatArchiveUpdateUpdateWithoutError, StringComparison.OrdinalIgnoreCase) == 0)
            {
                value = RegisteredFormat.FormatUpdateType.UpdateWithoutError;
            }
            else
            {
                string message = string.Format(Strings.ErrorMessages.InvalidEnumParameter3, FormatArchiveUpdateNoUpdate, FormatArchiveUpdateUpdate, FormatArchiveUpdateUpdateWithoutError);
                throw new ParameterException(ParameterNameFormatArchiveUpdate, message);
            }
            return value;
        }
    }
}
