// Stand-in for the main service of Nokia.ApplicationService.exe (see Program.cs): the IMainService
// object its clients activate.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Nokia.ApplicationService.Services;

namespace Nokia.ApplicationService
{
    /// <summary>
    /// Counts references per client process, hands out free ports and sends its trace lines to
    /// every subscriber, each line tagged with the id of the process it is about.
    /// </summary>
    internal class MainService : MarshalByRefObject, IMainService
    {
        private const int TraceLogSize = 100;

        private readonly object sync = new object();
        private readonly string servicePort;
        private readonly Dictionary<int, int> references = new Dictionary<int, int>();
        private readonly List<LoggerCallback> subscribers = new List<LoggerCallback>();
        private readonly Queue<KeyValuePair<int, string>> traceLog = new Queue<KeyValuePair<int, string>>();
        private readonly BlockingCollection<KeyValuePair<LoggerCallback, KeyValuePair<int, string>[]>> outgoing =
            new BlockingCollection<KeyValuePair<LoggerCallback, KeyValuePair<int, string>[]>>();
        private readonly ManualResetEvent shutdown = new ManualResetEvent(false);
        private bool shutdownRequested;

        public MainService(int port)
        {
            this.servicePort = port.ToString(CultureInfo.InvariantCulture);
            // One sender thread keeps the lines in order and the callers free of slow subscribers.
            Thread sender = new Thread(this.Send) { IsBackground = true };
            sender.Start();
        }

        /// <summary>
        /// A new subscriber first gets the lines traced so far (the client keeps those about
        /// itself), then every new line.
        /// </summary>
        public event LoggerCallback TraceFired
        {
            add
            {
                KeyValuePair<int, string>[] lines;
                lock (this.sync)
                {
                    lines = this.traceLog.ToArray();
                    this.subscribers.Add(value);
                }

                // Sent before the subscription returns, so the client has them when it goes on.
                if (!Deliver(value, lines))
                {
                    this.Drop(value);
                }
            }

            remove
            {
                lock (this.sync)
                {
                    this.subscribers.Remove(value);
                }
            }
        }

        public string ServicePort
        {
            get { return this.servicePort; }
        }

        public int RefCount
        {
            get
            {
                lock (this.sync)
                {
                    return this.references.Values.Sum();
                }
            }
        }

        public bool ShutdownRequested
        {
            get
            {
                lock (this.sync)
                {
                    return this.shutdownRequested;
                }
            }
        }

        public static int FindFreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public int AddRef(int processId)
        {
            lock (this.sync)
            {
                if (this.shutdownRequested)
                {
                    throw new ShutdownRequestedException("The application service is shutting down");
                }

                int count;
                this.references.TryGetValue(processId, out count);
                this.references[processId] = count + 1;
                int total = this.references.Values.Sum();
                this.Trace(processId, "Nokia.ApplicationService: process " + processId + " connected, " + total + " client(s)");
                return total;
            }
        }

        public int Release(int processId)
        {
            lock (this.sync)
            {
                int count;
                if (this.references.TryGetValue(processId, out count))
                {
                    if (count > 1)
                    {
                        this.references[processId] = count - 1;
                    }
                    else
                    {
                        this.references.Remove(processId);
                    }
                }

                int total = this.references.Values.Sum();
                this.Trace(processId, "Nokia.ApplicationService: process " + processId + " released, " + total + " client(s) left");
                if (total == 0)
                {
                    this.shutdownRequested = true;
                    this.shutdown.Set();
                }

                return total;
            }
        }

        public string NextFreePort()
        {
            return FindFreePort().ToString(CultureInfo.InvariantCulture);
        }

        public override object InitializeLifetimeService()
        {
            // Lives as long as the program.
            return null;
        }

        /// <summary>
        /// Blocks until the last client is released.
        /// </summary>
        public void WaitForShutdown()
        {
            this.shutdown.WaitOne();
        }

        private static bool Deliver(LoggerCallback subscriber, IEnumerable<KeyValuePair<int, string>> lines)
        {
            try
            {
                foreach (KeyValuePair<int, string> line in lines)
                {
                    subscriber(line.Key, line.Value);
                }

                return true;
            }
            catch (Exception)
            {
                // The client is gone or its sink expired.
                return false;
            }
        }

        private void Trace(int processId, string text)
        {
            KeyValuePair<int, string>[] line = { new KeyValuePair<int, string>(processId, text) };
            this.traceLog.Enqueue(line[0]);
            if (this.traceLog.Count > TraceLogSize)
            {
                this.traceLog.Dequeue();
            }

            foreach (LoggerCallback subscriber in this.subscribers)
            {
                this.outgoing.Add(new KeyValuePair<LoggerCallback, KeyValuePair<int, string>[]>(subscriber, line));
            }
        }

        private void Send()
        {
            foreach (KeyValuePair<LoggerCallback, KeyValuePair<int, string>[]> send in this.outgoing.GetConsumingEnumerable())
            {
                if (!Deliver(send.Key, send.Value))
                {
                    this.Drop(send.Key);
                }
            }
        }

        /// <summary>
        /// A subscriber that fails is dropped.
        /// </summary>
        private void Drop(LoggerCallback subscriber)
        {
            lock (this.sync)
            {
                this.subscribers.Remove(subscriber);
            }
        }
    }
}
