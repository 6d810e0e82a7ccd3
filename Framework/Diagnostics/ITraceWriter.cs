using System.Diagnostics;

namespace Nokia.CareSuite.Diagnostics
{
    /// <summary>
    /// A destination for the suite's trace lines, registered with
    /// <see cref="TraceManager.RegisterDiagnosticTraceWriter"/>.
    /// </summary>
    public interface ITraceWriter
    {
        /// <summary>
        /// Writes one trace line.
        /// </summary>
        /// <param name="eventType">The severity of the line.</param>
        /// <param name="source">The name of the class that traced it.</param>
        /// <param name="message">The text of the line.</param>
        void Write(TraceEventType eventType, string source, string message);
    }
}
