using System;
using System.IO;

namespace ShortcutCreator
{
    /// <summary>
    /// ShortcutCreator.exe &lt;applicationName&gt; [&lt;nodeName&gt;=&lt;shortcutFile&gt;]...
    /// Removes the application's old shortcuts that no other application references, then records
    /// each shortcut file the installer made under its own node.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("Usage: ShortcutCreator.exe <applicationName> [<nodeName>=<shortcutFile>]...");
                return 1;
            }

            string applicationName = args[0];
            Log.Instance.Write("application " + applicationName);
            foreach (string path in RegistryManager.Instance.RemoveOldShortcuts(applicationName))
            {
                File.Delete(path);
                Log.Instance.Write("deleted shortcut " + path);
            }

            for (int i = 1; i < args.Length; i++)
            {
                int separator = args[i].IndexOf('=');
                string nodeName = args[i].Substring(0, separator);
                string shortcutFile = args[i].Substring(separator + 1);
                RegistryManager.Instance.AddRegistryNode(nodeName);
                RegistryManager.Instance.AddRegistryKey(nodeName, "path" + applicationName, shortcutFile);
                Log.Instance.Write("recorded shortcut " + nodeName + " = " + shortcutFile);
            }

            Log.Instance.Close();
            return 0;
        }
    }
}
