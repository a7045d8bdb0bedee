/*
 * Gets a SharePoint access token for a site. It answers from the per-site cache when a token is
 * there. Otherwise it posts the site URL, as the form field resource, to the address in the
 * SignInUrl app setting.
 */
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Net;
using System.Text;
using SECommon.Logging;
using SECommon.Logging.Models;
using SECommon.Sessions.Models;

namespace SECommon.Authentication
{
    public static class SsoHelper
    {
        /// <summary>The sign-in service answers the token and its certificate's issuer on two lines.</summary>
        public static LoginResult GetSharePointAccessTokenInteractive(Uri siteUrl, out string accessToken, out string certIssuer)
        {
            if (MsalTokenCache.TryGetToken(siteUrl, out accessToken, out certIssuer))
                return LoginResult.AlreadyLoggedIn;

            try
            {
                using var client = new WebClient();
                // The reply is decoded as UTF-8 and split on line feeds. The first line is the
                // token and the second is the issuer, and both are cached before Success is
                // returned.
                var lines = Encoding.UTF8.GetString(client.UploadValues(ConfigurationManager.AppSettings["SignInUrl"], new NameValueCollection { { "resource", siteUrl.AbsoluteUri } })).Split('\n');

                accessToken = lines[0];
                certIssuer = lines[1];
                MsalTokenCache.AddToken(siteUrl, accessToken, certIssuer);

                return LoginResult.Success;
            }
            catch (WebException exception)
            {
                // Only web errors are caught here: they are logged as a Login warning and give
                // Failed, while other exceptions reach the caller.
                LogService.LogExceptionLocalized(LogCategory.Login, LogLevel.Warning, exception);

                return LoginResult.Failed;
            }
        }
    }
}
