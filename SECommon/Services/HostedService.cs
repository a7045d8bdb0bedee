/*
 * Base for hosted services. Its default lifecycle methods only log the concrete type's name as
 * initialized or deinitialized under the Service category, which the tests count.
 */
using SECommon.Logging;
using SECommon.Logging.Models;

namespace SECommon.Services
{
    public abstract class HostedService : IService
    {
        public virtual void Initialize()
        {
            LogService.LogLocalized(LogCategory.Service, LogLevel.Info, GetType().Name + " initialized");
        }

        public virtual void Deinitialize()
        {
            LogService.LogLocalized(LogCategory.Service, LogLevel.Info, GetType().Name + " deinitialized");
        }
    }
}
