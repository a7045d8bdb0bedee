using SECommon.Logging;
using SECommon.Logging.Models;

namespace SECommon.SERdr
{
    public static class FileLockHelper
    {
        /// <summary>Its peer, the file-system driver's locker, is not part of this code.</summary>
        public static void InitializeLockerConnection()
        {
            LogService.LogLocalized(LogCategory.Service, LogLevel.Info, "Locker connection initialized");
        }
    }
}
