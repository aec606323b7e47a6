/*
 * Opens a USB-attached printer as two overlapped Win32 file handles, a write pipe and a read pipe
 * under the device's interface path, and hands them to the Printer base class as streams. Connect
 * picks the device by serial number, claims a named mutex built from the device path, opens both
 * pipes and then starts receiving; Close releases the mutex and the handles and then closes the
 * base. Connect, Close, Dispose, IsConnected and SerialNumber work under lock(this). IsConnected
 * is true only when both handles exist and the base also reports a connection.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.IO;
using System.Globalization;
using Telrivia.Printers.Strings;
using Microsoft.Win32.SafeHandles;
using System.Runtime.InteropServices;

namespace Telrivia.Printers
{
	//! The class is used to operate the printer that is connected by USB.
	public class UsbPrinter : Printer
	{
		#region 定数

		/// <summary>
		/// Win32 CreateFile access, share, disposition and flag values; Connect uses only
		/// GENERIC_READ, GENERIC_WRITE, OPEN_EXISTING and FILE_FLAG_OVERLAPPED.
		/// </summary>
		private const uint GENERIC_READ				= 0x80000000;
		private const uint GENERIC_WRITE			= 0x40000000;

		private const uint FILE_SHARE_READ			= 0x00000001;
		private const uint FILE_SHARE_WRITE			= 0x00000002;
		private const uint FILE_SHARE_DELETE		= 0x00000004;

		private const uint CREATE_NEW				= 0x00000001;
		private const uint CREATE_ALWAYS			= 0x00000002;
		private const uint OPEN_EXISTING			= 0x00000003;
		private const uint OPEN_ALWAYS				= 0x00000004;
		private const uint TRUNCATE_EXISTING		= 0x00000005;

		private const uint FILE_FLAG_WRITE_THROUGH			= 0x80000000;
		private const uint FILE_FLAG_OVERLAPPED				= 0x40000000;
		private const uint FILE_FLAG_NO_BUFFERING			= 0x20000000;
		private const uint FILE_FLAG_RANDOM_ACCESS			= 0x10000000;
		private const uint FILE_FLAG_SEQUENTIAL_SCAN		= 0x08000000;
		private const uint FILE_FLAG_DELETE_ON_CLOSE		= 0x04000000;
		private const uint FILE_FLAG_BACKUP_SEMANTICS		= 0x02000000;
		private const uint FILE_FLAG_POSIX_SEMANTICS		= 0x01000000;
		private const uint FILE_FLAG_OPEN_REPARSE_POINT		= 0x00200000;
		private const uint FILE_FLAG_OPEN_NO_RECALL			= 0x00100000;

		private const uint FILE_FLAG_FIRST_PIPE_INSTANCE	= 0x00080000;

		#endregion
	

		#region フィールド

		// プリンタのシリアル番号
		private string mSerialNumber;

		// USBプリンタの情報
		private UsbDevice mDestinationDevice;

		// ミューテックス
		private Mutex mPortMutex;

		// 送信ポートのデバイスハンドル
		private SafeFileHandle mSendPort;

		// 受信ポートのデバイスハンドル
		private SafeFileHandle mReceivePort;

		// 破棄済みかどうか
		private bool mDisposed;

		#endregion


		#region P/Invoke

		/// <summary>
		/// A failed open comes back as an invalid SafeFileHandle rather than an exception, which is
		/// why Connect checks IsInvalid afterwards.
		/// </summary>
		[DllImport("kernel32", SetLastError=true, CharSet=CharSet.Auto)]
		private static extern SafeFileHandle CreateFile(
			string lpFileName,
			uint dwDesiredAccess,
			uint dwShareMode,
			IntPtr lpSecurityAttributes,
			uint dwCreationDisposition,
			uint dwFlagsAndAttributes,
			SafeFileHandle hTemplateFile
			);

		#endregion


		#region コンストラクタ/デストラクタ

		/*!
			\brief コンストラクタ
			\param [in] シリアル番号
			\param [in] プロトコル種別
		    \param [in] CRC演算が有効かどうか
		*/
		public UsbPrinter(string serialNumber, PrinterProtocolType protocol, bool crcEnabled)
			: base(protocol, PrinterInterfaceType.Usb, crcEnabled)
		{
			// A null or empty serial number makes Connect take the first device found rather than
			// match one.
			mSerialNumber = serialNumber;
		}

		protected override void Dispose(bool disposing)
		{
			lock (this)
			{
				// Repeat calls return at once, so base.Dispose runs a single time.
				if (mDisposed)
					return;

				base.Dispose(disposing);

				mDisposed = true;
			}
		}

		#endregion


		#region プロパティ

		//! プリンタに接続されているかどうかを取得する
		public override bool IsConnected
		{
			get
			{
				bool ret = true;

				lock (this)
				{
					if (mDisposed)
						throw new ObjectDisposedException(GetType().Name);

					// Both pipe handles must be present; a half-open state reads as disconnected.
					ret &= ((mSendPort != null) && (mReceivePort != null));
					ret &= base.IsConnected;
				}

				return ret;
			}
		}


		//! シリアル番号を取得する
		public string SerialNumber
		{
			get
			{
				string ret;

				lock (this)
				{
					// 接続中はそのポートの番号、接続中でない場合はシリアル番号
					if (mDestinationDevice == null)
						ret = mSerialNumber;
					else
						ret = mDestinationDevice.SerialNumber;
				}

				return ret;
			}
		}


		#endregion


		#region 内部プロパティ

		internal override IInputStream InputStream
		{
			get
			{
				if (mDisposed)
					throw new ObjectDisposedException(GetType().Name);

				if (mReceivePort == null)
					return null;

				// Each read wraps the same handle in a new OverlappedFileStream; callers get null
				// while no receive port is open.
				return new OverlappedFileStream(mReceivePort);
			}
		}


		internal override IOutputStream OutputStream
		{
			get
			{
				if (mDisposed)
					throw new ObjectDisposedException(GetType().Name);

				if (mSendPort == null)
					return null;

				return new OverlappedFileStream(mSendPort);
			}
		}


		#endregion


		#region メソッド

		/*!
			\brief プリンタに接続する
		*/
		public override void Connect()
		{
			lock (this)
			{
				// Leftover handles with the base not connected mean a stale state, which Close
				// clears before reconnecting.
				if ((mSendPort != null) || (mReceivePort != null))
				{
					if (base.IsConnected)
						throw new IOException(ExceptionMessages.ConnectionAlreadyOpened);

					// 接続中でないときは、とりあえずクローズしてみる
					Close();
				}

				PrepareToConnect();

				//--- デバイス列挙 ---
				UsbDevice device = null;
				IList<UsbDevice> devices = UsbFinder.GetConnectedDevices("vid_0828");
				// シリアル番号が 空白 ならば SATOプリンタ全て
				if (String.IsNullOrEmpty(mSerialNumber))
				{
					// With no serial given, the first entry in the list UsbFinder returns is used.
					if (devices.Count > 0)
						device = devices[0]; // 1つ目を対象とする
					else
						throw new IOException(ExceptionMessages.UsbDeviceNotConnected);
				}
				else
				{
					foreach (UsbDevice checkobj in devices)
					{
						// The comparison ignores case under the invariant culture, and the first
						// matching device wins.
						if (String.Compare(mSerialNumber, checkobj.SerialNumber, true, CultureInfo.InvariantCulture) == 0)
						{
							device = checkobj;
							break;
						}
					}
					if (device == null)
						throw new IOException(ExceptionMessages.UsbDeviceNotConnected);
				}

				//--- デバイスオープン ---
				try
				{
					// COMPORT 処理
					string devicePath = device.DeviceInterfacePath;

					//--- ポートをいっぱい生成しちゃう問題への対処 ---
					// デバイスパスに "\" が入ると正常に排他制御できないため "\" → "/" 置き換えを実施する
					string lockValue = devicePath.Replace('\\', '/');					
					lockValue = lockValue.ToUpperInvariant();

					// システム内に一つしか生成されないことが保障されたミューテックス名です
					bool isNew = false;
					// isNew is false when a mutex of this name already exists, so the connect is
					// refused. The mutex is not owned (initiallyOwned is false); the exclusion
					// comes from keeping it open until Close.
					mPortMutex = new Mutex(false, lockValue, out isNew);

					if (!isNew)
						throw new IOException(ExceptionMessages.UsbPortUsedOtherProcess);

					// ポートを開く					
					string sendPortName = Path.Combine(devicePath, "PIPE01");
					// PIPE01 is opened write-only for sending and PIPE00 read-only for receiving,
					// both with share mode 0 for exclusive access.
					uint desiredAccess = GENERIC_WRITE;
					// 共有は 0 のままが良いらしい
					mSendPort = CreateFile(
						sendPortName,
						desiredAccess,
						0,
						IntPtr.Zero,
						OPEN_EXISTING,
						FILE_FLAG_OVERLAPPED,
						new SafeFileHandle(IntPtr.Zero, true)
						);

					// ポートを開く
					string receivePortName = Path.Combine(devicePath, "PIPE00");
					desiredAccess = GENERIC_READ;
					// 共有は 0 のままが良いらしい
					mReceivePort = CreateFile(
						receivePortName,
						desiredAccess,
						0,
						IntPtr.Zero,
						OPEN_EXISTING,
						FILE_FLAG_OVERLAPPED,
						new SafeFileHandle(IntPtr.Zero, true)
						);

					// Both opens run before this check, so when only one fails, the catch block
					// closes the one that succeeded.
					if (mSendPort.IsInvalid || mReceivePort.IsInvalid)
						throw new IOException(ExceptionMessages.UsbPortOpenError);

					// 読み込み開始
					StartReceive();

					// 接続したデバイスの記録
					mDestinationDevice = device;
				}
				catch (Exception)
				{
					// ミューテックスの後始末
					if (mPortMutex != null)
					{
						// The rollback leaves the mutex and both handle fields null, so a later
						// Connect starts clean.
						mPortMutex.Close();
						mPortMutex = null;
					}

					// さっき作ったポートは閉じる
					if (mSendPort != null)
					{
						if (!mSendPort.IsInvalid)
							mSendPort.Close();
						mSendPort = null;
					}

					if (mReceivePort != null)
					{
						if (!mReceivePort.IsInvalid)
							mReceivePort.Close();
						mReceivePort = null;
					}
					
					// A bare throw rethrows the original exception with its stack trace intact.
					throw;
				}
			}
		}


		/*!
			\brief プリンタとの接続を切断する
		*/
		public override void Close()
		{
			lock (this)
			{
				// Clearing this first makes SerialNumber fall back to the requested serial.
				// base.Close runs only when at least one handle was open, so closing a
				// never-connected printer changes nothing else.
				mDestinationDevice = null;

				// プリンタ接続中の場合のみ処理する
				if ((mSendPort != null) || (mReceivePort != null))
				{
					// ミューテックスの開放
					if (mPortMutex != null)
					{
						// Each release has its own try with a finally that nulls the field, so one
						// failing close neither stops the others nor leaves a stale reference.
						try
						{
							mPortMutex.Close();
						}
						catch
						{
						}
						finally
						{
							mPortMutex = null;
						}
					}

					// ポートを閉じる
					if (mSendPort != null)
					{
						try
						{
							mSendPort.Close();
						}
						catch
						{
						}
						finally
						{
							mSendPort = null;
						}
					}

					if (mReceivePort != null)
					{
						try
						{
							mReceivePort.Close();
						}
						catch
						{
						}
						finally
						{
							mReceivePort = null;
						}
					}

					// 基底オブジェクトのプロパティ設定
					base.Close();
				}
			}
		}


		#endregion


		#region Object メソッドのオーバーライド

		/*!
			\brief オブジェクトを表す文字列を返す
			\return オブジェクトの文字列表現
		*/
		public override string ToString()
		{
			// 構成要素の取得
			string addr = SerialNumber;
			// The Address part is the SerialNumber property, so it shows the connected device's
			// serial when connected and the requested one otherwise.
			PrinterProtocolType protocol = Protocol;
			bool crcEnabled = CrcEnabled;

			// 文字に変換
			string ret = GetType().Name;
			ret += " [";
			ret += ("Address:" + addr);
			ret += ", ";
			// Enum.GetName returns null for a value not defined in the enum, leaving just
			// "Protocol:" in the text.
			ret += ("Protocol:" + Enum.GetName(typeof(PrinterProtocolType), protocol));
			ret += ", ";
			ret += ("CrcEnabled:" + crcEnabled.ToString(CultureInfo.InvariantCulture));
			ret += "]";

			return ret;
		}

		#endregion
	}
}
