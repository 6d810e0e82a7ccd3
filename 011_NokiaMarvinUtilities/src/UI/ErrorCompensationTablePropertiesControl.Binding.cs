namespace Nokia.Marvin.Utilities.UI
{
    using System;
    using System.Reflection;
    using System.Windows.Forms;

    /// <summary>
    /// User Control tp Show / Edit the Source and Module Properties.
    /// </summary>
    public partial class ErrorCompensationTablePropertiesControl
    {
        #region Event Handlers

        private EventHandler ValueChangedEventHandler;

        /// <summary>
        /// Event to Let source know, The data of one of the edited Textbox has been changed.
        /// </summary>
        public event EventHandler ValueChanged
        {
            add
            {
                this.ValueChangedEventHandler = (EventHandler)Delegate.Combine(this.ValueChangedEventHandler, value);
            }

            remove
            {
                this.ValueChangedEventHandler = (EventHandler)Delegate.Remove(this.ValueChangedEventHandler, value);
            }
        }

        #endregion

        #region Event Method

        private void tbModuleCode_TextChanged(object sender, EventArgs e)
        {
            this.SetValue(this.DataObject, "ModuleCode", this.tbModuleCode.Text);
            // Subscribers receive null as the EventArgs, not EventArgs.Empty.
            this.ValueChangedEventHandler(this, null);
        }

        private void tbAdapterId_TextChanged(object sender, EventArgs e)
        {
            this.SetValue(this.DataObject, "AdapterId", this.tbAdapterId.Text);
            this.ValueChangedEventHandler(this, null);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Module Code of Source. e.g. ADM:40 Bldg:300 Floor:0 Comp:8
        /// </summary>
        public string ModuleCode
        {
            get
            {
                return this.tbModuleCode.Text;
            }

            set
            {
                this.tbModuleCode.Text = value;
            }
        }

        /// <summary>
        /// Adapter Id, e.g. COM1
        /// </summary>
        public string AdapterId
        {
            get
            {
                return this.tbAdapterId.Text;
            }

            set
            {
                this.tbAdapterId.Text = value;
            }
        }

        /// <summary>
        /// Get or Set the Data Object. The ErrorCompensationTablePropertiesControl use reflection to get the ModuleCode and AdapterId Value.
        /// </summary>
        public object DataObject
        {
            // The getter is private, so callers can replace the bound object but cannot read it
            // back through this control.
            private get
            {
                return this.dataObject;
            }

            set
            {
                // dataObject is assigned before the boxes are filled. Each fill that changes the text
                // raises TextChanged, which writes the shown text back into the object and raises
                // ValueChanged.
                this.dataObject = value;

                if (this.dataObject == null)
                {
                    this.tbAdapterId.Text = this.tbModuleCode.Text = string.Empty;
                    this.Enabled = false;
                }
                else
                {
                    // Properties are matched by exact, case-sensitive name. A missing ModuleCode
                    // or AdapterId leaves that box unchanged, and a non-string value shows as
                    // empty text.
                    PropertyInfo[] pis = this.dataObject.GetType().GetProperties();

                    foreach (PropertyInfo pi in pis)
                    {
                        if (pi.Name == "ModuleCode")
                        {
                            this.tbModuleCode.Text = pi.GetValue(this.dataObject, null) as string;
                        }
                        else if (pi.Name == "AdapterId")
                        {
                            this.tbAdapterId.Text = pi.GetValue(this.dataObject, null) as string;
                        }
                    }

                    this.Enabled = true;
                }
            }
        }

        #endregion

        #region Help Method

        private void SetValue(object obj, string property, string val)
        {
            // Edits made while no object is bound only change the text box.
            if (this.DataObject == null)
            {
                return;
            }

            PropertyInfo[] pis = obj.GetType().GetProperties();
            foreach (PropertyInfo pi in pis)
            {
                // Only the first property with a matching name is written. The value is always a
                // string, so PropertyInfo.SetValue throws if that property cannot take a string.
                if (pi.Name == property)
                {
                    pi.SetValue(this.dataObject, val, null);
                    return;
                }
            }
        }
        #endregion
    }
}
