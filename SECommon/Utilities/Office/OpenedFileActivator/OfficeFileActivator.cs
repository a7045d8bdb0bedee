using System.Diagnostics;

namespace SECommon.Utilities.Office.OpenedFileActivator
{
    /// <summary>Started again with the file, Office hands it to the instance that holds it.</summary>
    public class OfficeFileActivator
    {
        private readonly string exePath;

        public OfficeFileActivator(string exePath)
        {
            this.exePath = exePath;
        }

        public void Activate(string filePath)
        {
            Process.Start(exePath, "\"" + filePath + "\"");
        }
    }
}
