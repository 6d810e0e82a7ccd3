namespace Nokia.Marvin.Utilities
{
    using System.Collections.Generic;
    using System.Diagnostics;

    /// <summary>
    /// Keeps the trace sources of the Marvin utilities, so a program can attach its listeners to all of them.
    /// </summary>
    public sealed class TraceManager
    {
        private static readonly TraceManager instance = new TraceManager();

        private readonly List<TraceSource> traceSources = new List<TraceSource>();

        private TraceManager()
        {
        }

        /// <summary>
        /// Gets the single instance of the trace manager.
        /// </summary>
        public static TraceManager Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Gets the registered trace sources.
        /// </summary>
        public IList<TraceSource> TraceSources
        {
            get { return this.traceSources; }
        }
    }
}
