/*
 * Collects bytes from an input stream into an in-memory buffer on one thread while other callers
 * take, inspect or discard them. Run keeps reading until the stream returns no more data or
 * throws, and appends each chunk through AddData. Every buffer access and Dispose lock on this
 * same instance, so reads and writes never interleave. A read failure is stored and surfaces to
 * consumers only once the buffered bytes are gone.
 */
using System.IO;

namespace Telrivia.Printers {

   internal class InputStreamReceiver : System.IDisposable {

      /// <summary>
      /// Set once by Run when a read or append fails; later empty reads rethrow it.
      /// </summary>
      private System.Exception mException;
      private IInputStream mInputStream;
      private MemoryStream mReceivedData;
      private bool mDisposed;          

      public InputStreamReceiver(IInputStream inputStream) {
         mInputStream = inputStream;
         mReceivedData = new MemoryStream();
      }

      public void Dispose() {
         Dispose(true);
         System.GC.SuppressFinalize(this);
      }

      protected virtual void Dispose(bool disposing) {
         // Holding the same lock as the buffer methods keeps the memory stream from being disposed
         // mid-write or mid-read.
         lock (this) {
            if (mDisposed) {
               return;
            }
            if (disposing) {
                  #region ***** dispose all managed resources *****
               mReceivedData.Dispose();
                  #endregion ***** dispose all managed resources *****
            }
            mDisposed = true;
         }
      }


      public System.Exception Exception {
         get {
            lock (this) {
               return mException;
            }
         }
         private set {
            lock (this) {
               mException = value;
            }
         }
      }

      public void Run() {
         byte[] buffer = new byte[1024];
         // Starts at 1 only so the loop runs its first read; a zero return from Read ends it.
         int count = 1;
         while (count > 0) {
            try {
               count = mInputStream.Read(buffer, 0, buffer.Length);
               if (count > 0) {
                  AddData(buffer, 0, count);
               }
            } catch (System.Exception ex) {
               Exception = ex;
               // Any value at or below zero stops the loop; the failure stays in Exception.
               count = -2;
            }
         }
      }

      #region ***** public buffer functions *****

      public byte[] GetData() {
         byte[] data;
         lock (this) {
            if (mDisposed) {
               throw new System.ObjectDisposedException(GetType().Name);
            }
            data = mReceivedData.ToArray();
            mReceivedData.SetLength(0);
            // Buffered bytes are returned before the stored error, and every later empty call
            // throws it again.
            if (data.Length <= 0 && mException != null) {
               throw mException;
            }
         }
         return data;
      }

      public byte[] GetData(int maxLength) {
         byte[] data;
         lock (this) {
            if (mDisposed) {
               throw new System.ObjectDisposedException(GetType().Name);
            }
            var d = mReceivedData.ToArray();
            // With 10 bytes buffered and maxLength 4, the first 4 are returned and the remaining 6
            // are written back as the new buffer.
            var length = System.Math.Min(maxLength, d.Length);
            data = new byte[length];
            System.Array.Copy(d, 0, data, 0, data.Length);
            mReceivedData.SetLength(0);
            var retained = d.Length - data.Length;
            if (retained > 0) {
               mReceivedData.Write(d, d.Length - retained, retained);
            }
            if (data.Length <= 0 && mException != null) {
               throw mException;
            }
         }
         return data;
      }

      public byte[] PeekData() {
         byte[] data;
         lock (this) {
            if (mDisposed) {
               throw new System.ObjectDisposedException(GetType().Name);
            }
            data = mReceivedData.ToArray();
            // The buffer is left intact, so a later GetData returns the same bytes.
            if (data.Length <= 0 && mException != null) {
               throw mException;
            }
         }
         return data;
      }

      public void ClearData() {
         lock (this) {
            if (mDisposed) {
               throw new System.ObjectDisposedException(GetType().Name);
            }
            mReceivedData.SetLength(0);
         }
      }

      #endregion ***** public buffer functions *****

      #region ***** helper functions *****

      private void AddData(byte[] buffer, int offset, int length) {
         lock (this) {
            // After Dispose this throw is caught by Run, recorded as Exception and ends reading.
            if (mDisposed) {
               throw new System.ObjectDisposedException(GetType().Name);
            }
            mReceivedData.Write(buffer, offset, length);
         }
      }
      #endregion ***** helper functions *****
   }
}
