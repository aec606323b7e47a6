using Telrivia.Printers.Strings;

namespace Telrivia.Printers
{
    #region enum OnlineStatusType
    /// <summary>
    /// プリンタのオンライン状態を表す。
    /// </summary>
    public enum PrinterOnlineStatusType
    {
        /// <summary>
        /// オフライン
        /// </summary>
        [EnumDisplayStrings(typeof(DisplayStrings), "PrinterOnlineStatusTypeOffline")]
        Offline,

        /// <summary>
        /// オンライン
        /// </summary>
        [EnumDisplayStrings(typeof(DisplayStrings), "PrinterOnlineStatusTypeOnline")]
        Online,

        /// <summary>
        /// エラー
        /// </summary>
        [EnumDisplayStrings(typeof(DisplayStrings), "PrinterOnlineStatusTypeError")]
        Error,
    }
    #endregion

    #region enum DetailStatusType
    /// <summary>
    /// プリンタの状態詳細を表す。
    /// </summary>
    public enum PrinterDetailStatusType
    {
        /// <summary>
        /// オフライン
        /// </summary>
        [EnumDisplayStrings(typeof(DisplayStrings), "PrinterDetailStatusTypeOffline")]
        Offline,

        /// <summary>
        /// アイドル状態
        /// </summary>
        [EnumDisplayStrings(typeof(DisplayStrings), "PrinterDetailStatusTypeOnlineIdle")]
        OnlineIdle,

        /// <summary>
        /// 印刷中
        /// </summary>
        [EnumDisplayStrings(typeof(DisplayStrings), "PrinterDetailStatusTypeOnlinePrinting")]
        OnlinePrinting,

        /// <summary>
        /// イベント待ち
        /// </summary>
        [EnumDisplayStrings(typeof(DisplayStrings), "PrinterDetailStatusTypeOnlineWaiting")]
        OnlineWaiting,

        /// <summary>
        /// 編集中
        /// </summary>
        [EnumDisplayStrings(typeof(DisplayStrings), "PrinterDetailStatusTypeOnlineEditing")]
        OnlineEditing,

        /// <summary>
        /// バッファオーバ
        /// </summary>
        [EnumDisplayStrings(typeof(DisplayStrings), "PrinterDetailStatusTypeErrorBufferFull")]
        ErrorBufferFull,

        /// <summary>
        /// ヘッドオープン
        /// </summary>
        [EnumDisplayStrings(typeof(DisplayStrings), "PrinterDetailStatusTypeErrorHeadOpen")]
        ErrorHeadOpen,

        /// <summary>
        /// ペーパーエンド
        /// </summary>
        [EnumDisplayStrings(typeof(DisplayStrings), "PrinterDetailStatusTypeErrorPaperEnd")]
        ErrorPaperEnd,

        /// <summary>
        /// リボンエンド
        /// </summary>
        [EnumDisplayStrings(typeof(DisplayStrings), "PrinterDetailStatusTypeErrorRibbonEnd")]
        ErrorRibbonEnd,

        /// <summary>
        /// ラベルなしエラー
        /// </summary>
        [EnumDisplayStrings(typeof(DisplayStrings), "PrinterDetailStatusTypeErrorMedia")]
        ErrorMedia,

        /// <summary>
        /// センサ異常エラー
        /// </summary>
        [EnumDisplayStrings(typeof(DisplayStrings), "PrinterDetailStatusTypeErrorSensor")]
        ErrorSensor,

        /// <summary>
        /// ヘッド異常エラー
        /// </summary>
        [EnumDisplayStrings(typeof(DisplayStrings), "PrinterDetailStatusTypeErrorHead")]
        ErrorHead,

        /// <summary>
        /// カバーオープン
        /// </summary>
        [EnumDisplayStrings(typeof(DisplayStrings), "PrinterDetailStatusTypeErrorCoverOpen")]
        ErrorCoverOpen,

        /// <summary>
        /// カードセットエラー
        /// </summary>
        [EnumDisplayStrings(typeof(DisplayStrings), "PrinterDetailStatusTypeErrorCard")]
        ErrorCard,

        /// <summary>
        /// カッターエラー
        /// </summary>
        [EnumDisplayStrings(typeof(DisplayStrings), "PrinterDetailStatusTypeErrorCutter")]
        ErrorCutter,

        /// <summary>
        /// メモリフルエラー
        /// </summary>
        [EnumDisplayStrings(typeof(DisplayStrings), "PrinterDetailStatusTypeErrorMemoryFull")]
        ErrorMemoryFull,

        /// <summary>
        /// メディア設定エラー
        /// </summary>
        [EnumDisplayStrings(typeof(DisplayStrings), "PrinterDetailStatusTypeErrorOther")]
        ErrorOther,

        /// <summary>
        /// カッター復帰エラー
        /// </summary>
        [EnumDisplayStrings(typeof(DisplayStrings), "PrinterDetailStatusTypeErrorCutterSensor")]
        ErrorCutterSensor,

        /// <summary>
        /// スタッカリワインダエラー
        /// </summary>
        [EnumDisplayStrings(typeof(DisplayStrings), "PrinterDetailStatusTypeErrorStackerRefinder")]
        ErrorStackerRefinder,

        /// <summary>
        /// IC タグメモリへのデータ書き込みエラー
        /// </summary>
        [EnumDisplayStrings(typeof(DisplayStrings), "PrinterDetailStatusTypeErrorIcTag")]
        ErrorIcTag,

        /// <summary>
        /// RFID プロテクトエラー
        /// </summary>
        [EnumDisplayStrings(typeof(DisplayStrings), "PrinterDetailStatusTypeErrorRfidProtect")]
        ErrorRfidProtect,

        /// <summary>
        /// バッテリー異常
        /// </summary>
        [EnumDisplayStrings(typeof(DisplayStrings), "PrinterDetailStatusTypeErrorBattery")]
        ErrorBattery,

        /// <summary>
        /// ヘッド過熱保護
        /// </summary>
        [EnumDisplayStrings(typeof(DisplayStrings), "PrinterDetailStatusTypeErrorHeadHeatingProtection")]
        ErrorHeadHeatingProtection,
    }
    #endregion

    #region enum BufferStatusType
    /// <summary>
    /// プリンタのバッファ状態を表す。
    /// </summary>
    public enum PrinterBufferStatusType
    {
        /// <summary>
        /// 空きあり
        /// </summary>
        [EnumDisplayStrings(typeof(DisplayStrings), "PrinterBufferStatusTypeNormal")]
        Normal,

        /// <summary>
        /// おおかた一杯
        /// </summary>
        [EnumDisplayStrings(typeof(DisplayStrings), "PrinterBufferStatusTypeNearFull")]
        NearFull,

        /// <summary>
        /// 満杯
        /// </summary>
        [EnumDisplayStrings(typeof(DisplayStrings), "PrinterBufferStatusTypeFull")]
        Full,
    }
    #endregion

    #region enum RibbonStatusType
    /// <summary>
    /// プリンタのリボンの残量状態を表す。
    /// </summary>
    public enum PrinterRibbonStatusType
    {
        /// <summary>
        /// リボン残量あり
        /// </summary>
        [EnumDisplayStrings(typeof(DisplayStrings), "PrinterRibbonStatusTypeNormal")]
        Normal,

        /// <summary>
        /// リボンがほとんどない
        /// </summary>
        [EnumDisplayStrings(typeof(DisplayStrings), "PrinterRibbonStatusTypeNearEnd")]
        NearEnd,

        /// <summary>
        /// リボンエンド エラー
        /// </summary>
        [EnumDisplayStrings(typeof(DisplayStrings), "PrinterRibbonStatusTypeEnd")]
        End,
    }
    #endregion

    #region enum BatteryStatusType
    /// <summary>
    /// バッテリー状態を表す。
    /// </summary>
    public enum PrinterBatteryStatusType
    {
        /// <summary>
        /// バッテリー残量あり
        /// </summary>
        [EnumDisplayStrings(typeof(DisplayStrings), "PrinterBatteryStatusTypeNormal")]
        Normal,

        /// <summary>
        /// バッテリーがほとんどない
        /// </summary>
        [EnumDisplayStrings(typeof(DisplayStrings), "PrinterBatteryStatusTypeNearEnd")]
        NearEnd,

        /// <summary>
        /// バッテリー異常のエラー
        /// </summary>
        [EnumDisplayStrings(typeof(DisplayStrings), "PrinterBatteryStatusTypeError")]
        Error,
    }
    #endregion
}
