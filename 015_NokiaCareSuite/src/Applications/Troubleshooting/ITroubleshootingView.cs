namespace Nokia.CareSuite.Applications.Troubleshooting
{
    internal interface ITroubleshootingView
    {
        string SelectedApplication { get; }

        void SetInstalledApplications(string[] installedApplications);

        /// <summary>
        /// The second flag tells whether the copy to clipboard action is disabled along with the
        /// rest.
        /// </summary>
        void SetBusyState(bool busyState, bool includeCopyToClipBoard);

        void SetLocation(string location);

        /// <summary>
        /// Takes the files as one preformatted string rather than a list.
        /// </summary>
        void SetFileList(string fileList);

        void ShowLocation(string location);

        void CopyToClipboard(string text);

        void Close();
    }
}
