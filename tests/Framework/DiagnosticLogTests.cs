using System;
using System.IO;
using Nokia.CareSuite.Diagnostics;
using Xunit;
using MDT = Nokia.Murzim.Diagnostics;
using WDT = Nokia.Wezen.Diagnostics;

namespace Nokia.CareSuite.Tests.Framework
{
    public class DiagnosticLogTests
    {
        [Fact]
        public void SuiteWezenAndMurzimTracesLandInOneLogFile()
        {
            // The trace managers keep their writers for the whole test run, so the log stays in the
            // temporary folder itself and later tests' lines land there too.
            string logFilePath = Path.Combine(Path.GetTempPath(), "framework-tests-diagnostic-" + Guid.NewGuid().ToString("N") + ".log");

            // Registered as both Mains do when the diagnostic log preference is on.
            var traceWriter = new DiagnosticLogTextWriter(logFilePath, "Test application");
            TraceManager.Instance.RegisterDiagnosticTraceWriter(traceWriter);
            var adapter = new TraceWriterAdapter(traceWriter);
            WDT.TraceManager.Instance.RegisterDiagnosticTraceWriter(adapter);
            WDT.TraceManager.Instance.EnableDiagnosticLogs();
            MDT.TraceManager.Instance.RegisterDiagnosticTraceWriter(adapter);
            MDT.TraceManager.Instance.EnableDiagnosticLogs();

            Tracer<DiagnosticLogTests>.WriteInformation("suite line {0}", 1);
            WDT.Tracer<DiagnosticLogTests>.WriteInformation("wezen line");
            MDT.Tracer<DiagnosticLogTests>.WriteInformation("murzim line");

            string[] lines = File.ReadAllLines(logFilePath);
            Assert.Contains(lines, l => l.Contains("Test application") && l.Contains("Information") && l.EndsWith("DiagnosticLogTests: suite line 1"));
            Assert.Contains(lines, l => l.EndsWith("DiagnosticLogTests: wezen line"));
            Assert.Contains(lines, l => l.EndsWith("DiagnosticLogTests: murzim line"));
            Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d\.\d{3} ", lines[0]);
        }
    }
}
