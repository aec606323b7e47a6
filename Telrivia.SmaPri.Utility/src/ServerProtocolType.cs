namespace Telrivia.SmaPri.Utility
{
    /// <summary>
    /// HTTPサーバのプロトコルを判断するのに利用する列挙子です。
    /// </summary>
    public enum ServerProtocolType
    {
        /// <summary>
        /// HTTP
        /// </summary>
        Http,

        /// <summary>
        /// HTTPS
        /// </summary>
        Https,
    }
}
