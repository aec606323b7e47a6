/*
 * Common base for a decoded printer status reply. A subclass parses the bytes stored through
 * SetRawData and answers the abstract properties, while Sendable and UnrecoverableError are worked
 * out here from those answers. CreatePrinterStatus picks the subclass for the protocol and then
 * calls SetRawData. A subclass that validates in its override therefore makes the factory throw
 * instead of returning a status built on bad bytes. GetStatusRequestData and GetCancelRequestData
 * supply the single-byte commands to send, and these are the same for every protocol.
 */
using System;

namespace Telrivia.Printers
{
    /// <summary>
    /// プリンタのステータスを表わす。
    /// </summary>
    public abstract class PrinterStatus
    {
        #region fields
        /// <summary>
        /// Reply bytes as received. The field stays null until SetRawData runs, and RawData hands
        /// out this same array rather than a copy, so changes made through it affect later
        /// decoding.
        /// </summary>
        private byte[] mRawData;
        #endregion

        #region constructors
        /// <summary>
        /// 通常はユーザがこのクラスのインスタンスを生成することはない。
        /// </summary>
        protected PrinterStatus()
        {
        }
        #endregion

        #region properties
        #region OnlineStatus
        /// <summary>
        /// プリンタの稼働ステータスを取得する。
        /// </summary>
        public abstract PrinterOnlineStatusType OnlineStatus { get; }
        #endregion

        #region Sendable
        /// <summary>
        /// データを送信可能かどうか取得する。
        /// </summary>
        public bool Sendable
        {
            get
            {
                // Sending is allowed only when the online status is not Error and the buffer is
                // Normal. Example: Online with NearFull gives false, while Offline with Normal
                // gives true, because Offline is not treated as an error here.
                PrinterOnlineStatusType onlineStatus = OnlineStatus;
                PrinterBufferStatusType bufferStatus = BufferStatus;

                bool sendable = true;
                sendable &= (onlineStatus != PrinterOnlineStatusType.Error);
                sendable &= (bufferStatus == PrinterBufferStatusType.Normal);
                return sendable;
            }
        }
        #endregion

        #region UnrecoverableError
        /// <summary>
        /// 回復不能エラーかどうかを取得する。
        /// </summary>
        public bool UnrecoverableError
        {
            get
            {
                PrinterOnlineStatusType onlineStatus = OnlineStatus;
                PrinterDetailStatusType detailStatus = DetailStatus;

                bool unrecoverableError;
                // Only an Error online status can be unrecoverable. The detail values listed below
                // count as recoverable, and any other detail, such as ErrorHead, ErrorBufferFull,
                // ErrorCard, ErrorCutter or ErrorBattery, gives true. Example with PrinterStatus4:
                // code 0x62 decodes to Error and ErrorHeadOpen, giving false, while 0x67 decodes
                // to Error and ErrorHead, giving true.
                if (onlineStatus == PrinterOnlineStatusType.Error)
                {
                    switch (detailStatus)
                    {
                        case PrinterDetailStatusType.ErrorHeadOpen:
                        case PrinterDetailStatusType.ErrorPaperEnd:
                        case PrinterDetailStatusType.ErrorRibbonEnd:
                        case PrinterDetailStatusType.ErrorMedia:
                        case PrinterDetailStatusType.ErrorSensor:
                        case PrinterDetailStatusType.ErrorCoverOpen:
                        case PrinterDetailStatusType.ErrorMemoryFull:
                        case PrinterDetailStatusType.ErrorOther:
                        case PrinterDetailStatusType.ErrorCutterSensor:
                        case PrinterDetailStatusType.ErrorStackerRefinder:
                        case PrinterDetailStatusType.ErrorIcTag:
                        case PrinterDetailStatusType.ErrorRfidProtect:
                        case PrinterDetailStatusType.ErrorHeadHeatingProtection:
                            unrecoverableError = false;
                            break;

                        default:
                            unrecoverableError = true;
                            break;
                    }
                }
                else
                {
                    unrecoverableError = false;
                }
                return unrecoverableError;
            }
        }
        #endregion

        #region DetailStatus
        /// <summary>
        /// プリンタの状態の詳細を取得する。
        /// </summary>
        public abstract PrinterDetailStatusType DetailStatus { get; }
        #endregion

        #region BufferStatus
        /// <summary>
        /// プリンタが持っているバッファの飽和状態を取得する。
        /// </summary>
        public abstract PrinterBufferStatusType BufferStatus { get; }
        #endregion

        #region RibbonStatus
        /// <summary>
        /// リボンの残量状態を取得する。
        /// </summary>
        public abstract PrinterRibbonStatusType RibbonStatus { get; }
        #endregion

        #region BatteryStatus
        /// <summary>
        /// バッテリーの状態を取得する。
        /// </summary>
        public abstract PrinterBatteryStatusType BatteryStatus { get; }
        #endregion

        #region StopStatus
        /// <summary>
        /// 印刷とオペレーターコールを強制停止しているかどうかを取得する。
        /// </summary>
        public abstract bool StopStatus { get; }
        #endregion

        #region JobIdNumber
        /// <summary>
        /// プリンタが現在処理中のジョブ番号を取得する。
        /// </summary>
        public abstract string JobIdNumber { get; }
        #endregion

        #region StatusCode
        /// <summary>
        /// プリンタのステータス コードを取得する。
        /// </summary>
        public abstract Int32 StatusCode { get; }
        #endregion

        #region RemainingQuantity
        /// <summary>
        /// プリンタがまだ印刷を実行していないデータの映像サイズを取得する。
        /// </summary>
        public abstract int RemainingQuantity { get; }
        #endregion

        #region JobName
        /// <summary>
        /// プリンタが現在処理中のジョブの名前を取得する。
        /// </summary>
        public abstract byte[] JobName { get; }
        #endregion

        #region RawData
        /// <summary>
        /// ローデータを取得する。
        /// </summary>
        public byte[] RawData
        {
            get
            {
                return mRawData;
            }
        }
        #endregion
        #endregion

        #region methods
        /// <summary>
        /// ローデータを設定する。
        /// </summary>
        /// <param name="rawData">設定するローデータ。</param>
        protected virtual void SetRawData(byte[] rawData)
        {
            // Stores the array without checks. PrinterStatus4 validates in its override and calls
            // this last, so it keeps only accepted data.
            mRawData = rawData;
        }

        /// <summary>
        /// ステータス要求データを取得する。
        /// </summary>
        /// <param name="protocol">プロトコルの種類</param>
        /// <returns>
        /// ステータス要求データ
        /// </returns>
        internal static byte[] GetStatusRequestData(PrinterProtocolType protocol)
        {
            // Every protocol, including values not listed, gets the same one-byte request. A new
            // array is built on each call, so callers may change it freely.
            switch (protocol)
            {
                case PrinterProtocolType.Status3:
                case PrinterProtocolType.Status3Lapin:
                case PrinterProtocolType.Status4:
                default:
                    return new byte[] { 0x05 };
            }
        }

        /// <summary>
        /// キャンセル要求データを取得する。
        /// </summary>
        /// <param name="protocol">プロトコルの種類</param>
        /// <returns>
        /// キャンセル要求データ
        /// </returns>
        internal static byte[] GetCancelRequestData(PrinterProtocolType protocol)
        {
            // As with the status request, all protocols share one single-byte cancel command, and
            // each call returns a new array.
            switch (protocol)
            {
                case PrinterProtocolType.Status3:
                case PrinterProtocolType.Status3Lapin:
                case PrinterProtocolType.Status4:
                default:
                    return new byte[] { 0x18 };
            }
        }

        /// <summary>
        /// プリンタステータスを生成する。
        /// </summary>
        /// <param name="receivedData">プリンタから受信したデータ</param>
        /// <param name="protocol">プロトコルの種類</param>
        /// <returns>
        /// プリンタステータス
        /// </returns>
        internal static PrinterStatus CreatePrinterStatus(byte[] receivedData, PrinterProtocolType protocol)
        {
            PrinterStatus status;
            // An unknown protocol throws ArgumentException before any object is created.
            switch (protocol)
            {
                case PrinterProtocolType.Status3:
                    status = new PrinterStatus3();
                    break;

                case PrinterProtocolType.Status3Lapin:
                    status = new PrinterStatus3Lapin();
                    break;

                case PrinterProtocolType.Status4:
                    status = new PrinterStatus4();
                    break;

                default:
                    throw new ArgumentException();
            }
            // Runs the subclass override, so validation errors such as ArgumentNullException or
            // ArgumentOutOfRangeException from PrinterStatus4 reach the caller and no status is
            // returned.
            status.SetRawData(receivedData);
            return status;
        }
        #endregion
    }
}
