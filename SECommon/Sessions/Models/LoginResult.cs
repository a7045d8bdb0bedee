/*
 * Outcomes of login attempts, shared by the session service and the SharePoint sign-in.
 */
namespace SECommon.Sessions.Models
{
    public enum LoginResult
    {
        Success,
        AlreadyLoggedIn,
        InvalidCredentials,
        Failed
    }
}
