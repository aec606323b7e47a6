/*
 * Takes a printer command from the request and sends it. The command either comes inline, as text
 * with an escape character turned into ESC or as Base64, or is downloaded from a URL. It is split
 * into command blocks and sent through a CommandWriter, straight to the printer or as a spool job.
 * For a Driver destination a PrinterDriver is created, direct mode is off, and the driver is
 * disposed after the send. Parameter, driver, connection and status errors become an NG result,
 * not an exception. The reply carries the result alone for the spooler path, or adds the printer
 * protocol and last status code.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Collections.Specialized;
using System.Globalization;
using System.Text;
using Telrivia.Printers;
using Telrivia.SmaPri.Driver.Printers;
using Telrivia.SmaPri.Driver.Spoolers;
using Telrivia.SmaPri.Driver.Utility;
using Telrivia.SmaPri.Utility;

namespace Telrivia.SmaPri.Driver.Handlers
{
  internal class PrinterSendCommandHandler : IActionHandler
  {
    #region フィールド

    // パラメータ名
    private const string ParameterNameCommand = "__command";
    /// <summary>
    /// __command and __command_url are mutually exclusive, and exactly one of them must be
    /// non-empty.
    /// </summary>
    private const string ParameterNameCommandUrl = "__command_url";
    private const string ParameterNameEscapeCharacter = "__escape_character";
    /// <summary>
    /// The caret default applies only when the parameter is absent; an empty value turns escape
    /// replacement off.
    /// </summary>
    private const string DefaultEscapeCharacter = "^";
    /// <summary>
    /// Matched case-insensitively, and an absent or empty value means text.
    /// </summary>
    private const string ParameterNameEncoding = "__encoding";
    private const string EncodingTypeText = "text";
    private const string EncodingTypeBase64 = "base64";
    /// <summary>
    /// Matched case-insensitively; an absent or unknown value selects normal mode instead of being
    /// rejected.
    /// </summary>
    private const string ParameterNameMode = "__mode";
    private const string ModeTypeNormal = "normal";
    private const string ModeTypeDirect = "direct";
    /// <summary>
    /// Optional boolean, checked against the printer's CRC setting in IsTcCharacter.
    /// </summary>
    private const string ParameterNameTcCharacter = "__tc_character";

    // Multi LABELIST web engineデータファイルタイトル
    private const string MultiLabelistWebEngineRestServiceFileTitle = "Multi LABELIST Client Tool File";


    // 制御文字

    protected const byte Stx = 0x02;
    /// <summary>
    /// STX and ETX are stripped only when they frame a command at both ends; see RemoveStxEtx.
    /// </summary>
    protected const byte Etx = 0x03;

    /// <summary>
    /// Shared connection passed to the CommandWriter and read for the connected printer and its CRC
    /// setting.
    /// </summary>
    private PrinterConnection mPrinterConnection;

    #endregion

    #region コンストラクタ
    public PrinterSendCommandHandler(PrinterConnection printerConnection)
    {
      this.mPrinterConnection = printerConnection;
    }
    #endregion

    #region IActionHandler メンバ

    public void HandleAction(
      string path,
      NameValueCollection parameters,
      IDictionary<string, FileInfo> attachedFiles,
      HttpListenerResponse httpResponse)
    {
      Response.ResultTypes resultType;
      string resultMessage;

      Printer printer;
      int statusCode;
      PrinterProtocolType protocolType;

      // Chooses the reply shape: true leaves out protocol and status code. It is also set when
      // creating the printer driver fails.
      bool useSpooler = false;

      // デフォルト設定
      var userDefaults = UserDefaults.StandardUserDefaults;

      try
      {
        PrinterDriver spooler;
        // Only a Driver destination creates a PrinterDriver; a PrinterDriverException thrown here
        // is caught by the outer handler and reported as NG.
        if (userDefaults.DestinationType == DestinationType.Driver)
        {
          spooler = PrinterDriver.Create(userDefaults.PrinterDriverName);
        }
        else
        {
          spooler = null;
        }

        // The inner try makes sure the driver is disposed after the send, whatever happens, while
        // exceptions still reach the outer catches.
        try
        {
          useSpooler = (spooler != null);

          // プリンタコマンドを取得する
          IList<byte[]> printerCommandList = PrinterSendCommandHandler.GetPrinterCommand(parameters);

          // 印刷前ステータスチェック
          var checkStatusBeforePrint = FormatPrintHandler.GetCheckStatusBeforePrint(parameters, this.mPrinterConnection, userDefaults);

          // 印刷後ステータスチェック
          var checkStatusAfterPrint = FormatPrintHandler.GetCheckStatusAfterPrint(parameters, this.mPrinterConnection, userDefaults);

          // ダイレクトモードか
          bool printDiretly;
          // With a spooler the request's __mode is ignored; it matters only when sending over the
          // printer connection.
          if (spooler == null)
          {
            printDiretly = IsDirectMode(parameters);
          }
          else
          {
            printDiretly = false;
          }

          // tc文字
          object tcCharacter = IsTcCharacter(parameters, mPrinterConnection, userDefaults);

          // スプーラ
          var commandWriter = new CommandWriter(this.mPrinterConnection, spooler, 1);
          // Parameter errors from the steps above are thrown before the CommandWriter exists, so a
          // bad request sends nothing to the printer.
          try
          {
            // コマンド生成・パケット出力
            bool printerConnected;
            if (printDiretly)
            {
              printerConnected = commandWriter.WritePrintCommandToPrinter(printerCommandList, tcCharacter, checkStatusBeforePrint, false, checkStatusAfterPrint);
            }
            else
            {
              // ジョブ名を取得する
              string jobName = FormatPrintHandler.GetSpoolerJobName(parameters);

              printerConnected = commandWriter.WritePrintCommand(jobName, printerCommandList, tcCharacter, checkStatusBeforePrint, false, checkStatusAfterPrint);
            }

            // A false result still ends normally, with NG and a message built from the writer's
            // last printer status.
            if (printerConnected)
            {
              resultType = Response.ResultTypes.OK;
              resultMessage = "SUCCESSFUL";
            }
            else
            {
              resultType = Response.ResultTypes.NG;
              resultMessage = PrinterStatusHandler.GetStatusMessage(commandWriter.LastPrinterStatus);
            }
          }
          catch (PrinterConnectionException ex)
          {
            // Errors raised while sending become an NG result with a message, so the client gets a
            // normal reply rather than an HTTP failure.
            resultType = Response.ResultTypes.NG;
            resultMessage = ex.Message;
          }
          catch (PrinterStatusException ex)
          {
            resultType = Response.ResultTypes.NG;
            resultMessage = PrinterStatusHandler.GetStatusMessage(ex.PrinterStatus);
          }
          catch (Spoolers.PrintJobAlreadyDeletedException)
          {
            resultType = Response.ResultTypes.NG;
            resultMessage = Strings.ErrorMessages.PrintJobIsDeleted;
          }

          // The printer the writer actually used is preferred. If it is null, the connection's
          // connected printer and then the user defaults decide the reported protocol.
          printer = commandWriter.ConnectedPrinter;

          // プリンタステータスを取得する
          PrinterStatus status = commandWriter.LastPrinterStatus;
          // When no status was read, the status code is reported as 0.
          statusCode = (((object)status != null) ? status.StatusCode : 0);
        }
        finally
        {
          if (spooler != null)
          {
            spooler.Dispose();
          }
        }
      }
      catch (ParameterException ex)
      {
        // Parameter errors leave no printer and status 0, so the protocol is later taken from the
        // connection or the user defaults.
        resultType = Response.ResultTypes.NG;
        resultMessage = Response.GetExceptionMessage(ex);

        printer = null;
        statusCode = 0;
      }
      catch (PrinterDriverException ex)
      {
        resultType = Response.ResultTypes.NG;
        resultMessage = ex.Message;

        printer = null;
        statusCode = 0;

        // A failed driver creation is answered in the spooler shape, without protocol or status
        // code.
        useSpooler = true;
      }

      if ((object)printer == null)
      {
        printer = this.mPrinterConnection.ConnectedPrinter;
      }

      if ((object)printer == null)
      {
        // With no printer object at all, a factory built from the user defaults supplies the
        // protocol to report.
        PrinterFactory factory = new PrinterFactory(userDefaults);
        protocolType = factory.Protocol;
      }
      else
      {
        protocolType = printer.Protocol;
      }

      // レスポンス出力
      try
      {
        Response response = new Response(parameters, httpResponse);

        if (useSpooler)
        {
          response.Output(resultType, path, resultMessage);
        }
        else
        {
          response.Output(resultType, path, resultMessage, protocolType, statusCode);
        }
      }
      catch (System.IO.IOException)
      {
        throw;
      }
      catch (HttpResponseException)
      {
        throw;
      }
      catch (Exception ex)
      {
        // IOException and HttpResponseException are rethrown above as they are; anything else is
        // logged and wrapped in HttpResponseException.
        Type myType = this.GetType();
        string message = "Failed to output http response. (" + myType.Name + ")";

        Log.Error(message, ex);
        throw new HttpResponseException(message, ex);
      }
    }

    /// <summary>
    /// プリンタコマンドを取得する
    /// </summary>
    /// <param name="parameters">クエリパラメータ</param>
    /// <returns>コマンド一覧</returns>
    private static IList<byte[]> GetPrinterCommand(NameValueCollection parameters)
    {
      IList<byte[]> printerCommandList;

      var paramStr = parameters[ParameterNameCommand];
      var paramCmdUrl = parameters[ParameterNameCommandUrl];
      // Both parameters set throws ParameterExclusiveException, and neither set throws
      // ParameterNotSpecifiedOrException at the end.
      if (!string.IsNullOrEmpty(paramStr) && !string.IsNullOrEmpty(paramCmdUrl))
      {
        throw new ParameterExclusiveException(ParameterNameCommand, ParameterNameCommandUrl);
      }

      if (!string.IsNullOrEmpty(paramStr))
      {
        // エンコードの種類
        var paramEncoding = parameters[ParameterNameEncoding];
        if (string.IsNullOrEmpty(paramEncoding))
        {
          paramEncoding = EncodingTypeText;
        }

        byte[] bytes;
        if (string.Compare(paramEncoding, EncodingTypeText, true, CultureInfo.InvariantCulture) == 0)
        {
          // エスケープ文字
          string paramEscapeChar = parameters[ParameterNameEscapeCharacter];
          // Null means the parameter is absent and gets the caret default; an empty string is kept
          // and skips replacement.
          if (paramEscapeChar == null)
          {
            paramEscapeChar = DefaultEscapeCharacter;
          }

          var paramStr2 = paramStr;
          if (!string.IsNullOrEmpty(paramEscapeChar))
          {
            var esc = (char)27;
            // Every occurrence of the escape string becomes byte 27 (ESC). For example, with the
            // default caret, ^A100 becomes ESC A100.
            paramStr2 = paramStr.Replace(paramEscapeChar, esc.ToString());
          }

          try
          {
            // Text commands are encoded as Shift_JIS, and an encoding failure is reported as a bad
            // __command parameter.
            Encoding encoding = Encoding.GetEncoding("Shift_JIS");
            bytes = encoding.GetBytes(paramStr2);
          }
          catch (Exception ex)
          {
            throw new ParameterException(ParameterNameCommand, ex);
          }
        }
        else if (string.Compare(paramEncoding, EncodingTypeBase64, true, CultureInfo.InvariantCulture) == 0)
        {
          // Base64コードをバイナリにデコードする
          try
          {
            bytes = PrinterSendRawDataHandler.ToByteArrayFromBase64String(paramStr);
          }
          catch (Exception ex)
          {
            Log.Error("Command can not be decoded with base64.", ex);
            throw new ParameterException(ParameterNameCommand, Strings.ErrorMessages.InvalidBase64Parameter, ex);
          }
        }
        else
        {
          // Any encoding other than text or base64 is rejected with a message that names both
          // accepted values.
          var message = string.Format(Strings.ErrorMessages.InvalidEnumParameter2, EncodingTypeText, EncodingTypeBase64);
          throw new ParameterException(ParameterNameEncoding, message);
        }

        try
        {
          // Inline and downloaded data both go through AnalyzeCommand, and a parse failure is
          // logged and reported against the parameter that supplied the data.
          printerCommandList = PrinterSendCommandHandler.AnalyzeCommand(bytes);
        }
        catch (Exception ex)
        {
          Log.Error("Command analyze error. (" + paramStr + ")", ex);
          throw new ParameterException(ParameterNameCommand, Strings.ErrorMessages.FailedToAnalyzeCommand, ex);
        }
      }
      else if (!string.IsNullOrEmpty(paramCmdUrl))
      {
        byte[] bytes;
        try
        {
          // An invalid URL fails in the Uri constructor and maps to the malformed-URL message;
          // every other download failure maps to the failed-to-download message.
          var uri = new Uri(paramCmdUrl);
          bytes = UrlDownloader.DownloadFile(uri);
          Log.Information("Command specified url was downloaded. (" + paramCmdUrl + ")");
        }
        catch (UriFormatException ex)
        {
          Log.Error("Command specified url can not be downloaded. (" + paramCmdUrl + ")", ex);
          throw new ParameterException(ParameterNameCommandUrl, Strings.ErrorMessages.MalformedUrl, ex);
        }
        catch (Exception ex)
        {
          Log.Error("Command specified url can not be downloaded. (" + paramCmdUrl + ")", ex);

          var message = string.Format(CultureInfo.InvariantCulture, Strings.ErrorMessages.FailedToDownload, paramCmdUrl);
          throw new ParameterException(ParameterNameCommandUrl, message, ex);
        }

        try
        {
          printerCommandList = PrinterSendCommandHandler.AnalyzeCommand(bytes);
        }
        catch (Exception ex)
        {
          Log.Error("Command analyze error. (" + paramCmdUrl + ")", ex);

          var message = string.Format(CultureInfo.InvariantCulture, Strings.ErrorMessages.FailedToAnalyzeDownloadedCommand, paramCmdUrl);
          throw new ParameterException(ParameterNameCommandUrl, message, ex);
        }
      }
      else
      {
        // どちらのパラメータも指定されていないか誤っている
        throw new ParameterNotSpecifiedOrException(ParameterNameCommand, ParameterNameCommandUrl);
      }

      return printerCommandList;
    }

    /// <summary>
    /// ダイレクトモードか
    /// </summary>
    /// <param name="parameters">クエリパラメータ</param>
    /// <returns>ダイレクトモードならtrue、それ以外ならfalse</returns>
    public static bool IsDirectMode(NameValueCollection parameters)
    {
      // モード
      string paramMode = parameters[ParameterNameMode];
      // Only a case-insensitive match to direct returns true, and other values are never rejected.
      if (paramMode == null)
      {
        paramMode = ModeTypeNormal;
      }

      bool printDirectly;
      if (string.Compare(paramMode, ModeTypeNormal, true, CultureInfo.InvariantCulture) == 0)
      {
        printDirectly = false;
      }
      else if (string.Compare(paramMode, ModeTypeDirect, true, CultureInfo.InvariantCulture) == 0)
      {
        printDirectly = true;
      }
      else
      {
        printDirectly = false;
      }

      return printDirectly;
    }

    /// <summary>
    /// tc文字有無
    /// </summary>
    /// <param name="parameters">クエリパラメータ</param>
    /// <param name="printerConnection"></param>
    /// <param name="userDefaults"></param>
    /// <returns>tc文字有無</returns>
    public static object IsTcCharacter(NameValueCollection parameters, PrinterConnection printerConnection, UserDefaults userDefaults)
    {
      // tc文字
      string paramTcCharacter = parameters[ParameterNameTcCharacter];
      // Returned as object: null means not given or unparseable, otherwise a boxed bool.
      object tcCharacter;
      if (paramTcCharacter == null)
      {
        tcCharacter = null;
      }
      else
      {
        try
        {
          var paramStr = paramTcCharacter.ToLowerInvariant();
          // Values other than true or false fail to parse and are treated as not given instead of
          // raising an error.
          tcCharacter = bool.Parse(paramStr);
        }
        catch
        {
          tcCharacter = null;
        }

        // Only an explicit value is compared with the printer's CRC setting; null skips the check.
        if (tcCharacter != null)
        {
          // プリンタのCRC機能設定を取得する
          var printer = printerConnection.ConnectedPrinter;
          bool printerCrcEnabled;
          // The CRC setting comes from the connected printer, or from a factory over the user
          // defaults when none is connected.
          if ((object)printer == null)
          {
            var factory = new PrinterFactory(userDefaults);
            printerCrcEnabled = factory.CrcEnabled;
          }
          else
          {
            printerCrcEnabled = printer.CrcEnabled;
          }

          if (printerCrcEnabled && ((bool)tcCharacter == false))
          {
            // プリンタの通信エラー検出にエラー検出機能を使用するが、
            // TC文字は付けない指定になっている場合は、通信エラー検出の想定と異なるため
            // エラーとする
            throw new ParameterException(ParameterNameTcCharacter, Strings.ErrorMessages.TcCharacterMustBeAdded);
          }
        }
      }
      return tcCharacter;
    }

    /// <summary>
    /// Splits raw data into command byte arrays. Data that starts with the file title is parsed as
    /// a tab-separated file: a header line, whose fifth field (if any) is a byte count to skip,
    /// then one skipped line. After that come records whose fourth field gives the length of the
    /// command bytes right after them, each followed by a data line that is skipped. Any other data
    /// is a single command. STX/ETX framing is removed from every command.
    /// </summary>
    public static IList<byte[]> AnalyzeCommand(byte[] commandData)
    {
      //===========================================================================
      // コマンドデータ部分解析
      //===========================================================================
      Encoding enc = Encoding.GetEncoding("Shift_JIS");
      var printerCommandList = new List<byte[]>();

      // Only the leading bytes are compared; data shorter than the title decodes to a shorter
      // string and falls to the plain-command branch.
      int headerMinumumLength = Math.Min(commandData.Length, MultiLabelistWebEngineRestServiceFileTitle.Length);
      var title = enc.GetString(commandData, 0, headerMinumumLength);
      if (title == MultiLabelistWebEngineRestServiceFileTitle)
      {
        // ヘッダ行
        int start = 0;
        // 1行目（例：Multi LABELIST Client Tool File<TAB>01.00.00）
        var line1Data = PrinterSendCommandHandler.GetLine(commandData, start, enc);
        start += line1Data.Length;
        var line1 = (enc.GetString(line1Data)).TrimEnd(new char[] { '\r', '\n', });
        var headerLine1 = line1.Split('\t');

        // The fifth header field, when present, is a byte count skipped right after the header
        // line and before the second line is read.
        if (headerLine1.Length > 4)
        {
          int printFileSize = int.Parse(headerLine1[4], CultureInfo.InvariantCulture);
          start += printFileSize;
        }

        // 2行目（例：－）
        var line2Data = PrinterSendCommandHandler.GetLine(commandData, start, enc);
        start += line2Data.Length;

        // 明細
        while (start < commandData.Length)
        {
          // 3行目以降
          var lineImageData = PrinterSendCommandHandler.GetLine(commandData, start, enc);
          // GetLine returns at least one byte whenever start is inside the data, so this loop
          // always advances and ends.
          start += lineImageData.Length;
          var lineImage = (enc.GetString(lineImageData)).TrimEnd(new char[] { '\r', '\n', });

          // Lines holding only CR/LF are skipped. A record with fewer than four tab fields adds no
          // command, but the line after it is still skipped as data.
          if (lineImage.Length > 0)
          {
            var headerLineImage = lineImage.Split('\t');
            if (headerLineImage.Length > 3)
            {
              // 以下はコマンド名部分
              // 例）SIZE 110 mm,35 mm
              // 例）GAP 9.5 mm,0mm
              // 例）DENSITY 5
              // 例）SPEED 100
              // 例）SET CUTTER OFF
              // 例）SET PEEL OFF
              // 例）SET TEAR OFF
              // 例）CLS
              // 例）TEXT 20,65,"4",0,1,1,5,"100% THRESHOLD"
              // 例）BARCODE 20,105,"39",130,1,0,3,9,"0123456789"
              // 例）PRINT 1,1
              // コマンド部分
              int length = int.Parse(headerLineImage[3], CultureInfo.InvariantCulture);
              // The fourth field is the byte length of the command that follows the record line.
              // For example, a value of 12 copies 12 bytes from start and moves start past them. A
              // length running past the end throws, and the caller reports that as an analyze
              // failure.
              var command = new byte[length];
              Array.Copy(commandData, start, command, 0, length);

              // STX,ETXを除去する
              command = PrinterSendCommandHandler.RemoveStxEtx(command);

              printerCommandList.Add(command);
              start += length;
            }

            // 以下はデータ部分
            // 例）0123456789
            if (start < commandData.Length)
            {
              // データ行は読み飛ばす
              var data2LineB = PrinterSendCommandHandler.GetLine(commandData, start, enc);
              start += data2LineB.Length;
            }
          }
        }
      }
      else
      {
        // コマンドのみ

        // STX,ETXを除去する
        commandData = PrinterSendCommandHandler.RemoveStxEtx(commandData);

        // Without the title, the whole data is one command, with its framing removed.
        printerCommandList.Add(commandData);
      }

      return printerCommandList;
    }

    /// <summary>
    /// データを改行コードで分割して1行を取得する
    /// </summary>
    /// <param name="data">データ</param>
    /// <param name="start">取得を開始する位置</param>
    /// <param name="encoding">改行コードのエンコーディング</param>
    /// <returns>1行</returns>
    public static byte[] GetLine(byte[] data, int start, Encoding encoding)
    {
      // Line endings are searched as encoded bytes, and the returned line includes its terminator.
      var key1 = encoding.GetBytes("\r");
      var key2 = encoding.GetBytes("\n");

      int index1 = -1;
      int index2 = -1;
      // The scan stops at the first position where CR or LF begins, and a match that would run
      // past the end does not count.
      for (int i = start; (i < data.Length) && (index1 < 0) && (index2 < 0); i++)
      {
        // index1が登録済みでなく、かつ完全に一致するなら、index1に登録する
        {
          bool keyMatched = true;
          for (int j = 0; j < key1.Length; j++)
          {
            if (i + j < data.Length)
            {
              if (key1[j] != data[i + j])
              {
                keyMatched = false;
                break;
              }
            }
            else
            {
              keyMatched = false;
            }
          }

          if (keyMatched)
          {
            index1 = i;
          }
        }

        // index2が登録済みでなく、かつ完全に一致するなら、index2に登録する
        {
          bool keyMatched = true;
          for (int j = 0; j < key2.Length; j++)
          {
            if (i + j < data.Length)
            {
              if (key2[j] != data[i + j])
              {
                keyMatched = false;
                break;
              }
            }
            else
            {
              keyMatched = false;
            }
          }

          if (keyMatched)
          {
            index2 = i;
          }
        }
      }

      // index1で登録済みで、index2が未登録の場合
      if ((index1 >= 0) && (index2 < 0))
      {
        // index1の直後が\nなら
        int i = index1 + key1.Length;
        // A CR followed directly by LF is taken as one CRLF terminator. A lone LF or lone CR ends
        // the line by itself.
        bool keyMatched = true;
        for (int j = 0; j < key2.Length; j++)
        {
          if (i + j < data.Length)
          {
            if (key2[j] != data[i + j])
            {
              keyMatched = false;
              break;
            }
          }
          else
          {
            keyMatched = false;
          }
        }

        if (keyMatched)
        {
          index2 = i;
        }
      }

      // 行の長さを決める
      int length = 0;
      // Worked example: for AB\r\nCD at start 0, CR at 2 and LF at 3 give length max(3, 4) = 4, so
      // the result is AB\r\n.
      if (index1 >= 0)
      {
        length = Math.Max(length, index1 + key1.Length - start);
      }
      if (index2 >= 0)
      {
        length = Math.Max(length, index2 + key2.Length - start);
      }

      // With no terminator, the rest of the data is the line; when start equals the data length,
      // this yields an empty array.
      if (length <= 0)
      {
        length = data.Length - start;
      }

      // 行データを切り出す
      var result = new byte[length];
      if (length > 0)
      {
        Array.Copy(data, start, result, 0, length);
      }

      return result;
    }

    /// <summary>
    /// STX,ETXの除去
    /// </summary>
    /// <param name="command">実行するコマンド</param>
    /// <returns>STX,ETXを除去したコマンド</returns>
    public static byte[] RemoveStxEtx(byte[] command)
    {
      // Null counts as length 0 and is returned as given, and arrays shorter than two bytes are
      // never trimmed.
      var commandLength = (command == null) ? 0 : command.Length;

      byte[] go;
      if (commandLength < 2)
      {
        go = command;
      }
      else
      {
        // Both ends must match, so a leading STX without a trailing ETX leaves the array
        // untouched. For example, 02 41 42 03 becomes 41 42, and 02 03 becomes empty.
        if ((command[0] == PrinterSendCommandHandler.Stx) && (command[commandLength - 1] == PrinterSendCommandHandler.Etx))
        {
          go = new byte[commandLength - 2];
          Array.Copy(command, 1, go, 0, commandLength - 2);
        }
        else
        {
          go = command;
        }
      }

      return go;
    }

    #endregion
  }
}
