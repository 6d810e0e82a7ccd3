/*
 * Starts or reuses a local helper process, connects to its remote main service over .NET Remoting
 * HTTP, and relays the service's trace events to a caller-supplied TraceListener. Start retries
 * until the process is up and the main service accepts a reference. It then opens a loopback
 * callback channel on a port the service hands out and subscribes a TracerSink to its TraceFired
 * event. The activation port is kept in a static field, so it is shared by every instance and by
 * ServiceActivator. Stop and Dispose undo the subscription and release this process's reference,
 * stopping the helper only when no clients remain.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Http;
using System.Runtime.Remoting;
using System.Security.Permissions;
using System.Threading;

namespace Nokia.ApplicationService.Services
{
    /// <summary>
    ///  ApplicationServices main object to activate remote MainService object and start listening callbacks from it.
    /// </summary>
    public class ApplicationServiceMain : IDisposable
    {
        /// <summary>
        /// Static, so ServiceActivator uses whichever port the most recent Start stored, whatever
        /// instance called it.
        /// </summary>
        private static int servicePortNumber;
        /// <summary>
        /// Set only when this client found or launched the helper; it stays null when another
        /// client held the startup mutex.
        /// </summary>
        private Process applicationServiceProcess;
        private TraceListener listener;
        private TracerSink tracerSink;
        private IMainService mainService;

        public  bool IsRunning { get; private set; }

        /// <summary>
        /// Remote activation for the IMainService objects.
        /// </summary>
        [EnvironmentPermission(SecurityAction.LinkDemand, Unrestricted = true)]
        public static T ServiceActivator<T>()
        {
            // creates complete URL for service activation using service base address and requested service type
            string url = "http://localhost:" + servicePortNumber + "/" + typeof(T);
            // GetObject only builds a proxy and makes no network call. A server that is not
            // reachable therefore shows up later, on the first remote call such as AddRef.
            return (T)Activator.GetObject(typeof(T), url);
        }

        /// <summary>
        /// Start and initialize all service activation
        /// </summary>
        /// <param name="listener">listener object to listen log messages.</param>
        [EnvironmentPermission(SecurityAction.LinkDemand, Unrestricted = true)]
        public void Start(TraceListener listener)
        {
            this.listener = listener;
            // A named auto-reset event that other processes can wait on; it is signalled once
            // startup has completed.
            EventWaitHandle startupEvent = new EventWaitHandle(false, EventResetMode.AutoReset, "ApplicationService_startUpEvent");
            if (IsRunning)
            {
                throw new InvalidOperationException("Service already running");
            }

            bool activated = false;
            uint count = 0;
            // Retries until the process exists and AddRef succeeds. A missing executable makes
            // GetStartPath throw FileNotFoundException, which is not caught here, so Start fails
            // instead of looping.
            while (!activated)
            {
                try
                {
                    StartApplicationService();
                    servicePortNumber = ApplicationServiceLocator.Port;
                    mainService = ServiceActivator<IMainService>();
                    // Registers this process id with the service so that Release in Stop can tell
                    // when no clients are left.
                    mainService.AddRef(Process.GetCurrentProcess().Id);
                    activated = true;
                }
                catch (ShutdownRequestedException)
                {
                    // Backs off by failure count. Attempts 1 to 99 spin for 20 iterations, and
                    // attempt 100 sleeps 1 ms; a single-core machine sleeps every time, because
                    // spinning there would only delay the process being waited on.
                    if (Environment.ProcessorCount == 1 || ++count % 100 == 0)
                    {
                        Thread.Sleep(1); // allow lower-priority threads to run
                    }
                    else
                    {
                        Thread.SpinWait(20);
                    }
                }
                catch (WebException)
                {
                    if (Environment.ProcessorCount == 1 || ++count % 100 == 0)
                    {
                        Thread.Sleep(1); // allow lower-priority threads to run
                    }
                    else
                    {
                        Thread.SpinWait(20);
                    }
                }
            }

            IDictionary channelProperties = new Hashtable();
            // The service picks the callback port; int.Parse throws if the returned string is not
            // numeric.
            channelProperties["port"] = int.Parse(mainService.NextFreePort());
            channelProperties["bindTo"] = IPAddress.Loopback.ToString();
            channelProperties["machineName"] = IPAddress.Loopback.ToString();
            // Binding to loopback keeps the callback channel local. It must be registered before
            // subscribing, because the remote event delivers calls back over it.
            HttpChannel httpChannelSink = new HttpChannel(channelProperties, null, null);
            ChannelServices.RegisterChannel(httpChannelSink, false);

            RemotingConfiguration.RegisterWellKnownServiceType(typeof(TracerSink), "ServerEvents", WellKnownObjectMode.Singleton);

            tracerSink = new TracerSink(this.listener);
            mainService.TraceFired += tracerSink.TracerLoggerCallback;

            // Set only after every step has succeeded, so an exception partway leaves IsRunning
            // false and a later Start can retry.
            IsRunning = true;

            startupEvent.Set();
            this.listener.WriteLine("ApplicationServiceMain: Services started");
        }

        public String NextFreePort()
        {
            return mainService.NextFreePort();
        }

        /// <summary>
        /// Release all occupied resources. Prefer this method over the <see cref="Stop()"/> method.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Stop started ApplicationServiceMain processes and release all occupied resources.
        /// </summary>
        public void Stop()
        {
            if (!IsRunning)
            {
                throw new InvalidOperationException("Service already stopped");
            }

            // Unsubscribes before releasing, so the helper stops calling back into a client that
            // is leaving.
            mainService.TraceFired -= tracerSink.TracerLoggerCallback;

            // Returns the number of clients still holding the helper. It is only stopped when none
            // remain, and only when this client found or launched it.
            var connectedClients = mainService.Release(Process.GetCurrentProcess().Id);
            if (connectedClients < 1 && applicationServiceProcess != null)
            {
                // Waits 1 second for the helper to exit by itself after the last release, then
                // forces it.
                if (!applicationServiceProcess.WaitForExit(1000))
                {
                    try
                    {
                        applicationServiceProcess.Kill();
                        listener.WriteLine("ApplicationServiceMain: Services killed");
                    }
                    catch (Exception e)
                    {
                        listener.WriteLine("ApplicationServiceMain: Services stopping failed. " + e.Message);
                    }
                }
                else
                {
                    listener.WriteLine("ApplicationServiceMain: Services stopped");
                }
            }

            // Cleared whether or not the helper was stopped, since this client no longer holds a
            // reference.
            IsRunning = false;
        }

        /// <summary>
        /// Release all occupied resources.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Only explicit disposal stops the service; there is no finalizer path that touches
            // remote objects.
            if (!disposing)
            {
                return;
            }

            // Stop is skipped when not running, and its exceptions are logged rather than thrown
            // out of Dispose.
            if (IsRunning)
            {
                try
                {
                    Stop();
                }
                catch (InvalidOperationException ie)
                {
                    listener.WriteLine(ie.ToString());
                }
                catch (NullReferenceException npe)
                {
                    listener.WriteLine(npe.ToString());
                }
            }
        }

        private static string GetStartPath()
        {
            // The executable's location is fixed, below the Program Files folder chosen by
            // Service.ProgramFilesFolder.
            string startPath = Path.Combine(Service.ProgramFilesFolder, "Common Files\\Nokia\\Application Service\\Nokia.ApplicationService.exe");
            if (!File.Exists(startPath))
            {
                throw new FileNotFoundException("Nokia.ApplicationService.exe not found");
            }
            return startPath;
        }

        private void StartApplicationService()
        {
            string startPath = GetStartPath();

            Process[] processesByName = Process.GetProcessesByName("Nokia.ApplicationService");
            // Any process with this name counts as running, and the first match is adopted.
            bool isServiceRunning = 0 < processesByName.Length;
          
            if (isServiceRunning)
            {
                applicationServiceProcess  = processesByName[0];
            }
            else
            {
                Mutex startupMutex = new Mutex(false, "ApplicationService_Startup");
                bool mutexAcquired = false;
                try
                {
                    // A zero timeout means only the client that wins the named mutex launches the
                    // helper. The others skip launching and wait on the startup event below.
                    mutexAcquired = startupMutex.WaitOne(0);
                    if (mutexAcquired)
                    {
                        applicationServiceProcess = Process.Start(startPath);
                    }
                }
                finally
                {
                    if (startupMutex != null && mutexAcquired)
                    {
                        startupMutex.ReleaseMutex();
                    }

                    startupMutex.Close();
                }
            }

            EventWaitHandle startup = new EventWaitHandle(false, EventResetMode.ManualReset, "ApplicationService_start");
            const int timeoutMs = 10000;
            // The result of the wait is ignored. After 10 seconds the method returns anyway, and
            // Start's retry loop handles a service that is still not reachable.
            startup.WaitOne(timeoutMs);
            startup.Close();
        }
    }
}
