/*
 * Records where shortcuts were placed, under a key in HKEY_LOCAL_MACHINE: each child node holds
 * values named "path" plus an application name, whose data is a shortcut file path.
 * RemoveOldShortcuts removes one application's values from every node and returns the files that
 * can go, leaving their deletion to the caller. AddRegistryNode and AddRegistryKey create nodes
 * and record paths.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;

namespace ShortcutCreator
{
    public sealed class RegistryManager
    {
        private const string _shortcutNode = @"SOFTWARE\Nokia\NokiaCareSuite\ShortcutsLocation";
        private static RegistryManager _instance;

        private RegistryManager()
        {
        }

        public static RegistryManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new RegistryManager();
                }

                return _instance;
            }
        }

        public List<string> RemoveOldShortcuts(string applicationName)
        {
            List<string> pathsToDelete = new List<string>();
            // create node if it doesn't exist
            RegistryKey shortcutsLocationKey = Registry.LocalMachine.CreateSubKey(_shortcutNode);
            if (shortcutsLocationKey != null)
            {
                string[] subKeys = shortcutsLocationKey.GetSubKeyNames();
                foreach (string subKeyName in subKeys)
                {
                    // CreateSubKey opens an existing child with write access, which DeleteValue
                    // needs.
                    RegistryKey subKey = shortcutsLocationKey.CreateSubKey(subKeyName);
                    string pathKeyName = "path" + applicationName;
                    string pathKeyValue = (string)subKey.GetValue(pathKeyName);
                    if (pathKeyValue != null)
                    {
                        subKey.DeleteValue(pathKeyName);
                        Log.Instance.Write("deleted key with value " + pathKeyValue);
                        // Once the application's own value is gone, any other "path" value in the
                        // same node with the same data means another application still uses the
                        // shortcut. For example, if pathA and pathB hold the same file and A is
                        // removed, pathB still matches, so the file is kept.
                        bool keepShortcut = false;
                        foreach (string key in subKey.GetValueNames())
                        {
                            keepShortcut |= key.StartsWith("path") && ((string)subKey.GetValue(key) == pathKeyValue);
                        }
                        // Only files that still exist on disk are returned.
                        if (!keepShortcut && System.IO.File.Exists(pathKeyValue))
                        {
                            pathsToDelete.Add(pathKeyValue);
                        }
                        
                    }

                    subKey.Close();
                }

                shortcutsLocationKey.Close();
            }
                
                return pathsToDelete;
        }

        public void AddRegistryKey(string nodeName, string name, string value)
        {
            // The node is created under the same base key as _shortcutNode, including any missing
            // parents, and a value with the same name is overwritten.
            RegistryKey nodeKey =
                Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Nokia\NokiaCareSuite\ShortcutsLocation\" + nodeName);
            nodeKey.SetValue(name, value);
            nodeKey.Close();
        }

        public void AddRegistryNode(string nodeName)
        {
            RegistryKey shortcutsLocationKey = Registry.LocalMachine.CreateSubKey(_shortcutNode);
            shortcutsLocationKey.CreateSubKey(nodeName).Close();
            shortcutsLocationKey.Close();
        }
    }
}
