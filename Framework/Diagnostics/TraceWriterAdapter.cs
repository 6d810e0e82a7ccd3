using System.Diagnostics;

namespace Nokia.CareSuite.Diagnostics
{
    /// <summary>
    /// Passes the traces of the Wezen and Murzim frameworks, which have their own trace writer
    /// interfaces, to a suite trace writer.
    /// </summary>
    public class TraceWriterAdapter : Nokia.Wezen.Diagnostics.ITraceWriter, Nokia.Murzim.Diagnostics.ITraceWriter
    {
        private readonly ITraceWriter traceWriter;

        /// <summary>
        /// Initializes a new instance of the <see cref="TraceWriterAdapter"/> class.
        /// </summary>
        /// <param name="traceWriter">The suite trace writer that receives the lines.</param>
        public TraceWriterAdapter(ITraceWriter traceWriter)
        {
            this.traceWriter = traceWriter;
        }

        /// <summary>
        /// Writes one trace line of either framework.
        /// </summary>
        /// <param name="eventType">The severity of the line.</param>
        /// <param name="source">The name of the class that traced it.</param>
        /// <param name="message">The text of the line.</param>
        public void WriteTrace(TraceEventType eventType, string source, string message)
        {
            this.traceWriter.Write(eventType, source, message);
        }
    }
}
