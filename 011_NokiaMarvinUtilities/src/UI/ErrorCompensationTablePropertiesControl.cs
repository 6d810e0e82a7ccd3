/*
 * Builds a small WinForms control whose two text boxes show and edit the AdapterId and ModuleCode
 * properties of a data object, read and written by reflection. The constructor lays out the boxes,
 * wires each TextChanged to write the text back into the object and raise ValueChanged, then
 * starts with no object. Dispose releases the component container before the base control.
 */
namespace Nokia.Marvin.Utilities.UI
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Reflection;
    using System.Windows.Forms;

    /// <summary>
    /// User Control tp Show / Edit the Source and Module Properties.
    /// </summary>
    public partial class ErrorCompensationTablePropertiesControl : UserControl
    {
        private IContainer components = null;
        /// <summary>
        /// Object being edited; while null, the control stays disabled and SetValue writes nothing.
        /// </summary>
        private object dataObject;
        private TextBox tbAdapterId;
        private TextBox tbModuleCode;
        private Label label1;
        private Label label2;

        #region Constructor and Methods

        /// <summary>
        /// Intializes an Instance Of ErrorCompensationTablePropertiesControl
        /// </summary>
        public ErrorCompensationTablePropertiesControl()
        {
            this.InitializeComponent();
            this.tbAdapterId.TextChanged += new EventHandler(this.tbAdapterId_TextChanged);
            this.tbModuleCode.TextChanged += new EventHandler(this.tbModuleCode_TextChanged);
            // The TextChanged handlers invoke the delegate directly, so this empty handler keeps
            // it from being null.
            this.ValueChanged += (e, i) => { };
            // A null object clears both boxes and disables the control until a real object is
            // assigned.
            this.DataObject = null;
        }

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
            this.tbAdapterId = new System.Windows.Forms.TextBox();
            this.tbModuleCode = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            //
            // tbAdapterId
            //
            this.tbAdapterId.Location = new System.Drawing.Point(1, 17);
            this.tbAdapterId.Name = "tbAdapterId";
            this.tbAdapterId.Size = new System.Drawing.Size(134, 20);
            this.tbAdapterId.TabIndex = 0;
            //
            // tbModuleCode
            //
            this.tbModuleCode.Location = new System.Drawing.Point(140, 17);
            this.tbModuleCode.Name = "tbModuleCode";
            this.tbModuleCode.Size = new System.Drawing.Size(134, 20);
            this.tbModuleCode.TabIndex = 1;
            //
            // label1
            //
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(3, 2);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(62, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "Adapter Id :";
            //
            // label2
            //
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(140, 2);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(75, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Module code :";
            //
            // ErrorCompensationTablePropertiesControl
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.tbModuleCode);
            this.Controls.Add(this.tbAdapterId);
            this.Name = "ErrorCompensationTablePropertiesControl";
            this.Size = new System.Drawing.Size(276, 40);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
