namespace Nokia.Marvin.Utilities
{
    using System;

    /// <summary>
    /// Configuration Key Table Item
    /// </summary>
    [Serializable]
    public class ConfigKeyTableItem
    {
        /// <summary>
        /// The configuration key.
        /// </summary>
        private string configKey;

        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigKeyTableItem"/> class.
        /// </summary>
        public ConfigKeyTableItem()
        {
        }

        #endregion

        #region public properties

        /// <summary>
        /// Gets or sets the configuration key, unique within a <see cref="ConfigKeyTable" /> unless empty.
        /// </summary>
        /// <value>The configuration key.</value>
        [System.ComponentModel.DisplayName("Config key")]
        [System.ComponentModel.Description("The Config key.")]
        [System.ComponentModel.Category("Config key table item")]
        public string ConfigKey
        {
            get
            {
                return this.configKey;
            }

            set
            {
                this.configKey = value;
            }
        }

        #endregion
    }
}
