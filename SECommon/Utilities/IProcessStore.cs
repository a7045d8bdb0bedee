/*
 * Marker contract with no members beyond the IService lifecycle methods.
 */
using SECommon.Services;

namespace SECommon.Utilities
{
    public interface IProcessStore : IService
    {
    }
}
