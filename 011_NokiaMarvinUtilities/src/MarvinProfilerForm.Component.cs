/*
 * Declares the controls of a fixed, non-resizable dialog and lays them out: a profile file name
 * box, a configuration label, eight part check boxes that all start checked, a status label, and
 * Create and Cancel buttons. Enter triggers Create, handled by btnCreate_Click; Escape triggers
 * Cancel, which closes the dialog with DialogResult.Cancel.
 */
namespace Nokia.Marvin.Utilities
{
    using System.ComponentModel;
    using System.Windows.Forms;

    /// <summary>
    /// Dialog to create a compressed profile of the station's configuration folder.
    /// </summary>
    public partial class MarvinProfilerForm : Form
    {
        /// <summary>
        /// Stays null unless components are added to it; the controls themselves are disposed by
        /// the base form as its children.
        /// </summary>
        private IContainer components = null;
        private Label lblProfileName;
        private TextBox tbProfileName;
        private Label lblConfiguration;
        private GroupBox gbParts;
        private CheckBox cbDrivers;
        private CheckBox cbProductApi;
        private CheckBox cbTaRelease;
        private CheckBox cbEepCfgFiles;
        private CheckBox cbOflFile;
        private CheckBox cbLcFile;
        private CheckBox cbTestExecutive;
        private CheckBox cbTestplan;
        private Label lblStatus;
        private Button btnCreate;
        private Button btnCancel;

        #region Constructor and Methods

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">
        /// true if managed resources should be disposed; otherwise, false.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblProfileName = new System.Windows.Forms.Label();
            this.tbProfileName = new System.Windows.Forms.TextBox();
            this.lblConfiguration = new System.Windows.Forms.Label();
            this.gbParts = new System.Windows.Forms.GroupBox();
            this.cbDrivers = new System.Windows.Forms.CheckBox();
            this.cbProductApi = new System.Windows.Forms.CheckBox();
            this.cbTaRelease = new System.Windows.Forms.CheckBox();
            this.cbEepCfgFiles = new System.Windows.Forms.CheckBox();
            this.cbOflFile = new System.Windows.Forms.CheckBox();
            this.cbLcFile = new System.Windows.Forms.CheckBox();
            this.cbTestExecutive = new System.Windows.Forms.CheckBox();
            this.cbTestplan = new System.Windows.Forms.CheckBox();
            this.lblStatus = new System.Windows.Forms.Label();
            this.btnCreate = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.gbParts.SuspendLayout();
            this.SuspendLayout();
            //
            // lblProfileName
            //
            this.lblProfileName.AutoSize = true;
            this.lblProfileName.Location = new System.Drawing.Point(12, 15);
            this.lblProfileName.Name = "lblProfileName";
            this.lblProfileName.Size = new System.Drawing.Size(70, 13);
            this.lblProfileName.TabIndex = 0;
            this.lblProfileName.Text = "Profile file :";
            //
            // tbProfileName
            //
            this.tbProfileName.Location = new System.Drawing.Point(90, 12);
            this.tbProfileName.Name = "tbProfileName";
            this.tbProfileName.Size = new System.Drawing.Size(306, 20);
            this.tbProfileName.TabIndex = 1;
            //
            // lblConfiguration
            //
            this.lblConfiguration.AutoEllipsis = true;
            this.lblConfiguration.Location = new System.Drawing.Point(12, 42);
            this.lblConfiguration.Name = "lblConfiguration";
            this.lblConfiguration.Size = new System.Drawing.Size(384, 13);
            this.lblConfiguration.TabIndex = 3;
            //
            // gbParts
            //
            this.gbParts.Controls.Add(this.cbDrivers);
            this.gbParts.Controls.Add(this.cbProductApi);
            this.gbParts.Controls.Add(this.cbTaRelease);
            this.gbParts.Controls.Add(this.cbEepCfgFiles);
            this.gbParts.Controls.Add(this.cbOflFile);
            this.gbParts.Controls.Add(this.cbLcFile);
            this.gbParts.Controls.Add(this.cbTestExecutive);
            this.gbParts.Controls.Add(this.cbTestplan);
            this.gbParts.Location = new System.Drawing.Point(12, 62);
            this.gbParts.Name = "gbParts";
            this.gbParts.Size = new System.Drawing.Size(384, 122);
            this.gbParts.TabIndex = 4;
            this.gbParts.TabStop = false;
            this.gbParts.Text = "Parts of the profile";
            //
            // cbDrivers
            //
            this.cbDrivers.Checked = true;
            this.cbDrivers.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbDrivers.UseVisualStyleBackColor = true;
            this.cbDrivers.Location = new System.Drawing.Point(12, 20);
            this.cbDrivers.Name = "cbDrivers";
            this.cbDrivers.Size = new System.Drawing.Size(170, 20);
            this.cbDrivers.TabIndex = 0;
            this.cbDrivers.Text = "Drivers";
            //
            // cbProductApi
            //
            this.cbProductApi.Checked = true;
            this.cbProductApi.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbProductApi.UseVisualStyleBackColor = true;
            this.cbProductApi.Location = new System.Drawing.Point(12, 44);
            this.cbProductApi.Name = "cbProductApi";
            this.cbProductApi.Size = new System.Drawing.Size(170, 20);
            this.cbProductApi.TabIndex = 1;
            this.cbProductApi.Text = "Product API";
            //
            // cbTaRelease
            //
            this.cbTaRelease.Checked = true;
            this.cbTaRelease.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbTaRelease.UseVisualStyleBackColor = true;
            this.cbTaRelease.Location = new System.Drawing.Point(12, 68);
            this.cbTaRelease.Name = "cbTaRelease";
            this.cbTaRelease.Size = new System.Drawing.Size(170, 20);
            this.cbTaRelease.TabIndex = 2;
            this.cbTaRelease.Text = "TA release";
            //
            // cbEepCfgFiles
            //
            this.cbEepCfgFiles.Checked = true;
            this.cbEepCfgFiles.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbEepCfgFiles.UseVisualStyleBackColor = true;
            this.cbEepCfgFiles.Location = new System.Drawing.Point(12, 92);
            this.cbEepCfgFiles.Name = "cbEepCfgFiles";
            this.cbEepCfgFiles.Size = new System.Drawing.Size(170, 20);
            this.cbEepCfgFiles.TabIndex = 3;
            this.cbEepCfgFiles.Text = "EepCfg files";
            //
            // cbOflFile
            //
            this.cbOflFile.Checked = true;
            this.cbOflFile.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbOflFile.UseVisualStyleBackColor = true;
            this.cbOflFile.Location = new System.Drawing.Point(198, 20);
            this.cbOflFile.Name = "cbOflFile";
            this.cbOflFile.Size = new System.Drawing.Size(170, 20);
            this.cbOflFile.TabIndex = 4;
            this.cbOflFile.Text = "OFL file";
            //
            // cbLcFile
            //
            this.cbLcFile.Checked = true;
            this.cbLcFile.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbLcFile.UseVisualStyleBackColor = true;
            this.cbLcFile.Location = new System.Drawing.Point(198, 44);
            this.cbLcFile.Name = "cbLcFile";
            this.cbLcFile.Size = new System.Drawing.Size(170, 20);
            this.cbLcFile.TabIndex = 5;
            this.cbLcFile.Text = "LC file";
            //
            // cbTestExecutive
            //
            this.cbTestExecutive.Checked = true;
            this.cbTestExecutive.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbTestExecutive.UseVisualStyleBackColor = true;
            this.cbTestExecutive.Location = new System.Drawing.Point(198, 68);
            this.cbTestExecutive.Name = "cbTestExecutive";
            this.cbTestExecutive.Size = new System.Drawing.Size(170, 20);
            this.cbTestExecutive.TabIndex = 6;
            this.cbTestExecutive.Text = "Test executive";
            //
            // cbTestplan
            //
            this.cbTestplan.Checked = true;
            this.cbTestplan.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbTestplan.UseVisualStyleBackColor = true;
            this.cbTestplan.Location = new System.Drawing.Point(198, 92);
            this.cbTestplan.Name = "cbTestplan";
            this.cbTestplan.Size = new System.Drawing.Size(170, 20);
            this.cbTestplan.TabIndex = 7;
            this.cbTestplan.Text = "Test plan";
            //
            // lblStatus
            //
            this.lblStatus.AutoEllipsis = true;
            this.lblStatus.Location = new System.Drawing.Point(12, 194);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(384, 13);
            this.lblStatus.TabIndex = 5;
            //
            // btnCreate
            //
            this.btnCreate.UseVisualStyleBackColor = true;
            this.btnCreate.Click += new System.EventHandler(this.btnCreate_Click);
            this.btnCreate.Location = new System.Drawing.Point(240, 218);
            this.btnCreate.Name = "btnCreate";
            this.btnCreate.Size = new System.Drawing.Size(75, 23);
            this.btnCreate.TabIndex = 6;
            this.btnCreate.Text = "Create";
            //
            // btnCancel
            //
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Location = new System.Drawing.Point(321, 218);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 7;
            this.btnCancel.Text = "Cancel";
            //
            // MarvinProfilerForm
            //
            this.AcceptButton = this.btnCreate;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(408, 253);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnCreate);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.gbParts);
            this.Controls.Add(this.lblConfiguration);
            this.Controls.Add(this.tbProfileName);
            this.Controls.Add(this.lblProfileName);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MarvinProfilerForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Marvin Profiler";
            this.gbParts.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
