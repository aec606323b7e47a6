/*
 * Performs blocking reads and writes on a handle opened for overlapped I/O. It issues ReadFile or
 * WriteFile with an OVERLAPPED block and, if the request is queued, polls GetOverlappedResult
 * every EventWaitingTime milliseconds until it finishes or reports another error. Each call builds
 * its own manual-reset event and OVERLAPPED, so calls share nothing but the handle given to the
 * constructor. Native failures cancel outstanding I/O with CancelIo and reach the caller as an
 * IOException carrying the native code. Any other failure becomes an IOException with a generic
 * message.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Threading;
using Microsoft.Win32.SafeHandles;

namespace Telrivia.Printers
{
    /// <summary>
    /// 非同期入出力を行うファイルストリームを提供する。
    /// このストリーム実装では Overlapped フラグで作成された
    /// ファイルハンドルが前提となる。
    /// </summary>
    /// <remarks>
    /// 参考元: MSDN Library. Microsoft Corporation.
    /// http://msdn.microsoft.com/ja-jp/library/ms810447.aspx
    /// </remarks>
    internal class OverlappedFileStream : IInputStream, IOutputStream
    {
        #region fields

        private const int EventWaitingTime = 100;    // ユーザインターフェイスとのやりとりを考慮して100にしている
        private const int ERROR_IO_INCOMPLETE = 0x03E4;    // 非同期操作が終了する前に GetOverlappedResult を呼び出した場合にエラーとして戻される
        /// <summary>
        /// Last-error value that ReadFile and WriteFile report when the transfer was queued rather
        /// than finished. Only this value leads into the polling loop; any other first error is
        /// thrown at once.
        /// </summary>
        private const int ERROR_IO_PENDING = 0x03E5;

        /// <summary>
        /// Handle used for every ReadFile, WriteFile, GetOverlappedResult and CancelIo call in this
        /// class. It must have been opened for overlapped I/O, and it is stored as given without
        /// checks.
        /// </summary>
        private SafeFileHandle mFileHandle;

        #endregion

        #region constructors

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="fileHandle">Overlapped フラグで作成されたファイルハンドル。</param>
        public OverlappedFileStream(SafeFileHandle fileHandle)
        {
            mFileHandle = fileHandle;
        }

        #endregion

        #region properties

        #endregion

        #region events

        #endregion

        #region commands

        #endregion

        #region methods

        /// <summary>
        /// コンテンツを読み取る。
        /// </summary>
        /// <param name="buffer">
        /// この命令から返されるとき、指定されたバイト配列の値は、現在のストリームから読み取られたデータで置き換えられる。
        /// </param>
        /// <param name="offset">
        /// コンテンツの読み取りが開始されるオフセット（0 から buffer.Length - 1）
        /// </param>
        /// <param name="count">
        /// 最大 count バイトのデータを読み取る。
        /// </param>
        /// <returns>
        /// 読み取ったバイト数。
        /// </returns>
        /// <exception cref="System.IO.IOException">
        /// 読み取り操作に失敗した。
        /// </exception>
        public unsafe int Read(byte[] buffer, int offset, int count)
        {
            try
            {
                uint numberOfBytesRead = 0;

                // イベントをブロックしない
                using (ManualResetEvent ioEvent = new ManualResetEvent(false))
                {
                    // A new, non-signalled event per call gives the kernel a handle to signal on
                    // completion, so no OVERLAPPED or event is shared between calls.
                    SafeWaitHandle waitHandle = ioEvent.SafeWaitHandle;
                    // Offset and OffsetHigh are zeroed, so a request on a positioned handle starts
                    // at byte 0. Internal and InternalHigh are zeroed before the kernel fills
                    // them.
                    OVERLAPPED overlapped = new OVERLAPPED();
                    overlapped.Internal = IntPtr.Zero;
                    overlapped.InternalHigh = IntPtr.Zero;
                    overlapped.Offset = 0;
                    overlapped.OffsetHigh = 0;

                    bool success = false;
                    // The raw event handle goes into the OVERLAPPED. DangerousAddRef then keeps
                    // the SafeWaitHandle from releasing it while the kernel may still signal it,
                    // and success records whether the matching release in finally is owed.
                    overlapped.hEvent = waitHandle.DangerousGetHandle().ToPointer();
                    waitHandle.DangerousAddRef(ref success);

                    try
                    {
                        // fixed pins buffer so the native call can write through bufferPtr without
                        // the garbage collector moving the array. offset is added to the pointer
                        // directly, so offset plus count must stay within buffer.
                        fixed (byte* bufferPtr = buffer)
                        {
                            // ファイル読み込み
                            bool result = ReadFile(mFileHandle, bufferPtr + offset, (uint)count, &numberOfBytesRead, &overlapped);
                            // A true result means the read finished synchronously and
                            // numberOfBytesRead is already set. A false result may still be only a
                            // queued read, which the last error tells apart.
                            if (!result)
                            {
                                // 読み込みが完了する前に抜けた場合
                                int errorCode = Marshal.GetLastWin32Error();

                                if (errorCode == ERROR_IO_PENDING)
                                {
                                    // Seeding errorCode with ERROR_IO_INCOMPLETE makes the loop
                                    // run at least once.
                                    errorCode = ERROR_IO_INCOMPLETE;

                                    while (!result && (errorCode == ERROR_IO_INCOMPLETE))
                                    {
                                        // bWait is false, so each call returns at once: true with
                                        // the byte count when the read is done, or false with
                                        // ERROR_IO_INCOMPLETE while it is still running. That case
                                        // sleeps EventWaitingTime ms and retries; any other error
                                        // code ends the loop.
                                        result = GetOverlappedResult(mFileHandle, &overlapped, &numberOfBytesRead, false);
                                        if (!result)
                                        {
                                            errorCode = Marshal.GetLastWin32Error();
                                            Thread.Sleep(EventWaitingTime);
                                        }
                                    }
                                }
                                // Reached with result still false when the first error was not
                                // ERROR_IO_PENDING or when polling ended on another error.
                                // CancelIo drops I/O still outstanding on the handle before the
                                // Win32Exception is raised.
                                if (!result)
                                {
                                    CancelIo(mFileHandle);
                                    throw new Win32Exception(errorCode);
                                }
                            }
                        }
                    }
                    finally
                    {
                        if (success)
                        {
                            // Balances DangerousAddRef only when it succeeded, and runs before the
                            // using block disposes the event.
                            waitHandle.DangerousRelease();
                        }
                    }
                }
                // Example: a read that completes, synchronously or after polling, with 12 bytes
                // returns 12; the uint count is cast to int.
                return (int)numberOfBytesRead;
            }
            catch (Win32Exception ex)
            {
                // The native code from the Win32Exception is formatted into the message. An
                // IOException thrown here is not caught by the catch clause below, because sibling
                // catch clauses do not handle exceptions from each other.
                string errorMessage = string.Format(CultureInfo.InvariantCulture, Strings.ExceptionMessages.UsbPortReadErrorWithCode, ex.NativeErrorCode);
                throw new IOException(errorMessage);
            }
            catch
            {
                // Any other exception becomes an IOException with the generic read message and no
                // code.
                throw new IOException(Strings.ExceptionMessages.UsbPortReadError);
            }
        }

        /// <summary>
        /// バイトのブロックを、このストリームに書き込む。
        /// </summary>
        /// <param name="buffer">
        /// 現在のストリームに書き込む、バイトのブロック
        /// </param>
        /// <param name="offset">
        /// バイトのコピーを開始する buffer のバイト オフセット
        /// </param>
        /// <param name="count">
        /// 書き込むバイト数
        /// </param>
        /// <exception cref="System.IO.IOException">
        /// 書き込み操作に失敗した。
        /// </exception>
        public unsafe void Write(byte[] buffer, int offset, int count)
        {
            // Follows the same steps as Read but calls WriteFile. The transferred count is
            // collected but not returned, so a caller learns only that the write succeeded or that
            // an IOException was thrown.
            try
            {
                // イベントをブロックしない
                using (ManualResetEvent ioEvent = new ManualResetEvent(false))
                {
                    SafeWaitHandle waitHandle = ioEvent.SafeWaitHandle;
                    OVERLAPPED overlapped = new OVERLAPPED();
                    overlapped.Internal = IntPtr.Zero;
                    overlapped.InternalHigh = IntPtr.Zero;
                    overlapped.Offset = 0;
                    overlapped.OffsetHigh = 0;

                    bool success = false;
                    overlapped.hEvent = waitHandle.DangerousGetHandle().ToPointer();
                    waitHandle.DangerousAddRef(ref success);

                    try
                    {
                        fixed (byte* bufferPtr = buffer)
                        {
                            uint numberOfBytesWritten = 0;

                            // ファイル書き込み
                            bool result = WriteFile(mFileHandle, bufferPtr + offset, (uint)count, &numberOfBytesWritten, &overlapped);
                            if (!result)
                            {
                                // 書き込みが完了する前に抜けた場合
                                int errorCode = Marshal.GetLastWin32Error();

                                if (errorCode == ERROR_IO_PENDING)
                                {
                                    errorCode = ERROR_IO_INCOMPLETE;
                                    while (!result && (errorCode == ERROR_IO_INCOMPLETE))
                                    {
                                        // Same non-blocking poll as in Read: it retries every
                                        // EventWaitingTime ms while the write reports
                                        // ERROR_IO_INCOMPLETE and stops on completion or on any
                                        // other error.
                                        result = GetOverlappedResult(mFileHandle, &overlapped, &numberOfBytesWritten, false);
                                        if (!result)
                                        {
                                            errorCode = Marshal.GetLastWin32Error();
                                            Thread.Sleep(EventWaitingTime);
                                        }
                                    }
                                }
                                if (!result)
                                {
                                    CancelIo(mFileHandle);
                                    throw new Win32Exception(errorCode);
                                }
                            }
                        }
                    }
                    finally
                    {
                        if (success)
                        {
                            waitHandle.DangerousRelease();
                        }
                    }
                }
            }
            catch (Win32Exception ex)
            {
                // Puts the native code into the write error message. Exceptions of other types
                // fall through to the generic write message below.
                string errorMessage = string.Format(CultureInfo.InvariantCulture, Strings.ExceptionMessages.UsbPortWriteErrorWithCode, ex.NativeErrorCode);
                throw new IOException(errorMessage);
            }
            catch
            {
                throw new IOException(Strings.ExceptionMessages.UsbPortWriteError);
            }
        }

        #endregion

        #region protected methods

        #endregion

        #region private methods

        /// <summary>
        /// IO の終了を待機する
        /// </summary>
        /// <remarks>
        /// イベントを一定間隔で待機しながら GetOverlappedResult で転送バイト数を取得する。
        /// </remarks>
        /// <returns>転送バイト数。</returns>
        private static unsafe uint WaitIOCompletion(
            SafeFileHandle fileHandle,
            OVERLAPPED* overlapped,
            ManualResetEvent ioEvent,
            int dataLength)
        {
            // 返却値
            uint numberOfBytesTransferred = 0;

            // 非同期側のI/Oを待機
            bool writeCompleted = false;
            // Waits on ioEvent in slices of EventWaitingTime ms so the thread wakes regularly.
            // After each slice, GetOverlappedResult refreshes numberOfBytesTransferred without
            // blocking. The loop ends once the event is signalled and returns the count read on
            // that last pass.
            while (!writeCompleted)
            {
                writeCompleted = ioEvent.WaitOne(EventWaitingTime, false);
                GetOverlappedResult(fileHandle, overlapped, &numberOfBytesTransferred, false);
            }
            return numberOfBytesTransferred;
        }

        #endregion

        #region private properties

        #endregion

        #region private events

        #endregion

        #region private commands

        #endregion

        #region PInvoke

        /// <summary>
        /// Managed mirror of the Win32 OVERLAPPED block, with fields in native order and sequential
        /// layout. Read and Write pass a pointer to a stack copy to ReadFile, WriteFile and
        /// GetOverlappedResult, so that copy must outlive any access by the kernel.
        /// </summary>
        private struct OVERLAPPED
        {
            public IntPtr Internal;
            public IntPtr InternalHigh;
            public uint Offset;
            public uint OffsetHigh;
            public unsafe void* hEvent;
        }

        /// <summary>
        /// SetLastError lets Marshal.GetLastWin32Error read the failure code after a false return.
        /// WriteFile below is declared the same way.
        /// </summary>
        [DllImport("kernel32", SetLastError = true)]
        private static extern unsafe bool ReadFile(SafeFileHandle hFile, void* lpBuffer, uint nNumberOfBytesToRead, uint* lpNumberOfBytesRead, OVERLAPPED* lpOverlapped);

        [DllImport("kernel32", SetLastError = true)]
        private static extern unsafe bool WriteFile(SafeFileHandle hFile, void* lpBuffer, uint nNumberOfBytesToWrite, uint* lpNumberOfBytesWritten, OVERLAPPED* lpOverlapped);

        /// <summary>
        ///   Retrieves the results of an overlapped operation on the specified file, named pipe, or communications device: 
        /// </summary>
        /// <param name="hFile">HANDLE to the file</param>
        /// <param name="lpOverlapped">overlapped structure</param>
        /// <param name="lpNumberOfBytesTransferred">number of bytes transferred</param>
        /// <param name="bWait">wait flag</param>
        [DllImport("kernel32", SetLastError = true)]
        private static extern unsafe bool GetOverlappedResult(SafeFileHandle hFile, OVERLAPPED* lpOverlapped, uint* lpNumberOfBytesTransferred, bool bWait);

        /// <summary>
        /// Cancels pending I/O that the calling thread issued on the handle.
        /// </summary>
        [DllImport("kernel32", SetLastError = true)]
        private static extern bool CancelIo(SafeFileHandle hFile);

        #endregion
    }
}
