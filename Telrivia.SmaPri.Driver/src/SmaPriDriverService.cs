/*
 * Windows service that, on start, reads the shared settings, sets the log level and the font
 * folder, and builds one printer connection and one registered-format store. It then maps URL
 * paths to handlers that share those two objects and starts the HTTP server. Pause, continue and
 * the restart command stop the server and start it again, using the protocol and ports read from
 * the settings at that moment. Stop also closes any printer connection still open.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceProcess;
using Telrivia.SmaPri.Driver.Formats;
using Telrivia.SmaPri.Driver.Handlers;
using Telrivia.SmaPri.Driver.Printers;
using Telrivia.SmaPri.Utility;

namespace Telrivia.SmaPri.Driver
{
	/// <summary>
	/// HTTP で要求を受けてラベルを印刷する Windows サービス "SmaPriDriver"。
	/// </summary>
	public class SmaPriDriverService : ServiceBase
	{
		/// <summary>
		/// プリンタへの接続タイムアウト [ms]
		/// </summary>
		private const int ConnectionTimeout = 10000;

		/// <summary>
		/// サービスのデータを置くフォルダ (CommonApplicationData の下)
		/// </summary>
		private const string ApplicationDataDirectory = @"TELRIVIA\SmaPri Driver";

		/// <summary>
		/// Created once in OnStart, then stopped and started again by pause, continue and the
		/// restart command.
		/// </summary>
		private HttpServer mHttpServer;
		/// <summary>
		/// A single connection is handed to every handler that reaches the printer, so their prints
		/// exclude each other.
		/// </summary>
		private PrinterConnection mPrinterConnection;

		/// <summary>
		/// Create instance.
		/// </summary>
		public SmaPriDriverService()
		{
			this.ServiceName = "SmaPriDriver";
			this.CanStop = true;
			// Enables OnPause and OnContinue, which stop and restart only the HTTP listener.
			this.CanPauseAndContinue = true;
			// With AutoLog off, start and stop entries come only from Log.
			this.AutoLog = false;
		}

		/// <summary>
		/// 共有の登録フォームとプリンタ接続でハンドラを用意し、HTTP サーバを開始します。
		/// </summary>
		protected override void OnStart( string[] args )
		{
			UserDefaults userDefaults = UserDefaults.StandardUserDefaults;
			// Set first so that the start message follows the stored level.
			Log.Level = userDefaults.LogLevel;

			string dataDirectory = Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.CommonApplicationData ), ApplicationDataDirectory );
			// Fonts live in a subfolder of the service's data folder under CommonApplicationData,
			// and this is set before any handler is created.
			StoredFontIndex.DefaultStoredDirectory = new DirectoryInfo( Path.Combine( dataDirectory, "fonts" ) );

			RegisteredFormat registeredFormat = new RegisteredFormat();
			// CreatePrinter returns null when the destination is not Bluetooth or no address is
			// set, which leaves the connection without a target.
			mPrinterConnection = new PrinterConnection( new PrinterFactory( userDefaults ).CreatePrinter(), ConnectionTimeout );

			// Paths are matched ignoring case, so "/format/print" reaches the same handler as
			// "/Format/Print".
			Dictionary<string, IActionHandler> handlers = new Dictionary<string, IActionHandler>( StringComparer.OrdinalIgnoreCase );
			handlers.Add( "/Format", new FormatHandler( registeredFormat ) );
			handlers.Add( "/Format/InputItem", new FormatInputItemHandler( registeredFormat ) );
			handlers.Add( "/Format/Print", new FormatPrintHandler( registeredFormat, mPrinterConnection ) );
			handlers.Add( "/Printer/SendCommand", new PrinterSendCommandHandler( mPrinterConnection ) );
			handlers.Add( "/Printer/Port", new PrinterPortHandler( mPrinterConnection ) );
			handlers.Add( "/SetConfiguration", new SetConfigurationHandler( mPrinterConnection ) );
			handlers.Add( "/favicon.ico", new FaviconHandler() );

			mHttpServer = new HttpServer( handlers );
			StartHttpServer();
			Log.Information( "Service started." );
		}

		/// <summary>
		/// HTTP サーバを停止します。
		/// </summary>
		protected override void OnStop()
		{
			mHttpServer.Stop();
			// Closes a printer that a print still in progress left connected.
			mPrinterConnection.Disconnect();
			Log.Information( "Service stopped." );
		}

		/// <summary>
		/// 一時停止中は要求を受け付けません。
		/// </summary>
		protected override void OnPause()
		{
			// Pausing only stops the listener; the printer connection is kept.
			mHttpServer.Stop();
			Log.Information( "Service paused." );
		}

		protected override void OnContinue()
		{
			StartHttpServer();
			Log.Information( "Service continued." );
		}

		/// <summary>
		/// 設定ツールからのカスタムコマンド (PrintServiceCustomCommand) を処理します。
		/// </summary>
		protected override void OnCustomCommand( int command )
		{
			// Values that match no case fall through and are ignored.
			switch ( (PrintServiceCustomCommand)command )
			{
				case PrintServiceCustomCommand.RestartHttpServer:
					mHttpServer.Stop();
					StartHttpServer();
					break;
				case PrintServiceCustomCommand.ChangeLogLevel:
					// Reads the level again from the registry, where the settings tool stores it.
					Log.Level = UserDefaults.StandardUserDefaults.LogLevel;
					Log.Information( "Log level changed: " + Log.Level );
					break;
			}
		}

		private void StartHttpServer()
		{
			UserDefaults userDefaults = UserDefaults.StandardUserDefaults;
			// The settings are read on each start, so a restart picks up a changed protocol or
			// port.
			mHttpServer.Start( userDefaults.ServerProtocolString, userDefaults.ServerPort, userDefaults.ConfigPort );
		}
	}
}
