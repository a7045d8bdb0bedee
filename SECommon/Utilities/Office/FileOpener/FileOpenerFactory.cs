/*
 * Builds an OfficeFileOpener for the given executable and file, whatever the executable is.
 */
namespace SECommon.Utilities.Office.FileOpener
{
    public static class FileOpenerFactory
    {
        public static OfficeFileOpener GetByExePath(string exePath, string filePath)
        {
            return new OfficeFileOpener(exePath, filePath);
        }
    }
}
