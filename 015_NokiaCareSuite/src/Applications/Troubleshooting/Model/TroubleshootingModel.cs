using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EnviraCL;
using Nokia.CareSuite.Applications.Troubleshooting.Properties;

namespace Nokia.CareSuite.Applications.Troubleshooting.Model
{
    /// <summary>
    /// Runs log deletion and zip generation on worker threads and reports each result through a
    /// completion event.
    /// </summary>
    internal sealed class TroubleshootingModel : ITroubleshootingModel
    {
        private readonly EnvironmentInfo environmentInfo;

        /// <summary>
        /// Occurs when the <see cref="EnvironmentInfo.DeleteLogFiles"/> operation has completed.
        /// </summary>
        public event EventHandler<DeleteLogsCompletedEventArgs> DeleteLogsCompleted;

        /// <summary>
        /// Occurs when the <see cref="EnvironmentInfo.CreateZipFile"/> operation has completed.
        /// </summary>
        public event EventHandler<GenerateLogsCompletedEventArgs> GenerateLogsCompleted;

        /// <summary>
        /// Initializes a new instance of the <see cref="TroubleshootingModel"/> class.
        /// </summary>
        public TroubleshootingModel()
        {
            environmentInfo = new EnvironmentInfo();
            FileList = new List<string>();
        }

        /// <summary>
        /// Gets the zip file name.
        /// </summary>
        /// <value>
        /// Returns an empty <see cref="string"/> if no zip file is available.
        /// </value>
        public string ZipFileName { get; private set; }

        /// <summary>
        /// Gets the file list.
        /// </summary>
        /// <value>
        /// Returns an empty <see cref="List{T}"/> if no zip file is available.
        /// </value>
        public List<string> FileList { get; private set; }

        /// <summary>
        /// Starts an asynchronous operation that calls <see cref="EnvironmentInfo.DeleteLogFiles"/>.
        /// </summary>
        /// <param name="systemHelper">
        /// A <see cref="ISystemHelper"/> instance to call <see cref="ISystemHelper.QueueUserWorkItem"/> on.
        /// </param>
        /// <param name="applicationName">
        /// A <see cref="string"/> specifying name of the application for log files are to be deleted.
        /// </param>
        public void DeleteLogFilesAsync(ISystemHelper systemHelper, string applicationName)
        {
            // The event is raised on the worker thread, so handlers must marshal to the UI thread
            // themselves.
            systemHelper.QueueUserWorkItem(o =>
            {
                Exception error = null;
                ICollection fileList = null;

                try
                {
                    EnvironmentInfo.AppName appName;
                    var applicationSelected = TryParseApplicationName(applicationName, out appName);
                    if (!applicationSelected)
                    {
                        throw new InvalidOperationException(Resources.NoApplicationSelectedText);
                    }

                    fileList = environmentInfo.DeleteLogFiles(appName);
                }
                catch (Exception e)
                {
                    error = e;
                }
                finally
                {
                    // Raised from finally so the event fires for every run, with a null file list
                    // when deletion failed.
                    OnDeleteLogsCompleted(new DeleteLogsCompletedEventArgs { FileList = fileList, Error = error });
                }
            });
        }

        /// <summary>
        /// Starts an asynchronous operation that calls <see cref="EnvironmentInfo.CreateZipFile"/>.
        /// </summary>
        /// <param name="interval">
        /// An <see cref="Int32"/> specifying the timeframe in <see cref="EnvironmentInfo.TimeSelection.LastMinutes"/>.
        /// </param>
        /// <param name="systemHelper">
        /// A <see cref="ISystemHelper"/> instance to call <see cref="ISystemHelper.QueueUserWorkItem"/> on.
        /// </param>
        /// <param name="applicationName">
        /// A <see cref="string"/> specifying name of the application for log files are to be generated.
        /// </param>
        public void GenerateLogsAsync(int interval, ISystemHelper systemHelper, string applicationName)
        {
            systemHelper.QueueUserWorkItem(state =>
            {
                Exception error = null;

                try
                {
                    // Cleared first so a failed or repeated run never leaves entries from an
                    // earlier archive.
                    FileList.Clear();

                    EnvironmentInfo.AppName appName;
                    // An unknown or placeholder name aborts the run through the catch with an
                    // error in the event.
                    var applicationSelected = TryParseApplicationName(applicationName, out appName);
                    if (!applicationSelected)
                    {
                        throw new InvalidOperationException(Resources.NoApplicationSelectedText);
                    }

                    ZipFileName = environmentInfo.CreateZipFile(appName, EnvironmentInfo.TimeSelection.LastMinutes, interval);

                    var fileList = environmentInfo.GetZipFileList(ZipFileName);
                    foreach (var fileName in fileList)
                    {
                        // Entries that are not strings are added as null.
                        FileList.Add(fileName as string);
                    }
                }
                catch (Exception e)
                {
                    // Resets both properties so a failed run reports no archive rather than the
                    // previous one.
                    ZipFileName = string.Empty;
                    FileList.Clear();
                    error = e;
                }
                finally
                {
                    // Passes the live FileList, not a copy, so handlers share the list the next
                    // run will clear.
                    OnGenerateLogsCompleted(new GenerateLogsCompletedEventArgs { ZipFileName = ZipFileName, FileList = FileList, Error = error });
                }
            });
        }

        /// <summary>
        /// Gets currently installed applications.
        /// </summary>
        /// <returns>
        /// Returns an array of <see cref="string"/>.
        /// </returns>
        public string[] GetInstalledApplications()
        {
            // Reading stops at the first null or empty name, so names after a gap are not listed.
            var applications = environmentInfo.installedProducts().TakeWhile(applicationName => !string.IsNullOrEmpty(applicationName)).ToArray();
            if (applications.Length == 0)
            {
                // An empty result is replaced by the placeholder text, which
                // TryParseApplicationName rejects.
                return new[] { Resources.NoApplicationInstalledText };
            }

            return applications;
        }

        private static bool TryParseApplicationName(string applicationName, out EnvironmentInfo.AppName appName)
        {
            // The placeholder comparison ignores case so it matches however the view echoes it
            // back.
            if (string.Equals(Resources.NoApplicationInstalledText, applicationName, StringComparison.OrdinalIgnoreCase))
            {
                appName = default(EnvironmentInfo.AppName);
                return false;
            }

            // Parsing ignores case; a name that matches no AppName member returns false.
            return Enum.TryParse(applicationName, true, out appName);
        }

        /// <summary>
        /// Raises the <see cref="DeleteLogsCompleted" /> event.
        /// </summary>
        private void OnDeleteLogsCompleted(DeleteLogsCompletedEventArgs e)
        {
            var handler = DeleteLogsCompleted;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Raises the <see cref="GenerateLogsCompleted" /> event.
        /// </summary>
        private void OnGenerateLogsCompleted(GenerateLogsCompletedEventArgs e)
        {
            var handler = GenerateLogsCompleted;
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}
