/*
 * Provides one lazily created logger that writes each message with a timestamp both to a log file
 * under the common application data folder and to the trace listeners. The file is opened when the
 * instance is first used and stays open until Close flushes and closes it.
 */
using System;
using System.IO;
using System.Diagnostics;

namespace ShortcutCreator
{
    public class Log
    {
        private static Log instance;
        private TextWriter log;

        /// <summary>
        /// The logs directory is created first because File.CreateText needs the folder to exist;
        /// CreateText also empties any log left from an earlier run.
        /// </summary>
        private Log()
        {
            String appData = Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
            if (!Directory.Exists(appData + @"\Nokia\Nokia Care Suite\Logs"))
            {
                Directory.CreateDirectory(appData + @"\Nokia\Nokia Care Suite\Logs");
            }

            log = File.CreateText(appData + @"\Nokia\Nokia Care Suite\Logs\ShortcutCreator.log") ;
        }

        public static Log Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new Log();
                }
                return instance;
            }
        }

        public void Write(String message)
        {
            // The timestamp goes down to fractions of a second and includes the local offset (K),
            // followed by a colon.
            message = System.DateTime.Now.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss.fffffffK':  '") + message;
            Instance.log.WriteLine(message);
            Trace.WriteLine(message, "[SHORTCUT_CREATOR]");
        }

        public void Close()
        {
            Instance.log.Flush();
            Instance.log.Close();
        }
    }
}
