/*
 * Contract for logging in to the remote API, reading the session's policy, and logging out with a
 * reason that is logged.
 */
using System.ServiceModel;
using SECommon.Policies.Models;
using SECommon.Services;
using SECommon.Sessions.Models;

namespace SECommon.Sessions
{
    [ServiceContract]
    public interface ISessionService : IService
    {
        [OperationContract]
        LoginResult RemoteLogin(string userName, string password);

        [OperationContract]
        Policy GetCurrentPolicy();

        [OperationContract]
        bool Logout(LogoutReason reason);
    }
}
