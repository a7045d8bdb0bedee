/*
 * Hooks the app domain's unhandled-exception event, so an exception that reaches the top is
 * written to the log as a Service error.
 */
using System;
using SECommon.Logging;
using SECommon.Logging.Models;

namespace SECommon.Utilities
{
    public static class CrashHelper
    {
        public static void PrepareAppDomainForGracefulUnhandledExceptionHandling()
        {
            AppDomain.CurrentDomain.UnhandledException += (sender, e) =>
                LogService.LogExceptionLocalized(LogCategory.Service, LogLevel.Error, (Exception)e.ExceptionObject);
        }
    }
}
