/*
 * Gives the crash-files manager one interface for file, directory, HTTP and thread-pool calls, so
 * a substitute can stand in for SystemHelper.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;

namespace Nokia.CareSuite.PlugIns.DracoCrashFilesManager
{
    internal interface ISystemHelper
    {
        byte[] ReadAllBytesFromFile(string path);

        void DeleteFile(string path);

        void MoveFile(string oldPath, string newPath);

        void CreateDirectory(string path);

        void RemoveDirectory(string path);

        /// <summary>
        /// Stores the request for the two HTTP members below, so it must be called before either of
        /// them.
        /// </summary>
        void CreateHttpRequest(string requestUriString, string method, string contentType, long contentLength, IWebProxy proxy);

        void SendDataUsingHttpWebRequest(MemoryStream data);

        HttpWebResponse GetHttpWebRequestResponse();

        void QueueUserWorkItem(WaitCallback waitCallback);

        IEnumerable<string> GetFiles(string path, string filter);
    }
}
