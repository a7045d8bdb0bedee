/*
 * Marker contract with no members beyond the IService lifecycle methods.
 */
using SECommon.Services;

namespace SECommon.ShellPipeService
{
    public interface IShellPipeService : IService
    {
    }
}
