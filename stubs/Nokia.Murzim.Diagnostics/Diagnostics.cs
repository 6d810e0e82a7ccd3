// Stand-in for the diagnostics part of the Murzim device framework (Nokia.Murzim.Diagnostics): a
// trace manager that passes the framework's traces to the registered trace writers once
// diagnostic logs are enabled, and the Tracer<T> the framework and its callers write through.
namespace Nokia.Murzim.Diagnostics
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;

    /// <summary>
    /// Receives the traces of the Murzim framework.
    /// </summary>
    public interface ITraceWriter
    {
        void WriteTrace(TraceEventType eventType, string source, string message);
    }

    /// <summary>
    /// Holds the registered trace writers of the Murzim framework.
    /// </summary>
    public sealed class TraceManager
    {
        private static readonly TraceManager instance = new TraceManager();

        private readonly List<ITraceWriter> traceWriters = new List<ITraceWriter>();

        private bool diagnosticLogsEnabled;

        private TraceManager()
        {
        }

        public static TraceManager Instance
        {
            get { return instance; }
        }

        public void RegisterDiagnosticTraceWriter(ITraceWriter traceWriter)
        {
            if (traceWriter == null)
            {
                throw new ArgumentNullException("traceWriter");
            }

            lock (this.traceWriters)
            {
                this.traceWriters.Add(traceWriter);
            }
        }

        public void EnableDiagnosticLogs()
        {
            this.diagnosticLogsEnabled = true;
        }

        internal void Write(TraceEventType eventType, string source, string message)
        {
            if (!this.diagnosticLogsEnabled)
            {
                return;
            }

            ITraceWriter[] writers;
            lock (this.traceWriters)
            {
                writers = this.traceWriters.ToArray();
            }

            foreach (ITraceWriter writer in writers)
            {
                writer.WriteTrace(eventType, source, message);
            }
        }
    }

    /// <summary>
    /// Writes traces of the Murzim framework on behalf of type T.
    /// </summary>
    public static class Tracer<T>
    {
        public static void WriteInformation(string message)
        {
            TraceManager.Instance.Write(TraceEventType.Information, typeof(T).FullName, message);
        }
    }
}
