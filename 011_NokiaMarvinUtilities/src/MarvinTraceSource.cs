namespace Nokia.Marvin.Utilities
{
    using System.Diagnostics;

    /// <summary> 
    /// Custom System.Diagnostics.TraceSource that registers itself with the trace manager and offers helpers to trace events of a given type.
    /// </summary>
    public class MarvinTraceSource : TraceSource
    {
        /// <summary> 
        /// Initializes a new instance of the <see cref="T:Nokia.Marvin.Utilities.MarvinTraceSource" /> class and registers it with the trace manager.
        /// </summary>
        /// <param name="source">The name of the trace source.</param>
        public MarvinTraceSource(string source)
            : base(source)
        {
            // Every instance adds itself to the trace manager as it is constructed, so creating
            // the same source twice registers it twice.
            TraceManager.Instance.TraceSources.Add(this);
        }

        /// <summary>
        /// Issue event from TraceEvent function, pass in event type, id and message
        /// </summary>
        /// <param name="format">Trace format</param>
        /// <param name="args">Trace arguments</param>
        public void TraceVerbose(string format, params object[] args)
        {
            // These helpers always trace with event id 0; only the route-info helpers use a
            // different id.
            this.TraceEvent(TraceEventType.Verbose, 0, format, args);
        }

        /// <summary>
        /// Issue event from TraceEvent function, pass in event type, id and message
        /// </summary>
        /// <param name="format">Trace format</param>
        public void TraceVerbose(string format)
        {
            // The overload without arguments passes the message unformatted, so braces in the text
            // are not parsed as placeholders.
            this.TraceEvent(TraceEventType.Verbose, 0, format);
        }

        /// <summary>
        /// Issue event from TraceEvent function, pass in event type, id and message
        /// </summary>
        /// <param name="format">Trace format</param>
        /// <param name="args">Trace arguments</param>
        public void TraceError(string format, params object[] args)
        {
            // Errors use event id 0, so listeners can tell them apart only by event type.
            this.TraceEvent(TraceEventType.Error, 0, format, args);
        }

        /// <summary>
        /// Issue event from TraceEvent function, pass in event type, id and message
        /// </summary>
        /// <param name="format">Trace format</param>
        public void TraceError(string format)
        {
            this.TraceEvent(TraceEventType.Error, 0, format);
        }

        /// <summary>
        /// Issue event from TraceEvent function, pass in event type, id and message
        /// </summary>
        /// <param name="format">Trace format</param>
        /// <param name="args">Trace arguments</param>
        public void TraceWarning(string format, params object[] args)
        {
            // Warnings use event id 0, so listeners can tell them apart only by event type.
            this.TraceEvent(TraceEventType.Warning, 0, format, args);
        }

        /// <summary>
        /// Issue event from TraceEvent function, pass in event type, id and message
        /// </summary>
        /// <param name="format">Trace format</param>
        public void TraceWarning(string format)
        {
            this.TraceEvent(TraceEventType.Warning, 0, format);
        }

        /// <summary>
        /// Issue event from TraceEvent function, pass in event type, id and message
        /// </summary>
        /// <param name="format">Trace format</param>
        /// <param name="args">Trace arguments</param>
        public void TraceRouteInfo(string format, params object[] args)
        {
            // Route information is traced at Verbose level with event id 10, so filters can
            // separate it from plain verbose messages, which use id 0.
            this.TraceEvent(TraceEventType.Verbose, 10, format, args);
        }

        /// <summary>
        /// Issue event from TraceEvent function, pass in event type, id and message
        /// </summary>
        /// <param name="format">Trace format</param>
        public void TraceRouteInfo(string format)
        {
            // Same as the overload above, but without arguments, so the text is passed through as
            // is.
            this.TraceEvent(TraceEventType.Verbose, 10, format);
        }
    }
}
