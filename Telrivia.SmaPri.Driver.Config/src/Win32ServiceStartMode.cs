namespace Telrivia.SmaPri.Driver.Config
{
    /// <summary>
    /// サービスのスタートアップの種類 (WMI の Win32_Service.StartMode の値)
    /// </summary>
    public enum Win32ServiceStartMode
    {
        /// <summary>不明</summary>
        Unknown,
        /// <summary>ブート</summary>
        Boot,
        /// <summary>システム</summary>
        System,
        /// <summary>自動</summary>
        Auto,
        /// <summary>手動</summary>
        Manual,
        /// <summary>無効</summary>
        Disabled,
    }
}
