using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using Telrivia.SmaPri.Driver.Handlers;
using Telrivia.SmaPri.Utility;

namespace Telrivia.SmaPri.Driver
{
	/// <summary>
	/// 要求をパスでハンドラに振り分ける HTTP サーバ。
	/// </summary>
	internal class HttpServer
	{
		/// <summary>
		/// Handlers are found by the request's exact absolute path, using whatever comparer the
		/// given dictionary has.
		/// </summary>
		private readonly IDictionary<string, IActionHandler> mHandlers;
		private HttpListener mListener;

		/// <param name="handlers">パスとハンドラ</param>
		public HttpServer( IDictionary<string, IActionHandler> handlers )
		{
			mHandlers = handlers;
		}

		/// <summary>
		/// "{protocol}://+:{serverPort}/" と "http://localhost:{configPort}/" で待ち受けを開始します。
		/// </summary>
		public void Start( string serverProtocol, int serverPort, int configPort )
		{
			HttpListener listener = new HttpListener();
			listener.Prefixes.Add( string.Format( "{0}://+:{1}/", serverProtocol.ToLowerInvariant(), serverPort ) );
			// With equal ports the wildcard prefix alone serves both. Otherwise the config port
			// always uses http and answers only on localhost.
			if ( configPort != serverPort )
			{
				listener.Prefixes.Add( string.Format( "http://localhost:{0}/", configPort ) );
			}
			listener.Start();
			mListener = listener;

			// The thread works on the local listener, so Stop clearing the field does not affect
			// it. As a background thread it does not keep the process alive.
			Thread thread = new Thread( () => Listen( listener ) );
			thread.IsBackground = true;
			thread.Start();
			Log.Information( "HTTP server started: " + string.Join( ", ", new List<string>( listener.Prefixes ).ToArray() ) );
		}

		/// <summary>
		/// 待ち受けを停止します。
		/// </summary>
		public void Stop()
		{
			if ( mListener != null )
			{
				// Closing makes the pending GetContext throw, which ends the listening thread.
				mListener.Close();
				mListener = null;
				Log.Information( "HTTP server stopped." );
			}
		}

		private void Listen( HttpListener listener )
		{
			while ( listener.IsListening )
			{
				HttpListenerContext context;
				try
				{
					context = listener.GetContext();
				}
				catch ( Exception )
				{
					// 停止した
					return;
				}
				// context is declared inside the loop, so each queued item captures its own
				// request, and requests run in parallel on the thread pool.
				ThreadPool.QueueUserWorkItem( state => Handle( context ) );
			}
		}

		private void Handle( HttpListenerContext context )
		{
			Dictionary<string, FileInfo> attachedFiles = new Dictionary<string, FileInfo>();
			try
			{
				string path = context.Request.Url.AbsolutePath;
				IActionHandler handler;
				if ( !mHandlers.TryGetValue( path, out handler ) )
				{
					context.Response.StatusCode = 404;
					return;
				}
				// Parsing happens inside the try, so a malformed body gives 500 and any temp files
				// already written are still deleted.
				NameValueCollection parameters = ReadParameters( context.Request, attachedFiles );
				handler.HandleAction( path, parameters, attachedFiles, context.Response );
			}
			catch ( Exception ex )
			{
				Log.Error( "Failed to handle the request. (" + context.Request.Url + ")", ex );
				try
				{
					context.Response.StatusCode = 500;
				}
				catch ( InvalidOperationException )
				{
					// ヘッダーは送信済み
				}
			}
			finally
			{
				try
				{
					// Errors from Close are ignored so that the temp files below are always
					// deleted.
					context.Response.Close();
				}
				catch ( Exception )
				{
				}
				// Attached files live only for the duration of HandleAction.
				foreach ( FileInfo file in attachedFiles.Values )
				{
					file.Delete();
				}
			}
		}

		/// <summary>
		/// クエリ文字列と、url-encoded または multipart/form-data の本文を UTF-8 として読み取ります。
		/// </summary>
		private static NameValueCollection ReadParameters( HttpListenerRequest request, IDictionary<string, FileInfo> attachedFiles )
		{
			// Query values come first and body values are added after them; a name present in both
			// keeps both values.
			NameValueCollection parameters = HttpUtility.ParseQueryString( request.Url.Query, Encoding.UTF8 );
			if ( !request.HasEntityBody )
			{
				return parameters;
			}
			byte[] body;
			using ( MemoryStream buffer = new MemoryStream() )
			{
				request.InputStream.CopyTo( buffer );
				body = buffer.ToArray();
			}
			string contentType = request.ContentType ?? string.Empty;
			if ( contentType.StartsWith( "multipart/form-data", StringComparison.OrdinalIgnoreCase ) )
			{
				ReadMultipart( body, contentType, parameters, attachedFiles );
			}
			else
			{
				// Any body that is not multipart is parsed as url-encoded text, whatever its
				// content type.
				parameters.Add( HttpUtility.ParseQueryString( Encoding.UTF8.GetString( body ), Encoding.UTF8 ) );
			}
			return parameters;
		}

		private static void ReadMultipart( byte[] body, string contentType, NameValueCollection parameters, IDictionary<string, FileInfo> attachedFiles )
		{
			string boundary = GetHeaderParameter( contentType, "boundary" );
			byte[] delimiter = Encoding.ASCII.GetBytes( "--" + boundary );
			int start = IndexOf( body, delimiter, 0 );
			while ( start >= 0 )
			{
				// The 2 skips the CRLF after the delimiter. The closing "--boundary--" has no
				// delimiter after it, so the loop ends there.
				int partStart = start + delimiter.Length + 2;
				int next = IndexOf( body, delimiter, partStart );
				if ( next < 0 )
				{
					break;
				}
				int headerEnd = IndexOf( body, Encoding.ASCII.GetBytes( "\r\n\r\n" ), partStart );
				string headers = Encoding.UTF8.GetString( body, partStart, headerEnd - partStart );
				int contentStart = headerEnd + 4;
				// The 2 drops the CRLF that precedes the next delimiter.
				int contentLength = next - 2 - contentStart;

				string disposition = null;
				foreach ( string header in headers.Split( new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries ) )
				{
					if ( header.StartsWith( "Content-Disposition:", StringComparison.OrdinalIgnoreCase ) )
					{
						disposition = header;
					}
				}
				string name = GetHeaderParameter( disposition, "name" );
				// A filename parameter, even an empty one, makes the part a file.
				if ( GetHeaderParameter( disposition, "filename" ) != null )
				{
					string tempFile = Path.GetTempFileName();
					using ( FileStream stream = File.Create( tempFile ) )
					{
						stream.Write( body, contentStart, contentLength );
					}
					attachedFiles[name] = new FileInfo( tempFile );
				}
				else
				{
					parameters.Add( name, Encoding.UTF8.GetString( body, contentStart, contentLength ) );
				}
				start = next;
			}
		}

		private static string GetHeaderParameter( string header, string name )
		{
			foreach ( string part in header.Split( ';' ) )
			{
				string[] pair = part.Trim().Split( new[] { '=' }, 2 );
				if ( pair.Length == 2 && string.Equals( pair[0].Trim(), name, StringComparison.OrdinalIgnoreCase ) )
				{
					// Surrounding quotes are removed, so name="file" gives file.
					return pair[1].Trim().Trim( '"' );
				}
			}
			return null;
		}

		private static int IndexOf( byte[] data, byte[] pattern, int start )
		{
			for ( int i = start; i <= data.Length - pattern.Length; i++ )
			{
				int j = 0;
				while ( j < pattern.Length && data[i + j] == pattern[j] )
				{
					j++;
				}
				if ( j == pattern.Length )
				{
					return i;
				}
			}
			return -1;
		}
	}
}
