using SECommon.Services;

namespace SECommon.Utilities
{
    /// <summary>Lifecycle only: its peer is not part of this code.</summary>
    public class WindowsPathConverter : HostedService, IWindowsPathConverter
    {
    }
}
