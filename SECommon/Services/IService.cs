/*
 * Lifecycle contract: Initialize when a service starts, Deinitialize when it stops.
 */
namespace SECommon.Services
{
    public interface IService
    {
        void Initialize();

        void Deinitialize();
    }
}
