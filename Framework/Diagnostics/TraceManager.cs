using System.Collections.Generic;
using System.Diagnostics;

namespace Nokia.CareSuite.Diagnostics
{
    /// <summary>
    /// Hands every line written through <see cref="Tracer{T}"/> to the registered trace writers.
    /// </summary>
    public sealed class TraceManager
    {
        private static readonly TraceManager instance = new TraceManager();

        private readonly List<ITraceWriter> traceWriters = new List<ITraceWriter>();

        private TraceManager()
        {
        }

        /// <summary>
        /// Gets the one trace manager of the process.
        /// </summary>
        public static TraceManager Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Registers a writer that receives every trace line from now on.
        /// </summary>
        /// <param name="traceWriter">
        /// Any <see cref="ITraceWriter"/>; the diagnostic log file writer is one.
        /// </param>
        public void RegisterDiagnosticTraceWriter(ITraceWriter traceWriter)
        {
            lock (traceWriters)
            {
                traceWriters.Add(traceWriter);
            }
        }

        internal void Write(TraceEventType eventType, string source, string message)
        {
            ITraceWriter[] writers;
            lock (traceWriters)
            {
                writers = traceWriters.ToArray();
            }

            foreach (var traceWriter in writers)
            {
                traceWriter.Write(eventType, source, message);
            }
        }
    }
}
