/*
 * Provides a remotable trace sink whose public entry point forwards to an abstract handler. An
 * internal implementation writes the forwarded text to a TraceListener.
 */
using System;

namespace Nokia.ApplicationService.Services
{
    public abstract class TracerCallbackSink : MarshalByRefObject
    {
        protected abstract void OnTracerCallback(int clientProcessId, string text);

        public void TracerLoggerCallback(int clientProcessId, string text)
        {
            OnTracerCallback(clientProcessId, text);
        }
    }

    internal class TracerSink : TracerCallbackSink
    {
        private System.Diagnostics.TraceListener listener;
        private int processId;

        public TracerSink(System.Diagnostics.TraceListener listener)
        {
            this.listener = listener;
            // The id is captured once, when the sink is constructed.
            processId = System.Diagnostics.Process.GetCurrentProcess().Id;
        }

        protected override void OnTracerCallback(int clientProcessId, string text)
        {
            // Only text tagged with this process's id is written. Traces from other client
            // processes, and all traces when there is no listener, are dropped.
            if (listener != null && clientProcessId == processId)
            {
                listener.WriteLine(text);
            }
        }
    }
}
