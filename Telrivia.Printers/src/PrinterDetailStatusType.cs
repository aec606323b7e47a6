namespace Telrivia.Printers
{
    /// <summary>
    /// プリンター詳細ステータス
    /// </summary>
    public enum PrinterDetailStatusType
    {
        /// <summary>
        /// オフライン
        /// </summary>
        Offline,

        /// <summary>
        /// オンライン(アイドル)
        /// </summary>
        OnlineIdle,

        /// <summary>
        /// オンライン(印刷中)
        /// </summary>
        OnlinePrinting,

        /// <summary>
        /// オンライン(印刷待機中)
        /// </summary>
        OnlineWaiting,

        /// <summary>
        /// オンライン(編集中)
        /// </summary>
        OnlineEditing,

        /// <summary>
        /// エラー(バッファフル)
        /// </summary>
        ErrorBufferFull,

        /// <summary>
        /// エラー(ヘッドオープン)
        /// </summary>
        ErrorHeadOpen,

        /// <summary>
        /// エラー(ペーパーエンド)
        /// </summary>
        ErrorPaperEnd,

        /// <summary>
        /// エラー(リボンエンド)
        /// </summary>
        ErrorRibbonEnd,

        /// <summary>
        /// エラー(メディアエラー)
        /// </summary>
        ErrorMedia,

        /// <summary>
        /// エラー(センサー検出エラー)
        /// </summary>
        ErrorSensor,

        /// <summary>
        /// エラー(ヘッドエラー)
        /// </summary>
        ErrorHead,

        /// <summary>
        /// エラー(カバーオープン)
        /// </summary>
        ErrorCoverOpen,

        /// <summary>
        /// エラー(カードエラー)
        /// </summary>
        ErrorCard,

        /// <summary>
        /// エラー(メモリーフル)
        /// </summary>
        ErrorMemoryFull,

        /// <summary>
        /// エラー(カッターエラー)
        /// </summary>
        ErrorCutter,

        /// <summary>
        /// エラー(その他)
        /// </summary>
        ErrorOther,

        /// <summary>
        /// エラー(カッターセンサーエラー)
        /// </summary>
        ErrorCutterSensor,

        /// <summary>
        /// エラー(スタッカー/リファインダーエラー)
        /// </summary>
        ErrorStackerRefinder,

        /// <summary>
        /// エラー(ICタグエラー)
        /// </summary>
        ErrorIcTag,

        /// <summary>
        /// エラー(RFID書き込みプロテクトエラー)
        /// </summary>
        ErrorRfidProtect,

        /// <summary>
        /// エラー(バッテリーエラー)
        /// </summary>
        ErrorBattery,

        /// <summary>
        /// エラー(ヘッド加熱保護エラー)
        /// </summary>
        ErrorHeadHeatingProtection,
    }
}
