using SECommon.Services;

namespace SECommon.SERdr
{
    /// <summary>Lifecycle only: its peer, the cloud-files client, is not part of this code.</summary>
    public class HydrationMonitor : HostedService, IHydrationtMonitor
    {
    }
}
