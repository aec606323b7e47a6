/*
 * Contract for request handlers: each gets the request path, query parameters and attached files,
 * and writes its own reply to the listener response.
 */
using System.Net;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.IO;

namespace Telrivia.SmaPri.Driver.Handlers
{
  internal interface IActionHandler
  {
    void HandleAction(
      string path,
      NameValueCollection parameters,
      IDictionary<string, FileInfo> attachedFiles,
      HttpListenerResponse httpResponse);
  }
}
