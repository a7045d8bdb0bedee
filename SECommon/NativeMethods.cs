using System;
using System.Runtime.InteropServices;

namespace SECommon
{
    public static class NativeMethods
    {
        /// <summary>On Windows only: elsewhere the terminal already is the console.</summary>
        public static bool AllocConsole()
        {
            return Environment.OSVersion.Platform == PlatformID.Win32NT && Kernel32AllocConsole();
        }

        [DllImport("kernel32.dll", EntryPoint = "AllocConsole", SetLastError = true)]
        private static extern bool Kernel32AllocConsole();
    }
}
