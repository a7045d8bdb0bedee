/*
 * Switch strings that name the executable's run modes. The tests pass these same literals followed
 * by their arguments, such as --print-policy with an output file name.
 */
namespace SECommon.Utilities.Models
{
    public static class ServiceExeRunParams
    {
        public const string ServiceMode = "--service-mode";
        public const string PrintPolicy = "--print-policy";
        public const string TestApiConnectivity = "--test-api-connectivity";
        public const string OpenOfficeFile = "--open-office-file";
        public const string ActivateOpenedOfficeFile = "--activate-opened-office-file";
        public const string SharePointToken = "--sharepoint-token";
        public const string ClearTokenCache = "--clear-token-cache";
    }
}
