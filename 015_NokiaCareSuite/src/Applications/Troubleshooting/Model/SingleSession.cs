/*
 * Lets only one session per session id run at a time, by holding a named system mutex around the
 * wrapped bootstrapper's run. RunInternal creates a SessionMonitor, which waits up to two seconds
 * for the mutex. If the mutex is acquired, or was abandoned by its previous owner, the inner run
 * proceeds and the mutex is released when the monitor is disposed. Otherwise it brings an already
 * running instance to the front and returns -1.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Nokia.CareSuite.Diagnostics;

namespace Nokia.CareSuite.Applications.Troubleshooting.Model
{
    public class SingleSession : BootstrapperDecorator
    {
        private readonly Guid sessionId;
        public SingleSession(Bootstrapper bootstrapper, Guid sessionId)
            : base(bootstrapper)
        {
            this.sessionId = sessionId;
        }

        protected override int RunInternal()
        {
            var mutexName = sessionId.ToString();
            using (var sessionMonitor = new SessionMonitor(mutexName))
            {
                if (sessionMonitor.SessionAllowed)
                {
                    return base.RunInternal();
                }
            }

            SwitchToExistingSession();

            return -1;
        }

        private static void SwitchToExistingSession()
        {
            var currentProcess = Process.GetCurrentProcess();
            var otherProcesses = new List<Process>(Process.GetProcessesByName(currentProcess.ProcessName));
            // Keeps only other processes of the same name that report the same working directory,
            // and drops the current process itself.
            otherProcesses.RemoveAll(p => p.StartInfo.WorkingDirectory != currentProcess.StartInfo.WorkingDirectory || p.Id == currentProcess.Id);

            if (otherProcesses.Count > 0 && otherProcesses[0].MainWindowHandle != IntPtr.Zero)
            {
                SystemHelper.BringToFront(otherProcesses[0].MainWindowHandle);
            }
        }

        private sealed class SessionMonitor : IDisposable
        {
            private readonly Mutex singleInstanceMutex;

            public SessionMonitor(string mutexName)
            {
                Tracer<SessionMonitor>.WriteInformation("Mutex name is '{0}'.", mutexName);
                singleInstanceMutex = new Mutex(false, mutexName);

                var sessionAllowed = false;
                try
                {
                    sessionAllowed = singleInstanceMutex.WaitOne(2000, false);

                    Tracer<SessionMonitor>.WriteInformation(sessionAllowed ? "Mutex aquired." : "Mutex not aquired.");
                }
                catch (AbandonedMutexException)
                {
                    Tracer<SessionMonitor>.WriteInformation("Abandoned mutex aquired.");
                    // After an AbandonedMutexException the mutex is owned by this thread, so the
                    // session proceeds and Dispose must release it.
                    sessionAllowed = true;
                }

                SessionAllowed = sessionAllowed;
            }

            public bool SessionAllowed { get; private set; }

            public void Dispose()
            {
                // ReleaseMutex is valid only for the owning thread, so it is skipped when the wait
                // failed.
                if (SessionAllowed)
                {
                    singleInstanceMutex.ReleaseMutex();
                    Tracer<SessionMonitor>.WriteInformation("Mutex released.");
                }

                singleInstanceMutex.Close();
            }
        }
    }
}
