using System;
using System.Linq;
using Nokia.CareSuite.Applications.Troubleshooting.Model;
using Nokia.CareSuite.Applications.Troubleshooting.Properties;

namespace Nokia.CareSuite.Applications.Troubleshooting
{
    /// <summary>
    /// Passes the view's requests to the model and shows each result in the view. The model's
    /// completion events come on a worker thread; the view marshals them to the UI thread.
    /// </summary>
    internal sealed class TroubleshootingPresenter
    {
        private readonly ITroubleshootingView view;
        private readonly ITroubleshootingModel model;

        /// <summary>
        /// Initializes a new instance of the <see cref="TroubleshootingPresenter"/> class.
        /// </summary>
        public TroubleshootingPresenter(ITroubleshootingView view, ITroubleshootingModel model)
        {
            this.view = view;
            this.model = model;

            model.GenerateLogsCompleted += HandleGenerateLogsCompleted;
            model.DeleteLogsCompleted += HandleDeleteLogsCompleted;
        }

        public void OnViewLoaded()
        {
            view.SetInstalledApplications(model.GetInstalledApplications());
            view.SetLocation(model.ZipFileName);
        }

        public void OnGenerateButtonClick(int hours)
        {
            view.SetBusyState(true, true);
            view.SetFileList(string.Empty);

            // The view asks for hours, the model takes the period in minutes.
            model.GenerateLogsAsync(hours * 60, new SystemHelper(), view.SelectedApplication);
        }

        public void OnOpenLocationButtonClick()
        {
            view.ShowLocation(model.ZipFileName);
        }

        public void OnCopyFileListClick()
        {
            if (model.FileList.Count > 0)
            {
                view.CopyToClipboard(string.Join(Environment.NewLine, model.FileList));
            }
        }

        public void OnCloseButtonClicked()
        {
            view.Close();
        }

        public void DeleteLogFiles(ISystemHelper systemHelper)
        {
            view.SetBusyState(true, false);
            model.DeleteLogFilesAsync(systemHelper, view.SelectedApplication);
        }

        private void HandleGenerateLogsCompleted(object sender, GenerateLogsCompletedEventArgs e)
        {
            // The copy link comes back only when there is a new file list to copy.
            view.SetBusyState(false, e.Error == null);
            view.SetLocation(e.ZipFileName);
            view.SetFileList(e.Error == null ? string.Join(Environment.NewLine, e.FileList) : e.Error.Message);
        }

        private void HandleDeleteLogsCompleted(object sender, DeleteLogsCompletedEventArgs e)
        {
            view.SetBusyState(false, false);
            view.SetLocation(model.ZipFileName);
            view.SetFileList(e.Error == null
                ? Resources.LogFilesDeletedText + Environment.NewLine + string.Join(Environment.NewLine, e.FileList.Cast<object>())
                : e.Error.Message);
        }
    }
}
