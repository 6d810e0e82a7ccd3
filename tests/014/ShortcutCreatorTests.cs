/*
 * Runs ShortcutCreator.exe against a MonoRegistry and a shortcuts folder under its root. Each
 * subkey of the ShortcutsLocation node holds pathX values that point at shortcut files, where X is
 * the application name. Given an application name and Name=path pairs, the program clears that
 * application's earlier values, deletes files no other application still records, records the new
 * pairs under their names, and logs each step.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace Tests
{
    public class ShortcutCreatorTests : IDisposable
    {
        private const string Node = @"SOFTWARE\Nokia\NokiaCareSuite\ShortcutsLocation\";
        private readonly MonoRegistry registry = new MonoRegistry();
        private readonly string folder;

        public ShortcutCreatorTests()
        {
            // The folder lives under the registry root, so every test starts with an empty one.
            folder = Path.Combine(registry.Root, "shortcuts");
            Directory.CreateDirectory(folder);
        }

        [Fact]
        public void RemovesOldShortcutsAndRecordsTheNewOnes()
        {
            string oldShortcut = Shortcut("old.lnk");
            string newShortcut = Shortcut("new.lnk");
            registry.SetValues(Node + "Old", new Dictionary<string, string> { { "pathApp", oldShortcut } });

            // Exit code 0 means success. The old file is deleted and its value removed, and the
            // new pair is recorded under the subkey named before the equals sign.
            Assert.Equal(0, registry.Run("ShortcutCreator.exe", "App", "New=" + newShortcut));

            Assert.False(File.Exists(oldShortcut));
            Assert.Null(registry.GetValue(Node + "Old", "pathApp"));
            Assert.Equal(newShortcut, registry.GetValue(Node + "New", "pathApp"));
            string log = File.ReadAllText(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                "Nokia", "Nokia Care Suite", "Logs", "ShortcutCreator.log"));
            Assert.Contains("deleted shortcut " + oldShortcut, log);
            Assert.Contains("recorded shortcut New = " + newShortcut, log);
        }

        [Fact]
        public void KeepsAShortcutStillRecordedForAnotherApplication()
        {
            string shared = Shortcut("shared.lnk");
            // Both values point at the same file, so clearing pathApp must keep the file because
            // pathOther still records it.
            registry.SetValues(Node + "Shared", new Dictionary<string, string> { { "pathApp", shared }, { "pathOther", shared } });

            registry.Run("ShortcutCreator.exe", "App");

            Assert.True(File.Exists(shared));
            Assert.Null(registry.GetValue(Node + "Shared", "pathApp"));
            Assert.Equal(shared, registry.GetValue(Node + "Shared", "pathOther"));
        }

        public void Dispose()
        {
            registry.Dispose();
        }

        private string Shortcut(string name)
        {
            // Writes a small file so that its deletion can be observed with File.Exists.
            string path = Path.Combine(folder, name);
            File.WriteAllText(path, "shortcut");
            return path;
        }
    }
}
