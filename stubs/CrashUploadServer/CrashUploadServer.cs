// Stand-in for the outside crash-upload server that receives the crash files ProductSupportToolForStore
// reads from phones. Listens on http://127.0.0.1:<port>/ and stores the body of every POST in
// <folder>/<name>, where <name> is the "name" query value (a relative path such as
// "<device info>/<file name>"); answers 200 when stored, 400 otherwise.
// Usage: CrashUploadServer.exe <port> <folder>
namespace CrashUploadServer
{
    using System;
    using System.IO;
    using System.Net;

    /// <summary>
    /// The crash-upload server.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Runs the server until the process ends.
        /// </summary>
        /// <param name="args">The port and the folder to store into.</param>
        /// <returns>Not zero on a usage error.</returns>
        public static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("Usage: CrashUploadServer.exe <port> <folder>");
                return 1;
            }

            string folder = Path.GetFullPath(args[1]);
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + args[0] + "/");
            listener.Start();
            Console.WriteLine("Listening on http://127.0.0.1:{0}/, storing into {1}", args[0], folder);

            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                string name = context.Request.QueryString["name"];
                string target = string.IsNullOrEmpty(name) ? null : Path.GetFullPath(Path.Combine(folder, name));
                if (context.Request.HttpMethod != "POST" || target == null || !target.StartsWith(folder + Path.DirectorySeparatorChar))
                {
                    context.Response.StatusCode = 400;
                }
                else
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    using (FileStream file = File.Create(target))
                    {
                        context.Request.InputStream.CopyTo(file);
                    }

                    Console.WriteLine("Stored {0}", target);
                }

                context.Response.Close();
            }
        }
    }
}
