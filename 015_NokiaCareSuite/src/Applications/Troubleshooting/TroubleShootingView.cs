/*
 * A Windows Forms dialog that lets the user pick an installed application and a period in hours,
 * then asks a presenter to gather log files into a zip package. It shows where the package went
 * and which files it holds, opens that location in Explorer and copies the file list to the
 * clipboard. The constructor builds the controls, then creates the model and the presenter,
 * passing itself so the presenter drives it through ITroubleshootingView. User events go to the
 * presenter, and the view's setters re-run themselves on the UI thread through Invoke when called
 * from another thread.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Nokia.CareSuite.Applications.Troubleshooting.Model;
using Nokia.CareSuite.Applications.Troubleshooting.Properties;
using Nokia.CareSuite.PlugIns.Troubleshooting.Controls;
using Nokia.CareSuite.UI.Controls;

namespace Nokia.CareSuite.Applications.Troubleshooting
{
    #region Interfaces

    /// <summary>
    /// Interface for troubleshooting view which user controls Troubleshooting.
    /// </summary>
    public interface ITroubleshootingView : IEnviTestView
    {
        /// <summary>
        /// Sets the location for gathered files.
        /// </summary>
        /// <param name="location">Location where gathered files are stored.</param>
        void SetLocation(string location);

        /// <summary>
        /// Sets the file list.
        /// </summary>
        /// <param name="fileList">List of all gathered files.</param>
        void SetFileList(string fileList);

        /// <summary>
        /// Shows the location.
        /// </summary>
        /// <param name="location">Location which should be shown.</param>
        void ShowLocation(string location);

        /// <summary>
        /// Copies to clipboard the specified text.
        /// </summary>
        void CopyToClipboard(string text);

        /// <summary>
        /// Gets the application selected for the package.
        /// </summary>
        string SelectedApplication { get; }

        /// <summary>
        /// Sets the installed applications.
        /// </summary>
        /// <param name="installedApplications">The installed applications.</param>
        void SetInstalledApplications(string[] installedApplications);

        /// <summary>
        /// Closes the main view
        /// </summary>
        void Close();
    }

    #endregion

    /// <summary>
    ///   Description of TroubleshootingView.
    /// </summary>
    public sealed class TroubleshootingView : CareSuiteForm, ITroubleshootingView
    {
        private IContainer components;
        private CareSuiteButtonPanel careSuiteButtonPanel1;
        private Panel panel1;
        private CareSuiteButton closeButton;
        private CareSuiteButton openLocationButton;
        private CareSuiteButton generateButton;
        private FlatTextBox locationTextBox;
        private FlatTextBox filesTextBox;
        private LinkLabel copyToClipboardLinkLabel;
        private Label infoLabel;
        private PictureBox busyPictureBox;
        private NumericUpDown numericUpDown;
        private Label periodInfoLabel;
        private Label infoLabel3;
        private Label infoLabel2;
        private CareSuiteButton btnDeleteLogFiles;
        private ComboBox cmbApplications;
        private Label label1;

        /// <summary>
        /// Created once in the constructor; every button, link and load event is handed to it.
        /// </summary>
        private readonly TroubleshootingPresenter presenter;

        /// <summary>
        /// Initializes a new instance of the <see cref="TroubleshootingView"/> class.
        /// Main view for troubleshooting. Contains all GUI methods.
        /// </summary>
        public TroubleshootingView()
        {
            // Controls are built first so they exist before the presenter, which holds this view,
            // is constructed.
            InitializeComponent();
            ITroubleshootingModel troubleshootingModel = new TroubleshootingModel();
            presenter = new TroubleshootingPresenter(this, troubleshootingModel);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The period box steps by 24 from a default of 24 up to 9999, with the default minimum of
        /// 0. The busy image starts hidden and the copy link starts disabled.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(TroubleshootingView));
            careSuiteButtonPanel1 = new CareSuiteButtonPanel();
            btnDeleteLogFiles = new CareSuiteButton();
            numericUpDown = new NumericUpDown();
            periodInfoLabel = new Label();
            generateButton = new CareSuiteButton();
            closeButton = new CareSuiteButton();
            busyPictureBox = new PictureBox();
            openLocationButton = new CareSuiteButton();
            panel1 = new Panel();
            label1 = new Label();
            cmbApplications = new ComboBox();
            infoLabel3 = new Label();
            infoLabel2 = new Label();
            copyToClipboardLinkLabel = new LinkLabel();
            infoLabel = new Label();
            filesTextBox = new FlatTextBox();
            locationTextBox = new FlatTextBox();
            careSuiteButtonPanel1.SuspendLayout();
            ((ISupportInitialize)numericUpDown).BeginInit();
            ((ISupportInitialize)busyPictureBox).BeginInit();
            panel1.SuspendLayout();
            SuspendLayout();
            // 
            // careSuiteButtonPanel1
            // 
            careSuiteButtonPanel1.Controls.Add(btnDeleteLogFiles);
            careSuiteButtonPanel1.Controls.Add(numericUpDown);
            careSuiteButtonPanel1.Controls.Add(periodInfoLabel);
            careSuiteButtonPanel1.Controls.Add(generateButton);
            careSuiteButtonPanel1.Controls.Add(closeButton);
            careSuiteButtonPanel1.Dock = DockStyle.Bottom;
            careSuiteButtonPanel1.Location = new Point(0, 316);
            careSuiteButtonPanel1.Name = "careSuiteButtonPanel1";
            careSuiteButtonPanel1.Size = new Size(606, 58);
            careSuiteButtonPanel1.TabIndex = 0;
            // 
            // btnDeleteLogFiles
            // 
            btnDeleteLogFiles.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnDeleteLogFiles.BackColor = Color.Transparent;
            btnDeleteLogFiles.ImageDocked = true;
            btnDeleteLogFiles.Location = new Point(294, 11);
            btnDeleteLogFiles.Name = "btnDeleteLogFiles";
            btnDeleteLogFiles.Size = new Size(110, 35);
            btnDeleteLogFiles.TabIndex = 10;
            btnDeleteLogFiles.Text = "&Delete log files";
            btnDeleteLogFiles.UseVisualStyleBackColor = true;
            btnDeleteLogFiles.Click += new EventHandler(OnDeleteLogFilesClick);
            // 
            // numericUpDown
            // 
            numericUpDown.Increment = new decimal(new int[] { 24, 0, 0, 0 });
            numericUpDown.Location = new Point(238, 20);
            numericUpDown.Maximum = new decimal(new int[] { 9999, 0, 0, 0 });
            numericUpDown.Name = "numericUpDown";
            numericUpDown.Size = new Size(44, 20);
            numericUpDown.TabIndex = 0;
            numericUpDown.Value = new decimal(new int[] { 24, 0, 0, 0 });
            // 
            // periodInfoLabel
            // 
            periodInfoLabel.AutoSize = true;
            periodInfoLabel.BackColor = Color.Transparent;
            periodInfoLabel.Location = new Point(14, 22);
            periodInfoLabel.Name = "periodInfoLabel";
            periodInfoLabel.Size = new Size(218, 13);
            periodInfoLabel.TabIndex = 9;
            periodInfoLabel.Text = "Enter log file period to be gathered (in hours):";
            // 
            // generateButton
            // 
            generateButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            generateButton.BackColor = Color.Transparent;
            generateButton.ImageDocked = true;
            generateButton.Location = new Point(410, 11);
            generateButton.Name = "generateButton";
            generateButton.Size = new Size(89, 35);
            generateButton.TabIndex = 1;
            generateButton.Text = "&Generate";
            generateButton.UseVisualStyleBackColor = true;
            generateButton.Click += new EventHandler(HandleGenerateButtonClick);
            // 
            // closeButton
            // 
            closeButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            closeButton.BackColor = Color.Transparent;
            closeButton.ImageDocked = true;
            closeButton.Location = new Point(505, 11);
            closeButton.Name = "closeButton";
            closeButton.Size = new Size(89, 35);
            closeButton.TabIndex = 2;
            closeButton.Text = "&Close";
            closeButton.UseVisualStyleBackColor = true;
            closeButton.Click += new EventHandler(HandleCloseButtonClick);
            // 
            // busyPictureBox
            // 
            busyPictureBox.BackColor = Color.Transparent;
            busyPictureBox.ErrorImage = null;
            busyPictureBox.Image = Resources.Busy;
            busyPictureBox.InitialImage = null;
            busyPictureBox.Location = new Point(499, 12);
            busyPictureBox.Name = "busyPictureBox";
            busyPictureBox.Size = new Size(95, 59);
            busyPictureBox.SizeMode = PictureBoxSizeMode.Zoom;
            busyPictureBox.TabIndex = 7;
            busyPictureBox.TabStop = false;
            busyPictureBox.Visible = false;
            // 
            // openLocationButton
            // 
            openLocationButton.BackColor = Color.Transparent;
            openLocationButton.ImageDocked = true;
            openLocationButton.Location = new Point(492, 102);
            openLocationButton.Name = "openLocationButton";
            openLocationButton.Size = new Size(106, 35);
            openLocationButton.TabIndex = 1;
            openLocationButton.Text = "&Open location";
            openLocationButton.UseVisualStyleBackColor = true;
            openLocationButton.Click += new EventHandler(HandleOpenLocationButtonClick);
            // 
            // panel1
            // 
            panel1.Controls.Add(label1);
            panel1.Controls.Add(cmbApplications);
            panel1.Controls.Add(infoLabel3);
            panel1.Controls.Add(infoLabel2);
            panel1.Controls.Add(busyPictureBox);
            panel1.Controls.Add(copyToClipboardLinkLabel);
            panel1.Controls.Add(infoLabel);
            panel1.Controls.Add(filesTextBox);
            panel1.Controls.Add(locationTextBox);
            panel1.Controls.Add(openLocationButton);
            panel1.Dock = DockStyle.Fill;
            panel1.Location = new Point(0, 0);
            panel1.Name = "panel1";
            panel1.Padding = new Padding(8, 8, 8, 32);
            panel1.Size = new Size(606, 316);
            panel1.TabIndex = 2;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(11, 77);
            label1.Name = "label1";
            label1.Size = new Size(133, 13);
            label1.TabIndex = 10;
            label1.Text = "Generate zip package for: ";
            // 
            // cmbApplications
            // 
            cmbApplications.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbApplications.FormattingEnabled = true;
            cmbApplications.Location = new Point(147, 74);
            cmbApplications.Name = "cmbApplications";
            cmbApplications.Size = new Size(121, 21);
            cmbApplications.TabIndex = 9;
            // 
            // infoLabel3
            // 
            infoLabel3.AutoSize = true;
            infoLabel3.Location = new Point(11, 48);
            infoLabel3.Name = "infoLabel3";
            infoLabel3.Size = new Size(373, 13);
            infoLabel3.TabIndex = 8;
            infoLabel3.Text = "Additional information or screenshots are also nice to have in failure situations.";
            // 
            // infoLabel2
            // 
            infoLabel2.AutoSize = true;
            infoLabel2.Location = new Point(11, 30);
            infoLabel2.Name = "infoLabel2";
            infoLabel2.Size = new Size(311, 13);
            infoLabel2.TabIndex = 7;
            infoLabel2.Text = "It is obligatory to create such a package when reporting an error.";
            // 
            // copyToClipboardLinkLabel
            // 
            copyToClipboardLinkLabel.AutoSize = true;
            copyToClipboardLinkLabel.Enabled = false;
            copyToClipboardLinkLabel.Location = new Point(400, 287);
            copyToClipboardLinkLabel.Name = "copyToClipboardLinkLabel";
            copyToClipboardLinkLabel.Size = new Size(182, 13);
            copyToClipboardLinkLabel.TabIndex = 3;
            copyToClipboardLinkLabel.TabStop = true;
            copyToClipboardLinkLabel.Text = "Copy list of gathered files to clipboard";
            copyToClipboardLinkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(HandleCopyFileListClick);
            // 
            // infoLabel
            // 
            infoLabel.AutoSize = true;
            infoLabel.Location = new Point(11, 12);
            infoLabel.Name = "infoLabel";
            infoLabel.Size = new Size(380, 13);
            infoLabel.TabIndex = 5;
            infoLabel.Text = "Generate zip package which gathers  all neccesary log files for troubleshooting.";
            // 
            // filesTextBox
            // 
            filesTextBox.Location = new Point(14, 143);
            filesTextBox.Multiline = true;
            filesTextBox.Name = "filesTextBox";
            filesTextBox.ReadOnly = true;
            filesTextBox.ScrollBars = ScrollBars.Vertical;
            filesTextBox.Size = new Size(582, 141);
            filesTextBox.TabIndex = 2;
            // 
            // locationTextBox
            // 
            locationTextBox.Location = new Point(14, 110);
            locationTextBox.Name = "locationTextBox";
            locationTextBox.ReadOnly = true;
            locationTextBox.Size = new Size(471, 20);
            locationTextBox.TabIndex = 0;
            // 
            // TroubleshootingView
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.White;
            ClientSize = new Size(606, 374);
            Controls.Add(panel1);
            Controls.Add(careSuiteButtonPanel1);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            Icon = (Icon)resources.GetObject("$this.Icon");
            KeyPreview = true;
            MaximizeBox = false;
            MinimizeBox = false;
            MinimumSize = new Size(200, 200);
            Name = "TroubleshootingView";
            SizeGripStyle = SizeGripStyle.Hide;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Troubleshooting";
            Load += new EventHandler(HandleTroubleshootingViewLoad);
            KeyDown += new KeyEventHandler(HandleKeyDown);
            careSuiteButtonPanel1.ResumeLayout(false);
            careSuiteButtonPanel1.PerformLayout();
            ((ISupportInitialize)numericUpDown).EndInit();
            ((ISupportInitialize)busyPictureBox).EndInit();
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            ResumeLayout(false);
        }

        /// <summary>
        /// Throws InvalidOperationException before the window handle exists. Returns null when
        /// nothing is selected.
        /// </summary>
        public string SelectedApplication
        {
            get
            {
                if (!IsHandleCreated)
                {
                    throw new InvalidOperationException();
                }

                if (InvokeRequired)
                {
                    string ret = default(string);
                    // Invoke blocks until the lambda has run on the UI thread, where
                    // InvokeRequired is false, so ret is filled in before it is returned.
                    Invoke(new Func<string>(() => ret = SelectedApplication));
                    return ret;
                }

                return (string)cmbApplications.SelectedItem;
            }
        }

        /// <summary>
        /// Sets the installed applications.
        /// </summary>
        /// <param name="installedApplications">The installed applications.</param>
        public void SetInstalledApplications(string[] installedApplications)
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(() => SetInstalledApplications(installedApplications)));
                return;
            }

            // Items are appended to any already in the list.
            cmbApplications.Items.AddRange(installedApplications);
            // Selects the first entry; with no items at all, setting index 0 throws
            // ArgumentOutOfRangeException.
            cmbApplications.SelectedIndex = 0;
        }

        /// <summary>
        /// Ignored while no handle exists. Busy disables the inputs and shows the busy image. The
        /// copy link changes only when includeCopyToClipBoard is true, so it stays disabled until a
        /// call passes true with busyState false.
        /// </summary>
        public void SetBusyState(bool busyState, bool includeCopyToClipBoard)
        {
            if (!IsHandleCreated)
            {
                return;
            }

            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(() => SetBusyState(busyState, includeCopyToClipBoard)));
                return;
            }

            openLocationButton.Enabled = !busyState;
            generateButton.Enabled = !busyState;
            if (includeCopyToClipBoard)
            {
                copyToClipboardLinkLabel.Enabled = !busyState;
            }
            numericUpDown.Enabled = !busyState;
            btnDeleteLogFiles.Enabled = !busyState;
            busyPictureBox.Visible = busyState;
        }

        #region ITroubleShootingView Members

        void ITroubleshootingView.SetLocation(string location)
        {
            if (InvokeRequired)
            {
                Invoke(new Action<string>(((ITroubleshootingView)this).SetLocation), location);
                return;
            }

            locationTextBox.Text = location;
            // Opening a location is possible only once a non-empty path is shown.
            openLocationButton.Enabled = !String.IsNullOrEmpty(location);
        }

        void ITroubleshootingView.SetFileList(string fileList)
        {
            if (InvokeRequired)
            {
                Invoke(new Action<string>(((ITroubleshootingView)this).SetFileList), fileList);
                return;
            }

            filesTextBox.Text = fileList;
        }

        void ITroubleshootingView.ShowLocation(string location)
        {
            if (InvokeRequired)
            {
                Invoke(new Action<string>(((ITroubleshootingView)this).ShowLocation), location);
                return;
            }

            // The /select switch makes Explorer open the containing folder with the given item
            // highlighted.
            Process.Start("explorer.exe ", "/select, " + location);
        }

        void ITroubleshootingView.CopyToClipboard(string text)
        {
            if (InvokeRequired)
            {
                Invoke(new Action<string>(((ITroubleshootingView)this).CopyToClipboard), text);
                return;
            }

            // Clipboard access must happen on the UI thread, which the Invoke above ensures;
            // SetText throws for null or empty text.
            Clipboard.SetText(text);
        }

        #endregion

        #region Event Handling

        private void HandleTroubleshootingViewLoad(object sender, EventArgs e)
        {
            presenter.OnViewLoaded();
        }

        private void HandleGenerateButtonClick(object sender, EventArgs e)
        {
            // Value is a decimal with no decimal places, so 48 becomes "48" and parses to 48
            // hours; 9999 fits an Int32. If parsing fails, both the value and the box fall back to
            // 24.
            if (!Int32.TryParse(numericUpDown.Value.ToString(), out var hoursToSubtract))
            {
                hoursToSubtract = 24;
                numericUpDown.Value = 24;
            }

            presenter.OnGenerateButtonClick(hoursToSubtract);
        }

        private void HandleOpenLocationButtonClick(object sender, EventArgs e)
        {
            presenter.OnOpenLocationButtonClick();
        }

        private void HandleCopyFileListClick(object sender, LinkLabelLinkClickedEventArgs e)
        {
            presenter.OnCopyFileListClick();
        }

        private void HandleCloseButtonClick(object sender, EventArgs e)
        {
            presenter.OnCloseButtonClicked();
        }

        /// <summary>
        /// Escape closes the dialog, which works because KeyPreview lets the form see keys before
        /// its focused control does.
        /// </summary>
        private void HandleKeyDown(object sender, KeyEventArgs e)
        {
            // escape
            if (e.KeyValue == (int)Keys.Escape)
            {
                Close();
            }
        }

        #endregion Event Handling

        private void OnDeleteLogFilesClick(object sender, EventArgs e)
        {
            // A new SystemHelper is created for each click and handed to the presenter.
            presenter.DeleteLogFiles(new SystemHelper());
        }

        /// <summary>
        /// Gives the presenter a way to close the form through the interface, without holding the
        /// Form type.
        /// </summary>
        void ITroubleshootingView.Close()
        {
            Close();
        }
    }
}
