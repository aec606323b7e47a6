using System;
using System.Globalization;

namespace Telrivia.SmaPri.Driver.Config
{
    /// <summary>
    /// WMI の ChangeStartMode が失敗したときにスローされる例外です。
    /// </summary>
    public class Win32ServiceChangeStartModeException : Exception
    {
        /// <summary>
        /// The raw ChangeStartMode return value is kept apart from the message, so callers can
        /// branch on it without parsing text.
        /// </summary>
        private readonly uint mErrorCode;

        /// <param name="errorCode">ChangeStartMode の戻り値</param>
        public Win32ServiceChangeStartModeException(uint errorCode)
            : base(string.Format(CultureInfo.InvariantCulture, Strings.ErrorMessages.ChangeStartModeFailed, errorCode))
        {
            mErrorCode = errorCode;
        }

        /// <summary>ChangeStartMode の戻り値</summary>
        public uint ErrorCode
        {
            get { return mErrorCode; }
        }
    }
}
