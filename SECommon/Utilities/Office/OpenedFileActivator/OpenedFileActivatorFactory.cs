/*
 * Builds an OfficeFileActivator for the given executable, whatever the executable is.
 */
namespace SECommon.Utilities.Office.OpenedFileActivator
{
    public static class OpenedFileActivatorFactory
    {
        public static OfficeFileActivator GetByExePath(string exePath)
        {
            return new OfficeFileActivator(exePath);
        }
    }
}
