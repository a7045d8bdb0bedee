/*
 * Adds nothing to IService; it only gives LogService a contract type.
 */
using SECommon.Services;

namespace SECommon.Logging
{
    public interface ILogService : IService
    {
    }
}
