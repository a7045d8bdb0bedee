/*
 * Windows service that hosts the program's components in-process through ServicesHost. Initialize
 * registers and initializes eleven services in a fixed order, starting with logging, and then
 * connects the file-lock helper. OnStop deinitializes the same eleven services in the reverse
 * order. Initialize runs both from OnStart and directly from Program when the executable is not
 * started by the service control manager. A failure during startup logs the exception and
 * terminates the process.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.ServiceModel;
using System.ServiceProcess;
using SECommon.Encryption;
using SECommon.Logging;
using SECommon.Logging.Models;
using SECommon.Policies;
using SECommon.SERdr;
using SECommon.Services;
using SECommon.SharePoint;
using SECommon.ShellPipeService;
using SECommon.Utilities;
using SECommon.Utilities.Models;
using SECommon.Utilities.Office.FileOpener;
using SECommon.Utilities.Office.OpenedFileActivator;
using SECommon.Authentication;
using SECommon.Sessions;
using SECommon.Sessions.Models;

namespace SEService
{
    /// <summary>
    /// ServiceBase subclass whose start and stop handlers set up and tear down the hosted services.
    /// </summary>
    public class SEService : ServiceBase
    {
        #region Constructor

        public SEService()
        {
            InitializeComponent();
        }

        #endregion

        #region Private Members

        /// <summary>
        /// Created in InitializeComponent and disposed in Dispose when disposing is true.
        /// </summary>
        private IContainer components = null;

        #endregion

        #region Service Started / Stopped Handlers

        protected override void OnStart(string[] args)
        {
            Initialize();
        }

        /// <summary>
        /// Tears down the services in the reverse of their order in Initialize, so each one is
        /// deinitialized before the services set up ahead of it.
        /// </summary>
        protected override void OnStop()
        {
            ServicesHost.GetServiceObject<IShellPipeService>().Deinitialize();
            ServicesHost.GetServiceObject<IHydrationtMonitor>().Deinitialize();
            ServicesHost.GetServiceObject<IFileSystemEventMonitor>().Deinitialize();
            ServicesHost.GetServiceObject<ISharePointFileService>().Deinitialize();
            ServicesHost.GetServiceObject<IEncryptionService>().Deinitialize();
            ServicesHost.GetServiceObject<ISessionService>().Deinitialize();
            ServicesHost.GetServiceObject<IPolicyStore>().Deinitialize();
            ServicesHost.GetServiceObject<IUIActionNotifier>().Deinitialize();
            ServicesHost.GetServiceObject<IProcessStore>().Deinitialize();
            ServicesHost.GetServiceObject<IWindowsPathConverter>().Deinitialize();
            // The log service is deinitialized last. The closing banner is then written through
            // the static LogService call.
            ServicesHost.GetServiceObject<ILogService>().Deinitialize();

            LogService.LogLocalized(LogCategory.Service, LogLevel.Info, "<-------------------- SESERVICE EXITING -------------------->");
        }

        /// <summary>
        /// Shared entry point: OnStart calls it under the service control manager, and Program.Main
        /// calls it directly in user mode.
        /// </summary>
        internal void Initialize()
        {
            try
            {
                LogService.LogLocalized(LogCategory.Service, LogLevel.Info, "<-------------------- " + PathHelper.GetExecutingProcessPath() + " STARTING -------------------->");

                // Runs before any service is hosted, so exceptions raised while the services start
                // up are covered.
                CrashHelper.PrepareAppDomainForGracefulUnhandledExceptionHandling();
                // Sets a process-wide default, so every later ServicePointManager-based HTTPS
                // connection, including those made by the services below, uses TLS 1.2 only.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

                // Each service is hosted and then initialized before the next one, and logging
                // comes first so that later steps can log. Keep this order mirrored in OnStop when
                // adding a service.
                ServicesHost.HostService<ILogService>(new LogService(), true);
                ServicesHost.GetServiceObject<ILogService>().Initialize();

                ServicesHost.HostService<IWindowsPathConverter>(new WindowsPathConverter(), true);
                ServicesHost.GetServiceObject<IWindowsPathConverter>().Initialize();

                ServicesHost.HostService<IProcessStore>(new ProcessStore(), true);
                ServicesHost.GetServiceObject<IProcessStore>().Initialize();

                ServicesHost.HostService<IUIActionNotifier>(new UIActionNotifier(), true);
                ServicesHost.GetServiceObject<IUIActionNotifier>().Initialize();

                ServicesHost.HostService<IPolicyStore>(new PolicyStore(), true);
                ServicesHost.GetServiceObject<IPolicyStore>().Initialize();

                ServicesHost.HostService<ISessionService>(new SessionService(), true);
                ServicesHost.GetServiceObject<ISessionService>().Initialize();

                ServicesHost.HostService<IEncryptionService>(new EncryptionService(), true);
                ServicesHost.GetServiceObject<IEncryptionService>().Initialize();

                ServicesHost.HostService<ISharePointFileService>(new SharePointFileService(), true);
                ServicesHost.GetServiceObject<ISharePointFileService>().Initialize();

                ServicesHost.HostService<IFileSystemEventMonitor>(new FileSystemEventMonitor(), true);
                ServicesHost.GetServiceObject<IFileSystemEventMonitor>().Initialize();

                ServicesHost.HostService<IHydrationtMonitor>(new HydrationMonitor(), true);
                ServicesHost.GetServiceObject<IHydrationtMonitor>().Initialize();

                ServicesHost.HostService<IShellPipeService>(new ShellPipeService(), true);
                ServicesHost.GetServiceObject<IShellPipeService>().Initialize();

                // Runs only after all eleven services have been hosted and initialized.
                FileLockHelper.InitializeLockerConnection();
            }
            catch (Exception exception)
            {
                LogService.LogExceptionLocalized(LogCategory.Service, LogLevel.Error, exception);
                // FailFast ends the process immediately without running finally blocks or
                // finalizers, and it writes the harvested details to the Windows Application event
                // log.
                Environment.FailFast(exception.HarvestExceptionDetails());
            }
        }

        #endregion

        #region IDisposable Handling

        /// <summary>
        /// Disposes the component container along with the ServiceBase resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }
        #endregion

        #region Service Initialisation

        /// <summary>
        /// ServiceName is set in the constructor, before ServiceBase.Run is given this object.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            ServiceName = "SEService";
        }
        #endregion
    }
}
