/*
 * End-to-end tests that drive the service executable through its command-line modes and check its
 * output, the shared log and stub files. Run, Start, ReadLog, WaitFor, Root and ExePath come from
 * ServiceFixture. JobTests share one fixture instance whose Service process must still be running.
 * Log checks read from an offset taken when a test starts, so lines from other tests are ignored.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using PelsaZo.Policies.Models;
using SECommon.Policies.Models;
using Xunit;
using static SEService.Tests.ServiceFixture;

namespace SEService.Tests
{
    public class JobTests : IClassFixture<ServiceFixture>
    {
        private readonly ServiceFixture fixture;

        public JobTests(ServiceFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void UserModeInitializesEveryComponentAndStaysUp()
        {
            // Eleven components each write one "Service: <Name> initialized" line from
            // HostedService.Initialize, so a missing or doubled component changes the count.
            Assert.Equal(11, Regex.Matches(ReadLog(fixture.LogStart), @"Service: \w+ initialized").Count);
            Assert.False(fixture.Service.HasExited);
        }

        [Fact]
        public void PrintPolicyWritesTheDefaultPolicyBeforeLogin()
        {
            // Before any login the policy is the default, so the file must hold exactly the raw
            // key.
            Run("--print-policy", "policy.xml");
            var xml = File.ReadAllText(Path.GetTempPath() + "/policy.xml");

            Assert.Contains(">Raw<", xml);
            Assert.Equal(new[] { Key.RawKey }, Policy.Deserialize(xml).Keys);
        }

        [Fact]
        public void TestApiConnectivityRoundTripsAndLogsOutTwiceInARow()
        {
            var policy = Policy.Deserialize(File.ReadAllText(Root + "/stubs/policy.xml"));
            // The pattern runs login, download, old store version 0, encryption with the
            // downloaded policy's first key, decryption and logout. Matching it twice shows the
            // first logout reset both the session and the store.
            var expected = $@"^RemoteLogin: Success\s+Policy version downloaded: {policy.Version}\s+Old policy version: 0\s+.*\s+Enc result: Success\s+.*Enc: True, Key ID: {policy.Keys[0].Id}\s+Dec result: Success\s+Logout result: True";

            Assert.Matches(expected, Run("--test-api-connectivity", "alice", "alice-password"));
            Assert.Matches(expected, Run("--test-api-connectivity", "alice", "alice-password"));
            // Relies on RemoteLogin mapping a 401 reply to InvalidCredentials.
            Assert.StartsWith("RemoteLogin: InvalidCredentials", Run("--test-api-connectivity", "alice", "wrong"));
        }

        [Fact]
        public void OpenOfficeFileReportsTheFileAndActivateReachesTheHoldingInstance()
        {
            var office = Root + "/stubs/office";
            var file = Path.GetTempPath() + Guid.NewGuid();
            var start = ReadLog().Length;
            // Started rather than run, so the test can act while the opener waits for the stub
            // Office process to exit.
            var opener = Start("mono", ExePath, "--open-office-file", office, $"\\\"{file}\\\" ");

            WaitFor(() => ReadLog(start).Contains("File opened: " + file));
            // A second start on the same file must reach the stub Office holding it, which logs
            // "activated" after "opened".
            Run("--activate-opened-office-file", office, file);
            Assert.False(opener.HasExited);
            opener.WaitForExit();
            Assert.Contains($"opened {file}\nactivated {file}", File.ReadAllText(office + ".log"));

            // A missing executable makes Process.Start throw Win32Exception, which is expected in
            // the log as a Process warning.
            Run("--open-office-file", "/no/such/office", file);
            Assert.Contains("Warning Process: System.ComponentModel.Win32Exception", ReadLog(start));
        }

        [Fact]
        public void SharePointTokenIsCachedUntilTheCacheIsCleared()
        {
            // A new site for each run keeps tokens cached by earlier runs from answering.
            var site = "https://contoso.sharepoint.com/sites/" + Guid.NewGuid();
            var start = ReadLog().Length;
            Run("--sharepoint-token", site);
            Run("--sharepoint-token", site);
            Run("--clear-token-cache");
            Run("--sharepoint-token", site);

            var results = Regex.Matches(ReadLog(start), $@"Debug Process: .*{site}: (\w+) as CN=").Cast<Match>().Select(x => x.Groups[1].Value);
            // The second call is served from the cache, and after clearing, sign-in happens again.
            Assert.Equal(new[] { "Success", "AlreadyLoggedIn", "Success" }, results);
            Assert.Contains("Info Login: Run 'SEService.exe --clear-token-cache'", ReadLog(start));
        }
    }

    /// <summary>Run while neither the service nor the stand-in server is up.</summary>
    public class StandaloneJobTests
    {
        [Fact]
        public void ServiceModeDeinitializesInTheReverseOrderOnStop()
        {
            // mono-service writes the service's process id into this lock file, which the kill
            // below reads.
            var lockFile = Path.GetTempPath() + Guid.NewGuid();
            var start = ReadLog().Length;
            Start("mono-service", "-l:" + lockFile, ExePath, "--service-mode").WaitForExit();
            WaitFor(() => ReadLog(start).Contains("Locker connection initialized"));
            Thread.Sleep(1000); // mono-service handles TERM only after OnStart has returned.
            Start("kill", "-TERM", File.ReadAllText(lockFile).Trim()).WaitForExit();
            WaitFor(() => ReadLog(start).Contains("SESERVICE EXITING"));

            string[] Names(string verb) => Regex.Matches(ReadLog(start), $@"Service: (\w+) {verb}").Cast<Match>().Select(x => x.Groups[1].Value).ToArray();
            Assert.Equal(11, Names("initialized").Length);
            // Stop must deinitialize exactly the started components, in the reverse of their start
            // order.
            Assert.Equal(Names("initialized").Reverse(), Names("deinitialized"));
        }

        [Fact]
        public void SharePointTokenFailsWithoutTheSignInService()
        {
            var start = ReadLog().Length;
            // With no sign-in service the web call fails, so the run must log a Failed result as a
            // warning.
            Run("--sharepoint-token", "https://contoso.sharepoint.com/sites/" + Guid.NewGuid());

            Assert.Matches("Warning Process: Run .* Failed as '", ReadLog(start));
        }
    }
}
