/*
 * Checks MarvinTraceSource's helper methods and its registration with TraceManager, plus
 * StringWriterWithEncoding and the fixed RouteMessages texts. Recorder is a TraceListener that
 * keeps each event as "type id message", so the test can see which TraceEventType and event id
 * each helper used.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Xml;
using Nokia.Marvin.Utilities;
using Xunit;

namespace Tests.Marvin
{
    public class TraceTests
    {
        private class Recorder : TraceListener
        {
            public readonly List<string> Events = new List<string>();

            public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType eventType, int id, string message)
            {
                // Produces entries such as "Warning 0 warning 1".
                this.Events.Add(eventType + " " + id + " " + message);
            }

            public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType eventType, int id, string format, params object[] args)
            {
                // Formatting here lets format-style helpers and plain-message helpers be recorded
                // in the same form.
                this.TraceEvent(eventCache, source, eventType, id, string.Format(format, args));
            }

            /// <summary>
            /// Write and WriteLine are abstract in TraceListener; they stay empty because only
            /// events are recorded.
            /// </summary>
            public override void Write(string message)
            {
            }

            public override void WriteLine(string message)
            {
            }
        }

        [Fact]
        public void MarvinTraceSourceRegistersItselfAndTracesWithItsEventIds()
        {
            // Level All keeps the switch from filtering any helper's event before it reaches the
            // listeners.
            var trace = new MarvinTraceSource("RouteMap") { Switch = { Level = SourceLevels.All } };
            var recorder = new Recorder();
            trace.Listeners.Add(recorder);

            trace.TraceRouteInfo("route {0}", "TX->FE:1");
            trace.TraceVerbose("verbose");
            trace.TraceWarning("warning {0}", 1);
            trace.TraceError("error");

            Assert.Contains(trace, TraceManager.Instance.TraceSources);
            // TraceRouteInfo logs as Verbose with event id 10, while the other helpers use id 0.
            Assert.Equal(new[] { "Verbose 10 route TX->FE:1", "Verbose 0 verbose", "Warning 0 warning 1", "Error 0 error" }, recorder.Events);
        }

        [Fact]
        public void StringWriterWithEncodingAndRouteMessagesGiveTheirText()
        {
            var writer = new StringWriterWithEncoding(Encoding.UTF8);
            using (XmlWriter xml = XmlWriter.Create(writer))
            {
                xml.WriteElementString("Route", "TX");
            }

            // A plain StringWriter reports UTF-16, so a utf-8 declaration shows that the encoding
            // passed to the constructor is the one the XmlWriter sees.
            Assert.StartsWith("<?xml version=\"1.0\" encoding=\"utf-8\"?>", writer.ToString());
            Assert.Equal("Initiate the GSERIES Instrument connection", RouteMessages.Open);
            Assert.Equal("Invalid command to the route map:  <0", RouteMessages.InvalidCommand);
        }
    }
}
