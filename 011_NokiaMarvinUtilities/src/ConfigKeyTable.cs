namespace Nokia.Marvin.Utilities
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;

    /// <summary>
    /// Configuration Key Table
    /// </summary>
    [Serializable]
    [SuppressMessage(
        "Microsoft.Naming",
        "CA1710:IdentifiersShouldHaveCorrectSuffix",
        Justification = "Must be named this way because of existing solution.")]
    public class ConfigKeyTable : Collection<ConfigKeyTableItem>
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigKeyTable" /> class.
        /// </summary>
        public ConfigKeyTable()
        {
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Inserts the item.
        /// </summary>
        /// <param name="index">The index there the element shall be inserted.</param>
        /// <param name="item">Item to insert.</param>
        protected override void InsertItem(int index, ConfigKeyTableItem item)
        {
            // Entries with a null or empty key skip the check, so any number of keyless entries
            // may coexist.
            if ((item.ConfigKey != null) && (item.ConfigKey != string.Empty))
            {
                int combinationCount = this.ConfigKeyValueCombinationCount(index, item);
                if (combinationCount > 0)
                {
                    throw new InvalidOperationException("There is already a ConfigKey defined");
                }
            }

            base.InsertItem(index, item);
        }

        /// <summary>
        /// Sets the item.
        /// </summary>
        /// <param name="index">The index there the element shall be set.</param>
        /// <param name="item">Item to set</param>
        protected override void SetItem(int index, ConfigKeyTableItem item)
        {
            // Keeping the key of the replaced entry needs no check; counting here would find that
            // entry itself and throw.
            if (this[index].ConfigKey == item.ConfigKey)
            {
                base.SetItem(index, item);
            }
            else
            {
                // The new key differs from the key at index, so every match is another entry, and
                // any match rejects the replacement.
                int combinationCount = this.ConfigKeyValueCombinationCount(index, item);
                if (combinationCount > 0)
                {
                    throw new InvalidOperationException("There is already a ConfigKey defined");
                }

                base.SetItem(index, item);
            }
        }

        /// <summary>
        /// Check if the ConfigKey is already added in list 
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="item">The item.</param>
        /// <returns>The amount of items with this ConfigKey</returns>
        public int ConfigKeyValueCombinationCount(int index, ConfigKeyTableItem item)
        {
            // Ordinal, case-sensitive string comparison. Keys that differ only in case are treated
            // as distinct.
            IEnumerable<ConfigKeyTableItem> keyList = from s in this where s.ConfigKey == item.ConfigKey select s;
            return keyList.Count();
        }

        #endregion
    }
}
