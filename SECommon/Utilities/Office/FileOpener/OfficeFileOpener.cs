/*
 * Starts an Office executable with the file path in quotes and lets the caller block until that
 * process exits. Open must run before WaitForClose, which uses the process that Open stored.
 */
using System.Diagnostics;

namespace SECommon.Utilities.Office.FileOpener
{
    public class OfficeFileOpener
    {
        private readonly string exePath;

        private readonly string filePath;

        private Process process;

        public OfficeFileOpener(string exePath, string filePath)
        {
            this.exePath = exePath;
            this.filePath = filePath;
        }

        public void Open()
        {
            process = Process.Start(exePath, "\"" + filePath + "\"");
        }

        public void WaitForClose()
        {
            process.WaitForExit();
        }
    }
}
