namespace Telrivia.SmaPri.Driver.Config.Strings {
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Messages {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Messages() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Telrivia.SmaPri.Driver.Config.Strings.Messages", typeof(Messages).Assembly);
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
        ///   ペアリングされていないデバイス に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string UnbondedBluetoothDeviceSwitching {
            get {
                return ResourceManager.GetString("UnbondedBluetoothDeviceSwitching", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ペアリングされていないデバイスは、ほかのプリンタに切り替えると一覧に残りません。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string UnbondedBluetoothDeviceNotRetained {
            get {
                return ResourceManager.GetString("UnbondedBluetoothDeviceNotRetained", resourceCulture);
            }
        }
        
        /// <summary>
        ///   変更したプリンタの設定はまだ適用されていません。テスト印刷は適用済みのプリンタで行います。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string TestPrintPrinterChanged {
            get {
                return ResourceManager.GetString("TestPrintPrinterChanged", resourceCulture);
            }
        }
        
        /// <summary>
        ///   テスト印刷が完了しました。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string TestPrintComplete {
            get {
                return ResourceManager.GetString("TestPrintComplete", resourceCulture);
            }
        }
    }
}
