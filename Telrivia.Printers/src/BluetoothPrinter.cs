using System;
using System.Globalization;
using System.IO;
using Telrivia.Printers.Strings;
using Telrivia.Stubs;

namespace Telrivia.Printers
{
	//! The class is used to operate the printer that is connected by Bluetooth (serial port profile).
	public class BluetoothPrinter : Printer
	{
		// プリンタのアドレス
		private string mAddress;

		// 通信ストリーム
		private Stream mStream;

		/*!
			\brief コンストラクタ
			\param [in] アドレス
			\param [in] プロトコル種別
		    \param [in] CRC演算が有効かどうか
		*/
		public BluetoothPrinter(string address, PrinterProtocolType protocol, bool crcEnabled)
			: base(protocol, PrinterInterfaceType.Bluetooth, crcEnabled)
		{
			mAddress = address;
		}

		//! アドレスを取得する
		public string Address
		{
			get { return mAddress; }
		}

		internal override IInputStream InputStream
		{
			// A new adapter wraps the same stream on each call. Null while not connected is what
			// makes Send and StartReceive treat the printer as closed.
			get { return (mStream == null) ? null : new StreamAdapter(mStream); }
		}

		internal override IOutputStream OutputStream
		{
			get { return (mStream == null) ? null : new StreamAdapter(mStream); }
		}

		/*!
			\brief プリンタに接続する
		*/
		public override void Connect()
		{
			lock (this)
			{
				if (mStream != null)
				{
					// A stream whose receiver thread has ended counts as a stale connection. It is
					// closed and reopened rather than rejected.
					if (base.IsConnected)
						throw new IOException(ExceptionMessages.ConnectionAlreadyOpened);

					// lock(this) is reentrant, so this call is legal here. It clears mStream and
					// restarts the reconnection stopwatch, so PrepareToConnect below waits the
					// full WaitTimeForReconnection.
					Close();
				}

				// The wait comes before opening the stream. StartReceive must follow the
				// assignment, or InputStream would still be null and no receiver would start.
				PrepareToConnect();
				mStream = BluetoothStack.Connect(mAddress);
				StartReceive();
			}
		}

		/*!
			\brief プリンタとの接続を切断する
		*/
		public override void Close()
		{
			lock (this)
			{
				if (mStream != null)
				{
					try
					{
						// Errors from closing are ignored. The finally block still clears mStream,
						// so the stream properties report null afterwards.
						mStream.Close();
					}
					catch
					{
					}
					finally
					{
						mStream = null;
					}

					// This stops the receiver and starts the reconnection stopwatch. It is reached
					// only when a stream was open, so closing twice does nothing the second time.
					base.Close();
				}
			}
		}

		public override string ToString()
		{
			// Enum.GetName returns null for an undefined protocol value, which concatenates as
			// empty.
			return GetType().Name + " [Address:" + mAddress
				+ ", Protocol:" + Enum.GetName(typeof(PrinterProtocolType), Protocol)
				+ ", CrcEnabled:" + CrcEnabled.ToString(CultureInfo.InvariantCulture) + "]";
		}

		/// <summary>
		/// One stream serves as both the input and output side. Every adapter over it shares the
		/// same position and state.
		/// </summary>
		private sealed class StreamAdapter : IInputStream, IOutputStream
		{
			private readonly Stream mInner;

			public StreamAdapter(Stream inner)
			{
				mInner = inner;
			}

			public int Read(byte[] buffer, int offset, int count)
			{
				return mInner.Read(buffer, offset, count);
			}

			public void Write(byte[] buffer, int offset, int count)
			{
				mInner.Write(buffer, offset, count);
				// The flush after every write makes sure the command has left before the caller
				// starts waiting for the printer's reply.
				mInner.Flush();
			}
		}
	}
}
