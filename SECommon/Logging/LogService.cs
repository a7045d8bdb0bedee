/*
 * Writes timestamped, formatted lines to a log file beside the entry assembly. A process-wide lock
 * keeps concurrent callers in this process from interleaving their writes.
 */
using System;
using System.IO;
using System.Text;
using SECommon.Logging.Models;
using SECommon.Services;
using SECommon.Utilities;

namespace SECommon.Logging
{
    /// <summary>Appends a line an entry to SEService.log beside the executable.</summary>
    public class LogService : HostedService, ILogService
    {
        private static readonly object SyncRoot = new object();

        /// <summary>
        /// Computed once, when the class is first used, from the entry assembly's location.
        /// </summary>
        private static readonly string LogFilePath = Path.Combine(Path.GetDirectoryName(PathHelper.GetExecutingProcessPath()), "SEService.log");

        public static void LogLocalized(LogCategory category, LogLevel level, string message, params object[] args)
        {
            // Without args the message is written verbatim, so braces in it need no escaping.
            var text = args != null && args.Length > 0 ? string.Format(message, args) : message;
            var line = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} {level} {category}: {text}{Environment.NewLine}";
            var bytes = Encoding.UTF8.GetBytes(line);

            lock (SyncRoot)
            {
                // The file is opened for each line in append mode, and read-write sharing lets
                // other processes open it at the same time.
                using var stream = new FileStream(LogFilePath, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
                stream.Write(bytes, 0, bytes.Length);
            }
        }

        public static void LogExceptionLocalized(LogCategory category, LogLevel level, Exception exception)
        {
            LogLocalized(category, level, exception.HarvestExceptionDetails());
        }
    }
}
