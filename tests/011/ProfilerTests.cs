/*
 * Drives MarvinProfilerForm, which packs a station configuration into a zip profile, through its
 * real dialog. The constructor builds a cfg tree: a LocalConfiguration.xml naming Station.ofl,
 * which in turn names a driver version, a product interface and a test plan, plus one file per
 * packable part. RunDialog uses a WinForms timer on the UI thread to type the profile name, untick
 * parts and press Create. It also records the text of any Error message box. The tests then check
 * the dialog result and the zip's entries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;
using Nokia.Marvin.Utilities;
using Xunit;

namespace Tests.Marvin
{
    public class ProfilerTests : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), "m011-" + Guid.NewGuid().ToString("N"));

        public ProfilerTests()
        {
            // ofl starts out root-based; the Replace below rewrites it to the cfg copy, so
            // LocalConfiguration.xml points at the file actually written.
            string ofl = Path.Combine(this.root, "Station.ofl");
            var files = new Dictionary<string, string>
            {
                { "LocalConfiguration.xml", "<LocalConfiguration><OfflineConfigurationFile>" + ofl + "</OfflineConfigurationFile></LocalConfiguration>" },
                { "Station.ofl", "<Ofl><DriverVersion>2.1</DriverVersion><ProductInterface>Papi/Api.dll</ProductInterface><TestplanPath>RM-1/Station.tp</TestplanPath></Ofl>" },
            };
            // These paths follow the names in Station.ofl: Drivers/2.1 for DriverVersion 2.1,
            // ProductApi/Papi for the product interface and Testplan/RM-1 for the test plan path.
            foreach (string file in new[] { "Drivers/2.1/drv.inf", "ProductApi/Papi/Api.dll", "ProductApi/Papi/DwdIOApi/dwd.dll", "ProductApi/Papi/ta_release/ta.bin", "ProductApi/Papi/EepCfgFiles/eep.cfg", "Testplan/RM-1/Station.tp", "TestExecutive/Default/te.ini" })
            {
                files.Add(file, file);
            }

            foreach (var file in files)
            {
                string path = Path.Combine(this.root, "cfg", file.Key);
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                // Replace only changes text that contains root, which here is the configuration
                // path; the part files hold their own relative name as content.
                File.WriteAllText(path, file.Value.Replace(this.root, Path.Combine(this.root, "cfg")));
            }
        }

        public void Dispose()
        {
            Directory.Delete(this.root, true);
        }

        /// <summary>Shows the dialog; a timer fills in the profile name, unticks the given parts, presses Create and closes any message box (all open windows after 10 s).</summary>
        private DialogResult RunDialog(string profile, List<string> messages, params string[] untick)
        {
            using (var form = new MarvinProfilerForm(Path.Combine(this.root, "cfg")))
            using (var timer = new Timer { Interval = 100 })
            {
                bool started = false;
                DateTime end = DateTime.Now.AddSeconds(10);
                timer.Tick += (sender, e) =>
                {
                    // Forms owned by another thread are skipped, since touching them from this
                    // handler would need Invoke.
                    foreach (Form open in Application.OpenForms.Cast<Form>().Where(f => !f.InvokeRequired).ToList())
                    {
                        // Any window other than the profiler is closed if it is an error box, or
                        // once 10 s have passed, so a stray dialog cannot hang the test.
                        if (open != form && (open.Text == "Error" || DateTime.Now > end))
                        {
                            // Mono's message box draws its text itself and keeps it in this field.
                            messages.Add(open.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(open) as string);
                            open.Close();
                        }
                    }

                    // started makes the form filling happen once, on the first tick after the form
                    // has been shown.
                    if (!started && form.Visible)
                    {
                        started = true;
                        // Find searches nested controls, and [0] assumes the name exists; a
                        // renamed control fails with IndexOutOfRangeException.
                        form.Controls.Find("tbProfileName", true)[0].Text = profile;
                        foreach (string name in untick)
                        {
                            ((CheckBox)form.Controls.Find(name, true)[0]).Checked = false;
                        }

                        // Clicked outside this Tick: a timer does not tick again while its handler runs.
                        form.BeginInvoke((Action)((Button)form.Controls.Find("btnCreate", true)[0]).PerformClick);
                    }
                    else if (DateTime.Now > end)
                    {
                        // After the deadline the profiler form itself is closed, so ShowDialog
                        // returns.
                        form.Close();
                    }
                };
                timer.Start();
                // ShowDialog runs a modal message loop on this thread, which is what lets the
                // timer tick while the test waits.
                return form.ShowDialog();
            }
        }

        [Fact]
        public void ProfileDialogPacksTheChosenPartsAndClosesWithOk()
        {
            string profile = Path.Combine(this.root, "Station.OflPro");
            var messages = new List<string>();

            Assert.Equal(DialogResult.OK, this.RunDialog(profile, messages, "cbTestExecutive", "cbTaRelease"));

            Assert.Empty(messages);
            // Entry names carry the cfg path without a leading slash; this prefix is removed below
            // so the names compare as paths relative to cfg.
            string cfg = Path.Combine(this.root, "cfg").TrimStart('/') + "/";
            using (var zip = new ZipFile(profile))
            {
                // Ordinal ordering gives a sort that does not depend on the culture.
                Assert.Equal(
                    new[] { "Drivers/2.1/drv.inf", "LocalConfiguration.xml", "ProductApi/Papi/Api.dll", "ProductApi/Papi/DwdIOApi/dwd.dll", "ProductApi/Papi/EepCfgFiles/eep.cfg", "Station.ofl", "Testplan/RM-1/Station.tp" },
                    zip.Cast<ZipEntry>().Select(entry => entry.Name.Replace(cfg, string.Empty)).OrderBy(name => name, StringComparer.Ordinal));
            }
        }

        [Fact]
        public void ProfileDialogShowsMissingLocalConfigurationAndClosesWithAbort()
        {
            File.Delete(Path.Combine(this.root, "cfg", "LocalConfiguration.xml"));
            string profile = Path.Combine(this.root, "Station.OflPro");
            var messages = new List<string>();

            // Without LocalConfiguration.xml, Create shows an error box and the dialog ends with
            // Abort instead of OK.
            Assert.Equal(DialogResult.Abort, this.RunDialog(profile, messages));

            Assert.Contains("Configuartion file's not Found", Assert.Single(messages));
            // The failed run must not leave a profile file behind.
            Assert.False(File.Exists(profile));
        }
    }
}
