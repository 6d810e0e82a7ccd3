using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;

namespace Nokia.CareSuite.Diagnostics
{
    /// <summary>
    /// Appends every trace line, with a time stamp, to the diagnostic log file.
    /// </summary>
    public class DiagnosticLogTextWriter : ITraceWriter
    {
        private readonly object syncRoot = new object();
        private readonly string logFilePath;
        private readonly string applicationName;

        /// <summary>
        /// Initializes a new instance of the <see cref="DiagnosticLogTextWriter"/> class.
        /// </summary>
        /// <param name="logFilePath">The log file; it and its folder are created when missing.</param>
        /// <param name="applicationName">The application name written on each line.</param>
        public DiagnosticLogTextWriter(string logFilePath, string applicationName)
        {
            if (string.IsNullOrEmpty(logFilePath))
            {
                throw new ArgumentNullException("logFilePath");
            }

            this.logFilePath = Path.GetFullPath(logFilePath);
            this.applicationName = applicationName;
        }

        /// <summary>
        /// Appends one time-stamped line to the log file.
        /// </summary>
        /// <param name="eventType">The severity of the line.</param>
        /// <param name="source">The name of the class that traced it.</param>
        /// <param name="message">The text of the line.</param>
        public void Write(TraceEventType eventType, string source, string message)
        {
            string line = string.Format(
                CultureInfo.InvariantCulture,
                "{0:yyyy-MM-dd HH:mm:ss.fff} {1} [{2}] {3} {4}: {5}{6}",
                DateTime.Now,
                this.applicationName,
                Environment.CurrentManagedThreadId,
                eventType,
                source,
                message,
                Environment.NewLine);

            lock (this.syncRoot)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(this.logFilePath));
                File.AppendAllText(this.logFilePath, line);
            }
        }
    }
}
