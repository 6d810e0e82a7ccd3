using System;
using System.IO;
using Nokia.Api.Credentials;
using Nokia.CareSuite.Applications.ApplicationLauncher.Application;
using Nokia.CareSuite.Applications.ApplicationLauncher.InfoService;
using Nokia.CareSuite.Applications.ApplicationLauncher.Model;
using Nokia.CareSuite.Applications.ApplicationLauncher.Presenter;
using Nokia.CareSuite.Applications.ApplicationLauncher.SignIn;
using Nokia.CareSuite.Applications.ApplicationLauncher.UpdateService;
using Nokia.CareSuite.Net.SelectedProxy;

namespace Nokia.CareSuite.Applications.ApplicationLauncher
{
    /// <summary>
    /// The start of the Application Launcher.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// The launcher's unique id; its session mutex lets one launcher run.
        /// </summary>
        internal const string ApplicationUniqueId = "5B0C6E52-7D0A-4C4F-9E57-3F1B8A2D6C91";

        /// <summary>
        /// The file that lists the applications, beside the program.
        /// </summary>
        internal const string ApplicationsFileName = "Applications.xml";

        /// <summary>
        /// The file of the server configurations offered by sign-in, beside the program.
        /// </summary>
        internal const string ServerConfigurationsFileName = "ServerConfigurations.xml";

        /// <summary>
        /// Runs the launcher unless one runs already; returns -1 then, else 0.
        /// </summary>
        [STAThread]
        internal static int Main()
        {
            using (var sessionMutex = new SessionMutex(ApplicationUniqueId))
            {
                if (!sessionMutex.Created)
                {
                    return -1;
                }

                System.Windows.Forms.Application.EnableVisualStyles();
                System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);

                string folder = AppDomain.CurrentDomain.BaseDirectory;
                IProxyHelper proxyHelper = new ProxyHelper(new SelectedProxy());
                var model = new ApplicationLauncherModel(
                    new ApplicationInfoService(Path.Combine(folder, ApplicationsFileName)),
                    new ApplicationUpdateService(proxyHelper),
                    new CredentialStore(),
                    new SignInAdapter(proxyHelper),
                    new SystemHelper(),
                    Path.Combine(folder, ServerConfigurationsFileName));

                var mainForm = new ApplicationLauncherMainForm();
                var presenter = new ApplicationLauncherPresenter(mainForm, model);
                new LaunchListPresenter(mainForm, mainForm.LaunchList, model).Initialize();
                new UpdateListPresenter(mainForm, mainForm.UpdateList, model).Initialize();
                presenter.Activate();

                System.Windows.Forms.Application.Run(mainForm);

                presenter.OnExitApplication();
                presenter.Deactivate();
                return 0;
            }
        }
    }
}
