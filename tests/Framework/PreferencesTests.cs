/*
 * Checks preferences end to end against a temporary application: user values saved over shipped
 * defaults, fallback or exception on a corrupt user file depending on the read policy, and proxy
 * selection driven by writes to ProxyType and its companion values.
 */
using System.IO;
using System.Xml;
using Nokia.CareSuite.FiRe;
using Nokia.CareSuite.Net;
using Nokia.CareSuite.Net.SelectedProxy;
using Nokia.CareSuite.PlugIns.PreferencesWorkflow;
using Nokia.CareSuite.Preferences;
using Xunit;

namespace Nokia.CareSuite.Tests.Framework
{
    public class PreferencesTests
    {
        private const string Shipped =
            "<Preferences><Preference Name=\"ProxyType\">System</Preference><Preference Name=\"DiagnosticLogEnabled\">true</Preference></Preferences>";

        [Fact]
        public void ReadsBackWhatTheUserSavedOverTheShippedDefaults()
        {
            using (TemporaryApplication application = new TemporaryApplication())
            {
                application.WriteShippedPreferences(Shipped);
                // Writing needs a policy that may create the user file and its folder, which do
                // not exist yet in a fresh temporary application.
                Preferences.Preferences saving = new Preferences.Preferences(application) { WriteErrorPolicy = WriteErrorPolicy.TryToCreateAndDiscardOnFailure };
                saving.GetApplicationPreferenceAccessor().Write("ProxyType", ProxyType.Manual);
                saving.GetApplicationPreferenceAccessor().Write("ProxyPort", 8080);

                // A second instance reads, so the asserts see what reached the disk rather than
                // state held by the saving instance.
                IPreferencesAccessor accessor = new Preferences.Preferences(application) { ReadErrorPolicy = ReadErrorPolicy.UseDefaultValue }.GetApplicationPreferenceAccessor();

                Assert.Equal(ProxyType.Manual, accessor.Read<ProxyType>("ProxyType"));
                Assert.Equal(8080, accessor.Read<int>("ProxyPort"));
                // DiagnosticLogEnabled was never written by the user, so true comes from the
                // shipped file; ProxyAddress is in neither file and reads as null.
                Assert.True(accessor.Read<bool>("DiagnosticLogEnabled"));
                Assert.Null(accessor.Read<string>("ProxyAddress"));
                // Confirms the user file landed under the redirected XDG_CONFIG_HOME folder.
                Assert.StartsWith(application.UserDataPath, saving.UserPreferencesFilePath);
            }
        }

        [Fact]
        public void UnreadablePreferenceFileFallsBackToDefaultsOrThrowsByPolicy()
        {
            using (TemporaryApplication application = new TemporaryApplication())
            {
                application.WriteShippedPreferences(Shipped);
                Preferences.Preferences preferences = new Preferences.Preferences(application) { ReadErrorPolicy = ReadErrorPolicy.UseDefaultValue };
                // The user file's folder must exist before the truncated XML can be written into
                // it.
                Directory.CreateDirectory(Path.GetDirectoryName(preferences.UserPreferencesFilePath));
                File.WriteAllText(preferences.UserPreferencesFilePath, "<Preferences><Preference Name=");

                // With the user file unparsable, ProxyType falls back to the shipped System and
                // ProxyPort, absent from the shipped file, to 0.
                Assert.Equal(ProxyType.System, preferences.Read<ProxyType>("ProxyType"));
                Assert.Equal(0, preferences.Read<int>("ProxyPort"));

                // The same instance now throws, so the policy is applied at each read, not when
                // the instance is built.
                preferences.ReadErrorPolicy = ReadErrorPolicy.None;
                Assert.Throws<XmlException>(() => preferences.Read<ProxyType>("ProxyType"));
            }
        }

        [Fact]
        public void SavedProxyPreferencesSelectNoneSystemOrManualProxy()
        {
            using (TemporaryApplication application = new TemporaryApplication())
            {
                Preferences.Preferences preferences = new Preferences.Preferences(application)
                {
                    ReadErrorPolicy = ReadErrorPolicy.UseDefaultValue,
                    WriteErrorPolicy = WriteErrorPolicy.TryToCreateAndDiscardOnFailure
                };
                IPreferencesAccessor accessor = preferences.GetApplicationPreferenceAccessor();
                SelectedProxy selectedProxy = new SelectedProxy();
                FiReManager fiReManager = new FiReManager();
                // The instance is not kept; the test relies on it reacting to later writes through
                // the same preferences object and updating both selectedProxy and fiReManager.
                new PreferencesWorkflow(preferences, selectedProxy, fiReManager);

                // Address, port and user name go in before the type, so they are in place when
                // ProxyType switches to Manual.
                accessor.Write("ProxyAddress", "proxy.example");
                accessor.Write("ProxyPort", 3128);
                accessor.Write("ProxyUserName", "user");
                accessor.Write("ProxyType", ProxyType.Manual);
                ManualProxy manualProxy = Assert.IsType<ManualProxy>(selectedProxy.Proxy);
                Assert.Equal("proxy.example", manualProxy.Address);
                Assert.Equal(3128, manualProxy.Port);
                Assert.Equal("user", manualProxy.UserName);
                Assert.Same(manualProxy, fiReManager.Proxy);

                accessor.Write("ProxyType", ProxyType.None);
                // None and System are shared instances, checked by reference.
                Assert.Same(Proxies.None, selectedProxy.Proxy);

                accessor.Write("ProxyType", ProxyType.System);
                Assert.Same(Proxies.System, selectedProxy.Proxy);
                Assert.Same(Proxies.System, fiReManager.Proxy);
            }
        }
    }
}
