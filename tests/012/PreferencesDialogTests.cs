/*
 * Runs the preferences editor dialog against a TemporaryApplication whose shipped preferences come
 * from ShippedPreferences. The first test edits four tabs, presses OK and reads the saved values
 * back through a fresh Preferences object. It also checks that the proxy the application would
 * select at startup follows those values, and that Cancel leaves them unchanged. The second test
 * corrupts the user file and then the shipped file to check the proxy fallbacks. Controls are
 * found by their visible text or label, and the startup proxy choice is reached by reflection
 * through a non-public static method.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Nokia.CareSuite.Net.SelectedProxy;
using Nokia.CareSuite.PlugIns.PreferencesEditor;
using Nokia.CareSuite.PlugIns.PreferencesEditor.DataPackagePreferences;
using Nokia.CareSuite.PlugIns.PreferencesEditor.LogPreferences;
using Nokia.CareSuite.Preferences;
using Nokia.CareSuite.Tests.Framework;
using Xunit;

namespace Nokia.CareSuite.Tests.ProductSupportToolForStore
{
    /// <summary>
    /// Tests in the same xUnit collection never run in parallel with each other.
    /// </summary>
    [Collection("ProductSupportToolForStore")]
    public class PreferencesDialogTests
    {
        /// <summary>
        /// {0} takes the ProxyType value, None or Manual in the tests below; the other shipped
        /// preferences stay fixed.
        /// </summary>
        private const string ShippedPreferences =
            "<Preferences><Preference Name=\"ProxyType\">{0}</Preference><Preference Name=\"ProxyAddress\">proxy.example</Preference>" +
            "<Preference Name=\"ProxyPort\">3128</Preference><Preference Name=\"DataPackagePath\">/packages</Preference>" +
            "<Preference Name=\"CrashFilePath\">/crash</Preference><Preference Name=\"CrashFilesUploadAddress\">http://127.0.0.1:1/</Preference></Preferences>";

        [Fact]
        public void ChangeEnablesApplyOkSavesTheValidTabsAndTheSavedProxyIsReadAtTheNextStartCancelDiscards()
        {
            using (TemporaryApplication application = new TemporaryApplication())
            {
                application.WriteShippedPreferences(string.Format(ShippedPreferences, "None"));
                // These policies are set only on the instance the dialog writes through; the
                // read-back instances below keep their defaults.
                Preferences.Preferences preferences = new Preferences.Preferences(application)
                {
                    ReadErrorPolicy = ReadErrorPolicy.UseDefaultValue,
                    WriteErrorPolicy = WriteErrorPolicy.TryToCreateAndDiscardOnFailure
                };
                PreferencesEditorModel model = new PreferencesEditorModel();
                model.AddPreferencesTab(new NetworkPreferencesView(preferences, "Network"));
                model.AddPreferencesTab(new DataPackagePreferencesView(preferences, "Data packages"));
                model.AddPreferencesTab(new LogPreferencesView(preferences, "Log"));
                model.AddPreferencesTab(new ProxyPreferencesView(preferences, "Proxy"));

                using (PreferencesDialog dialog = new PreferencesDialog(model))
                {
                    dialog.Show();
                    // Apply starts disabled, and the first change enables it.
                    Assert.False(Find<Button>(dialog, "Apply").Enabled);
                    Find<RadioButton>(dialog, "Manual proxy").Checked = true;
                    Assert.True(Find<Button>(dialog, "Apply").Enabled);
                    Field(dialog, "User name:").Text = "technician";
                    Find<CheckBox>(dialog, "Write a diagnostic log").Checked = true;
                    Field(dialog, "Log file:").Text = "/logs/pst.log";
                    // The data package folder is cleared here, yet DataPackagePath still reads
                    // /packages below: a tab with invalid input is not saved, while the valid tabs
                    // are.
                    Field(dialog, "Data package folder:").Text = string.Empty;
                    Find<Button>(dialog, "OK").PerformClick();
                    Assert.Equal(DialogResult.OK, dialog.DialogResult);
                }

                // A new Preferences object reads from storage, so the checks see what was written
                // rather than what the edited instance holds in memory.
                IPreferencesAccessor saved = new Preferences.Preferences(application).GetApplicationPreferenceAccessor();
                Assert.True(saved.Read<bool>("DiagnosticLogEnabled"));
                Assert.Equal("/logs/pst.log", saved.Read<string>("DiagnosticLogPath"));
                Assert.Equal("/packages", saved.Read<string>("DataPackagePath"));
                ManualProxy proxy = Assert.IsType<ManualProxy>(GetSelectedProxy(saved).Proxy);
                // Address and port come from the shipped preferences, and the user name comes from
                // the dialog.
                Assert.Equal("proxy.example:3128:technician", proxy.Address + ":" + proxy.Port + ":" + proxy.UserName);

                using (PreferencesDialog dialog = new PreferencesDialog(model))
                {
                    dialog.Show();
                    // The reopened dialog shows the saved user name; the edit that follows is then
                    // cancelled.
                    Assert.Equal("technician", Field(dialog, "User name:").Text);
                    Field(dialog, "User name:").Text = "someone else";
                    Find<Button>(dialog, "Cancel").PerformClick();
                }

                // Cancel must not have written "someone else".
                Assert.Equal("technician", new Preferences.Preferences(application).GetApplicationPreferenceAccessor().Read<string>("ProxyUserName"));
            }
        }

        [Fact]
        public void UnreadablePreferencesFallBackToTheShippedProxyAndThenToNoProxy()
        {
            using (TemporaryApplication application = new TemporaryApplication())
            {
                application.WriteShippedPreferences(string.Format(ShippedPreferences, "Manual"));
                // The user preferences file sits under UserDataPath, in a folder named after the
                // application's display name.
                string userFile = Path.Combine(application.UserDataPath, "Nokia", application.ApplicationDisplayName, "Preferences.xml");
                Directory.CreateDirectory(Path.GetDirectoryName(userFile));
                // Unreadable user preferences make the read fall back, so the proxy comes from the
                // shipped Manual entry.
                File.WriteAllText(userFile, "not a preferences file");
                Preferences.Preferences preferences = new Preferences.Preferences(application)
                {
                    ReadErrorPolicy = ReadErrorPolicy.UseDefaultValue,
                    WriteErrorPolicy = WriteErrorPolicy.TryToCreateAndDiscardOnFailure
                };

                ManualProxy proxy = Assert.IsType<ManualProxy>(GetSelectedProxy(preferences).Proxy);
                Assert.Equal("proxy.example", proxy.Address);

                // The shipped file is now cut off partway through an element, so it cannot be
                // parsed either, and the selected proxy becomes Proxies.None.
                application.WriteShippedPreferences("<Preferences><Preference Name=\"ProxyType\">Manual</Preference><Preference Name=\"ProxyPort\">");
                Assert.Same(Proxies.None, GetSelectedProxy(preferences).Proxy);
            }
        }

        private static SelectedProxy GetSelectedProxy(IPreferencesAccessor accessor)
        {
            // The type and method are found by name in the dialog's assembly; if either cannot be
            // found, the lookup returns null and the call throws NullReferenceException.
            return (SelectedProxy)typeof(PreferencesDialog).Assembly
                .GetType("Nokia.CareSuite.Applications.ProductSupportToolForStore.ProductSupportToolForStore")
                .GetMethod("GetSelectedProxy", BindingFlags.Static | BindingFlags.NonPublic)
                .Invoke(null, new object[] { accessor });
        }

        private static T Find<T>(Control parent, string text) where T : Control
        {
            // First throws if no control has this text; when several do, the first in AllControls
            // order wins.
            return AllControls(parent).OfType<T>().First(c => c.Text == text);
        }

        private static Control Field(Control parent, string label)
        {
            Control labelControl = Find<Label>(parent, label);
            // Relies on the input control being added right after its label within the same
            // parent.
            return labelControl.Parent.Controls[labelControl.Parent.Controls.GetChildIndex(labelControl) + 1];
        }

        private static System.Collections.Generic.IEnumerable<Control> AllControls(Control parent)
        {
            // Flattens the control tree depth-first, each parent before its children.
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(AllControls(c)));
        }
    }
}
