/*
 * Severity written into each log line, right after the timestamp.
 */
namespace SECommon.Logging.Models
{
    public enum LogLevel
    {
        Debug,
        Info,
        Warning,
        Error
    }
}
