using System;
using System.Windows.Forms;
using Nokia.CareSuite.Applications.Troubleshooting.Model;

namespace Nokia.CareSuite.Applications.Troubleshooting
{
    internal static class Program
    {
        [STAThread]
        internal static int Main()
        {
            return new SingleSession(new TroubleshootingBootstrapper(), new Guid("5f0c7a52-3b1e-4d8a-9c36-0e2d4b7f18a9")).Run();
        }

        private sealed class TroubleshootingBootstrapper : Bootstrapper
        {
            protected override int RunInternal()
            {
                Application.EnableVisualStyles();
                Application.Run(new TroubleshootingView());
                return 0;
            }
        }
    }
}
