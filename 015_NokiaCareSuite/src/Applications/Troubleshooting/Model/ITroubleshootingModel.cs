using System;
using System.Collections.Generic;

namespace Nokia.CareSuite.Applications.Troubleshooting.Model
{
    /// <summary>
    /// Raises its completion events from the thread that did the work, not necessarily the caller's
    /// thread.
    /// </summary>
    internal interface ITroubleshootingModel
    {
        /// <summary>
        /// Occurs when the <see cref="DeleteLogFilesAsync"/> operation has completed.
        /// </summary>
        event EventHandler<DeleteLogsCompletedEventArgs> DeleteLogsCompleted;

        /// <summary>
        /// Occurs when the <see cref="GenerateLogsAsync"/> operation has completed.
        /// </summary>
        event EventHandler<GenerateLogsCompletedEventArgs> GenerateLogsCompleted;

        /// <summary>
        /// Gets the zip file name.
        /// </summary>
        /// <value>
        /// Returns an empty <see cref="string"/> if no zip file is available.
        /// </value>
        string ZipFileName { get; }

        /// <summary>
        /// Gets the file list.
        /// </summary>
        /// <value>
        /// Returns an empty <see cref="List{T}"/> if no zip file is available.
        /// </value>
        List<string> FileList { get; }

        /// <summary>
        /// Starts an asynchronous operation that calls <see cref="EnviraCL.EnvironmentInfo.DeleteLogFiles"/>.
        /// </summary>
        /// <param name="systemHelper">
        /// A <see cref="ISystemHelper"/> instance to call <see cref="ISystemHelper.QueueUserWorkItem"/> on.
        /// </param>
        /// <param name="applicationName">
        /// A <see cref="string"/> specifying name of the application for log files are to be deleted.
        /// </param>
        void DeleteLogFilesAsync(ISystemHelper systemHelper, string applicationName);

        /// <summary>
        /// Starts an asynchronous operation that calls <see cref="EnviraCL.EnvironmentInfo.CreateZipFile"/>.
        /// </summary>
        /// <param name="interval">
        /// An <see cref="Int32"/> specifying the timeframe in <see cref="EnviraCL.EnvironmentInfo.TimeSelection.LastMinutes"/>.
        /// </param>
        /// <param name="systemHelper">
        /// A <see cref="ISystemHelper"/> instance to call <see cref="ISystemHelper.QueueUserWorkItem"/> on.
        /// </param>
        /// <param name="applicationName">
        /// A <see cref="string"/> specifying name of the application for log files are to be generated.
        /// </param>
        void GenerateLogsAsync(int interval, ISystemHelper systemHelper, string applicationName);

        /// <summary>
        /// Gets currently installed applications.
        /// </summary>
        /// <returns>
        /// Returns an array of <see cref="string"/>.
        /// </returns>
        string[] GetInstalledApplications();
    }
}
