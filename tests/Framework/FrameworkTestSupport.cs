/*
 * Gives each test a throwaway application install: a unique folder under the temp path, with a
 * program subfolder that can hold a shipped Preferences.xml and a user subfolder that
 * XDG_CONFIG_HOME points at until Dispose restores the earlier value and deletes everything.
 */
using System;
using System.IO;
using Nokia.CareSuite.Applications;

namespace Nokia.CareSuite.Tests.Framework
{
    /// <summary>
    /// An application installed in a temporary folder, with the user's application data folder
    /// (XDG_CONFIG_HOME under Mono) pointed at another temporary folder while it lives.
    /// </summary>
    internal sealed class TemporaryApplication : IApplicationInfo, IDisposable
    {
        /// <summary>
        /// The field initializer runs before the constructor body overwrites the variable, so this
        /// holds the caller's value; it may be null, in which case Dispose removes the variable
        /// again.
        /// </summary>
        private readonly string previousConfigHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");

        public TemporaryApplication()
        {
            // The N format gives 32 hex digits without hyphens, so each instance gets its own
            // folder.
            Root = Path.Combine(Path.GetTempPath(), "framework-tests-" + Guid.NewGuid().ToString("N"));
            ApplicationAssemblyDirectoryPath = Path.Combine(Root, "program");
            UserDataPath = Path.Combine(Root, "user");
            Directory.CreateDirectory(ApplicationAssemblyDirectoryPath);
            Directory.CreateDirectory(UserDataPath);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", UserDataPath);
        }

        public string Root { get; private set; }

        public string UserDataPath { get; private set; }

        public string ApplicationDisplayName { get { return "Test application"; } }

        public Version ApplicationVersion { get { return new Version(1, 0); } }

        public string ApplicationAssemblyFilePath { get { return Path.Combine(ApplicationAssemblyDirectoryPath, "Test.exe"); } }

        public string ApplicationAssemblyDirectoryPath { get; private set; }

        public void WriteShippedPreferences(string xml)
        {
            File.WriteAllText(Path.Combine(ApplicationAssemblyDirectoryPath, "Preferences.xml"), xml);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", previousConfigHome);
            Directory.Delete(Root, true);
        }
    }
}
