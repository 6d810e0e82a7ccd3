namespace Nokia.Marvin.Utilities
{
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// Dialog to create a compressed profile (.OflPro) of the station's configuration folder. It
    /// shows each file while it is packed and closes with OK when the profile was written, with
    /// Abort when compressing failed.
    /// </summary>
    public partial class MarvinProfilerForm
    {
        private string marvinConfigPath;

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="MarvinProfilerForm"/> class.
        /// </summary>
        /// <param name="marvinConfigPath">The marvin config path the profile is made of.</param>
        public MarvinProfilerForm(string marvinConfigPath)
        {
            this.InitializeComponent();
            this.marvinConfigPath = marvinConfigPath;
            this.lblConfiguration.Text = "Configuration : " + marvinConfigPath;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Shows the file being packed.
        /// </summary>
        /// <param name="path">The file path.</param>
        public void UpdateStatus(string path)
        {
            this.lblStatus.Text = "Compressing : " + path;
            this.lblStatus.Refresh();
        }

        /// <summary>
        /// Closes the dialog with the result of the compression.
        /// </summary>
        /// <param name="success">if set to <c>true</c> the profile was written.</param>
        public void FormClose(bool success)
        {
            this.DialogResult = success ? DialogResult.OK : DialogResult.Abort;
            this.Close();
        }

        #endregion

        #region Event Method

        private void btnCreate_Click(object sender, EventArgs e)
        {
            // A profiler serves one CompressProfile call only, so each run gets a new one.
            MarvinProfiler profiler = new MarvinProfiler(this.marvinConfigPath);
            this.Cursor = Cursors.WaitCursor;
            profiler.CompressProfile(
                this.tbProfileName.Text,
                this.cbDrivers.Checked,
                this.cbProductApi.Checked,
                this.cbTaRelease.Checked,
                this.cbEepCfgFiles.Checked,
                this.cbOflFile.Checked,
                this.cbLcFile.Checked,
                this.cbTestExecutive.Checked,
                this.cbTestplan.Checked,
                this);
            this.Cursor = Cursors.Default;
        }

        #endregion
    }
}
