/*
 * Acts as one executable for both the long-running service and several one-shot command modes,
 * choosing among them by the first command-line argument. Each command mode (policy export, API
 * connectivity test, Office file open or activate, SharePoint token, token-cache clear) does its
 * work through ServicesHost or helper classes and returns without hosting anything. When no
 * command matches, Main creates an SEService and either hands it to the service control manager or
 * initializes it in this process and keeps the process alive.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.ServiceModel;
using System.ServiceProcess;
using System.Threading;
using SECommon.Authentication;
using SECommon.Encryption;
using SECommon.Logging;
using SECommon.Logging.Models;
using SECommon.Policies;
using SECommon.Policies.Models;
using SECommon.Services;
using SECommon.Sessions;
using SECommon.Sessions.Models;
using SECommon.SharePoint;
using SECommon.Utilities;
using SECommon.Utilities.Models;
using SECommon.Utilities.Office.FileOpener;
using SECommon.Utilities.Office.OpenedFileActivator;

namespace SEService
{
    internal static class Program
    {
        /// <summary>
        /// Decides whether Main passes the SEService object to ServiceBase.Run or calls Initialize
        /// itself and keeps the process running.
        /// </summary>
        private enum ExecutionContext
        {
            Service,
            User
        }

        /// <summary>The main entry point for the application.</summary>
        private static void Main(string[] args)
        {
            // User is the default, so running with no arguments, or with an argument that matches
            // none of the checks below, hosts the services inside this process rather than under
            // the service control manager.
            var executionContext = ExecutionContext.User;

            // The service-mode argument only records the context and does not return, so control
            // goes on to the command checks below and then to the ServiceBase.Run branch.
            if (args.Length > 0 && args[0] == ServiceExeRunParams.ServiceMode)
            {
                executionContext = ExecutionContext.Service;
            }

            if (args.Length > 0 && args[0] == ServiceExeRunParams.PrintPolicy)
            {
                // Writes the policy returned by the IPolicyStore service to the file named in
                // args[1], replacing any existing content, and then exits without hosting any
                // services.
                ServicesHost.UseService<IPolicyStore>(polStore =>
                {
                    File.WriteAllText(args[1], polStore.GetCurrentPolicy().SerializeToString(true));
                });

                return;
            }

            if (args.Length > 0 && args[0] == ServiceExeRunParams.TestApiConnectivity)
            {
                // args[1] and args[2] are the user name and password. The Enter prompt keeps the
                // console that TestApiConnectivity allocates open so its output can be read.
                TestApiConnectivity(args[1], args[2]);

                Console.WriteLine("Press Enter to exit...");
                Console.ReadLine();

                return;
            }

            // This mode needs three arguments: the mode, the Office executable path and the file
            // path.
            if (args.Length > 2 && args[0] == ServiceExeRunParams.OpenOfficeFile)
            {
                LogService.LogLocalized(LogCategory.Process, LogLevel.Debug, $"Run 'SEService.exe {args[0]} {args[1]} {args[2]}'");

                try
                {
                    // Arguments can arrive quoted or padded, so both are trimmed; for example,
                    // "C:\Docs\a.docx" with surrounding quotes and a trailing space becomes
                    // C:\Docs\a.docx.
                    var trimChars = new[] { ' ', '\"' };
                    var officeExePath = args[1].Trim(trimChars);
                    var filePath = args[2].Trim(trimChars);

                    var fileOpener = FileOpenerFactory.GetByExePath(officeExePath, filePath);

                    fileOpener.Open();

                    // The SharePoint file service is notified after Open returns and before
                    // WaitForClose, so the notification arrives while the Office application has
                    // the file open.
                    ServicesHost.UseService<ISharePointFileService>(x => x.OnFileOpened(filePath));

                    fileOpener.WaitForClose();
                }
                catch (Exception exception)
                {
                    // A failure in any step (choosing the opener, opening, notifying or waiting)
                    // is logged as a warning, and the process still ends normally.
                    LogService.LogExceptionLocalized(LogCategory.Process, LogLevel.Warning, exception);
                }

                return;
            }

            if (args.Length > 2 && args[0] == ServiceExeRunParams.ActivateOpenedOfficeFile)
            {
                LogService.LogLocalized(LogCategory.Process, LogLevel.Debug, $"Run 'SEService.exe {args[0]} {args[1]} {args[2]}'");

                try
                {
                    var trimChars = new[] { ' ', '\"' };
                    // The activator is chosen from the trimmed executable path, and the trimmed
                    // file path in args[2] is passed to it.
                    var activator = OpenedFileActivatorFactory.GetByExePath(args[1].Trim(trimChars));

                    activator.Activate(args[2].Trim(trimChars));
                }
                catch (Exception exception)
                {
                    LogService.LogExceptionLocalized(LogCategory.Process, LogLevel.Warning, exception);
                }

                return;
            }

            if (args.Length > 1 && args[0] == ServiceExeRunParams.SharePointToken)
            {
                var url = new Uri(args[1]);

                // Runs an interactive SharePoint sign-in for the site URL in args[1]. The access
                // token is not used further; only the result and the certificate issuer are
                // logged.
                var result = SsoHelper.GetSharePointAccessTokenInteractive(url, out var accessToken, out var certIssuer);

                // Success and AlreadyLoggedIn are logged at Debug, and any other result is logged
                // as a Warning.
                LogService.LogLocalized(LogCategory.Process, result is LoginResult.Success or LoginResult.AlreadyLoggedIn ? LogLevel.Debug : LogLevel.Warning, string.Format("Run 'SEService.exe --sharepoint-token {0}: {1} as {2}'", args[1], result, certIssuer));

                return;
            }

            if (args.Length > 0 && args[0] == ServiceExeRunParams.ClearTokenCache)
            {
                MsalTokenCache.ClearTokenCache(null);

                LogService.LogLocalized(LogCategory.Login, LogLevel.Info, "Run 'SEService.exe --clear-token-cache'");

                return;
            }

            // Reached only when no command mode above returned.
            var servicesHandler = new SEService();

            if (executionContext == ExecutionContext.Service)
            {
                // ServiceBase.Run blocks while the service control manager calls OnStart and
                // OnStop on this object.
                ServiceBase.Run(servicesHandler);
            }
            else
            {
                // Without the service control manager, OnStart is never called, so Initialize is
                // called directly and the thread sleeps forever to keep the process and its hosted
                // services running. OnStop never runs in this mode.
                servicesHandler.Initialize();

                Thread.Sleep(Timeout.Infinite);
            }
        }

        /// <summary>
        /// Calls the hosted services through channel proxies and prints each result to a newly
        /// allocated console. The four factories are disposed in reverse order whenever the method
        /// returns, including on the early returns.
        /// </summary>
        private static void TestApiConnectivity(string userName, string password)
        {
            SECommon.NativeMethods.AllocConsole();

            using var sessionChannelFactory = ServicesHost.CreateChannelFactory<ISessionService>();
            using var policyChannelFactory = ServicesHost.CreateChannelFactory<IPolicyStore>();
            using var encChannelFactory = ServicesHost.CreateChannelFactory<IEncryptionService>();
            using var matchingChannelFactory = ServicesHost.CreateChannelFactory<IPolicyMatcher>();

            var sessionProxy = sessionChannelFactory.CreateChannel();
            var policyProxy = policyChannelFactory.CreateChannel();
            var encProxy = encChannelFactory.CreateChannel();
            var matchingProxy = matchingChannelFactory.CreateChannel();

            var remoteLoginResult = sessionProxy.RemoteLogin(userName, password);

            Console.WriteLine($@"RemoteLogin: {remoteLoginResult}");

            // A failed remote login ends the test here.
            if (remoteLoginResult != LoginResult.Success)
                return;

            var currentPolicy = sessionProxy.GetCurrentPolicy();

            Console.WriteLine($"Policy version downloaded: {currentPolicy.Version}");

            // If the downloaded policy is the default policy, the test stops before applying
            // anything.
            if (currentPolicy.IsDefaultPolicy)
                return;

            // The value returned by SetCurrentPolicy is printed as the old version. The file round
            // trip below runs only when that returned policy is the default one.
            currentPolicy = policyProxy.SetCurrentPolicy(currentPolicy);

            Console.WriteLine($@"Old policy version: {currentPolicy.Version}");
           
            if (!currentPolicy.IsDefaultPolicy)
                return;

            // Test.file is resolved against the current working directory.
            var filePath = Path.GetFullPath("Test.file");

            Console.WriteLine(@"Test file path: " + filePath);

            File.WriteAllText(filePath, "TEST");

            var encryptionResult = encProxy.EncryptFile(filePath, true);

            Console.WriteLine($@"Enc result: {encryptionResult}");

            // Only the encryption flag and key ID are kept; the other three outputs are discarded.
            var getStateResult = encProxy.GetEncryptionState(filePath, out bool isEncrypted, out var keyId, out _, out _, out _);

            Console.WriteLine($@"Enc state result: {getStateResult}, Enc: {isEncrypted}, Key ID: {keyId}");

            var decryptResult = encProxy.DecryptFile(filePath);

            Console.WriteLine($@"Dec result: {decryptResult}");

            File.Delete(filePath);

            // Logout is reached only on the full path; each early return after a successful login
            // skips it.
            var logOutResult = sessionProxy.Logout(LogoutReason.UserInitiated);

            Console.WriteLine($@"Logout result: {logOutResult}");
        }
    }
}
