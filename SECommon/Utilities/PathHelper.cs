/*
 * Gives the entry assembly's file path; LogService puts its log file in the same folder.
 */
using System.Reflection;

namespace SECommon.Utilities
{
    public static class PathHelper
    {
        public static string GetExecutingProcessPath()
        {
            return Assembly.GetEntryAssembly().Location;
        }
    }
}
