/*
 * Downloads a URL's content, through WebRequest, into a stream or a byte array. The byte-array
 * overload buffers into a MemoryStream. The URI overload builds the request with CreateRequest,
 * which sets the method and 10-second timeouts and, for HTTP, a Basic authorization header from
 * the URI's user info. It retries once after a WebException. The response overload copies the body
 * in chunks. GetLastModified reports the modification time the response exposes, or null.
 */
using System;
using System.IO;
using System.Net;

namespace Telrivia.SmaPri.Driver.Utility
{
    /// <summary>
    /// Urlからのダウンローダ
    /// </summary>
    internal static class UrlDownloader
    {
        /// <summary>
        /// ファイルをダウンロード
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static byte[] DownloadFile(Uri url)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                DownloadFile(url, stream);
                // ToArray returns all bytes written, whatever the stream's position.
                return stream.ToArray();
            }
        }

        /// <summary>
        /// ファイルをダウンロード
        /// </summary>
        /// <param name="url">URL</param>
        /// <param name="outputStream">出力ストリーム</param>
        public static void DownloadFile(Uri url, Stream outputStream)
        {
            try
            {
                WebRequest request = CreateRequest(url);
                using (WebResponse response = request.GetResponse())
                {
                    DownloadFile(response, outputStream);
                }
            }
            catch (WebException)
            {
                // After a WebException, output already written is discarded by truncating the
                // stream to zero, and the request is made once more. A second failure propagates
                // to the caller. The output stream must therefore support SetLength.
                outputStream.SetLength(0L);

                WebRequest request = CreateRequest(url);
                using (WebResponse response = request.GetResponse())
                {
                    DownloadFile(response, outputStream);
                }
            }
        }

        /// <summary>
        /// ファイルをダウンロード
        /// </summary>
        /// <param name="response">Webレスポンス</param>
        /// <param name="outputStream">出力ストリーム</param>
        public static void DownloadFile(WebResponse response, Stream outputStream)
        {
            // ファイルダウンロード
            Stream inputStream = response.GetResponseStream();
            // The body is copied through a 1024-byte buffer until Read returns 0.
            byte[] data = new byte[1024];
            int size = inputStream.Read(data, 0, data.Length);

            while (size > 0)
            {
                if (size > 0)
                {
                    outputStream.Write(data, 0, size);
                }

                size = inputStream.Read(data, 0, size);
            }

            // 出力ファイル生成
            outputStream.Flush();
        }

        /// <summary>
        /// リクエスト作成
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static WebRequest CreateRequest(Uri url)
        {
            // WebRequest.Create picks the request type from the URI scheme. Only HTTP, FTP and
            // file requests get scheme-specific settings below.
            WebRequest request = WebRequest.Create(url);
            if (request is HttpWebRequest)
            {
                request.Method = "GET";

                // 基本認証設定
                SetBasicAuthenticationRequestProperty(request);

                // 送信にかかるタイムアウトを 10 秒に
                ((HttpWebRequest)request).ReadWriteTimeout = 10000;
            }
            else if (request is FtpWebRequest)
            {
                // RETR fetches the file, with passive mode and binary transfer set.
                request.Method = "RETR";
                FtpWebRequest ftpWebRequest = (FtpWebRequest)request;
                ftpWebRequest.ReadWriteTimeout = 10000;
                ftpWebRequest.UsePassive = true;
                ftpWebRequest.UseBinary = true;
            }
            else if (request is FileWebRequest)
            {
                request.Method = "GET";
            }

            // The 10000 ms Timeout is set for every request type, in addition to the read/write
            // timeouts set above.
            request.Timeout = 10000;  // 10 secs

            return request;
        }

        /// <summary>
        /// ファイル取得時点の更新日時を取得
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public static DateTime? GetLastModified(WebResponse response)
        {
            DateTime? lastModified;
            try
            {
                // HTTP and FTP responses supply LastModified directly. For file URIs, the local
                // file's last write time is used, or null when the file is missing. Any exception
                // along the way also yields null.
                if (response is HttpWebResponse)
                {
                    lastModified = ((HttpWebResponse)response).LastModified;
                }
                else if (response is FtpWebResponse)
                {
                    lastModified = ((FtpWebResponse)response).LastModified;
                }
                else if (response.ResponseUri.IsFile)
                {
                    FileInfo info = new FileInfo(response.ResponseUri.LocalPath);
                    if (info.Exists)
                    {
                        lastModified = info.LastWriteTime;
                    }
                    else
                    {
                        lastModified = null;
                    }
                }
                else
                {
                    lastModified = null;
                }
            }
            catch
            {
                lastModified = null;
            }
            return lastModified;
        }

        /// <summary>
        /// 基本認証リクエストプロパティ
        /// </summary>
        /// <param name="request"></param>
        private static void SetBasicAuthenticationRequestProperty(WebRequest request)
        {
            Uri url = request.RequestUri;

            // UserInfo is the part of the URI before "@". For user info "u:p", the UTF-8 bytes are
            // Base64 encoded to "dTpw" and the header becomes "Basic dTpw". No header is added
            // when the user info is empty.
            string userInfoValue = url.UserInfo;
            if (!string.IsNullOrEmpty(userInfoValue))
            {
                byte[] bytes = System.Text.Encoding.UTF8.GetBytes(userInfoValue);
                string encodedUserInfo = Convert.ToBase64String(bytes, Base64FormattingOptions.None);
                request.Headers.Add("Authorization", "Basic " + encodedUserInfo);
            }
        }
    }
}
