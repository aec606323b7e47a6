/*
 * Decodes a 25-byte status reply. Going by the parsers, bytes 0 to 1 are an ASCII job id, byte 2
 * is a status code, bytes 3 to 8 are six ASCII decimal digits giving the remaining quantity, and
 * bytes 9 to 24 are a 16-byte job name. The online, detail, buffer, ribbon, battery and stop
 * states all come from the single status code byte, each through its own switch table, and codes
 * outside the tables throw ArgumentException. SetRawData runs the parsers once and rejects bad
 * replies. Each public property reparses RawData on every read and returns a fixed default if
 * parsing throws any ArgumentException.
 */
using System;
using System.Text;

namespace Telrivia.Printers
{
    /// <summary>
    /// プリンタのステータスを表わす。
    /// </summary>
    public class PrinterStatus4 : PrinterStatus
    {
        #region constructors
        /// <summary>
        /// 通常はユーザがこのクラスのインスタンスを生成することはない。
        /// </summary>
        internal PrinterStatus4()
        {
        }
        #endregion

        #region properties

        #region OnlineStatus
        /// <summary>
        /// プリンタの稼働ステータスを取得する。
        /// </summary>
        public override PrinterOnlineStatusType OnlineStatus
        {
            get
            {
                // Catching ArgumentException also catches ArgumentNullException and
                // ArgumentOutOfRangeException. An instance whose RawData was never set therefore
                // reports Offline rather than throwing. The other properties follow the same
                // pattern with their own defaults.
                try
                {
                    return GetOnlineStatus(RawData);
                }
                catch (ArgumentException)
                {
                    return PrinterOnlineStatusType.Offline;
                }
            }
        }
        #endregion

        #region DetailStatus
        /// <summary>
        /// プリンタの状態の詳細を取得する。
        /// </summary>
        public override PrinterDetailStatusType DetailStatus
        {
            get
            {
                try
                {
                    return GetDetailStatus(RawData);
                }
                catch (ArgumentException)
                {
                    // The detail also falls back to Offline, so a failed parse gives the same
                    // state on both OnlineStatus and DetailStatus.
                    return PrinterDetailStatusType.Offline;
                }
            }
        }
        #endregion

        #region BufferStatus
        /// <summary>
        /// プリンタが持っているバッファの飽和状態を取得する。
        /// </summary>
        public override PrinterBufferStatusType BufferStatus
        {
            get
            {
                try
                {
                    return GetBufferStatus(RawData);
                }
                catch (ArgumentException)
                {
                    // With every property at its default, unreadable data gives Sendable true
                    // (Offline is not Error and the buffer reads Normal) and UnrecoverableError
                    // false.
                    return PrinterBufferStatusType.Normal;
                }
            }
        }
        #endregion

        #region RibbonStatus
        /// <summary>
        /// リボンの残量状態を取得する。
        /// </summary>
        public override PrinterRibbonStatusType RibbonStatus
        {
            get
            {
                try
                {
                    return GetRibbonStatus(RawData);
                }
                catch (ArgumentException)
                {
                    // Ribbon and battery fall back to Normal, so a failed parse never reports a
                    // ribbon or battery warning.
                    return PrinterRibbonStatusType.Normal;
                }
            }
        }
        #endregion

        #region BatteryStatus
        /// <summary>
        /// バッテリーの状態を取得する。
        /// </summary>
        public override PrinterBatteryStatusType BatteryStatus
        {
            get
            {
                try
                {
                    return GetBatteryStatus(RawData);
                }
                catch (ArgumentException)
                {
                    return PrinterBatteryStatusType.Normal;
                }
            }
        }
        #endregion

        #region StopStatus
        /// <summary>
        /// 印刷とオペレーターコールを強制停止しているかどうかを取得する。
        /// </summary>
        public override bool StopStatus
        {
            get
            {
                try
                {
                    // SetRawData does not call GetStopStatus. GetStopStatus accepts exactly the
                    // same status codes as GetOnlineStatus, so data that passed validation also
                    // decodes here.
                    return GetStopStatus(RawData);
                }
                catch (ArgumentException)
                {
                    return false;
                }
            }
        }
        #endregion

        #region JobIdNumber
        /// <summary>
        /// プリンタが現在処理中のジョブ番号を取得する。
        /// </summary>
        public override string JobIdNumber
        {
            get
            {
                try
                {
                    // Falls back to an empty string when RawData is null or shorter than two
                    // bytes.
                    return GetJobIdNumber(RawData);
                }
                catch (ArgumentException)
                {
                    return string.Empty;
                }
            }
        }
        #endregion

        #region StatusCode
        /// <summary>
        /// プリンタのステータス コードを取得する。
        /// </summary>
        public override int StatusCode
        {
            get
            {
                try
                {
                    // A stored reply never has a status code of 0, because GetOnlineStatus rejects
                    // it during SetRawData. A result of 0 therefore means RawData could not be
                    // read.
                    return GetStatusCode(RawData);
                }
                catch (ArgumentException)
                {
                    return 0;
                }
            }
        }
        #endregion

        #region RemainingQuantity
        /// <summary>
        /// プリンタがまだ印刷を実行していないデータの映像サイズを取得する。
        /// </summary>
        public override int RemainingQuantity
        {
            get
            {
                try
                {
                    // The default of 0 cannot be told apart from a parsed quantity of zero.
                    return GetRemainingQuantity(RawData);
                }
                catch (ArgumentException)
                {
                    return 0;
                }
            }
        }
        #endregion

        #region JobName
        /// <summary>
        /// プリンタが現在処理中のジョブの名前を取得する。
        /// </summary>
        public override byte[] JobName
        {
            get
            {
                try
                {
                    // Each read returns a fresh 16-byte copy of bytes 9 to 24, or an empty array
                    // if RawData cannot be read.
                    return GetJobName(RawData);
                }
                catch (ArgumentException)
                {
                    return new byte[0];
                }
            }
        }
        #endregion

        #endregion

        #region methods

        #region SetRawData
        /// <summary>
        /// ローデータを設定する。
        /// </summary>
        /// <param name="rawData">設定するローデータ。</param>
        /// <exception cref="System.ArgumentNullException">
        /// rawData に null が指定された。
        /// </exception>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// rawData に渡されたローデータが不正である。
        /// </exception>
        protected override void SetRawData(byte[] rawData)
        {
            // Exactly 25 bytes are required, which is the length GetJobName needs for its 16-byte
            // copy from offset 9.
            if (rawData == null) throw new ArgumentNullException("rawData");
            if (rawData.Length != 25) throw new ArgumentOutOfRangeException("rawData");

            // ローデータを解析できることを確認する
            GetOnlineStatus(rawData);
            // The results are discarded. These calls matter only because they throw for an unknown
            // status code, a short array or a bad quantity field, and any throw stops the data
            // from being stored.
            GetDetailStatus(rawData);
            GetBufferStatus(rawData);
            GetRibbonStatus(rawData);
            GetBatteryStatus(rawData);
            GetJobIdNumber(rawData);
            // Example: quantity bytes holding six spaces fail int.Parse, so the whole reply is
            // rejected even when its status code is valid.
            GetRemainingQuantity(rawData);
            GetJobName(rawData);

            // Stored only after every check above has passed, so RawData never holds a reply that
            // these parsers reject.
            base.SetRawData(rawData);
        }
        #endregion

        #region GetOnlineStatus
        /// <summary>
        /// プリンタの稼働ステータスを取得する。
        /// </summary>
        /// <param name="rawData">ローデータ</param>
        /// <returns>
        /// プリンタの稼働ステータス
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        /// rawData に null が指定された。
        /// </exception>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// rawDataに渡されたローデータが不正である。
        /// </exception>
        protected virtual PrinterOnlineStatusType GetOnlineStatus(byte[] rawData)
        {
            PrinterOnlineStatusType status;

            // Every table in this class reads the same byte through GetStatusCode, which also
            // supplies the null and length checks.
            int statusCode = GetStatusCode(rawData);

            // The code falls into three groups: 0x30 to 0x38 give Offline, 0x21 to 0x2f and 0x40
            // to 0x57 give Online, and 0x61 to 0x71 give Error. Codes 0x46, 0x4c, 0x52 and 0x6e
            // are left out, so they and any other value throw, and this is how SetRawData rejects
            // an unknown code.
            switch (statusCode)
            {
                // Offline codes still carry buffer, ribbon, battery and stop values in the other
                // tables. Example: 0x32 is Offline here but NearFull in GetBufferStatus.
                case 0x30: case 0x31: case 0x32: case 0x33:
                case 0x34: case 0x35: case 0x36: case 0x37:
                case 0x38:
                    status = PrinterOnlineStatusType.Offline;
                    break;

                // The Online group is exactly the union of the four online detail runs in
                // GetDetailStatus.
                case 0x21: case 0x22: case 0x23: case 0x24:
                case 0x25: case 0x26: case 0x27: case 0x28:
                case 0x29: case 0x2a: case 0x2b: case 0x2c:
                case 0x2d: case 0x2e: case 0x2f:
                case 0x40: case 0x41: case 0x42: case 0x43:
                case 0x44: case 0x45: case 0x47: case 0x48:
                case 0x49: case 0x4a: case 0x4b: case 0x4d:
                case 0x4e: case 0x4f: case 0x50: case 0x51:
                case 0x53: case 0x54: case 0x55: case 0x56: case 0x57:
                    status = PrinterOnlineStatusType.Online;
                    break;

                // Each of these error codes has its own detail value in GetDetailStatus.
                case 0x61: case 0x62: case 0x63: case 0x64:
                case 0x65: case 0x66: case 0x67: case 0x68:
                case 0x69: case 0x6a: case 0x6b: case 0x6c:
                case 0x6d: case 0x6f:
                case 0x70: case 0x71:
                    status = PrinterOnlineStatusType.Error;
                    break;

                default:
                    throw new ArgumentException();
            }

            return status;
        }
        #endregion

        #region GetDetailStatus
        /// <summary>
        /// プリンタの状態の詳細を取得する。
        /// </summary>
        /// <returns>
        /// プリンタの状態の詳細
        /// </returns>
        /// <param name="rawData">ローデータ</param>
        /// <exception cref="System.ArgumentNullException">
        /// rawData に null が指定された。
        /// </exception>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// rawData に渡されたローデータが不正である。
        /// </exception>
        protected virtual PrinterDetailStatusType GetDetailStatus(byte[] rawData)
        {
            PrinterDetailStatusType status;

            int statusCode = GetStatusCode(rawData);

            // The online codes form two parallel runs, one of four codes and one of five. Idle
            // takes 0x21 to 0x24 and 0x41 to 0x45, Printing 0x25 to 0x28 and 0x47 to 0x4b, Waiting
            // 0x29 to 0x2c and 0x4d to 0x51, and Editing 0x2d to 0x2f, 0x40 and 0x53 to 0x57. The
            // battery and stop tables tell the runs apart.
            switch (statusCode)
            {
                // Offline codes give the Offline detail whatever the other tables report for them.
                case 0x30: case 0x31: case 0x32: case 0x33:
                case 0x34: case 0x35: case 0x36: case 0x37:
                case 0x38:
                    status = PrinterDetailStatusType.Offline;
                    break;

                case 0x21: case 0x22: case 0x23: case 0x24:
                case 0x41: case 0x42: case 0x43: case 0x44:
                case 0x45:
                    status = PrinterDetailStatusType.OnlineIdle;
                    break;

                case 0x25: case 0x26: case 0x27: case 0x28:
                case 0x47: case 0x48: case 0x49: case 0x4a:
                case 0x4b:
                    status = PrinterDetailStatusType.OnlinePrinting;
                    break;

                case 0x29: case 0x2a: case 0x2b: case 0x2c:
                case 0x4d: case 0x4e: case 0x4f: case 0x50:
                case 0x51:
                    status = PrinterDetailStatusType.OnlineWaiting;
                    break;

                case 0x2d: case 0x2e: case 0x2f: case 0x40:
                case 0x53: case 0x54: case 0x55: case 0x56:
                case 0x57:
                    status = PrinterDetailStatusType.OnlineEditing;
                    break;

                // Each error code maps to exactly one detail value. This table never produces
                // ErrorMemoryFull or ErrorHeadHeatingProtection.
                case 0x61:
                    status = PrinterDetailStatusType.ErrorBufferFull;
                    break;

                case 0x62:
                    status = PrinterDetailStatusType.ErrorHeadOpen;
                    break;

                case 0x63:
                    status = PrinterDetailStatusType.ErrorPaperEnd;
                    break;

                case 0x64:
                    status = PrinterDetailStatusType.ErrorRibbonEnd;
                    break;

                case 0x65:
                    status = PrinterDetailStatusType.ErrorMedia;
                    break;

                case 0x66:
                    status = PrinterDetailStatusType.ErrorSensor;
                    break;

                case 0x67:
                    status = PrinterDetailStatusType.ErrorHead;
                    break;

                case 0x68:
                    status = PrinterDetailStatusType.ErrorCoverOpen;
                    break;

                case 0x69:
                    status = PrinterDetailStatusType.ErrorCard;
                    break;

                case 0x6a:
                    status = PrinterDetailStatusType.ErrorCutter;
                    break;

                case 0x6b:
                    status = PrinterDetailStatusType.ErrorOther;
                    break;

                case 0x6c:
                    status = PrinterDetailStatusType.ErrorCutterSensor;
                    break;

                case 0x6d:
                    status = PrinterDetailStatusType.ErrorStackerRefinder;
                    break;

                case 0x6f:
                    status = PrinterDetailStatusType.ErrorIcTag;
                    break;

                case 0x70:
                    status = PrinterDetailStatusType.ErrorRfidProtect;
                    break;

                case 0x71:
                    status = PrinterDetailStatusType.ErrorBattery;
                    break;

                default:
                    throw new ArgumentException();
            }

            return status;
        }
        #endregion

        #region GetBufferStatus
        /// <summary>
        /// プリンタが持っているバッファの飽和状態を取得する。
        /// </summary>
        /// <param name="rawData">ローデータ</param>
        /// <returns>
        /// プリンタが持っているバッファの飽和状態
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        /// rawData に null が指定された。
        /// </exception>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// rawData に渡されたローデータが不正である。
        /// </exception>
        protected virtual PrinterBufferStatusType GetBufferStatus(byte[] rawData)
        {
            PrinterBufferStatusType status;

            int statusCode = GetStatusCode(rawData);

            // Within each four-code online block, the first two codes are Normal and the last two
            // NearFull, and the fifth code of each 0x4x or 0x5x run is Normal. Example: 0x23 is
            // OnlineIdle with a NearFull buffer, so Sendable is false, while 0x21 is OnlineIdle
            // with Normal and can send.
            switch (statusCode)
            {
                // Offline codes pair the same way around 0x34: 0x30 to 0x31 and 0x34 to 0x36 are
                // Normal, and 0x32 to 0x33 and 0x37 to 0x38 are NearFull.
                case 0x30: case 0x31:
                    status = PrinterBufferStatusType.Normal;
                    break;

                case 0x32: case 0x33:
                    status = PrinterBufferStatusType.NearFull;
                    break;

                case 0x34: case 0x35: case 0x36:
                    status = PrinterBufferStatusType.Normal;
                    break;

                case 0x37: case 0x38:
                    status = PrinterBufferStatusType.NearFull;
                    break;

                case 0x41: case 0x42:
                    status = PrinterBufferStatusType.Normal;
                    break;

                case 0x43: case 0x44:
                    status = PrinterBufferStatusType.NearFull;
                    break;

                case 0x21: case 0x22: case 0x45:
                    status = PrinterBufferStatusType.Normal;
                    break;

                case 0x23: case 0x24:
                    status = PrinterBufferStatusType.NearFull;
                    break;

                case 0x47: case 0x48:
                    status = PrinterBufferStatusType.Normal;
                    break;

                case 0x49: case 0x4a:
                    status = PrinterBufferStatusType.NearFull;
                    break;

                case 0x25: case 0x26: case 0x4b:
                    status = PrinterBufferStatusType.Normal;
                    break;

                case 0x27: case 0x28:
                    status = PrinterBufferStatusType.NearFull;
                    break;

                case 0x4d: case 0x4e:
                    status = PrinterBufferStatusType.Normal;
                    break;

                case 0x4f: case 0x50:
                    status = PrinterBufferStatusType.NearFull;
                    break;

                case 0x29: case 0x2a: case 0x51:
                    status = PrinterBufferStatusType.Normal;
                    break;

                case 0x2b: case 0x2c:
                    status = PrinterBufferStatusType.NearFull;
                    break;

                case 0x53: case 0x54:
                    status = PrinterBufferStatusType.Normal;
                    break;

                case 0x55: case 0x56:
                    status = PrinterBufferStatusType.NearFull;
                    break;

                case 0x2d: case 0x2e: case 0x57:
                    status = PrinterBufferStatusType.Normal;
                    break;

                case 0x2f: case 0x40:
                    status = PrinterBufferStatusType.NearFull;
                    break;

                // Only 0x61 reports Full. The other error codes report Normal, so for them
                // Sendable is false because of the Error online status rather than the buffer.
                case 0x61:
                    status = PrinterBufferStatusType.Full;
                    break;

                case 0x62:
                case 0x63:
                case 0x64:
                case 0x65:
                case 0x66:
                case 0x67:
                case 0x68:
                case 0x69:
                case 0x6a:
                case 0x6b:
                case 0x6c:
                case 0x6d:
                case 0x6f:
                case 0x70:
                case 0x71:
                    status = PrinterBufferStatusType.Normal;
                    break;

                default:
                    throw new ArgumentException();
            }

            return status;
        }
        #endregion

        #region GetRibbonStatus
        /// <summary>
        /// リボンの残量状態を取得する。
        /// </summary>
        /// <param name="rawData">ローデータ</param>
        /// <returns>
        /// リボンの残量状態
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        /// rawData に null が指定された。
        /// </exception>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// rawData に渡されたローデータが不正である。
        /// </exception>
        protected virtual PrinterRibbonStatusType GetRibbonStatus(byte[] rawData)
        {
            PrinterRibbonStatusType status;

            int statusCode = GetStatusCode(rawData);

            // Inside each four-code block, Normal and NearEnd alternate, so together with
            // GetBufferStatus the four codes cover every buffer and ribbon pair. Example: 0x41 is
            // Normal/Normal, 0x42 Normal/NearEnd, 0x43 NearFull/Normal and 0x44 NearFull/NearEnd,
            // and the fifth code 0x45 is Normal/Normal again.
            switch (statusCode)
            {
                // Offline codes follow the same pairing: 0x30 to 0x33 cover the four buffer and
                // ribbon pairs, 0x34 is Normal/Normal, and 0x35 to 0x38 repeat the four pairs.
                case 0x30:
                    status = PrinterRibbonStatusType.Normal;
                    break;

                case 0x31:
                    status = PrinterRibbonStatusType.NearEnd;
                    break;

                case 0x32:
                    status = PrinterRibbonStatusType.Normal;
                    break;

                case 0x33:
                    status = PrinterRibbonStatusType.NearEnd;
                    break;

                case 0x34: case 0x35:
                    status = PrinterRibbonStatusType.Normal;
                    break;

                case 0x36:
                    status = PrinterRibbonStatusType.NearEnd;
                    break;

                case 0x37:
                    status = PrinterRibbonStatusType.Normal;
                    break;

                case 0x38:
                    status = PrinterRibbonStatusType.NearEnd;
                    break;

                case 0x41:
                    status = PrinterRibbonStatusType.Normal;
                    break;

                case 0x42:
                    status = PrinterRibbonStatusType.NearEnd;
                    break;

                case 0x43:
                    status = PrinterRibbonStatusType.Normal;
                    break;

                case 0x44:
                    status = PrinterRibbonStatusType.NearEnd;
                    break;

                case 0x21: case 0x45:
                    status = PrinterRibbonStatusType.Normal;
                    break;

                case 0x22:
                    status = PrinterRibbonStatusType.NearEnd;
                    break;

                case 0x23:
                    status = PrinterRibbonStatusType.Normal;
                    break;

                case 0x24:
                    status = PrinterRibbonStatusType.NearEnd;
                    break;

                case 0x47:
                    status = PrinterRibbonStatusType.Normal;
                    break;

                case 0x48:
                    status = PrinterRibbonStatusType.NearEnd;
                    break;

                case 0x49:
                    status = PrinterRibbonStatusType.Normal;
                    break;

                case 0x4a:
                    status = PrinterRibbonStatusType.NearEnd;
                    break;

                case 0x25: case 0x4b:
                    status = PrinterRibbonStatusType.Normal;
                    break;

                case 0x26:
                    status = PrinterRibbonStatusType.NearEnd;
                    break;

                case 0x27:
                    status = PrinterRibbonStatusType.Normal;
                    break;

                case 0x28:
                    status = PrinterRibbonStatusType.NearEnd;
                    break;

                case 0x4d:
                    status = PrinterRibbonStatusType.Normal;
                    break;

                case 0x4e:
                    status = PrinterRibbonStatusType.NearEnd;
                    break;

                case 0x4f:
                    status = PrinterRibbonStatusType.Normal;
                    break;

                case 0x50:
                    status = PrinterRibbonStatusType.NearEnd;
                    break;

                case 0x29: case 0x51:
                    status = PrinterRibbonStatusType.Normal;
                    break;

                case 0x2a:
                    status = PrinterRibbonStatusType.NearEnd;
                    break;

                case 0x2b:
                    status = PrinterRibbonStatusType.Normal;
                    break;

                case 0x2c:
                    status = PrinterRibbonStatusType.NearEnd;
                    break;

                case 0x53:
                    status = PrinterRibbonStatusType.Normal;
                    break;

                case 0x54:
                    status = PrinterRibbonStatusType.NearEnd;
                    break;

                case 0x55:
                    status = PrinterRibbonStatusType.Normal;
                    break;

                case 0x56:
                    status = PrinterRibbonStatusType.NearEnd;
                    break;

                case 0x2d: case 0x57:
                    status = PrinterRibbonStatusType.Normal;
                    break;

                case 0x2e:
                    status = PrinterRibbonStatusType.NearEnd;
                    break;

                case 0x2f:
                    status = PrinterRibbonStatusType.Normal;
                    break;

                case 0x40:
                    status = PrinterRibbonStatusType.NearEnd;
                    break;

                case 0x61: case 0x62: case 0x63:
                    status = PrinterRibbonStatusType.Normal;
                    break;

                // Only 0x64 reports End, and every other error code leaves the ribbon Normal.
                case 0x64:
                    status = PrinterRibbonStatusType.End;
                    break;

                case 0x65:
                case 0x66:
                case 0x67:
                case 0x68:
                case 0x69:
                case 0x6a:
                case 0x6b:
                case 0x6c:
                case 0x6d:
                case 0x6f:
                case 0x70:
                case 0x71:
                    status = PrinterRibbonStatusType.Normal;
                    break;

                default:
                    throw new ArgumentException();
            }

            return status;
        }
        #endregion

        #region GetBatteryStatus
        /// <summary>
        /// バッテリーの状態を取得する。
        /// </summary>
        /// <param name="rawData">ローデータ</param>
        /// <returns>
        /// バッテリーの状態
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        /// rawData に null が指定された。
        /// </exception>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// rawData に渡されたローデータが不正である。
        /// </exception>
        protected virtual PrinterBatteryStatusType GetBatteryStatus(byte[] rawData)
        {
            PrinterBatteryStatusType status;

            int statusCode = GetStatusCode(rawData);

            // Battery separates the parallel runs: the 0x41 to 0x57 codes are Normal and the 0x21
            // to 0x2f and 0x40 codes are NearEnd. Example: 0x21 and 0x41 both decode as OnlineIdle
            // with Normal buffer and ribbon and differ only here.
            switch (statusCode)
            {
                // Offline 0x30 to 0x34 are Normal and 0x35 to 0x38 are NearEnd. 0x35 to 0x38
                // therefore repeat the buffer and ribbon pairs of 0x30 to 0x33 with a low battery.
                case 0x30: case 0x31: case 0x32: case 0x33:
                case 0x34:
                    status = PrinterBatteryStatusType.Normal;
                    break;

                case 0x35: case 0x36: case 0x37: case 0x38:
                    status = PrinterBatteryStatusType.NearEnd;
                    break;

                case 0x41: case 0x42: case 0x43: case 0x44:
                case 0x45:
                    status = PrinterBatteryStatusType.Normal;
                    break;

                case 0x21: case 0x22: case 0x23: case 0x24:
                    status = PrinterBatteryStatusType.NearEnd;
                    break;

                case 0x47: case 0x48: case 0x49: case 0x4a:
                case 0x4b:
                    status = PrinterBatteryStatusType.Normal;
                    break;

                case 0x25: case 0x26: case 0x27: case 0x28:
                    status = PrinterBatteryStatusType.NearEnd;
                    break;

                case 0x4d: case 0x4e: case 0x4f: case 0x50:
                case 0x51:
                    status = PrinterBatteryStatusType.Normal;
                    break;

                case 0x29: case 0x2a: case 0x2b: case 0x2c:
                    status = PrinterBatteryStatusType.NearEnd;
                    break;

                case 0x53: case 0x54: case 0x55: case 0x56:
                case 0x57:
                    status = PrinterBatteryStatusType.Normal;
                    break;

                case 0x2d: case 0x2e: case 0x2f: case 0x40:
                    status = PrinterBatteryStatusType.NearEnd;
                    break;

                case 0x61: case 0x62: case 0x63: case 0x64:
                case 0x65: case 0x66: case 0x67: case 0x68:
                case 0x69: case 0x6a: case 0x6b: case 0x6c:
                case 0x6d: case 0x6f: case 0x70:
                    status = PrinterBatteryStatusType.Normal;
                    break;

                // Only 0x71 gives Error, and every other error code leaves the battery Normal.
                case 0x71:
                    status = PrinterBatteryStatusType.Error;
                    break;

                default:
                    throw new ArgumentException();
            }

            return status;
        }
        #endregion

        #region GetStopStatus
        /// <summary>
        /// 印刷とオペレーターコールを強制停止しているかどうかを取得する。
        /// </summary>
        /// <returns>
        /// 印刷とオペレーターコールを強制停止しているかどうか
        /// </returns>
        /// <param name="rawData">ローデータ</param>
        /// <exception cref="System.ArgumentNullException">
        /// rawData に null が指定された。
        /// </exception>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// rawData に渡されたローデータが不正である。
        /// </exception>
        protected virtual bool GetStopStatus(byte[] rawData)
        {
            bool status;

            int statusCode = GetStatusCode(rawData);

            // True only for 0x34 and for the fifth code of each 0x4x or 0x5x run, which are 0x45,
            // 0x4b, 0x51 and 0x57. Every other accepted code gives false.
            switch (statusCode)
            {
                case 0x30: case 0x31: case 0x32: case 0x33:
                    status = false;
                    break;

                case 0x34:
                    status = true;
                    break;

                case 0x35: case 0x36: case 0x37: case 0x38:
                    status = false;
                    break;

                case 0x41: case 0x42: case 0x43: case 0x44:
                    status = false;
                    break;

                case 0x45:
                    status = true;
                    break;

                case 0x21: case 0x22: case 0x23: case 0x24:
                    status = false;
                    break;

                case 0x47: case 0x48: case 0x49: case 0x4a:
                    status = false;
                    break;

                case 0x4b:
                    status = true;
                    break;

                case 0x25: case 0x26: case 0x27: case 0x28:
                    status = false;
                    break;

                case 0x4d: case 0x4e: case 0x4f: case 0x50:
                    status = false;
                    break;

                case 0x51:
                    status = true;
                    break;

                case 0x29: case 0x2a: case 0x2b: case 0x2c:
                    status = false;
                    break;

                case 0x53: case 0x54: case 0x55: case 0x56:
                    status = false;
                    break;

                case 0x57:
                    status = true;
                    break;

                case 0x2d: case 0x2e: case 0x2f: case 0x40:
                    status = false;
                    break;

                case 0x61: case 0x62: case 0x63: case 0x64:
                case 0x65: case 0x66: case 0x67: case 0x68:
                case 0x69: case 0x6a: case 0x6b: case 0x6c:
                case 0x6d: case 0x6f: case 0x70:
                case 0x71:
                    status = false;
                    break;

                default:
                    throw new ArgumentException();
            }

            return status;
        }
        #endregion

        #region GetJobIdNumber
        /// <summary>
        /// プリンタが現在処理中のジョブ番号を取得する。
        /// </summary>
        /// <param name="rawData">ローデータ</param>
        /// <returns>
        /// プリンタが現在処理中のジョブ番号
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        /// rawData に null が指定された。
        /// </exception>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// rawData に渡されたローデータが不正である。
        /// </exception>
        protected virtual string GetJobIdNumber(byte[] rawData)
        {
            if (rawData == null) throw new ArgumentNullException("rawData");
            if (rawData.Length < 2) throw new ArgumentOutOfRangeException("rawData");

            Encoding ascii = new ASCIIEncoding();
            // Only bytes 0 and 1 are read. ASCIIEncoding turns any byte above 0x7F into a question
            // mark rather than failing, so this parser rejects only a null or short array.
            string text = ascii.GetString(rawData, 0, 2);
            return text;
        }
        #endregion

        #region GetStatusCode
        /// <summary>
        /// プリンタのステータス コードを取得する。
        /// </summary>
        /// <param name="rawData">ローデータ</param>
        /// <returns>
        /// プリンタのステータスコード
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        /// rawData に null が指定された。
        /// </exception>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// rawData に渡されたローデータが不正である。
        /// </exception>
        protected virtual int GetStatusCode(byte[] rawData)
        {
            if (rawData == null) throw new ArgumentNullException("rawData");
            // The length must be at least 3 so that index 2 exists.
            if (rawData.Length <= 2) throw new ArgumentOutOfRangeException("rawData");

            // The byte is widened to int, giving 0 to 255 with no sign.
            int statusCode = rawData[2];

            return statusCode;
        }
        #endregion

        #region GetRemainingQuantity
        /// <summary>
        /// プリンタがまだ印刷を実行していないデータの映像サイズを取得する。
        /// </summary>
        /// <param name="rawData">ローデータ</param>
        /// <returns>
        /// プリンタがまだ印刷を実行していないデータの映像サイズ
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        /// rawData に null が指定された。
        /// </exception>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// rawData に渡されたローデータが不正である。
        /// </exception>
        protected virtual int GetRemainingQuantity(byte[] rawData)
        {
            if (rawData == null) throw new ArgumentNullException("rawData");
            // Bytes 3 to 8 are needed, so the array must have at least 9 bytes.
            if (rawData.Length < 9) throw new ArgumentOutOfRangeException("rawData");

            int quantity;
            try
            {
                Encoding ascii = new ASCIIEncoding();
                string text = ascii.GetString(rawData, 3, 6);
                // Six characters from offset 3 go to int.Parse, which accepts surrounding white
                // space and a leading sign. Example: the digits 000150 give 150.
                quantity = int.Parse(text);
            }
            catch (FormatException ex)
            {
                // FormatException and OverflowException are rethrown as ArgumentException. The
                // single catch clause in the property getters can then turn them into the default
                // 0, and SetRawData rejects the reply.
                throw new ArgumentException(ex.Message, ex);
            }
            catch (OverflowException ex)
            {
                throw new ArgumentException(ex.Message, ex);
            }

            // A leading minus sign can parse, so negative results are rejected here as invalid
            // data.
            if (quantity < 0) throw new ArgumentException();

            return quantity;
        }
        #endregion

        #region GetJobName
        /// <summary>
        /// プリンタが現在処理中のジョブの名前を取得する。
        /// </summary>
        /// <param name="rawData">ローデータ</param>
        /// <returns>
        /// プリンタが現在処理中のジョブの名前
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        /// rawData に null が指定された。
        /// </exception>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// rawData に渡されたローデータが不正である。
        /// </exception>
        protected virtual byte[] GetJobName(byte[] rawData)
        {
            if (rawData == null) throw new ArgumentNullException("rawData");
            // Sixteen bytes from offset 9 end at index 24, so at least 25 bytes are needed.
            if (rawData.Length < 25) throw new ArgumentOutOfRangeException("rawData");

            // A new array is returned, so callers cannot alter RawData through it. The bytes are
            // passed on without decoding.
            byte[] jobName = new byte[16];
            Array.Copy(rawData, 9, jobName, 0, 16);
            return jobName;
        }
        #endregion

        #endregion
    }
}
