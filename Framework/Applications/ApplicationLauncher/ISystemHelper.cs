/*
 * Gathers registry reads, file and directory operations, streams, temporary directories, process
 * start and lookup, thread-pool queuing, application shutdown and bringing a window to front
 * behind one interface. Launcher code can therefore reach the operating system through a
 * replaceable object. GetTemporaryDirectory has an overload that takes a prefix for the random
 * directory name.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;

namespace Nokia.CareSuite.Applications.ApplicationLauncher.Application
{
    public interface ISystemHelper
    {
        /// <summary>
        /// The IConvertible constraint limits targets to convertible types such as numbers, strings
        /// and booleans.
        /// </summary>
        T ConvertValue<T>(object sourceValue) where T:IConvertible;

        string GetRegistryValue(string registryKey, string registryValue);

        void CreateDirectory(string directory);
        bool DirectoryExist(string directory);
        bool FileExists(string filePath);
        StreamWriter CreateStreamWriter(string fileName, bool append, Encoding encoding);
        TextReader CreateTextReader(string fileName);
        void DeleteFile(string fileName);

        void DeleteDirectory(string directoryPath);
        Stream GetFileStream(string filePath, FileMode mode, FileAccess access, FileShare share);
        DirectoryInfo GetTemporaryDirectory();
        DirectoryInfo GetTemporaryDirectory(string randomDirectoryPrefix);
        void StartProcess(string path);
        bool ApplicationIsRunning(string applicationName);

        // Threading
        void QueueUserWorkItem(WaitCallback waitCallback, object state);

        // Environment
        void CloseApplication();

        // WindowAPI
        void BringToFront(IntPtr handle);
    }
}
