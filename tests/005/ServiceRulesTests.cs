/*
 * Checks the service library's refusals and lifecycle without its helper program. It covers Stop
 * on a fresh ApplicationServiceMain, and Start when the helper executable cannot be found under a
 * redirected ProgramFiles(x86) folder. It also covers the Init-then-DoWork order of the Service
 * base class and the type filtering done by NotifyCallbackSink. WorkingService records its steps
 * from the worker thread into a locked list. RecordingSink sorts the event args it receives into
 * two lists, so each test asserts only on what reached the overrides.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Nokia.ApplicationService.Services;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The library's rules that need no helper: Stop and Start refusals, the Service base class
    /// and the notify callback sink.
    /// </summary>
    public class ServiceRulesTests
    {
        [Fact]
        public void StopWhenStoppedThrows()
        {
            // A newly built service has never been started, so Stop must reject it with exactly
            // this message.
            InvalidOperationException error = Assert.Throws<InvalidOperationException>(() => new ApplicationServiceMain().Stop());
            Assert.Equal("Service already stopped", error.Message);
        }

        [Fact]
        public void StartWithoutTheHelperProgramThrowsAtOnce()
        {
            string previous = Environment.GetEnvironmentVariable("ProgramFiles(x86)");
            // Points ProgramFiles(x86) at the temp folder, where the helper program is absent, so
            // Start fails with FileNotFoundException straight away.
            Environment.SetEnvironmentVariable("ProgramFiles(x86)", Path.GetTempPath());
            try
            {
                Assert.Throws<FileNotFoundException>(() => new ApplicationServiceMain().Start(null));
            }
            finally
            {
                // The environment variable is process-wide, so the previous value is put back even
                // when the assertion fails.
                Environment.SetEnvironmentVariable("ProgramFiles(x86)", previous);
            }
        }

        [Fact]
        public void ServiceRunsInitThenDoWorkAndStopWaitsForTheWorker()
        {
            using (WorkingService service = new WorkingService())
            {
                service.Start(null);
                // Waits up to 5000 ms for DoWork to observe IsRunning as true; without this wait,
                // Stop could run before the worker had begun.
                Assert.True(SpinWait.SpinUntil(() => service.WorkedWhileRunning, 5000), "DoWork saw the service running");
                service.Stop();
                // "DoWork done" is added 50 ms after IsRunning turns false, so finding it here
                // shows that Stop returned only after the worker finished.
                Assert.Equal(new[] { "Init", "DoWork", "DoWork done" }, service.Steps);
                Assert.False(service.IsRunning);
            }
        }

        [Fact]
        public void NotifyCallbackSinkPassesOnOnlyItsOwnEventArgs()
        {
            RecordingSink sink = new RecordingSink();
            DeviceConnectedEventArgs connected = new DeviceConnectedEventArgs(1, "vendor", "phone", "RM-1", 2);
            DeviceRemovedEventArgs removed = new DeviceRemovedEventArgs(1, "phone");
            // Each of the four args, including EventArgs.Empty and null, goes to both fire
            // methods; each override should receive only its own args type.
            foreach (EventArgs e in new[] { connected, removed, EventArgs.Empty, null })
            {
                sink.FireNotifyCallback(this, e);
                sink.FireNotifyRemovalCallback(this, e);
            }

            Assert.Equal(new EventArgs[] { connected }, sink.Received["connected"]);
            Assert.Equal(new EventArgs[] { removed }, sink.Received["removed"]);
        }

        private sealed class WorkingService : Service
        {
            public readonly List<string> Steps = new List<string>();

            /// <summary>
            /// volatile because the worker thread writes it while the test thread polls it in
            /// SpinUntil.
            /// </summary>
            public volatile bool WorkedWhileRunning;

            protected override void Init(IMainService mainService)
            {
                // Steps is locked on every add because DoWork runs on another thread than the test
                // that reads the list.
                lock (Steps) { Steps.Add("Init"); }
            }

            protected override void DoWork()
            {
                lock (Steps) { Steps.Add("DoWork"); }
                // Loops until Stop clears IsRunning; the 1 ms sleep keeps the loop from spinning a
                // core at full load.
                while (IsRunning)
                {
                    WorkedWhileRunning = true;
                    Thread.Sleep(1);
                }

                // The delay exposes a Stop that does not wait for the worker: the final step would
                // then be missing when Steps is checked.
                Thread.Sleep(50);
                lock (Steps) { Steps.Add("DoWork done"); }
            }
        }

        private sealed class RecordingSink : NotifyCallbackSink
        {
            /// <summary>
            /// Both keys exist up front, so the overrides can Add without checking and the asserts
            /// see an empty list rather than a missing key.
            /// </summary>
            public readonly Dictionary<string, List<EventArgs>> Received = new Dictionary<string, List<EventArgs>>
            {
                { "connected", new List<EventArgs>() },
                { "removed", new List<EventArgs>() }
            };

            protected override void OnNotifyCallback(object sender, DeviceConnectedEventArgs e) => Received["connected"].Add(e);

            protected override void OnNotifyRemoval(object sender, DeviceRemovedEventArgs e) => Received["removed"].Add(e);
        }
    }
}
