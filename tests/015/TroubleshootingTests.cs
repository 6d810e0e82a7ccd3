/*
 * Drives the troubleshooting presenter and model through a recording view. ENVIRACL_LOGS points at
 * a fresh temp folder whose subfolders are the applications and whose files are their logs.
 * Presenter actions hand their work to a system helper and report back through the view, which
 * sets Done when a file list is shown outside the busy state; that is how the tests wait.
 * InlineHelper runs the work on the calling thread, so model calls raise their completion events
 * before returning. Each test gets its own folder, and Dispose removes it together with any zip
 * the model made.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Nokia.CareSuite.Applications.Troubleshooting;
using Nokia.CareSuite.Applications.Troubleshooting.Model;
using Nokia.CareSuite.Applications.Troubleshooting.Properties;
using Xunit;

namespace Tests
{
    public class TroubleshootingTests : IDisposable
    {
        /// <summary>
        /// A new GUID per test instance keeps the log folders of different tests apart.
        /// </summary>
        private readonly string logs = Path.Combine(Path.GetTempPath(), "t015-" + Guid.NewGuid().ToString("N"));
        private readonly FakeView view = new FakeView();
        private readonly TroubleshootingModel model = new TroubleshootingModel();
        private readonly TroubleshootingPresenter presenter;

        public TroubleshootingTests()
        {
            Directory.CreateDirectory(logs);
            // Set before the presenter is built, and cleared again in Dispose.
            Environment.SetEnvironmentVariable("ENVIRACL_LOGS", logs);
            presenter = new TroubleshootingPresenter(view, model);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("ENVIRACL_LOGS", null);
            Directory.Delete(logs, true);
            // ZipFileName is empty when no archive was made or the last generate failed, so there
            // is nothing to delete.
            if (!string.IsNullOrEmpty(model.ZipFileName))
            {
                File.Delete(model.ZipFileName);
            }
        }

        [Fact]
        public void LoadedViewListsTheInstalledApplications()
        {
            Log("ProductSupportToolForStore", "a.log", 0);
            Log("MultiSoftwareUpdater", "b.log", 0);

            presenter.OnViewLoaded();

            // Applications are listed sorted by name, not in the order their folders were created.
            Assert.Equal(new[] { "MultiSoftwareUpdater", "ProductSupportToolForStore" }, view.Applications);
        }

        [Fact]
        public void GenerateZipsTheLogsOfTheLastHoursAndShowsThem()
        {
            // Log backdates each file by its hours plus one minute. These three are 1, 61 and 181
            // minutes old, so a 2-hour window of 120 minutes zips only the first two.
            Log("MultiSoftwareUpdater", "new.log", 0);
            Log("MultiSoftwareUpdater", Path.Combine("Fuse", "fuse.log"), 1);
            Log("MultiSoftwareUpdater", "old.log", 3);

            Generate(2);

            // Each entry is busyState then includeCopyToClipBoard: busy on, then busy off, with
            // the copy part enabled both times.
            Assert.Equal(new[] { "True True", "False True" }, view.BusyStates);
            using (var zip = ZipFile.OpenRead(view.Location))
            {
                // The Fuse file keeps its subfolder path, with a forward slash, inside the
                // archive.
                Assert.Equal(new[] { "Fuse/fuse.log", "new.log" }, zip.Entries.Select(e => e.FullName).OrderBy(n => n));
            }
            // The shown list is the model's list joined with newlines.
            Assert.Equal(string.Join(Environment.NewLine, model.FileList), view.FileList);
            Assert.Equal(2, model.FileList.Count);
        }

        [Fact]
        public void CopyPutsTheFileListOnTheClipboard()
        {
            Log("MultiSoftwareUpdater", "a.log", 0);
            Log("MultiSoftwareUpdater", "b.log", 0);
            Generate(24);

            presenter.OnCopyFileListClick();

            // The order of the clipboard lines isn't fixed, so they are sorted before comparing.
            Assert.Equal(new[] { "a.log", "b.log" }, view.Clipboard.Split(new[] { Environment.NewLine }, StringSplitOptions.None).OrderBy(n => n));
        }

        [Fact]
        public void OpenLocationShowsTheZipFile()
        {
            Log("MultiSoftwareUpdater", "a.log", 0);
            Generate(24);

            presenter.OnOpenLocationButtonClick();

            Assert.Equal(model.ZipFileName, view.ShownLocation);
            Assert.True(File.Exists(view.ShownLocation));
        }

        [Fact]
        public void DeleteLogFilesDeletesThemAndSaysSo()
        {
            // A 5-hour-old file is deleted regardless of age. The shown text is the deleted
            // message followed by each path on its own line.
            var file = Log("ProductSupportToolForStore", "a.log", 5);
            view.SelectedApplication = "ProductSupportToolForStore";

            // This uses the real SystemHelper, so the work runs off the test thread and the test
            // waits on Done.
            presenter.DeleteLogFiles(new SystemHelper());
            view.Done.Wait(10000);

            Assert.False(File.Exists(file));
            Assert.Equal(Resources.LogFilesDeletedText + Environment.NewLine + file, view.FileList);
            Assert.Equal(new[] { "True False", "False False" }, view.BusyStates);
        }

        [Fact]
        public void CloseClosesTheView()
        {
            presenter.OnCloseButtonClicked();

            Assert.True(view.Closed);
        }

        [Fact]
        public void WindowOpensWithTheApplicationsAndEscClosesIt()
        {
            Log("MultiSoftwareUpdater", "a.log", 0);
            var form = new TroubleshootingView();
            form.Show();
            // DoEvents lets the form's load handling fill the combo before the private field is
            // read.
            Application.DoEvents();
            var combo = (ComboBox)typeof(TroubleshootingView).GetField("cmbApplications", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
            Assert.Equal("MultiSoftwareUpdater", combo.SelectedItem);

            // HandleKeyDown is invoked directly with Escape, which must close and dispose the
            // form.
            typeof(TroubleshootingView).GetMethod("HandleKeyDown", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(form, new object[] { form, new KeyEventArgs(Keys.Escape) });

            Assert.True(form.IsDisposed);
        }

        [Fact]
        public void StartReturnsMinusOneWhileTheSessionMutexIsHeld()
        {
            var result = 0;
            using (var held = new ManualResetEventSlim())
            using (var release = new ManualResetEventSlim())
            {
                // A separate thread takes the named mutex and keeps it until released. Only the
                // thread that owns a mutex may release it, so the release also happens there.
                var holder = new Thread(() =>
                {
                    using (var mutex = new Mutex(true, "5f0c7a52-3b1e-4d8a-9c36-0e2d4b7f18a9"))
                    {
                        held.Set();
                        release.Wait();
                        mutex.ReleaseMutex();
                    }
                });
                holder.Start();
                held.Wait();
                // The entry point runs on an STA thread as Windows Forms requires. Making it a
                // background thread means a window it might open cannot keep the test process
                // alive.
                var start = new Thread(() => result = (int)typeof(TroubleshootingView).Assembly.EntryPoint.Invoke(null, null)) { IsBackground = true };
                start.SetApartmentState(ApartmentState.STA);
                start.Start();

                // A join within 15 seconds shows that start returned instead of running a window's
                // message loop.
                Assert.True(start.Join(15000), "the start opened a window");
                release.Set();
                holder.Join();
            }

            Assert.Equal(-1, result);
        }

        [Fact]
        public void WithNoApplicationInstalledThePlaceholderShowsAndGenerateFails()
        {
            // With no application folders, the list holds only the placeholder, which
            // SetInstalledApplications also selects.
            presenter.OnViewLoaded();
            Assert.Equal(new[] { Resources.NoApplicationInstalledText }, view.Applications);

            Generate(24);

            // Generating for the placeholder shows the no-selection text and no location, and
            // leaves the view out of the busy state.
            Assert.Equal(Resources.NoApplicationSelectedText, view.FileList);
            Assert.True(string.IsNullOrEmpty(view.Location));
            Assert.Equal("False False", view.BusyStates.Last());
        }

        [Fact]
        public void ModelReportsAnUnknownApplicationAndClearsTheEarlierArchive()
        {
            Log("MultiSoftwareUpdater", "a.log", 0);
            var results = new List<GenerateLogsCompletedEventArgs>();
            DeleteLogsCompletedEventArgs deleted = null;
            // FileList is copied when each event is raised, so every record keeps what was
            // reported at that moment.
            model.GenerateLogsCompleted += (s, e) => results.Add(new GenerateLogsCompletedEventArgs { ZipFileName = e.ZipFileName, FileList = e.FileList.ToList(), Error = e.Error });
            model.DeleteLogsCompleted += (s, e) => deleted = e;
            model.GenerateLogsAsync(60, new InlineHelper(), "MultiSoftwareUpdater");
            // The zip name is kept here because the failed generate below clears ZipFileName, and
            // Dispose would then leave this file behind.
            var zip = model.ZipFileName;

            // An unknown application name makes both generate and delete report
            // InvalidOperationException. Generate also reports an empty zip name and list, while
            // delete reports a null list.
            model.GenerateLogsAsync(60, new InlineHelper(), "Unknown");
            model.DeleteLogFilesAsync(new InlineHelper(), "Unknown");
            File.Delete(zip);

            Assert.Null(results[0].Error);
            Assert.IsType<InvalidOperationException>(results[1].Error);
            Assert.Equal(string.Empty, results[1].ZipFileName);
            Assert.Empty(results[1].FileList);
            Assert.IsType<InvalidOperationException>(deleted.Error);
            Assert.Null(deleted.FileList);
        }

        [Fact]
        public void ModelReportsAFailedZip()
        {
            GenerateLogsCompletedEventArgs result = null;
            model.GenerateLogsCompleted += (s, e) => result = e;

            // ApplicationLauncher has no folder under the logs root, so zipping fails with
            // DirectoryNotFoundException and the model resets its name and list.
            model.GenerateLogsAsync(60, new InlineHelper(), "ApplicationLauncher");

            Assert.IsType<DirectoryNotFoundException>(result.Error);
            Assert.Equal(string.Empty, model.ZipFileName);
            Assert.Empty(model.FileList);
        }

        private string Log(string application, string name, int hoursOld)
        {
            // Name may hold a subfolder, as with Fuse\fuse.log, so the file's own directory is
            // created first.
            var file = Path.Combine(logs, application, name);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, name);
            // The extra minute puts a file that is N hours old just inside a window longer than N
            // hours, and a zero-hour file still counts as recent.
            File.SetLastWriteTime(file, DateTime.Now.AddHours(-hoursOld).AddMinutes(-1));
            return file;
        }

        private void Generate(int hours)
        {
            // Loading the view first selects an application. Busy states are then cleared so only
            // the generate's own states are recorded.
            presenter.OnViewLoaded();
            view.BusyStates.Clear();
            presenter.OnGenerateButtonClick(hours);
            // Fails the test if the file list isn't shown outside the busy state within 10
            // seconds.
            Assert.True(view.Done.Wait(10000));
        }

        private sealed class InlineHelper : ISystemHelper
        {
            public void QueueUserWorkItem(WaitCallback waitCallback)
            {
                // Runs the callback at once on the calling thread, so model operations finish
                // before their Async call returns.
                waitCallback(null);
            }
        }

        private sealed class FakeView : ITroubleshootingView
        {
            /// <summary>
            /// Set only by SetFileList once busy has been turned off, which marks the end of an
            /// operation.
            /// </summary>
            public readonly ManualResetEventSlim Done = new ManualResetEventSlim();
            public readonly List<string> BusyStates = new List<string>();
            public string[] Applications;
            public string Location, FileList, ShownLocation, Clipboard;
            public bool Closed;
            private bool busy;

            public string SelectedApplication { get; set; }

            public void SetInstalledApplications(string[] installedApplications)
            {
                Applications = installedApplications;
                // Selects the first entry, so a generate that follows has an application, or the
                // placeholder when none is installed.
                SelectedApplication = installedApplications[0];
            }

            public void SetBusyState(bool busyState, bool includeCopyToClipBoard)
            {
                BusyStates.Add(busyState + " " + includeCopyToClipBoard);
                // Remembered so SetFileList can tell a final result from one shown while still
                // busy.
                busy = busyState;
            }

            public void SetLocation(string location) { Location = location; }

            public void SetFileList(string fileList)
            {
                // The presenter shows the result last, after leaving the busy state.
                FileList = fileList;
                if (!busy)
                {
                    Done.Set();
                }
            }

            public void ShowLocation(string location) { ShownLocation = location; }
            public void CopyToClipboard(string text) { Clipboard = text; }
            public void Close() { Closed = true; }
        }
    }
}
