namespace Telrivia.SmaPri.Driver.Config.Strings {
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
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
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Telrivia.SmaPri.Driver.Config.Strings.ErrorMessages", typeof(ErrorMessages).Assembly);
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
        ///   サービスが登録されていないため、テスト印刷できません。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string TestPrintFailedBecauseServiceNotRegistered {
            get {
                return ResourceManager.GetString("TestPrintFailedBecauseServiceNotRegistered", resourceCulture);
            }
        }
        
        /// <summary>
        ///   サービスが実行されていないため、テスト印刷できません。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string TestPrintFailedBecauseServiceNotRunning {
            get {
                return ResourceManager.GetString("TestPrintFailedBecauseServiceNotRunning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   テスト印刷に失敗しました。 {0} に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string TestPrintFailed {
            get {
                return ResourceManager.GetString("TestPrintFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   イベントログ "{0}" がありません。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string EventLogNotExists {
            get {
                return ResourceManager.GetString("EventLogNotExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   サービスが実行されていないため、設定を適用できません。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string ApplyingFailedBecauseServiceNotRunning {
            get {
                return ResourceManager.GetString("ApplyingFailedBecauseServiceNotRunning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   サービスが登録されていないため、設定を適用できません。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string ApplyingFailedBecauseServiceNotRegistered {
            get {
                return ResourceManager.GetString("ApplyingFailedBecauseServiceNotRegistered", resourceCulture);
            }
        }
        
        /// <summary>
        ///   {0} には {1} から {2} までの値を入力してください。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string SettingValueOutOfRange {
            get {
                return ResourceManager.GetString("SettingValueOutOfRange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   {0} のパスが正しくありません。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string InvalidFilePath {
            get {
                return ResourceManager.GetString("InvalidFilePath", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Bluetooth デバイスのアドレスが正しくありません。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string InvalidBluetoothDeviceAddress {
            get {
                return ResourceManager.GetString("InvalidBluetoothDeviceAddress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   スタートアップの種類を変更できません (エラーコード {0}) に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string ChangeStartModeFailed {
            get {
                return ResourceManager.GetString("ChangeStartModeFailed", resourceCulture);
            }
        }
    }
}
