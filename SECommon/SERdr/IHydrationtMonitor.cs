using SECommon.Services;

namespace SECommon.SERdr
{
    /// <summary>
    /// Marker contract with no members beyond the IService lifecycle methods.
    /// </summary>
    public interface IHydrationtMonitor : IService
    {
    }
}
