using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Nokia.CareSuite.Applications.ApplicationLauncher.Application
{
    /// <summary>
    /// Thin wrappers over the registry, file system, process, thread pool and window calls.
    /// </summary>
    public class SystemHelper : ISystemHelper
    {
        /// <summary>
        /// The random temporary directory handed out for each prefix, shared by all instances so
        /// that a prefix names the same directory for the whole process.
        /// </summary>
        private static readonly Dictionary<string, string> temporaryDirectories = new Dictionary<string, string>();

        public T ConvertValue<T>(object sourceValue) where T : IConvertible
        {
            return (T)Convert.ChangeType(sourceValue, typeof(T), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Reads a value of a key given without its hive (e.g. Software\Nokia\...), from HKCU or else
        /// HKLM; null when the key or value is missing.
        /// </summary>
        public string GetRegistryValue(string registryKey, string registryValue)
        {
            // The key is looked up under HKCU first, then under HKLM.
            foreach (RegistryKey root in new[] { Registry.CurrentUser, Registry.LocalMachine })
            {
                using (RegistryKey key = root.OpenSubKey(registryKey))
                {
                    object value = key == null ? null : key.GetValue(registryValue);
                    if (value != null)
                    {
                        return Convert.ToString(value, CultureInfo.InvariantCulture);
                    }
                }
            }

            return null;
        }

        public void CreateDirectory(string directory)
        {
            Directory.CreateDirectory(directory);
        }

        public bool DirectoryExist(string directory)
        {
            return Directory.Exists(directory);
        }

        public bool FileExists(string filePath)
        {
            return File.Exists(filePath);
        }

        public StreamWriter CreateStreamWriter(string fileName, bool append, Encoding encoding)
        {
            return new StreamWriter(fileName, append, encoding);
        }

        public TextReader CreateTextReader(string fileName)
        {
            return new StreamReader(fileName);
        }

        public void DeleteFile(string fileName)
        {
            File.Delete(fileName);
        }

        /// <summary>
        /// Deletes the directory with everything in it.
        /// </summary>
        public void DeleteDirectory(string directoryPath)
        {
            Directory.Delete(directoryPath, true);
        }

        public Stream GetFileStream(string filePath, FileMode mode, FileAccess access, FileShare share)
        {
            return new FileStream(filePath, mode, access, share);
        }

        /// <summary>
        /// Creates a new random directory in the user's temporary folder.
        /// </summary>
        public DirectoryInfo GetTemporaryDirectory()
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
        }

        /// <summary>
        /// Returns the random temporary directory of the prefix, the same one for the same prefix,
        /// and creates it when it does not exist (again).
        /// </summary>
        public DirectoryInfo GetTemporaryDirectory(string randomDirectoryPrefix)
        {
            string path;
            lock (temporaryDirectories)
            {
                if (!temporaryDirectories.TryGetValue(randomDirectoryPrefix, out path))
                {
                    path = Path.Combine(Path.GetTempPath(), randomDirectoryPrefix + "_" + Path.GetRandomFileName());
                    temporaryDirectories.Add(randomDirectoryPrefix, path);
                }
            }

            return Directory.CreateDirectory(path);
        }

        public void StartProcess(string path)
        {
            Process.Start(path);
        }

        public bool ApplicationIsRunning(string applicationName)
        {
            return Process.GetProcessesByName(applicationName).Length > 0;
        }

        public void QueueUserWorkItem(WaitCallback waitCallback, object state)
        {
            ThreadPool.QueueUserWorkItem(waitCallback, state);
        }

        /// <summary>
        /// Ends the program's message loop, closing its windows.
        /// </summary>
        public void CloseApplication()
        {
            System.Windows.Forms.Application.Exit();
        }

        /// <summary>
        /// Restores and activates the window of the handle. Only windows of this process can be
        /// reached here.
        /// </summary>
        public void BringToFront(IntPtr handle)
        {
            Form form = Control.FromHandle(handle) as Form;
            if (form != null)
            {
                if (form.WindowState == FormWindowState.Minimized)
                {
                    form.WindowState = FormWindowState.Normal;
                }

                form.Activate();
            }
        }
    }
}
