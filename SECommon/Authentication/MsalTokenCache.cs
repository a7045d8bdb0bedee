/*
 * Each site maps to one file under the local application-data folder. The file's first line holds
 * the access token and its second line holds the certificate issuer. AddToken writes that pair and
 * TryGetToken reads it back. ClearTokenCache deletes one site's file, or the whole folder when no
 * site is given.
 */
using System;
using System.IO;

namespace SECommon.Authentication
{
    /// <summary>The per-user token cache: a file a site, holding its token and issuer.</summary>
    public static class MsalTokenCache
    {
        private static string CacheFolder => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SEService", "TokenCache");

        /// <summary>Clears the site's token; null clears every site's.</summary>
        public static void ClearTokenCache(Uri siteUrl)
        {
            if (siteUrl != null)
                File.Delete(GetFilePath(siteUrl));
            else if (Directory.Exists(CacheFolder))
                Directory.Delete(CacheFolder, true);
        }

        internal static bool TryGetToken(Uri siteUrl, out string accessToken, out string certIssuer)
        {
            // A missing file stands in as two null lines, so both outputs are null and the method
            // returns false.
            var lines = File.Exists(GetFilePath(siteUrl)) ? File.ReadAllLines(GetFilePath(siteUrl)) : new string[2];
            accessToken = lines[0];
            certIssuer = lines[1];

            return accessToken != null;
        }

        internal static void AddToken(Uri siteUrl, string accessToken, string certIssuer)
        {
            Directory.CreateDirectory(CacheFolder);
            File.WriteAllLines(GetFilePath(siteUrl), new[] { accessToken, certIssuer });
        }

        private static string GetFilePath(Uri siteUrl)
        {
            // EscapeDataString also encodes the URI's colons and slashes, so each site becomes a
            // single flat file name inside the folder.
            return Path.Combine(CacheFolder, Uri.EscapeDataString(siteUrl.AbsoluteUri));
        }
    }
}
