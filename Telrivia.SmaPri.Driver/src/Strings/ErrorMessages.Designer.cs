namespace Telrivia.SmaPri.Driver.Strings {
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションを指定して ResGen
    // を実行し直すか、または VS プロジェクトをビルドし直してください。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class ErrorMessages {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ErrorMessages() {
        }
        
        /// <summary>
        ///   このクラスが使用するキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Telrivia.SmaPri.Driver.Strings.ErrorMessages", typeof(ErrorMessages).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   現在のスレッドの CurrentUICulture プロパティをオーバーライドします。
        ///   この厳密に型指定されたリソース クラスを使用して、すべてのリソース ルックアップを実行します。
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
        ///   Bluetoothデバイスのアドレスが指定されていません との一致を検索します。
        /// </summary>
        internal static string BluetoothDeviceAddressNotSpecified {
            get {
                return ResourceManager.GetString("BluetoothDeviceAddressNotSpecified", resourceCulture);
            }
        }
        
        /// <summary>
        ///   指定できません との一致を検索します。
        /// </summary>
        internal static string DepthCanNotSpecified {
            get {
                return ResourceManager.GetString("DepthCanNotSpecified", resourceCulture);
            }
        }
        
        /// <summary>
        ///   指定できません との一致を検索します。
        /// </summary>
        internal static string EjectionCutCanNotSpecified {
            get {
                return ResourceManager.GetString("EjectionCutCanNotSpecified", resourceCulture);
            }
        }
        
        /// <summary>
        ///   解釈できません との一致を検索します。
        /// </summary>
        internal static string FailedToAnalyzeCommand {
            get {
                return ResourceManager.GetString("FailedToAnalyzeCommand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ダウンロードされたコマンドを解釈できません との一致を検索します。
        /// </summary>
        internal static string FailedToAnalyzeDownloadedCommand {
            get {
                return ResourceManager.GetString("FailedToAnalyzeDownloadedCommand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   接続に失敗したため、駆動クラスを変更できませんとの一致を検索します。
        /// </summary>
        internal static string FailedToChangePortBecauseOfConnecting {
            get {
                return ResourceManager.GetString("FailedToChangePortBecauseOfConnecting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   接続に失敗しました との一致を検索します。
        /// </summary>
        internal static string FailedToConnect {
            get {
                return ResourceManager.GetString("FailedToConnect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ダウンロードに失敗しました との一致を検索します。
        /// </summary>
        internal static string FailedToDownload {
            get {
                return ResourceManager.GetString("FailedToDownload", resourceCulture);
            }
        }
        
        /// <summary>
        ///   フォームが読み出せません との一致を検索します。
        /// </summary>
        internal static string FailedToLoadFormat {
            get {
                return ResourceManager.GetString("FailedToLoadFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ブルートゥースデバイスの検索の開始に失敗しました との一致を検索します。
        /// </summary>
        internal static string FailedToStartBluetoothDeviceDiscovery {
            get {
                return ResourceManager.GetString("FailedToStartBluetoothDeviceDiscovery", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ほかのブルートゥースデバイスがすでに接続しています との一致を検索します。
        /// </summary>
        internal static string FailedToStartBluetoothDeviceDiscoveryInProgress {
            get {
                return ResourceManager.GetString("FailedToStartBluetoothDeviceDiscoveryInProgress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   データの送信に失敗しました との一致を検索します。
        /// </summary>
        internal static string FailedToWrite {
            get {
                return ResourceManager.GetString("FailedToWrite", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Base64文字列の値が不正です との一致を検索します。
        /// </summary>
        internal static string InvalidBase64Parameter {
            get {
                return ResourceManager.GetString("InvalidBase64Parameter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ビットマッドファイルの形式が正しくありません との一致を検索します。
        /// </summary>
        internal static string InvalidBitmapData {
            get {
                return ResourceManager.GetString("InvalidBitmapData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Bluetoothの接続先が不正です との一致を検索します。
        /// </summary>
        internal static string InvalidBluetoothAddress {
            get {
                return ResourceManager.GetString("InvalidBluetoothAddress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   指定できる値は &apos;{0}&apos; または &apos;{1}&apos; の どちらかです。 との一致を検索します。
        /// </summary>
        internal static string InvalidEnumParameter2 {
            get {
                return ResourceManager.GetString("InvalidEnumParameter2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   指定できる値は &apos;{0}&apos; または &apos;{1}&apos; または &apos;{2}&apos; の どれかです。 との一致を検索します。
        /// </summary>
        internal static string InvalidEnumParameter3 {
            get {
                return ResourceManager.GetString("InvalidEnumParameter3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   指定できる値は &apos;{0}&apos; または &apos;{1}&apos; または &apos;{2}&apos; または &apos;{3}&apos; の どれかです。 との一致を検索します。
        /// </summary>
        internal static string InvalidEnumParameter4 {
            get {
                return ResourceManager.GetString("InvalidEnumParameter4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   パラメータ &apos;{0}&apos; は パラメータ &apos;{1}&apos; と同時には指定できません との一致を検索します。
        /// </summary>
        internal static string InvalidExclusiveParameter {
            get {
                return ResourceManager.GetString("InvalidExclusiveParameter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   パラメータ &apos;{0}&apos; は パラメータ &apos;{1}&apos; と同時には指定できません ({2}) との一致を検索します。
        /// </summary>
        internal static string InvalidExclusiveParameterWithDetailMessage {
            get {
                return ResourceManager.GetString("InvalidExclusiveParameterWithDetailMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Hex文字列の値が不正です との一致を検索します。
        /// </summary>
        internal static string InvalidHexadecimalParameter {
            get {
                return ResourceManager.GetString("InvalidHexadecimalParameter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   フォームのバーションフォーマットが正しくありません ({0}) との一致を検索します。
        /// </summary>
        internal static string InvalidIndexVersion {
            get {
                return ResourceManager.GetString("InvalidIndexVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   フォームのバーションフォーマットが正しくありません ({0}: {1}) との一致を検索します。
        /// </summary>
        internal static string InvalidIndexVersionWithDetailMessage {
            get {
                return ResourceManager.GetString("InvalidIndexVersionWithDetailMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   入力値が正しくありません。 &apos;{0}&apos;: {1} と一致する文字列を検索します。
        /// </summary>
        internal static string InvalidInputValue {
            get {
                return ResourceManager.GetString("InvalidInputValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   IPアドレスが正しくありません との一致を検索します。
        /// </summary>
        internal static string InvalidIpAddress {
            get {
                return ResourceManager.GetString("InvalidIpAddress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   パラメータ値の文字数は {0}以上{1}以下としてください との一致を検索します。
        /// </summary>
        internal static string InvalidLengthRange {
            get {
                return ResourceManager.GetString("InvalidLengthRange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   数値が正しくありません との一致を検索します。
        /// </summary>
        internal static string InvalidNumberParameter {
            get {
                return ResourceManager.GetString("InvalidNumberParameter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   パラメータ値が正しくありません (&apos;{0}&apos;) との一致を検索します。
        /// </summary>
        internal static string InvalidParameter {
            get {
                return ResourceManager.GetString("InvalidParameter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   パラメータ値に誤りがあります。 と一致する文字列を検索します。
        /// </summary>
        internal static string InvalidParameterIndex {
            get {
                return ResourceManager.GetString("InvalidParameterIndex", resourceCulture);
            }
        }
        
        /// <summary>
        ///   パラメータ値が正しくありません (&apos;{0}&apos;: {1}) との一致を検索します。
        /// </summary>
        internal static string InvalidParameterWithDetailMessage {
            get {
                return ResourceManager.GetString("InvalidParameterWithDetailMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   可変サイズ形式での印刷枚数は2以上を設定してください との一致を検索します。
        /// </summary>
        internal static string InvalidPrintQuantityForVariableSizeFormat {
            get {
                return ResourceManager.GetString("InvalidPrintQuantityForVariableSizeFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   指定できる値の範囲外です との一致を検索します。
        /// </summary>
        internal static string InvalidRange {
            get {
                return ResourceManager.GetString("InvalidRange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   TCPポートに値が正しくありません との一致を検索します。
        /// </summary>
        internal static string InvalidTcpPort {
            get {
                return ResourceManager.GetString("InvalidTcpPort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   IPアドレスが指定されていません による類似の文字列を検索します。
        /// </summary>
        internal static string IpAddressNotSpecified {
            get {
                return ResourceManager.GetString("IpAddressNotSpecified", resourceCulture);
            }
        }
        
        /// <summary>
        ///   URLの形式が正しくありません。 と一致する文字列を検索します。
        /// </summary>
        internal static string MalformedUrl {
            get {
                return ResourceManager.GetString("MalformedUrl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   複数のタイプフォントを使用しています との一致を検索します。
        /// </summary>
        internal static string MixedFormatVariableType {
            get {
                return ResourceManager.GetString("MixedFormatVariableType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   形式状態になっていません と一致する文字列を検索します。
        /// </summary>
        internal static string NoFormat {
            get {
                return ResourceManager.GetString("NoFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   アーカイブ内に印刷に使用できるフォームがありません。 と一致する文字列を検索します。
        /// </summary>
        internal static string NoFormatArchiveRegistered {
            get {
                return ResourceManager.GetString("NoFormatArchiveRegistered", resourceCulture);
            }
        }
        
        /// <summary>
        ///   入力項目がありません。 と一致する文字列を検索します。
        /// </summary>
        internal static string NoInputEntry {
            get {
                return ResourceManager.GetString("NoInputEntry", resourceCulture);
            }
        }
        
        /// <summary>
        ///   プリンタからの応答がありません と一致する文字列を検索します。
        /// </summary>
        internal static string NoPrinterResponse {
            get {
                return ResourceManager.GetString("NoPrinterResponse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   指定できません による類似の文字列を検索します。
        /// </summary>
        internal static string NumberOfSheetsCutCanNotSpecified {
            get {
                return ResourceManager.GetString("NumberOfSheetsCutCanNotSpecified", resourceCulture);
            }
        }
        
        /// <summary>
        ///   パラメータ &apos;{0}&apos; が指定されていません との一致を検索します。
        /// </summary>
        internal static string ParameterNotSpecified {
            get {
                return ResourceManager.GetString("ParameterNotSpecified", resourceCulture);
            }
        }
        
        /// <summary>
        ///   パラメータ &apos;{0}&apos; または パラメータ &apos;{1}&apos; がどちらか必要です との一致を検索します。
        /// </summary>
        internal static string ParameterNotSpecifiedOr {
            get {
                return ResourceManager.GetString("ParameterNotSpecifiedOr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   パラメータ &apos;{0}&apos; または パラメータ &apos;{1}&apos; がどちらか必要です。({2}) との一致を検索します。
        /// </summary>
        internal static string ParameterNotSpecifiedOrWithDetailMessage {
            get {
                return ResourceManager.GetString("ParameterNotSpecifiedOrWithDetailMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   パラメータ &apos;{0}&apos; が指定されていません との一致を検索します。({1})  との一致を検索します。
        /// </summary>
        internal static string ParameterNotSpecifiedWithDetailMessage {
            get {
                return ResourceManager.GetString("ParameterNotSpecifiedWithDetailMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   指定できません による類似の文字列を検索します。
        /// </summary>
        internal static string PositionCorrectionCanNotSpecified {
            get {
                return ResourceManager.GetString("PositionCorrectionCanNotSpecified", resourceCulture);
            }
        }
        
        /// <summary>
        ///   接続中のプリンタがすでに存在しますが切り替えを行います。で問題ないのか と一致する文字列を検索します。
        /// </summary>
        internal static string PrinterAlreadyConnected {
            get {
                return ResourceManager.GetString("PrinterAlreadyConnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   プリンタドライバは Printer Status には対応していません との一致を検索します。
        /// </summary>
        internal static string PrinterDriverNotSupportPrinterStatus {
            get {
                return ResourceManager.GetString("PrinterDriverNotSupportPrinterStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   プリンタドライバは 直接送信には対応していません との一致を検索します。
        /// </summary>
        internal static string PrinterDriverNotSupportSendRawData {
            get {
                return ResourceManager.GetString("PrinterDriverNotSupportSendRawData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   印刷ジョブは削除されました との一致を検索します。
        /// </summary>
        internal static string PrintJobIsDeleted {
            get {
                return ResourceManager.GetString("PrintJobIsDeleted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   指定できません による類似の文字列を検索します。
        /// </summary>
        internal static string SpeedCanNotSpecified {
            get {
                return ResourceManager.GetString("SpeedCanNotSpecified", resourceCulture);
            }
        }

        /// <summary>
        ///   プリンターが設定されていません との一致を検索します。
        /// </summary>
        internal static string TargetNotSet {
            get {
                return ResourceManager.GetString("TargetNotSet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   TC等の固定長可変文字フィールドを含む固定長フォーマットを使用するには拡張が必要です との一致を検索します。
        /// </summary>
        internal static string TcCharacterMustBeAdded {
            get {
                return ResourceManager.GetString("TcCharacterMustBeAdded", resourceCulture);
            }
        }
    }
}
