/*
 * Lets tests run a program built next to the test assembly under Mono with a private LocalMachine
 * registry, and seed or check its values as values.xml files in per-key folders under Root;
 * Dispose deletes the whole folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Tests
{
    /// <summary>
    /// Runs a built program of the suite under Mono with its LocalMachine registry kept in a
    /// folder of the test's own (MONO_REGISTRY_PATH), and reads and writes that folder.
    /// </summary>
    public sealed class MonoRegistry : IDisposable
    {
        public MonoRegistry()
        {
            Root = Path.Combine(Path.GetTempPath(), "reg-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Root);
        }

        public string Root { get; }

        public void SetValues(string keyPath, IDictionary<string, string> values)
        {
            string file = ValuesFile(keyPath);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            // Replaces any existing values.xml for the key, storing every entry with type string.
            new XElement("values", values.Select(v =>
                new XElement("value", new XAttribute("name", v.Key), new XAttribute("type", "string"), v.Value))).Save(file);
        }

        public string GetValue(string keyPath, string name)
        {
            string file = ValuesFile(keyPath);
            // Returns null when the key has no file or no value of that name; the first matching
            // entry wins.
            return File.Exists(file)
                ? XElement.Load(file).Elements("value").Where(v => (string)v.Attribute("name") == name).Select(v => v.Value).FirstOrDefault()
                : null;
        }

        public int Run(string program, params string[] args)
        {
            // Each argument is quoted, and a trailing backslash is doubled so it is not read as
            // escaping the closing quote.
            var start = new ProcessStartInfo("mono", "\"" + Path.Combine(Path.GetDirectoryName(typeof(MonoRegistry).Assembly.Location), program) + "\" "
                + string.Join(" ", args.Select(a => "\"" + (a.EndsWith("\\") ? a + "\\" : a) + "\"")))
            {
                UseShellExecute = false
            };
            start.EnvironmentVariables["MONO_REGISTRY_PATH"] = Root;
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (Process process = Process.Start(start))
            {
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        public void Dispose()
        {
            Directory.Delete(Root, true);
        }

        private string ValuesFile(string keyPath)
        {
            // Key paths are lowercased and use forward slashes, so SOFTWARE\Example maps to
            // Root/LocalMachine/software/example/values.xml.
            return Path.Combine(Root, "LocalMachine", keyPath.ToLowerInvariant().Replace('\\', '/'), "values.xml");
        }
    }
}
