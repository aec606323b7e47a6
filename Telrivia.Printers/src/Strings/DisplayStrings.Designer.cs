namespace Telrivia.Printers.Strings {
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class DisplayStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal DisplayStrings() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Telrivia.Printers.Strings.DisplayStrings", typeof(DisplayStrings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、すべての検索リソースに対し、
        ///   現在のスレッドの CurrentUICulture プロパティをオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   オフライン に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string PrinterOnlineStatusTypeOffline {
            get {
                return ResourceManager.GetString("PrinterOnlineStatusTypeOffline", resourceCulture);
            }
        }
        
        /// <summary>
        ///   オンライン に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string PrinterOnlineStatusTypeOnline {
            get {
                return ResourceManager.GetString("PrinterOnlineStatusTypeOnline", resourceCulture);
            }
        }
        
        /// <summary>
        ///   エラー に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string PrinterOnlineStatusTypeError {
            get {
                return ResourceManager.GetString("PrinterOnlineStatusTypeError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   オフライン に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string PrinterDetailStatusTypeOffline {
            get {
                return ResourceManager.GetString("PrinterDetailStatusTypeOffline", resourceCulture);
            }
        }
        
        /// <summary>
        ///   アイドル状態 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string PrinterDetailStatusTypeOnlineIdle {
            get {
                return ResourceManager.GetString("PrinterDetailStatusTypeOnlineIdle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   印刷中 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string PrinterDetailStatusTypeOnlinePrinting {
            get {
                return ResourceManager.GetString("PrinterDetailStatusTypeOnlinePrinting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   イベント待ち に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string PrinterDetailStatusTypeOnlineWaiting {
            get {
                return ResourceManager.GetString("PrinterDetailStatusTypeOnlineWaiting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   編集中 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string PrinterDetailStatusTypeOnlineEditing {
            get {
                return ResourceManager.GetString("PrinterDetailStatusTypeOnlineEditing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   バッファオーバ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string PrinterDetailStatusTypeErrorBufferFull {
            get {
                return ResourceManager.GetString("PrinterDetailStatusTypeErrorBufferFull", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ヘッドオープン に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string PrinterDetailStatusTypeErrorHeadOpen {
            get {
                return ResourceManager.GetString("PrinterDetailStatusTypeErrorHeadOpen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ペーパーエンド に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string PrinterDetailStatusTypeErrorPaperEnd {
            get {
                return ResourceManager.GetString("PrinterDetailStatusTypeErrorPaperEnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   リボンエンド に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string PrinterDetailStatusTypeErrorRibbonEnd {
            get {
                return ResourceManager.GetString("PrinterDetailStatusTypeErrorRibbonEnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ラベルなしエラー に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string PrinterDetailStatusTypeErrorMedia {
            get {
                return ResourceManager.GetString("PrinterDetailStatusTypeErrorMedia", resourceCulture);
            }
        }
        
        /// <summary>
        ///   センサ異常エラー に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string PrinterDetailStatusTypeErrorSensor {
            get {
                return ResourceManager.GetString("PrinterDetailStatusTypeErrorSensor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ヘッド異常エラー に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string PrinterDetailStatusTypeErrorHead {
            get {
                return ResourceManager.GetString("PrinterDetailStatusTypeErrorHead", resourceCulture);
            }
        }
        
        /// <summary>
        ///   カバーオープン に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string PrinterDetailStatusTypeErrorCoverOpen {
            get {
                return ResourceManager.GetString("PrinterDetailStatusTypeErrorCoverOpen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   カードセットエラー に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string PrinterDetailStatusTypeErrorCard {
            get {
                return ResourceManager.GetString("PrinterDetailStatusTypeErrorCard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   カッターエラー に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string PrinterDetailStatusTypeErrorCutter {
            get {
                return ResourceManager.GetString("PrinterDetailStatusTypeErrorCutter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   メモリフルエラー に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string PrinterDetailStatusTypeErrorMemoryFull {
            get {
                return ResourceManager.GetString("PrinterDetailStatusTypeErrorMemoryFull", resourceCulture);
            }
        }
        
        /// <summary>
        ///   メディア設定エラー に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string PrinterDetailStatusTypeErrorOther {
            get {
                return ResourceManager.GetString("PrinterDetailStatusTypeErrorOther", resourceCulture);
            }
        }
        
        /// <summary>
        ///   カッター復帰エラー に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string PrinterDetailStatusTypeErrorCutterSensor {
            get {
                return ResourceManager.GetString("PrinterDetailStatusTypeErrorCutterSensor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   スタッカリワインダエラー に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string PrinterDetailStatusTypeErrorStackerRefinder {
            get {
                return ResourceManager.GetString("PrinterDetailStatusTypeErrorStackerRefinder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   IC タグメモリへのデータ書き込みエラー に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string PrinterDetailStatusTypeErrorIcTag {
            get {
                return ResourceManager.GetString("PrinterDetailStatusTypeErrorIcTag", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RFID プロテクトエラー に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string PrinterDetailStatusTypeErrorRfidProtect {
            get {
                return ResourceManager.GetString("PrinterDetailStatusTypeErrorRfidProtect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   バッテリー異常 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string PrinterDetailStatusTypeErrorBattery {
            get {
                return ResourceManager.GetString("PrinterDetailStatusTypeErrorBattery", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ヘッド過熱保護 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string PrinterDetailStatusTypeErrorHeadHeatingProtection {
            get {
                return ResourceManager.GetString("PrinterDetailStatusTypeErrorHeadHeatingProtection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   空きあり に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string PrinterBufferStatusTypeNormal {
            get {
                return ResourceManager.GetString("PrinterBufferStatusTypeNormal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   おおかた一杯 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string PrinterBufferStatusTypeNearFull {
            get {
                return ResourceManager.GetString("PrinterBufferStatusTypeNearFull", resourceCulture);
            }
        }
        
        /// <summary>
        ///   満杯 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string PrinterBufferStatusTypeFull {
            get {
                return ResourceManager.GetString("PrinterBufferStatusTypeFull", resourceCulture);
            }
        }
        
        /// <summary>
        ///   リボン残量あり に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string PrinterRibbonStatusTypeNormal {
            get {
                return ResourceManager.GetString("PrinterRibbonStatusTypeNormal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   リボンがほとんどない に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string PrinterRibbonStatusTypeNearEnd {
            get {
                return ResourceManager.GetString("PrinterRibbonStatusTypeNearEnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   リボンエンド エラー に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string PrinterRibbonStatusTypeEnd {
            get {
                return ResourceManager.GetString("PrinterRibbonStatusTypeEnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   バッテリー残量あり に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string PrinterBatteryStatusTypeNormal {
            get {
                return ResourceManager.GetString("PrinterBatteryStatusTypeNormal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   バッテリーがほとんどない に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string PrinterBatteryStatusTypeNearEnd {
            get {
                return ResourceManager.GetString("PrinterBatteryStatusTypeNearEnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   バッテリー異常のエラー に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string PrinterBatteryStatusTypeError {
            get {
                return ResourceManager.GetString("PrinterBatteryStatusTypeError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   任意の USB デバイス に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string AnyUsbDevice {
            get {
                return ResourceManager.GetString("AnyUsbDevice", resourceCulture);
            }
        }
    }
}
