using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Telrivia.Printers
{
	/// <summary>
	/// Provides common functions to operation of the printer using communication commands and status commands that are described in the PG-RW.
	/// </summary>
	public abstract class Printer : IDisposable
	{
		internal const byte Stx = 0x02;	// 開始
		internal const byte Etx = 0x03;	// 終了
		internal const byte Enq = 0x05;	// 操作確認
		internal const byte Can = 0x18;	// キャンセル
		internal const byte Ack = 0x06;	// 肯定応答
		internal const byte Nak = 0x15;	// 否定応答
		internal const byte Esc = 0x1b;	// ESC

		/// <summary>プロトコルタイプ is being set.</summary>
		private PrinterProtocolType mProtocol;
		/// <summary>印刷インターフェイス用クラスである PrinterInterface is being set.</summary>
		private PrinterInterfaceType mPrinterInterface;
		/// <summary>The value which indicates whether or not to check CRC is being set.</summary>
		private bool mCrcEnabled;
		/// <summary>The receiver class for the printer is being set.</summary>
		private InputStreamReceiver mReceiver;
		/// <summary>The thread for receiving data from the printer is being set.</summary>
		private Thread mReceiverThread;
		/// <summary>The object for synchronization,
		/// which is used when retrieving or updating the value of receiveErrorException or receiver.</summary>
		private object mReceiverSyncObject;

		/// <summary>The read timeout (in milliseconds) of the printer is being set.</summary>
		private int mReadTimeout;
		/// <summary>Printerがクローズしてから次のConnectを受け付けるまでの時間 (ms) [optinal] is being set.</summary>
		private int mWaitTimeForReconnection;
		/// <summary>Printerがキャンセルしてから次のIOを受け付けるまでの時間 (ms) [optinal] is being set.</summary>
		private int mWaitTimeAfterCancelling;

		/// <summary>The stopwatch to wait for the number of necessary milliseconds after closing of the printer is being set.</summary>
		private Stopwatch mLastCloseStopwatch;
		/// <summary>The stopwatch to wait for the number of necessary milliseconds after cancelling of the printer is being set.</summary>
		private Stopwatch mLastCancelStopwatch;

		/// <summary>The value to indicate whether this instance has been finalized or not is being set.</summary>
		private bool mDisposed;

		/// <summary>通信ストリームを閉じる (末尾にバックスラッシュがない) とき、
		/// InputStream は null.</summary>
		/// <value>通信ストリームを閉じる (末尾にバックスラッシュがない) とき、
		/// InputStream は null.</value>
		internal abstract IInputStream InputStream { get; }

		/// <summary>通信ストリームを閉じる (末尾にバックスラッシュがない) とき、
		/// OutputStream は null.</summary>
		/// <value>通信ストリームを閉じる (末尾にバックスラッシュがない) とき、
		/// OutputStream は null.</value>
		internal abstract IOutputStream OutputStream { get; }

		#region コンストラクタ
		////////////////////////////////////////////////////////////////
		// コンストラクタ

		/// <summary>Opens the connection to the printer.</summary>
		public abstract void Connect();

		/// <summary>Initializes a new instance of the Printer class by the specified communication protocol, interface and CRC setting.</summary>
		/// <param name="protocol">The communication protocol of the printer to open.</param>
		/// <param name="printerInterface">印刷インターフェイスを表す PrinterInterface.</param>
		/// <param name="crcEnabled">True to crc is valid; otherwise, false.</param>
		protected Printer(PrinterProtocolType protocol, PrinterInterfaceType printerInterface, bool crcEnabled)
		{
			mProtocol = protocol;
			mPrinterInterface = printerInterface;
			mCrcEnabled = crcEnabled;

			mReceiverSyncObject = new object();

			// Defaults in ms: read timeout 10000, reconnection wait 200, post-cancel wait 100.
			mReadTimeout = 10000;
			mWaitTimeForReconnection = 200;
			mWaitTimeAfterCancelling = 100;

			// Stopwatches start stopped, so the first Connect and first send do not wait.
			mLastCloseStopwatch = new Stopwatch();
			mLastCancelStopwatch = new Stopwatch();
		}

		#endregion

		#region Disposeパターン
		////////////////////////////////////////////////////////////////
		// Disposeパターン

		/// <summary>Releases all resources of this instance.</summary>
		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>Releases all resources used by this instance. If disposing equals true,
		/// it releases all managed and unmanaged resources and suppresses calls by changing mDisposed to true.
		/// If disposing equals false, it releases all unmanaged resources only.</summary>
		/// <param name="disposing">True to release both managed and unmanaged resources;
		/// false to release only unmanaged resources.</param>
		protected virtual void Dispose(bool disposing)
		{
			try
			{
				lock (this) // Property取得/設定以外の操作はすべて排他的に行う
				{
					// A repeated Dispose is a no-op.
					if (mDisposed)
					{
						return;
					}
					
					if (disposing)
					{
						// Close runs before mDisposed is set, because StopReceive throws
						// ObjectDisposedException once it is true.
						this.Close();
					}

					// If Close throws, the catch below swallows it and mDisposed stays false, so a
					// later Dispose tries again.
					mDisposed = true;
				}
			}
			catch
			{
			}
		}
		#endregion

		#region 定義
		/////////////////////////////////////////////////////////////////
		// 定義

		/// <summary>Gets the communication protocol used between the printer and the computer.</summary>
		public PrinterProtocolType Protocol
		{
			get { return mProtocol; }
		}

		/// <summary>Returns the printer interface used between the printer and the computer.</summary>
		/// <value>印刷インターフェイスを表す PrinterInterface.</value>
		public PrinterInterfaceType PrinterInterface
		{
			get { return mPrinterInterface; }
		}

		/// <summary>プロトコルタイプ=PCステータス4のとき、
		/// WritePrintCommand()コマンドを送信して印刷するごとに、
		/// プリンターから ACKまたは NAK を受信する。</summary>
		/// <value>プロトコルタイプ=PCステータス4のとき、バーコードコマンドを送信して印刷するごとに、
		/// 肯定応答である ACK を受信する。</value>
		/// <remarks>Bluetooth接続時は通信プロトコルに関わらず、
		/// 印刷コマンドに対するレスポンスが ACK/NAK となる。</remarks>
		public bool IsResponseForPrintCommand
		{
			get
			{
				// A reply is expected for Status4, and over Bluetooth for every protocol.
				bool ret = (mProtocol == PrinterProtocolType.Status4 ||		
							mPrinterInterface == PrinterInterfaceType.Bluetooth);

				return ret;
			}
		}

		/// <summary>Returns whether the crc is valid.</summary>
		public bool CrcEnabled
		{
			get { return mCrcEnabled; }
		}

		/// <summary>Gets or sets the printer read timeout (ms).</summary>
		/// <value>Printer のタイムアウト時間 (ms).</value>
		public virtual int ReadTimeout
		{
			get
			{
				int retVal;
				lock (this) // Property取得/設定以外の操作はすべて排他的に行う
				{
					retVal = mReadTimeout;
				}
				return retVal;
			}

			set
			{
				lock (this) // Property取得/設定以外の操作はすべて排他的に行う
				{
					mReadTimeout = value;
				}
			}
		}

		/// <summary>Gets or sets the time (ms) to reconnect after closing of the printer.</summary>
		/// <value>プリンターがクローズしてから次のConnectを受け付けるまでの時間 (ms).</value>
		public virtual int WaitTimeForReconnection
		{
			get
			{
				int retVal;
				lock (this) // Property取得/設定以外の操作はすべて排他的に行う
				{
					retVal = mWaitTimeForReconnection;
				}
				return retVal;
			}

			set
			{
				lock (this) // Property取得/設定以外の操作はすべて排他的に行う
				{
					mWaitTimeForReconnection = value;
				}
			}
		}

		/// <summary>Gets or sets the time (ms) to be waited for responding after cancelling of the printer.</summary>
		/// <value>Printerがキャンセルしてから次の IO を受け付けるまでの時間 (ms).</value>
		public virtual int WaitTimeAfterCancelling
		{
			get
			{
				int retVal;
				lock (this) // Property取得/設定以外の操作はすべて排他的に行う
				{
					retVal = mWaitTimeAfterCancelling;
				}
				return retVal;
			}

			set
			{
				lock (this) // Property取得/設定以外の操作はすべて排他的に行う
				{
					mWaitTimeAfterCancelling = value;
				}
			}
		}

		/// <summary>プリンターが接続中かどうかを返す.</summary>
		public virtual bool IsConnected
		{
			get
			{
				var receiverThread = this.ReceiverThread;
				// True only while a receiver thread exists and is still running.
				bool ret = (receiverThread != null && receiverThread.IsAlive);

				return ret;
			}
		}

		/// <summary>The receiver class for the printer to set mReceiver.</summary>
		/// <value>The receiver class for the printer.</value>
		internal InputStreamReceiver Receiver
		{
			get
			{
				InputStreamReceiver receiver;
				// This uses its own lock object rather than lock(this), so these getters do not
				// wait behind a print, status or cancel call in progress.
				lock (mReceiverSyncObject)
				{
					receiver = mReceiver;
				}
				return receiver;
			}
		}

		/// <summary>The thread for receiving data from the printer to set mReceiverThread.</summary>
		/// <value>The thread for receiving data from the printer.</value>
		internal Thread ReceiverThread
		{
			get
			{
				Thread receiverThread;
				lock (mReceiverSyncObject)
				{
					receiverThread = mReceiverThread;
				}
				return receiverThread;
			}
		}
		#endregion

		#region 印刷, キャンセル, ステータス取得
		/////////////////////////////////////////////////////////////
		// 印刷, キャンセル, ステータス取得

		/// <summary>Closes the printer.
		/// After sending an ENQ, if no responses are received within the specified timeout or NAK is received,
		/// this method terminates its execution by throwing an exception.</summary>
		/// <exception cref="ReadTimeoutException">Did not respond within the specified timeout</exception>
		/// <exception cref="PrinterErrorException">The printer returned NAK to the
		/// specified command.</exception>
		public virtual void Close()
		{
			lock (this) // Property取得/設定以外の操作はすべて排他的に行う
			{
				this.StopReceive();

				// PrepareToConnect measures the reconnection wait from this point.
				mLastCloseStopwatch.Reset();
				mLastCloseStopwatch.Start();
			}
		}

		/// <summary>STX and ETX are added to the byte array for print, and then this method
		/// sends this data to the printer so that the data is printed.
		/// It also performs data print according to the communication protocol of the printer to use.</summary>
		/// <param name="command">The command of the print data to write.</param>
		/// <exception cref="System.IO.IOException">a connection has not been made yet or is already disconnected</exception>
		/// <exception cref="PrinterErrorException">The printer returned NAK to the
		/// specified command.</exception>
		public virtual void WritePrintCommand(byte[] command)
		{
			this.WritePrintCommand(command, true);
		}

		/// <summary>The data of the byte array print is sent to the printer to print the data.
		/// According to the communication protocol of the printer to use,
		/// overloading to perform data print is supported.</summary>
		/// <param name="command">The command of the print data to write.</param>
		/// <param name="tcCharacter">Add STX and ETX required at the beginning and the end of a program,
		/// and then send the data that is to be written through serial communication, Ethernet or Bluetooth.
		/// False when CRC is added</param>
		/// <exception cref="System.IO.IOException">a connection has not been made yet or is already disconnected</exception>
		/// <exception cref="PrinterErrorException">The printer returned NAK to the
		/// specified command.</exception>
		public virtual void WritePrintCommand(byte[] command, bool tcCharacter)
		{
			byte[] data;
			lock (this) // Property取得/設定以外の操作はすべて排他的に行う
			{
				if (tcCharacter)
				{
					// Example: a 3-byte command becomes 5 bytes. A null command throws
					// NullReferenceException here.
					data = new byte[command.Length + 2];	// + 2 ... STX ETX
					data[0] = Printer.Stx;
					Array.Copy(command, 0, data, 1, command.Length);
					data[data.Length - 1] = Printer.Etx;
				}
				else
				{
					data = command;
				}

				// Framing comes first, so the CRC lands after ETX. Without STX framing, AddCrc
				// would leave the data unchanged, so the unframed case is rejected instead.
				if (mCrcEnabled)
				{
					if (!tcCharacter)
					{
						throw new ArgumentException(Strings.ExceptionMessages.CrcCanNotAdd);
					}
					data = AddCrc(data);
				}

				// Clears stale bytes so that an ACK or NAK left over from an earlier exchange is
				// not taken as the reply to this command.
				this.PrepareToSendData();
				this.Send(data);

				if (IsResponseForPrintCommand)
				{
					// Bytes that arrive before the first ACK or NAK are discarded.
					byte response = this.ReceiveOneOf(Printer.Ack, Printer.Nak);

					if (response != Printer.Ack)
					{
						throw new PrinterErrorException();
					}
				}
			}
		}

		/// <summary>Returns the print status by request of the printer status.</summary>
		/// <returns>印刷ステータスレスポンスを表す.</returns>
		/// <exception cref="System.IO.IOException">a connection has not been made yet or is already disconnected</exception>
		/// <exception cref="ReadTimeoutException">Did not respond within the specified timeout</exception>
		/// <exception cref="Telrivia.Printers.ReadTimeoutException">印刷インターフェイスが無線LAN または Bluetooth の場合接続タイムアウト発生時はスローされる.</exception>
		/// <exception cref="PrinterErrorException">The printer returned NAK to the
		/// specified command.</exception>
		/// <exception cref="System.IO.IOException">If the response formats are incorrect.</exception>
		public virtual PrinterStatus GetStatus()
		{
			PrinterStatus status;
			lock (this) // Property取得/設定以外の操作はすべて排他的に行う
			{
				byte[] data = PrinterStatus.GetStatusRequestData(this.Protocol);
				
				// AddCrc only changes data that starts with STX. Other request data is sent as is.
				if (mCrcEnabled)
				{
					data = AddCrc(data);
				}

				this.PrepareToSendData();
				this.Send(data);

				int additionalLength = 0;

				byte[] response = ReceiveEnclosedData(Printer.Stx, Printer.Etx, additionalLength);
				// With additionalLength 0 the reply is STX ... ETX, and only the bytes between are
				// kept. Example: 5 bytes received give 3.
				byte[] ret = new byte[response.Length - 2 - additionalLength];	// STXとETXは削除
				Array.Copy(response, 1, ret, 0, ret.Length);

				try
				{
					status = PrinterStatus.CreatePrinterStatus(ret, mProtocol);
				}
				catch (ArgumentException)
				{
					// Parser rejections are reported as IOException, matching the other bad-reply
					// cases.
					throw new IOException(Strings.ExceptionMessages.InvalidPrinterStatus);
				}
			}

			return (status);
		}

		/// <summary>印刷をキャンセルする.</summary>
		/// <exception cref="System.IO.IOException">a connection has not been made yet or is already disconnected</exception>
		/// <exception cref="PrinterErrorException">The printer returned NAK to the
		/// specified command.</exception>
		public virtual void CancelPrint()
		{
			lock (this) // Property取得/設定以外の操作はすべて排他的に行う
			{
				byte[] data = PrinterStatus.GetCancelRequestData(this.Protocol);

				if (mCrcEnabled)
				{
					data = AddCrc(data);
				}

				this.PrepareToSendData();
				this.Send(data);

				try
				{
					byte response = ReceiveOneOf(Printer.Ack, Printer.Nak);

					if (response != Printer.Ack)
					{
						throw new PrinterErrorException();
					}

				}
				finally
				{
					// Restarted in finally, so a NAK or a timeout still makes the next send wait
					// WaitTimeAfterCancelling.
					mLastCancelStopwatch.Reset();
					mLastCancelStopwatch.Start();
				}
			}
		}

		/// <summary>By using a byte array, any data that is free from the termination ETX and has been added
		/// TC characters which are crc and STX may be sent, and this method or an overriding method may be used to
		/// handle the response.</summary>
		/// <param name="sendData">The data of the byte array send to the printer.
		/// Writing and data allocation can be performed freely depending on the print language of the printer.</param>
		/// <param name="receiveLength">The number of bytes to be received.</param>
		/// <param name="receiveTerminationData">Receives until the termination data specified
		/// by an program instruction is received after receiving all data,
		/// or terminates the receive process if all data and a terminator are received.</param>
		/// <returns>A byte array that was received.</returns>
		/// <exception cref="System.IO.IOException">a connection has not been made yet or is already disconnected</exception>
		public virtual byte[] WriteData(byte[] sendData, int receiveLength, byte[] receiveTerminationData)
		{
			byte[] retVal;
			lock (this) // Property取得/設定以外の操作はすべて排他的に行う
			{
				// Raw exchange: no STX/ETX framing and no CRC is added, and the reply follows the
				// rules of Receive.
				this.PrepareToSendData();
				this.Send(sendData);
				retVal = this.Receive(receiveLength, receiveTerminationData);
			}
			return retVal;
		}
		#endregion

		#region 送受信 (protected)
		/////////////////////////////////////////////////////////////
		// 送受信 (protected)

		/// <summary>Starts receiving data from the printer.</summary>
		/// <exception cref="ObjectDisposedException">{0}(mDisposed = true)</exception>
		protected void StartReceive()
		{
			try
			{
				// A null InputStream leaves no receiver and no thread, so IsConnected stays false
				// and receives throw IOException.
				var inputStream = this.InputStream;
				lock (mReceiverSyncObject)
				{
					if (mDisposed)
					{
						var type = this.GetType();
						// Reconnecting after Dispose is refused here.
						throw new ObjectDisposedException(type.Name);
					}

					if (inputStream == null)
					{
						mReceiver = null;
					}
					else
					{
						mReceiver = new InputStreamReceiver(inputStream);
					}

					if (mReceiver != null)
					{
						mReceiverThread = new Thread(mReceiver.Run);
						mReceiverThread.Start();
					}
				}
			}
			catch (IOException)
			{
			}
		}

		/// <summary>Terminates the receive process from a printer. (As to the communication with the printer, in order for
		/// NAK and ACK to be received, the processing for receiving data is always performed.)</summary>
		/// <exception cref="ObjectDisposedException">{0}(mDisposed = true)</exception>
		protected void StopReceive()
		{
			lock (mReceiverSyncObject)
			{
				if (mDisposed)
				{
					var type = this.GetType();
					throw new ObjectDisposedException(type.Name);
				}

				if (mReceiver != null)
				{
					mReceiver.Dispose();
				}

				mReceiver = null;
				// The thread reference is cleared without waiting for the thread to end, so
				// IsConnected reports false at once.
				mReceiverThread = null;
			}
		}

		/// <summary>Pauses current thread for a specific number of milliseconds
		/// (according to the specified reconnection wait period).</summary>
		protected void PrepareToConnect()
		{
			if (mLastCloseStopwatch.IsRunning)
			{
				if (mWaitTimeForReconnection > 0)
				{
					// Example: with the default 200 ms, reconnecting 50 ms after Close sleeps 150
					// ms, and after 250 ms it does not sleep. The stopwatch keeps running, so the
					// wait applies only once per close.
					long wait = Math.Min(
						mWaitTimeForReconnection - mLastCloseStopwatch.ElapsedMilliseconds,
						mWaitTimeForReconnection);

					if (wait > 0)
					{
						try
						{
							Thread.Sleep((int)wait);
						}
						catch
						{
						}
					}
				}
			}
		}

		/// <summary>Pauses current thread for a specific number of milliseconds
		/// (according to the specified cancel wait period),
		/// and invokes the process for clearing all received data.</summary>
		protected void PrepareToSendData()
		{
			// The same rule as PrepareToConnect, measured from the last CancelPrint with a default
			// of 100 ms. It has no effect before the first cancel because the stopwatch has not
			// been started.
			if (mLastCancelStopwatch.IsRunning)
			{
				if (mWaitTimeAfterCancelling > 0)
				{
					long wait = Math.Min(
						mWaitTimeAfterCancelling - mLastCancelStopwatch.ElapsedMilliseconds,
						mWaitTimeAfterCancelling);

					if (wait > 0)
					{
						try
						{
							Thread.Sleep((int)wait);
						}
						catch
						{
						}
					}
				}
			}

			// 受信データをクリアする
			var receiver = this.Receiver;
			// Clearing after the wait also discards anything that arrived during the wait, so each
			// receive sees only replies to the next send.
			if (receiver != null)
			{
				receiver.ClearData();
			}
		}

		/// <summary>Sends the specified data to a printer.</summary>
		/// <exception cref="System.IO.IOException">When no connections are made/connected been made already</exception>
		/// <param name="data">A data to be sent to the printer.</param>
		protected void Send(byte[] data)
		{
			var stream = this.OutputStream;
			if (stream == null)
			{
				// A null OutputStream means the connection is not open.
				throw new IOException(Strings.ExceptionMessages.ConnectionNotOpened);
			}
			stream.Write(data, 0, data.Length);
		}

		/// <summary>Receives a byte array enclosed in the specified character codes.
		/// The received data is cleared from the buffer and not to be cleared if an exception occurred.</summary>
		/// <exception cref="System.IO.IOException">When no connections are made/connected been made already</exception>
		/// <exception cref="Telrivia.Printers.ReadTimeoutException">On receiving, when waiting time was too long.exception
		/// <paramref name="start"/>Start ASCII character code.
		/// <paramref name="end"/>The end ASCII character code.
		/// <paramref name="additionalLength"/>Length of the data to be read from <paramref name="end"/> and later.</exception>
		/// <returns>The array of received data.</returns>
		protected byte[] ReceiveEnclosedData(byte start, byte end, int additionalLength)
		{
			var receiver = this.Receiver;
			if (receiver == null)
			{
				throw new IOException(Strings.ExceptionMessages.ConnectionNotOpened);
			}

			var stopwatch = Stopwatch.StartNew();

			// 開始コードを見つける
			int firstIndex = -1;

			// Data without the start code is discarded on each pass. Anything sent before the
			// reply is lost.
			while (firstIndex < 0)
			{
				var currentData = receiver.PeekData();

				for (int i = 0; i < currentData.Length && firstIndex < 0; i++)
				{
					if (currentData[i] == start)
					{
						firstIndex = i;
					}
				}

				if (firstIndex < 0)
				{
					// 関係のないデータをクリア
					if (currentData.Length > 0)
					{
						receiver.GetData(currentData.Length);
					}

					WaitWithTimeout(100, stopwatch);
				}
			}

			// 関係のないデータをクリア
			if (firstIndex > 0)
			{
				// Bytes before the start code are dropped, so the start code is now at index 0.
				receiver.GetData(firstIndex);
			}

			// 終了コードを見つける
			int dataLength = 0;
			int lastIndex = -1;

			while (lastIndex < 0)
			{
				var currentData = receiver.PeekData();

				// データの受信があったらストップウォッチを最初からやり直す
				if (dataLength < currentData.Length)
				{
					// The timeout restarts whenever more bytes arrive, so a long reply that keeps
					// arriving never times out. Only a silence longer than ReadTimeout does. Phase
					// one, by contrast, is timed from the call.
					stopwatch.Reset();
					stopwatch.Start();
					dataLength = currentData.Length;
				}

				// The end search starts at index 0, where the start byte sits. start and end must
				// therefore differ, or the start byte is taken as the end.
				for (int i = 0; i < currentData.Length && lastIndex < 0; i++)
				{
					if (currentData[i] == end)
					{
						lastIndex = i;
					}
				}

				// 終了コードはみつかったけど、後追いデータが存在しない場合
				if (lastIndex >= 0 && lastIndex + 1 + additionalLength > currentData.Length)
				{
					// ETX is present but the additionalLength trailing bytes are not, so keep
					// waiting. Nothing is consumed in the meantime.
					lastIndex = -1;
				}

				if (lastIndex < 0)
				{
					WaitWithTimeout(100, stopwatch);
				}
			}

			// 引数のlengthを達成して返す
			var length = Math.Max(0, lastIndex + 1 + additionalLength);

			// Example: STX a b ETX with additionalLength 2 takes 4 + 2 = 6 bytes. The result
			// includes the start and end codes.
			byte[] retVal;
			if (length <= 0)
			{
				retVal = new byte[0];
			}
			else
			{
				retVal = receiver.GetData(length);
			}

			return retVal;
		}

		/// <summary>Returns the first of any instructions from the specified instructions, which is received
		/// from a printer, by using a receiver. If an exception occurs before receiving the appropriate data,
		/// the other data which is not to be specified may be received.</summary>
		/// <param name="specifiedByte">A specified byte to receive.</param>
		/// <returns>The first byte from the specified bytes that were received.</returns>
		/// <exception cref="System.IO.IOException">If the connection has not been made or is already closed.</exception>
		protected byte ReceiveOneOf(params byte[] specifiedByte)
		{
			var receiver = this.Receiver;
			if (receiver == null)
			{
				throw new IOException(Strings.ExceptionMessages.ConnectionNotOpened);
			}

			var stopwatch = Stopwatch.StartNew();

			int specifiedIndex = -1;

			// With no bytes specified, nothing ever matches: this loops until ReadTimeout, or
			// forever if ReadTimeout is 0 or less.
			while (specifiedIndex < 0)
			{
				var currentData = receiver.PeekData();

				for (int i = 0; i < currentData.Length && specifiedIndex < 0; i++)
				{
					for (int j = 0; j < specifiedByte.Length && specifiedIndex < 0; j++)
					{
						if (currentData[i] == specifiedByte[j])
						{
							specifiedIndex = i;
						}
					}
				}

				if (specifiedIndex < 0)
				{
					// 関係のないデータをクリア
					if (currentData.Length > 0)
					{
						receiver.GetData(currentData.Length);
					}

					WaitWithTimeout(100, stopwatch);
				}
			}

			// Consumes up to and including the matched byte, drops the bytes before it, and leaves
			// any later bytes for the next read.
			var currentData2 = receiver.GetData(specifiedIndex + 1);
			var retVal = currentData2[specifiedIndex];

			return retVal;
		}

		/// <summary>Receives the data of a specific length or the byte array terminated by a specific coercion.
		/// When receiving all data, if receiving the coercion data specified by a program instruction,
		/// it may receive up to the coercion data or terminate the receive process if all data and a
		/// coercion are received. If an exception occurs before receiving the appropriate data,
		/// the other data which is not to be specified may be received.</summary>
		/// <exception cref="System.IO.IOException">Thrown if a connection does not exist.</exception>
		/// <exception cref="ReadTimeoutException">When receiving and processing out of valid period.</exception>
		/// <param name="length">The number of bytes to be received.If the number of bytes to be received is
		/// known, exceptional handling may be performed by using throwing Timeout exception,
		/// etc. and by specifying a length parameter in a length parameter, perform termination coercion
		/// processing forcibly and terminate the receiving process. (I prefer to specify length be correspondent with the program.)</param>
		/// <param name="termination">The termination data which is to be received by any instruction
		/// from a printer after receiving all data.</param>
		/// <returns>The array of received data.</returns>
		protected byte[] Receive(int length, byte[] termination)
		{
			var receiver = this.Receiver;
			if (receiver == null)
			{
				throw new IOException(Strings.ExceptionMessages.ConnectionNotOpened);
			}

			var stopwatch = Stopwatch.StartNew();

			if (termination == null)
			{
				// A null termination is handled as no termination.
				termination = new byte[0];
			}

			var buffer = new MemoryStream();

			bool received = false;

			// The stopwatch is never restarted here, so ReadTimeout bounds the whole receive, not
			// the gap between bytes.
			while (!received)
			{
				var currentData = receiver.PeekData();

				int retrieveLength;

				if (length < 0 && termination.Length <= 0)
				{
					// length パラメータも termination パラメータも指定がないので、あるだけゲット
					retrieveLength = currentData.Length;
					// This mode never waits. It returns whatever is buffered right now, which may
					// be empty.
					received = true;
				}
				else
				{
					int firstTerminationIndex = -1;
					if (termination.Length > 0)
					{
						// Terminationで指定されているデータを受信できたかどうかを探す
						for (int i = 0; i < currentData.Length; i++)
						{
							bool match = true;
							// The j loop stops at the end of the received data, so a terminator
							// that is only partly received still counts as found at i. The bytes
							// before it are taken, and the partial terminator stays in the
							// receiver until the rest arrives.
							for (int j = 0; j < termination.Length && (i + j) < currentData.Length; j++)
							{
								if (termination[j] != currentData[i + j])
								{
									match = false;
									break;
								}
							}
							if (match)
							{
								firstTerminationIndex = i;
								break;
							}
						}
					}

					if (firstTerminationIndex < 0)
					{
						// 期待しているデータが受信バッファに届いていない
						// 受信データを根こそぎゲット
						retrieveLength = currentData.Length;
					}
					else
					{
						// 期待しているデータが受信バッファに存在する
						// Termination の前までのデータをゲット
						retrieveLength = firstTerminationIndex;

						// Termination のデータがまだ受信バッファの外側にあるため、
						// 今回はまだゲットしない
						if (firstTerminationIndex + termination.Length <= currentData.Length)
						{
							// The terminator itself is part of the returned array.
							retrieveLength += termination.Length;
							received = true;
						}
					}

					// Termination で受信を終えるときでも、length で残りの全ての受信を終えるときでも、
					// 残りのデータの読み取りや計算の都合上、引数 length と受け取るべきバイト数とを
					// 以下のように吸収する
					if (length >= 0)
					{
						long writtenLength = buffer.Length;
						// length caps the total across all passes. Example: length 5 with 3 bytes
						// already written and 4 available takes 2 bytes and finishes, even if no
						// terminator was seen. length 0 finishes at once with an empty result.
						retrieveLength = (int)Math.Min(
							retrieveLength,
							length - writtenLength);

						if (retrieveLength >= length - writtenLength)
						{
							retrieveLength = (int)(length - writtenLength);
							received = true;
						}
					}
				}

				// 現段階で読み取れあど思われる長さのデータがあった場合は読み取る
				if (retrieveLength > 0)
				{
					var tmp = receiver.GetData(retrieveLength);
					buffer.Write(tmp, 0, tmp.Length);
				}

				// 引数 length で指定された長さに達したりしていない
				// かつ、Term が受信できていない場合
				if (!received)
				{
					WaitWithTimeout(100, stopwatch);
				}
			}

			var retVal = buffer.ToArray();

			return retVal;
		}

		/// <summary>Once the time specified by the timeout value elapses after a call to this method is started,
		/// an exception equal to or greater than <strong>System.Threading.ThreadInterruptedException</strong> to be thrown.
		/// The wait time may exceed the entire timeout, and when this method is called repeatedly, the entire response
		/// time may be over two times of the timeout.</summary>
		/// <exception cref="Telrivia.Printers.ReadTimeoutException">On receiving, when waiting time was too long.</exception>
		/// <param name="millis">The length of the waiting time (in milliseconds).</param>
		/// <param name="stopwatch">The stopwatch to use to measure the time.</param>
		protected void WaitWithTimeout(int millis, Stopwatch stopwatch)
		{
			int millisToSleep;

			// 受信できなかったので残り時間を計算して適切な wait 時間を決める
			// ReadTimeout = 0 (INFINITY) の場合は timeout しない
			int restReadTimeout = this.ReadTimeout;
			// Any ReadTimeout of 0 or less disables the timeout, not only 0.
			if (restReadTimeout > 0)
			{
				int restTime = (int)(restReadTimeout - stopwatch.ElapsedMilliseconds);
				if (restTime <= 0)
				{
					// timeout!
					throw new ReadTimeoutException(Strings.ExceptionMessages.PrinterReplyTimeout);
				}

				// Example: ReadTimeout 10000 with 9950 ms elapsed sleeps 50 ms, and the next call
				// throws. The deadline is checked before sleeping, so a reply can overrun it by up
				// to one sleep.
				millisToSleep = Math.Min(restTime, millis);
			}
			else
			{
				// ReadTimeout = 0 (INFINITY) の場合は ReadTimeout は指定された値の影響を受けない
				millisToSleep = millis;
			}

			try
			{
				Thread.Sleep(millisToSleep);
			}
			catch (Exception ex)
			{
				// Receiver thread が終了した
				throw new ReadTimeoutException(Strings.ExceptionMessages.PrinterReplyTimeout, ex);
			}
		}
		#endregion

		#region CRC 関係
		/////////////////////////////////////////////////////////////
		// CRC 関係

		/// <summary>Adds a crc to the specified byte array for checking data integrity.</summary>
		/// <param name="data">The data to be send to the printer.</param>
		/// <returns>The added crc data.</returns>
		protected static byte[] AddCrc(byte[] data)
		{
			// CRC が不要な場合や "\rai00" コマンド対策
			if (data.Length < 2)
				return data;

			// ステータス問い合わせコマンドは Checksum 必要ないので除外
			if (data[0] != Printer.Stx)
				return data;

			// The CRC covers everything after STX up to and including ETX, and its two bytes go
			// after ETX. Example: STX 'A' ETX (3 bytes) becomes 5 bytes.
			var crcData = CalculateCrc(data, 1, data.Length);//STXを除いてチェック
			var newData = new byte[data.Length + crcData.Length];
			Array.Copy(data, 0, newData, 0, data.Length);
			Array.Copy(crcData, 0, newData, data.Length, crcData.Length);

			return newData;
		}

		/// <summary>The specified data is checked for a CRC.</summary>
		/// <param name="data">The crc is added data.</param>
		/// <returns>True when the checksum is OK, false when checksum error.</returns>
		protected static bool CheckCrc(byte[] data)
		{
			// CRC が不要な場合や "\rai00" コマンド対策
			if (data.Length < 4)
				return true;

			// ステータス問い合わせコマンドは Checksum 必要ないので除外
			if (data[0] != Printer.Stx)
				return true;

			var crcData = CalculateCrc(data, 1, data.Length - 2);

			bool flag = true;

			// Only the last crcData.Length (two) bytes of data are compared against the computed
			// value.
			for (int i = 0; i < crcData.Length; i++)
			{
				if (crcData[i] != data[data.Length - crcData.Length + i])
				{
					flag = false;
					break;
				}
			}

			return flag;
		}

		/// <summary>Creates a CRC for the specified data.</summary>
		/// <param name="data">The data of a byte array for which a CRC is created.</param>
		/// <param name="start">The starting position of the program array to be calculated.</param>
		/// <param name="end">The endpoint of the program array to be calculated.</param>
		/// <returns>16 bit CRC (for example, 0 is returned if CRC does not exist). The CRC part
		/// is returned in the byte array composed of high 8 bits and low 8 bits.</returns>
		private static byte[] CalculateCrc(byte[] data, int start, int end)
		{
			ushort baseCRC = 0;

			// end is an exclusive index, not a count, so (data, 1, data.Length) covers every byte
			// except the first.
			for (int i = start; i < end; i++)
			{
				baseCRC = CalculateCrc(baseCRC, data[i]);
			}

			// The high byte comes first, so 0xC0C1 becomes { 0xC0, 0xC1 }.
			return new byte[] { (byte)((baseCRC >> 8) & 0xff), (byte)(baseCRC & 0xff) };
		}

		/// <summary>Creates a CRC by using a CRC-16 <c rel="http://ja.wikipedia.org/wiki/CRC%EF%BC%8116">&lt;1% c&gt;</c> 
		/// <c rel="http://ja.wikipedia.org/wiki/CRC%EF%BC%8116">(http://ja.wikipedia.org/wiki/CRC%EF%BC%8116)&lt;/1%&gt;</c></summary>
		/// <remarks>
		/// <p>Creates a CRC by deriving a new bit string from an existing bit string and a generated polynomial equation and then
		/// performing a series of exclusive logical OR processes on the result bit string one bit at a time.</p>
		/// 
		/// <p>Since special bits such as the termination and STX of the print data are not excluded from the calculation of a CRC,
		/// an exception may occur in the method to call this method.</p>
		/// </remarks>
		/// <param name="baseCRC">The base (current intermediate value) of the CRC to be created.</param>
		/// <param name="data">The data with which the CRC is composed.</param>
		/// <returns>The 16-bit CRC to be created.</returns>
		private static ushort CalculateCrc(ushort baseCRC, byte data)
		{
			//生成多項式。 1 1000 0000 0000 0101 0x8005
			ushort p = 0xa001;//1000 0000 0000 0101 反転し 1010 0000 0000 0001

			//ベース値1バイトにデータを足す＝2バイトに拡張
			ushort work = baseCRC;

			//請求された１バイトを2バイトにして足す
			ushort newData = (ushort)(data & 0xff);

			// One call folds one byte into the running CRC-16, shifting right with the reversed
			// polynomial 0xa001. Feeding the bytes of a message in order from a start value of 0
			// gives the value that CalculateCrc(byte[], int, int) splits into two bytes.
			work ^= newData;

			for (int i = 0; i < 8; i++)
			{
				//CRCの最下位ビット
				ushort lowBit = (ushort)(work & 0x01);//last

				//最下位ビットは落とす
				work = (ushort)((work & 65535) >> 1);

				//最下位ビットが立っていたら
				if (lowBit != 0)
				{
					work = (ushort)(work ^ p);
				}
			}

			// Worked example: baseCRC 0 with byte 0x00 stays 0, and baseCRC 0 with byte 0x01 gives
			// 0xC0C1 after the eight shifts.
			return work;
		}

		#endregion
	}

	/// <summary>Exception thrown when the printer does not reply within the read timeout.</summary>
	public class ReadTimeoutException : Exception
	{
		/// <summary>Initializes a new instance of the ReadTimeoutException class.</summary>
		public ReadTimeoutException() { }

		/// <summary>Initializes a new instance of the ReadTimeoutException class with a specified error message.</summary>
		/// <param name="message">The message that describes the error.</param>
		public ReadTimeoutException(string message) : base(message) { }

		/// <summary>Initializes a new instance of the ReadTimeoutException class with a specified error message and a reference to the inner exception that is the cause of this exception.</summary>
		/// <param name="message">The message that describes the error.</param>
		/// <param name="innerException">The exception that is the cause of the current exception.</param>
		public ReadTimeoutException(string message, Exception innerException) : base(message, innerException) { }
	}
}
