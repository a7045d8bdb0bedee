/*
 * Holds one downloaded policy per login, and a non-null sessionPolicy is what marks the session as
 * logged in. RemoteLogin fetches the policy using HTTP Basic credentials. GetCurrentPolicy serves
 * it, or the default while logged out. Logout drops it and resets the policy store to the default.
 */
using System;
using System.Configuration;
using System.Net;
using System.ServiceModel;
using System.Text;
using SECommon.Logging;
using SECommon.Logging.Models;
using SECommon.Policies;
using SECommon.Policies.Models;
using SECommon.Services;
using SECommon.Sessions.Models;

namespace SECommon.Sessions
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class SessionService : HostedService, ISessionService
    {
        private Policy sessionPolicy;

        public LoginResult RemoteLogin(string userName, string password)
        {
            if (sessionPolicy != null)
                return LoginResult.AlreadyLoggedIn;

            try
            {
                using var client = new WebClient();
                client.Headers[HttpRequestHeader.Authorization] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(userName + ":" + password));
                // The XML comes from the ApiUrl app setting with "policy" appended. The field is
                // set only when both download and parsing succeed, and parse errors are not caught
                // here.
                sessionPolicy = Policy.Deserialize(client.DownloadString(ConfigurationManager.AppSettings["ApiUrl"] + "policy"));

                return LoginResult.Success;
            }
            catch (WebException exception)
            {
                LogService.LogExceptionLocalized(LogCategory.Login, LogLevel.Warning, exception);

                // HTTP 401 maps to InvalidCredentials; any other web error, including one with no
                // response, gives Failed.
                return (exception.Response as HttpWebResponse)?.StatusCode == HttpStatusCode.Unauthorized ? LoginResult.InvalidCredentials : LoginResult.Failed;
            }
        }

        public Policy GetCurrentPolicy()
        {
            return sessionPolicy ?? Policy.Default;
        }

        public bool Logout(LogoutReason reason)
        {
            if (sessionPolicy == null)
                return false;

            sessionPolicy = null;
            // EncryptionService reads keys from this store, so after this it sees only the default
            // policy's raw key.
            ServicesHost.GetServiceObject<IPolicyStore>().SetCurrentPolicy(Policy.Default);
            LogService.LogLocalized(LogCategory.Login, LogLevel.Info, "Logged out: {0}", new object[] { reason });

            return true;
        }
    }
}
