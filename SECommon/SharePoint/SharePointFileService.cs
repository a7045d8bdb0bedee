/*
 * Handles each file-open notification by writing "File opened:" and the path as a Process info log
 * line.
 */
using System.ServiceModel;
using SECommon.Logging;
using SECommon.Logging.Models;
using SECommon.Services;

namespace SECommon.SharePoint
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class SharePointFileService : HostedService, ISharePointFileService
    {
        public void OnFileOpened(string filePath)
        {
            LogService.LogLocalized(LogCategory.Process, LogLevel.Info, "File opened: {0}", new object[] { filePath });
        }
    }
}
