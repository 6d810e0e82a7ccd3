using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Microsoft.CSharp;
using Nokia.Api.Credentials;

namespace Nokia.CareSuite.Tests.ProductSupportToolForStore
{
    /// <summary>
    /// A copy of the built program in a temporary folder, the stand-in phone (in the given
    /// operating mode, with one crash file) and the user's application data pointed at temporary
    /// folders while it lives. Run starts the program's Main in an application domain of its own and
    /// hands back what the main window showed.
    /// </summary>
    internal sealed class ProgramRun : IDisposable
    {
        private readonly string previousConfigHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
        private readonly string previousPhone = Environment.GetEnvironmentVariable("STANDIN_PHONE");

        public ProgramRun(string operatingMode)
        {
            Root = Path.Combine(Path.GetTempPath(), "t012-" + Guid.NewGuid().ToString("N"));
            BinDirectory = ProgramDirectory;
            PhoneCrashFolder = Path.Combine(Root, "phone", "crash");
            Directory.CreateDirectory(PhoneCrashFolder);
            File.WriteAllText(Path.Combine(PhoneCrashFolder, "x_0001.bin"), "x-file");
            PhoneFile = Path.Combine(Root, "phone", "phone.txt");
            File.WriteAllText(PhoneFile, "Family=WP8\nMedia=USB\nPort=USB#1&5\nProductId=0x0661\nConnectionId=USB#1&5#0x0661\nOperatingMode=" + operatingMode +
                "\nProductType=RM-820\nProductCode=059P7Q0\nProductName=Lumia 920\nSoftwareVersion=1232.5957.1308.0001\nImei=004401811111118\nCrashFileFolder=crash\n");
            Environment.SetEnvironmentVariable("STANDIN_PHONE", PhoneFile);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Root, "user"));
            CrashPath = Path.Combine(Root, "crash");
            LogPath = Path.Combine(Root, "log.txt");
            WritePreferences("CrashFilePath", CrashPath, "DiagnosticLogPath", LogPath, "StartsInOnlineMode", "false");
        }

        /// <summary>
        /// Gets the program's folder. Mono loads an assembly once per process, so the program always
        /// runs from the folder its first load came from: the tests' own output folder, which gets the
        /// worker plug-ins the build put beside the program.
        /// </summary>
        public static string ProgramDirectory
        {
            get
            {
                string directory = Path.GetDirectoryName(typeof(ProgramRun).Assembly.Location);
                string built = Path.Combine(SolutionDirectory, "012_NokiaCareSuiteApplicationsProduc", "bin", "Debug", "net48");
                foreach (string folder in new[] { "PlugIns", "ProductInfoPlugIns", "ProductModePlugIns", "WorkerPlugIns" })
                {
                    Directory.CreateDirectory(Path.Combine(directory, folder));
                    foreach (string file in Directory.GetFiles(Path.Combine(built, folder), "*.dll"))
                    {
                        string target = Path.Combine(directory, folder, Path.GetFileName(file));
                        if (!File.Exists(target))
                        {
                            File.Copy(file, target);
                        }
                    }
                }

                return directory;
            }
        }

        public static string SolutionDirectory
        {
            get
            {
                string directory = Path.GetDirectoryName(typeof(ProgramRun).Assembly.Location);
                while (!File.Exists(Path.Combine(directory, "Suite.slnx")))
                {
                    directory = Path.GetDirectoryName(directory);
                }

                return directory;
            }
        }

        public string Root { get; private set; }

        public string BinDirectory { get; private set; }

        public string PhoneFile { get; private set; }

        public string PhoneCrashFolder { get; private set; }

        public string CrashPath { get; private set; }

        public string LogPath { get; private set; }

        public string UserPreferencesFile
        {
            get { return Path.Combine(Root, "user", "Nokia", "ProductSupportToolForStore", "Preferences.xml"); }
        }

        /// <summary>Adds name/value pairs to the user's preferences file.</summary>
        public void WritePreferences(params string[] namesAndValues)
        {
            Dictionary<string, string> values = File.Exists(UserPreferencesFile)
                ? System.Xml.Linq.XDocument.Load(UserPreferencesFile).Root.Elements().ToDictionary(e => (string)e.Attribute("Name"), e => e.Value)
                : new Dictionary<string, string>();
            for (int index = 0; index < namesAndValues.Length; index += 2)
            {
                values[namesAndValues[index]] = namesAndValues[index + 1];
            }

            Directory.CreateDirectory(Path.GetDirectoryName(UserPreferencesFile));
            new System.Xml.Linq.XElement("Preferences", values.Select(v => new System.Xml.Linq.XElement("Preference", new System.Xml.Linq.XAttribute("Name", v.Key), v.Value))).Save(UserPreferencesFile);
        }

        /// <summary>Compiles a plug-in with one laid-out UI feature into the PlugIns folder.</summary>
        public void AddSamplePlugIn()
        {
            if (File.Exists(Path.Combine(BinDirectory, "PlugIns", "SamplePlugIn.dll")))
            {
                return;
            }

            CompilerParameters parameters = new CompilerParameters(
                new[] { "System.dll", "System.Windows.Forms.dll", Path.Combine(BinDirectory, "Nokia.RD.PlugIn.Attributes.dll") },
                Path.Combine(BinDirectory, "PlugIns", "SamplePlugIn.dll"));
            CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromSource(
                parameters,
                "[Nokia.RD.PlugIn.Attributes.PlugIn, Nokia.RD.PlugIn.Attributes.Feature(\"Sample feature\", null, null, null)] public class SamplePlugIn : System.Windows.Forms.UserControl { }");
            if (results.Errors.HasErrors)
            {
                throw new InvalidOperationException(results.Errors[0].ToString());
            }
        }

        /// <summary>
        /// Runs Main in an application domain based in the program's folder; returns the exit code and
        /// the texts the window showed (after the action) and the other windows that opened.
        /// </summary>
        public string[] Run(string action)
        {
            AppDomain domain = AppDomain.CreateDomain("ProductSupportToolForStore", null, new AppDomainSetup { ApplicationBase = BinDirectory });
            try
            {
                ProgramDriver driver = (ProgramDriver)domain.CreateInstanceFromAndUnwrap(typeof(ProgramDriver).Assembly.Location, typeof(ProgramDriver).FullName);
                return driver.Run(Path.Combine(BinDirectory, "ProductSupportToolForStore.exe"), action);
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", previousConfigHome);
            Environment.SetEnvironmentVariable("STANDIN_PHONE", previousPhone);
            Directory.Delete(Root, true);
        }
    }

    /// <summary>
    /// Runs the program inside its application domain: once the main window is idle it does the
    /// action (closing any other window with its "Work offline" button), notes what the windows
    /// showed and chooses File, Exit. It names no type of the program, so that the program is
    /// loaded only from its own folder.
    /// </summary>
    public sealed class ProgramDriver : MarshalByRefObject
    {
        public string[] Run(string exePath, string action)
        {
            List<string> texts = new List<string>();
            if (action == "mutex-held")
            {
                ManualResetEvent held = new ManualResetEvent(false);
                ManualResetEvent done = new ManualResetEvent(false);
                new Thread(() => { using (new Mutex(true, "7987F0A6-5483-4A7A-B161-CFF99A92168C")) { held.Set(); done.WaitOne(); } }).Start();
                held.WaitOne();
                int code = AppDomain.CurrentDomain.ExecuteAssembly(exePath);
                done.Set();
                return new[] { "exit=" + code };
            }

            if (action == "stored-credential")
            {
                new CredentialStore().WriteCredentials(
                    "7987F0A6-5483-4A7A-B161-CFF99A92168C",
                    new UserCredential("technician", "service123", new Nokia.FiRe.Repository.ServerConfiguration
                    {
                        Name = "Service partners",
                        AuthenticationUrl = "https://localhost/fire/authentication",
                        RepositoryUrl = "https://localhost/fire/repository",
                        ServiceBreakNotificationUrl = "https://localhost/fire/servicebreak",
                    }));
            }

            DateTime deadline = DateTime.MaxValue;
            Thread programThread = Thread.CurrentThread;
            EventHandler idle = null;
            idle = delegate
            {
                // Mono raises Idle on every thread with a message loop, the splash screen's too;
                // the driver works on the program's main thread only.
                if (Thread.CurrentThread != programThread)
                {
                    return;
                }

                Form main = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.GetType().Name == "ProductSupportToolForStoreMainFormView");
                foreach (Form other in Application.OpenForms.Cast<Form>().Where(f => main != null && f != main && f.Visible).ToList())
                {
                    Button offline = AllControls(other).OfType<Button>().FirstOrDefault(b => b.Text == "Work offline");
                    if (offline != null)
                    {
                        texts.Add("window:" + other.GetType().Name);
                        offline.PerformClick();
                    }
                }

                if (main == null)
                {
                    return;
                }

                if (deadline == DateTime.MaxValue)
                {
                    // With a stored credential the phone is connected only once the window shows
                    // online, so its crash files are read online.
                    string phone = Environment.GetEnvironmentVariable("STANDIN_PHONE");
                    if (action == "stored-credential")
                    {
                        File.Move(phone + ".away", phone);
                    }

                    deadline = DateTime.Now.AddSeconds(action == "stored-credential" ? 6 : 2);
                }

                if (DateTime.Now < deadline)
                {
                    Thread.Sleep(50);
                    return;
                }

                Application.Idle -= idle;
                texts.AddRange(Application.OpenForms.Cast<Form>().Where(f => f != main && f.Visible).Select(f => "window:" + f.GetType().Name));
                texts.AddRange(AllControls(main).Select(c => c.Text));
                texts.AddRange(AllControls(main).OfType<TreeView>().SelectMany(t => t.Nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(n.Nodes.Cast<TreeNode>()))).Select(n => "feature:" + n.Text));
                texts.AddRange(AllControls(main).OfType<StatusStrip>().SelectMany(s => s.Items.Cast<ToolStripItem>()).Select(i => i.Text));
                main.MainMenuStrip.Items.Cast<ToolStripMenuItem>().SelectMany(m => m.DropDownItems.OfType<ToolStripMenuItem>()).First(i => i.Text == "E&xit").PerformClick();
            };
            Application.Idle += idle;
            texts.Add("exit=" + AppDomain.CurrentDomain.ExecuteAssembly(exePath));
            return texts.Distinct().ToArray();
        }

        private static IEnumerable<Control> AllControls(Control parent)
        {
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(AllControls(c)));
        }
    }
}
