namespace Telrivia.SmaPri.Utility
{
    /// <summary>
    /// PrintServiceに送信するカスタムコマンドを定義する。
    /// </summary>
    public enum PrintServiceCustomCommand
    {
        /// <summary>
        /// HTTPサーバを再起動させる
        /// </summary>
        RestartHttpServer = 128,

        /// <summary>
        /// ログレベルを変更させます
        /// </summary>
        ChangeLogLevel = 129
    }
}
