/*
 * Areas a log line is tagged with; the name is written after the level and before the colon.
 */
namespace SECommon.Logging.Models
{
    public enum LogCategory
    {
        Service,
        Process,
        Login
    }
}
