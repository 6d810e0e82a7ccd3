/*
 * Runs the whole tool as a separate program through ProgramRun with a script name ("look",
 * "stored-credential", "mutex-held"). It checks the lines the program shows plus the files, log
 * and server request it leaves. The collection definition turns off parallel runs for every class
 * in the "ProductSupportToolForStore" collection, because they share the same static program
 * directory.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace Nokia.CareSuite.Tests.ProductSupportToolForStore
{
    [CollectionDefinition("ProductSupportToolForStore", DisableParallelization = true)]
    public class ProductSupportToolForStoreCollection
    {
    }

    [Collection("ProductSupportToolForStore")]
    public class ProductSupportToolForStoreTests
    {
        [Fact]
        public void StartShowsPlugInFeaturesAndConnectedPhoneReadsItsCrashFilesAndExitDisposes()
        {
            using (ProgramRun run = new ProgramRun("Chi"))
            {
                run.AddSamplePlugIn();
                run.WritePreferences("DiagnosticLogEnabled", "true");

                // In Chi mode with the sample plug-in, start opens no window, lists the plug-in's
                // feature and the phone, and exits 0.
                string[] shown = run.Run("look");

                Assert.Contains("exit=0", shown);
                Assert.DoesNotContain(shown, t => t.StartsWith("window:"));
                Assert.Contains("feature:Sample feature", shown);
                Assert.Contains("Lumia 920 (RM-820) on USB USB#1", shown);
                Assert.Contains("Type: RM-820   Code: 059P7Q0   Software version: 1232.5957.1308.0001", shown);
                Assert.Contains("Offline", shown);
                // Crash files leave the phone's folder and land in a folder named
                // type_code_version_id under CrashPath.
                string deviceFolder = Path.Combine(run.CrashPath, "RM-820_059P7Q0_1232.5957.1308.0001_004401811111118");
                Assert.Equal("x-file", File.ReadAllText(Path.Combine(deviceFolder, "x_0001.bin")));
                Assert.Empty(Directory.GetFiles(run.PhoneCrashFolder));
                string log = File.ReadAllText(run.LogPath);
                Assert.Contains("Chi device attached.", log);
                Assert.Contains("Application has finished disposing.", log);
            }
        }

        [Fact]
        public void StartsInOnlineModeOpensSignInAfterTheWindowShows()
        {
            using (ProgramRun run = new ProgramRun("Normal"))
            {
                run.WritePreferences("StartsInOnlineMode", "true");

                string[] shown = run.Run("look");

                // An online start with no stored credential opens the sign-in window and still
                // reports Offline.
                Assert.Contains("window:SignInView", shown);
                Assert.Contains("Offline", shown);
                Assert.Contains("exit=0", shown);
            }
        }

        [Fact]
        public void StoredCredentialRestoresSignOnAndCrashFilesReachTheServer()
        {
            // Binding port 0 lets the system choose a free loopback port. The listener is stopped
            // straight away so HttpListener can take that port.
            TcpListener freePort = new TcpListener(IPAddress.Loopback, 0);
            freePort.Start();
            string address = "http://127.0.0.1:" + ((IPEndPoint)freePort.LocalEndpoint).Port + "/crashfiles/";
            freePort.Stop();
            using (HttpListener server = new HttpListener())
            using (ProgramRun run = new ProgramRun("Normal"))
            {
                server.Prefixes.Add(address);
                server.Start();
                string received = null;
                // Only one request is accepted. Its "name" query value and its body are joined as
                // name=body for the assertion below.
                server.BeginGetContext(result =>
                {
                    HttpListenerContext context = server.EndGetContext(result);
                    received = context.Request.QueryString["name"] + "=" + new StreamReader(context.Request.InputStream).ReadToEnd();
                    context.Response.Close();
                }, null);
                run.WritePreferences("StartsInOnlineMode", "true", "CrashFilesUploadAddress", address, "DiagnosticLogEnabled", "true");
                // With the phone file moved aside, no phone is attached during this run.
                File.Move(run.PhoneFile, run.PhoneFile + ".away");

                string[] shown = run.Run("stored-credential");

                Assert.DoesNotContain(shown, t => t.StartsWith("window:"));
                Assert.Contains("Online", shown);
                // The upload names the file by its device folder and file name, and its body is
                // the file's content.
                Assert.Equal("RM-820_059P7Q0_1232.5957.1308.0001_004401811111118/x_0001.bin=x-file", received);
            }
        }

        [Fact]
        public void StartReturnsMinusOneWhileTheSessionMutexIsHeld()
        {
            using (ProgramRun run = new ProgramRun("Normal"))
            {
                // While the session mutex is held, the program exits -1 and shows nothing else.
                Assert.Equal(new[] { "exit=-1" }, run.Run("mutex-held"));
            }
        }
    }
}
