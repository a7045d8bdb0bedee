/*
 * Turns an exception into log text through ToString, which includes the type, message, inner
 * exceptions and stack trace.
 */
using System;

namespace SECommon.Utilities
{
    public static class ExceptionExtensions
    {
        public static string HarvestExceptionDetails(this Exception exception)
        {
            return exception.ToString();
        }
    }
}
