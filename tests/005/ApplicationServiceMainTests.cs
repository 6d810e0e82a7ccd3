/*
 * Checks the application service library through the console output of a small client program
 * running in a process of its own. ApplicationServiceClientRun compiles the client from source
 * with CSharpCodeProvider and starts it under mono, with HOME and ProgramFiles(x86) pointed at
 * folders for this run. It collects standard output and error, and on disposal removes the run's
 * processes and folder. As an xUnit class fixture it runs once, and every test in
 * ApplicationServiceMainTests reads the same captured lines.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.CSharp;
using Nokia.ApplicationService.Services;
using Xunit;

namespace Tests
{
    /// <summary>
    /// One client program run against the Nokia.ApplicationService.exe stand-in, in a process of
    /// its own: HOME (so the HKCU port value) in a folder of the test's own and ProgramFiles(x86)
    /// at the stand-in's build output. (Mono takes HOME once per process, and a process can open
    /// the client's callback channel only once.) The client's lines are what the tests look at.
    /// </summary>
    public sealed class ApplicationServiceClientRun : IDisposable
    {
        /// <summary>
        /// The client prints its pid first, so the tests can tell its own helper lines from those
        /// for pid+1. It waits up to 10 s for a traced line containing "released" before going on,
        /// which puts the release line in the output before the port check, the second Start and
        /// Dispose.
        /// </summary>
        private const string ClientSource = @"
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Nokia.ApplicationService.Services;

static class Client
{
    class Listener : ConsoleTraceListener
    {
        public readonly ManualResetEvent Released = new ManualResetEvent(false);
        public override void WriteLine(string message)
        {
            base.WriteLine(message);
            if (message.Contains("" released"")) Released.Set();
        }
    }

    static void Main()
    {
        int own = Process.GetCurrentProcess().Id;
        Console.WriteLine(""pid "" + own);
        Listener listener = new Listener();
        ApplicationServiceMain service = new ApplicationServiceMain();
        service.Start(listener);
        Console.WriteLine(""running "" + service.IsRunning);
        IMainService main = ApplicationServiceMain.ServiceActivator<IMainService>();
        main.AddRef(own + 1);
        main.Release(own + 1);
        main.AddRef(own);
        main.Release(own);
        listener.Released.WaitOne(10000);
        int port = int.Parse(service.NextFreePort());
        TcpListener bound = new TcpListener(IPAddress.Loopback, port);
        bound.Start();
        bound.Stop();
        Console.WriteLine(""bound free port "" + port);
        try { service.Start(listener); }
        catch (InvalidOperationException e) { Console.WriteLine(""second start: "" + e.Message); }
        service.Dispose();
        Console.WriteLine(""running "" + service.IsRunning);
    }
}";

        /// <summary>
        /// A fresh GUID folder per run keeps home, the copied library and Client.exe apart from
        /// other runs.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "appservice-" + Guid.NewGuid().ToString("N"));

        public ApplicationServiceClientRun()
        {
            string testFolder = Path.GetDirectoryName(typeof(ApplicationServiceClientRun).Assembly.Location);
            string library = typeof(ApplicationServiceMain).Assembly.Location;
            // The configuration is the name of the folder two levels above the test assembly. For
            // example, .../bin/Debug/net48 gives Debug, which then selects the matching build
            // under the stubs folder.
            string configuration = Path.GetFileName(Path.GetDirectoryName(testFolder));
            string programFiles = Path.GetFullPath(Path.Combine(testFolder, "..", "..", "..", "..", "stubs", "Nokia.ApplicationService", "bin", configuration, "net48"));
            Directory.CreateDirectory(Path.Combine(folder, "home"));
            // The library is copied next to Client.exe so that the client can load it from its own
            // folder.
            File.Copy(library, Path.Combine(folder, Path.GetFileName(library)));

            CompilerParameters parameters = new CompilerParameters(new[] { "System.dll", library }, Path.Combine(folder, "Client.exe"))
            {
                GenerateExecutable = true
            };
            CompilerResults compiled = new CSharpCodeProvider().CompileAssemblyFromSource(parameters, ClientSource);
            // Any compile errors are joined into the assertion message, so constructing the
            // fixture fails with them.
            Assert.False(compiled.Errors.HasErrors, string.Join("\n", compiled.Errors.Cast<CompilerError>()));

            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + parameters.OutputAssembly + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            // The run's own HOME also marks its processes, which is how KillProcessesOfThisRun
            // finds them.
            start.Environment["HOME"] = Path.Combine(folder, "home");
            start.Environment["ProgramFiles(x86)"] = programFiles;
            // Tells mono to map Windows-style paths and letter case onto the file system.
            start.Environment["MONO_IOMAP"] = "all";
            StringBuilder output = new StringBuilder();
            using (Process client = new Process { StartInfo = start })
            {
                // Both streams go into one builder under a lock, because their handlers may run at
                // the same time on different threads.
                client.OutputDataReceived += (sender, e) => { lock (output) { output.AppendLine(e.Data); } };
                client.ErrorDataReceived += (sender, e) => { lock (output) { output.AppendLine(e.Data); } };
                client.Start();
                client.BeginOutputReadLine();
                client.BeginErrorReadLine();
                // After 60 s the run's processes are killed; whatever output arrived so far is
                // kept.
                if (!client.WaitForExit(60000))
                {
                    KillProcessesOfThisRun();
                }
            }

            lock (output)
            {
                Output = output.ToString();
            }
        }

        public string Output { get; }

        public int ClientProcessId
        {
            // Takes the first line starting with "pid " and parses what follows its four-character
            // prefix.
            get { return int.Parse(Lines.First(l => l.StartsWith("pid ")).Substring(4)); }
        }

        public string[] Lines
        {
            // Splits on \n and trims a trailing \r, so either line ending works; blank lines are
            // dropped.
            get { return Output.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(l => l.TrimEnd('\r')).ToArray(); }
        }

        public void Dispose()
        {
            // The processes are killed first so that none still has files open in the folder when
            // it is deleted recursively.
            KillProcessesOfThisRun();
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// The client and the helper it started are the only processes with this run's HOME.
        /// </summary>
        private void KillProcessesOfThisRun()
        {
            // /proc/<pid>/environ holds NAME=value entries each ending in NUL. Adding \0 therefore
            // matches this exact HOME and not a longer path that merely starts with it.
            string home = "HOME=" + Path.Combine(folder, "home") + "\0";
            foreach (Process process in Process.GetProcessesByName("mono-sgen"))
            {
                // A process can exit between listing and reading its environ; that exception is
                // ignored.
                try
                {
                    if (File.ReadAllText("/proc/" + process.Id + "/environ").Contains(home))
                    {
                        process.Kill();
                    }
                }
                catch (Exception)
                {
                    // Gone already.
                }
            }
        }
    }

    /// <summary>
    /// ApplicationServiceMain against the helper stand-in: Start, trace forwarding, NextFreePort,
    /// Start while running, and Dispose/Stop as the last client.
    /// </summary>
    public class ApplicationServiceMainTests : IClassFixture<ApplicationServiceClientRun>
    {
        private readonly ApplicationServiceClientRun run;

        public ApplicationServiceMainTests(ApplicationServiceClientRun run)
        {
            // xUnit passes in the single shared fixture, so the client program has already run.
            this.run = run;
        }

        [Fact]
        public void StartRunsTheServiceAndTellsTheListener()
        {
            Assert.Contains("ApplicationServiceMain: Services started", run.Lines);
            Assert.Equal("running True", run.Lines.First(l => l.StartsWith("running ")));
        }

        [Fact]
        public void OnlyTheHelpersLinesForThisProcessReachTheListener()
        {
            int own = run.ClientProcessId;
            // The listener sees helper lines only for the client's own pid. The AddRef and Release
            // made for pid+1 must leave no trace.
            Assert.Contains("Nokia.ApplicationService: process " + own + " connected, 1 client(s)", run.Lines);
            Assert.Contains("Nokia.ApplicationService: process " + own + " released, 1 client(s) left", run.Lines);
            Assert.DoesNotContain(run.Lines, l => l.Contains("process " + (own + 1)));
        }

        [Fact]
        public void NextFreePortGivesAPortThatCanBeBound()
        {
            // The client prints this line only after starting and stopping a TcpListener on the
            // port, so its presence shows the port could be bound.
            Assert.Contains(run.Lines, l => l.StartsWith("bound free port "));
        }

        [Fact]
        public void StartWhileRunningThrows()
        {
            Assert.Contains("second start: Service already running", run.Lines);
        }

        [Fact]
        public void DisposeStopsAndTheHelperExitsAfterTheLastRelease()
        {
            // "stopped" (not "killed"): the helper exited by itself within the 1 s Stop waits for it.
            Assert.Contains("ApplicationServiceMain: Services stopped", run.Lines);
            // The last "running" line is the one printed after Dispose; the first is printed right
            // after Start.
            Assert.Equal("running False", run.Lines.Last(l => l.StartsWith("running ")));
        }
    }
}
