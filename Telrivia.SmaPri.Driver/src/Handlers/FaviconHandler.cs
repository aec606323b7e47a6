/*
 * Serves the icon file that sits beside the running executable as the HTTP reply, copying it into
 * the response stream in 1 KB chunks. Any exception inside the try block, such as a missing or
 * locked file, ends the request with status 404 instead of propagating to the caller.
 */
using System.Net;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.IO;

namespace Telrivia.SmaPri.Driver.Handlers
{
  internal class FaviconHandler : IActionHandler
  {
    #region IActionHandler メンバ
    public void HandleAction(
      string path,
      NameValueCollection parameters,
      IDictionary<string, FileInfo> attachedFiles,
      HttpListenerResponse httpResponse)
    {
      try
      {
        string executablePath = Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);
        string iconPath = Path.Combine(executablePath, "favicon.ico");

        using (var sourceStream = new FileStream(iconPath, FileMode.Open, FileAccess.Read))
        {
          httpResponse.StatusCode = 200;
          httpResponse.ContentType = "image/vnd.microsoft.icon";
          // The length is set from the file size before the first write, because HttpListener
          // sends the headers along with the first body bytes.
          httpResponse.ContentLength64 = sourceStream.Length;

          var destStream = httpResponse.OutputStream;
          var buffer = new byte[1024];
          int readSize = sourceStream.Read(buffer, 0, buffer.Length);
          while (readSize > 0)
          {
            destStream.Write(buffer, 0, readSize);

            readSize = sourceStream.Read(buffer, 0, buffer.Length);
          }
        }

      }
      catch
      {
        httpResponse.StatusCode = 404;
      }
    }
    #endregion
  }
}
