/*
 * Reason passed to Logout and written into its log line.
 */
namespace SECommon.Sessions.Models
{
    public enum LogoutReason
    {
        UserInitiated
    }
}
