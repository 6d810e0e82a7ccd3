/*
 * Implements ISystemHelper with direct calls to the .NET File, Directory, HttpWebRequest and
 * ThreadPool classes. The three HTTP members share one stored request. CreateHttpRequest must run
 * first, then SendDataUsingHttpWebRequest, then GetHttpWebRequestResponse, and each new
 * CreateHttpRequest replaces the previous request.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;

namespace Nokia.CareSuite.PlugIns.DracoCrashFilesManager
{
    internal sealed class SystemHelper : ISystemHelper
    {
        /// <summary>
        /// Holds the request between the HTTP calls. It is null until CreateHttpRequest runs.
        /// </summary>
        private HttpWebRequest httpWebRequest = null;

        public byte[] ReadAllBytesFromFile(string path)
        {
            return File.ReadAllBytes(path);
        }

        public void DeleteFile(string path)
        {
            File.Delete(path);
        }

        public void MoveFile(string oldPath, string newPath)
        {
            File.Move(oldPath, newPath);
        }

        public void CreateDirectory(string path)
        {
            Directory.CreateDirectory(path);
        }

        public void RemoveDirectory(string path)
        {
            // With recursive set to false, Directory.Delete throws an IOException if the folder
            // still has any files or subfolders.
            Directory.Delete(path, false);
        }

        public void CreateHttpRequest(string requestUriString, string method, string contentType, long contentLength, IWebProxy proxy)
        {
            httpWebRequest = (HttpWebRequest)WebRequest.Create(requestUriString);
            httpWebRequest.Method = method;
            httpWebRequest.ContentType = contentType;
            // HttpWebRequest expects exactly this many bytes to be written later by
            // SendDataUsingHttpWebRequest.
            httpWebRequest.ContentLength = contentLength;
            httpWebRequest.Proxy = proxy;
        }

        public void SendDataUsingHttpWebRequest(MemoryStream data)
        {
            // The request stream is closed also when the write fails.
            using (Stream requestStream = httpWebRequest.GetRequestStream())
            {
                data.Position = 0;
                // ToArray returns the whole stream contents regardless of Position, and that full
                // buffer is written in one call.
                requestStream.Write(data.ToArray(), 0, (int)data.Length);
            }
        }

        public HttpWebResponse GetHttpWebRequestResponse()
        {
            return (HttpWebResponse)httpWebRequest.GetResponse();
        }

        public void QueueUserWorkItem(WaitCallback waitCallback)
        {
            ThreadPool.QueueUserWorkItem(waitCallback);
        }

        public IEnumerable<string> GetFiles(string path, string filter)
        {
            // Searches only the top folder and returns full paths of the files that match the
            // filter.
            return Directory.GetFiles(path, filter);
        }
    }
}
