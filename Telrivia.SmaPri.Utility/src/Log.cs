/*
 * Writes messages to a Windows event log under a fixed source, filtered by a settable SourceLevels
 * value. The source is created on the first write if it is missing, and any failure to log goes to
 * Trace instead of being thrown.
 */
using System;
using System.Diagnostics;

namespace Telrivia.SmaPri.Utility
{
    /// <summary>
    /// イベントログ "TELRIVIA SmaPri" にログを出力します。
    /// </summary>
    public static class Log
    {
        /// <summary>イベントログの名前</summary>
        public const string LogName = "TELRIVIA SmaPri";

        /// <summary>イベントソースの名前</summary>
        public const string SourceName = "SmaPriDriver";

        /// <summary>
        /// The service sets this from the settings at start and on the log-level command.
        /// </summary>
        private static SourceLevels sLevel = SourceLevels.Information;

        /// <summary>
        /// 出力するログのレベル
        /// </summary>
        public static SourceLevels Level
        {
            get { return sLevel; }
            set { sLevel = value; }
        }

        public static void Information(string message)
        {
            Write(TraceEventType.Information, EventLogEntryType.Information, message, null);
        }

        public static void Warning(string message)
        {
            Write(TraceEventType.Warning, EventLogEntryType.Warning, message, null);
        }

        public static void Warning(string message, Exception exception)
        {
            Write(TraceEventType.Warning, EventLogEntryType.Warning, message, exception);
        }

        public static void Error(string message, Exception exception)
        {
            Write(TraceEventType.Error, EventLogEntryType.Error, message, exception);
        }

        private static void Write(TraceEventType eventType, EventLogEntryType entryType, string message, Exception exception)
        {
            // SourceLevels and TraceEventType share bit values: level Warning (Critical, Error and
            // Warning bits) passes Warning and Error events but drops Information, and Off drops
            // everything.
            if (((int)sLevel & (int)eventType) == 0)
            {
                return;
            }
            if (exception != null)
            {
                // The exception's ToString, which includes its type, message and stack trace, is
                // appended on a new line.
                message += Environment.NewLine + exception;
            }
            try
            {
                // Creating an event source needs administrative rights; if that fails, the catch
                // below keeps the caller running.
                if (!EventLog.SourceExists(SourceName))
                {
                    EventLog.CreateEventSource(SourceName, LogName);
                }
                EventLog.WriteEntry(SourceName, message, entryType);
            }
            catch (Exception ex)
            {
                // ログを出力できなくても処理は続ける
                Trace.WriteLine(ex);
            }
        }
    }
}
