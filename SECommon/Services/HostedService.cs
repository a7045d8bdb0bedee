using System;
using SECommon.Logging;
using SECommon.Logging.Models;

namespace SECommon.Services
{
    public abstract class HostedService : IService
    {
        public virtual void Initialize()
        {
            LogService.LogLocalized(LogCategory.Service, LogLevel.Info, GetType().Name + " initialized", Array.Empty<object>());
        }

        public virtual void Deinitialize()
        {
            LogService.LogLocalized(LogCategory.Service, LogLevel.Info, GetType().Name + " deinitialized", Array.Empty<object>());
        }
    }
}
