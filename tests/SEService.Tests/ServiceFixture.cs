/*
 * Starts a Python API server script on the port taken from the ApiUrl setting and the service
 * under mono, then waits until the service's log reports the locker connection. Disposing kills
 * both processes. Tests can also run the executable with arguments and poll conditions.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SEService.Tests
{
    /// <summary>Runs the stand-in server and the service in user mode; their ports are fixed.</summary>
    public class ServiceFixture : IDisposable
    {
        /// <summary>
        /// Five levels up from the test output folder; the executable and script paths are built
        /// from it.
        /// </summary>
        public static readonly string Root = Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory + "/../../../../..");

        public static readonly string ExePath = Root + "/SEService/bin/Debug/net48/SEService.exe";

        /// <summary>
        /// Field initializers run in declaration order, so this length is taken before either
        /// process starts and later waits skip older log text.
        /// </summary>
        public readonly int LogStart = ReadLog().Length;

        private readonly Process server = Start("python3", Root + "/stubs/api-server.py", new Uri(ConfigurationManager.AppSettings["ApiUrl"]).Port.ToString());

        public readonly Process Service = Start("mono", ExePath);

        public ServiceFixture()
        {
            WaitFor(() => ReadLog(LogStart).Contains("Locker connection initialized"));
        }

        public void Dispose()
        {
            Service.Kill();
            server.Kill();
        }

        public static Process Start(string fileName, params string[] args)
        {
            // Each argument is quoted so paths with spaces stay whole.
            var startInfo = new ProcessStartInfo(fileName, string.Join(" ", args.Select(x => $"\"{x}\""))) { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, WorkingDirectory = Path.GetTempPath() };
            startInfo.EnvironmentVariables["XDG_DATA_HOME"] = Path.GetTempPath() + "/SEService.Tests";
            var process = Process.Start(startInfo);
            // Closing stdin gives the child end-of-input at once.
            process.StandardInput.Close();

            return process;
        }

        public static string Run(params string[] args)
        {
            using var process = Start("mono", args.Prepend(ExePath).ToArray());
            // Output is read to the end before waiting so a full pipe cannot block the child.
            var output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();

            return output;
        }

        public static string ReadLog(int start = 0)
        {
            // A missing log reads as empty.
            return File.Exists(ExePath.Replace(".exe", ".log")) ? File.ReadAllText(ExePath.Replace(".exe", ".log")).Substring(start) : "";
        }

        public static void WaitFor(Func<bool> condition)
        {
            // Polls at most 300 times, 100 ms apart, about 30 seconds.
            for (var i = 0; i < 300 && !condition(); i++)
                Thread.Sleep(100);

            Assert.True(condition());
        }
    }
}
