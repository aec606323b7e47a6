namespace Telrivia.Printers.Strings {
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class ExceptionMessages {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ExceptionMessages() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Telrivia.Printers.Strings.ExceptionMessages", typeof(ExceptionMessages).Assembly);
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
        ///   プリンタとの接続は既に開かれています に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string ConnectionAlreadyOpened {
            get {
                return ResourceManager.GetString("ConnectionAlreadyOpened", resourceCulture);
            }
        }
        
        /// <summary>
        ///   プリンタとの接続が開かれていません に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string ConnectionNotOpened {
            get {
                return ResourceManager.GetString("ConnectionNotOpened", resourceCulture);
            }
        }
        
        /// <summary>
        ///   STX/ETX なしのデータには CRC を付加できません に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string CrcCanNotAdd {
            get {
                return ResourceManager.GetString("CrcCanNotAdd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   プリンタのステータスが不正です に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string InvalidPrinterStatus {
            get {
                return ResourceManager.GetString("InvalidPrinterStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   プリンタが否定応答 (NAK) を返しました に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string PrinterError {
            get {
                return ResourceManager.GetString("PrinterError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   プリンタからの応答がタイムアウトしました に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string PrinterReplyTimeout {
            get {
                return ResourceManager.GetString("PrinterReplyTimeout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   USB プリンタが接続されていません に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string UsbDeviceNotConnected {
            get {
                return ResourceManager.GetString("UsbDeviceNotConnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   USB ポートを開けません に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string UsbPortOpenError {
            get {
                return ResourceManager.GetString("UsbPortOpenError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   USB ポートは他のプロセスが使用中です に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string UsbPortUsedOtherProcess {
            get {
                return ResourceManager.GetString("UsbPortUsedOtherProcess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   USB ポートからの読み込みに失敗しました に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string UsbPortReadError {
            get {
                return ResourceManager.GetString("UsbPortReadError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   USB ポートからの読み込みに失敗しました (エラーコード {0}) に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string UsbPortReadErrorWithCode {
            get {
                return ResourceManager.GetString("UsbPortReadErrorWithCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   USB ポートへの書き込みに失敗しました に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string UsbPortWriteError {
            get {
                return ResourceManager.GetString("UsbPortWriteError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   USB ポートへの書き込みに失敗しました (エラーコード {0}) に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string UsbPortWriteErrorWithCode {
            get {
                return ResourceManager.GetString("UsbPortWriteErrorWithCode", resourceCulture);
            }
        }
    }
}
