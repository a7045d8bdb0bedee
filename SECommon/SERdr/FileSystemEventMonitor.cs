using SECommon.Services;

namespace SECommon.SERdr
{
    /// <summary>Lifecycle only: its peer, the file-system driver, is not part of this code.</summary>
    public class FileSystemEventMonitor : HostedService, IFileSystemEventMonitor
    {
    }
}
