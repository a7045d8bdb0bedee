/*
 * Marker contract adding nothing to the IService lifecycle methods.
 */
namespace SECommon.Services
{
    public interface IUIActionNotifier : IService
    {
    }
}
