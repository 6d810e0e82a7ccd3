namespace Nokia.CareSuite.Preferences
{
    using System;

    /// <summary>
    /// What a preference read does when the stored value cannot be read.
    /// </summary>
    public enum ReadErrorPolicy
    {
        /// <summary>
        /// The error is thrown to the caller.
        /// </summary>
        None,

        /// <summary>
        /// The shipped default is used instead, or the type's default value when there is none.
        /// </summary>
        UseDefaultValue,
    }

    /// <summary>
    /// What a preference write does when the preference file cannot be written.
    /// </summary>
    public enum WriteErrorPolicy
    {
        /// <summary>
        /// The error is thrown to the caller.
        /// </summary>
        None,

        /// <summary>
        /// The folder of the file is created when missing; a write that still fails is discarded.
        /// </summary>
        TryToCreateAndDiscardOnFailure,
    }

    /// <summary>
    /// The preferences of an application.
    /// </summary>
    public interface IPreferences
    {
        /// <summary>
        /// Raised after a preference has been written.
        /// </summary>
        event EventHandler<PreferenceChangedEventArgs> PreferenceChanged;

        /// <summary>
        /// Gets the accessor to the application's own preferences.
        /// </summary>
        /// <returns>The accessor.</returns>
        IPreferencesAccessor GetApplicationPreferenceAccessor();
    }

    /// <summary>
    /// Reads and writes preferences by name.
    /// </summary>
    public interface IPreferencesAccessor
    {
        /// <summary>
        /// Reads a preference.
        /// </summary>
        /// <typeparam name="T">The type of the value.</typeparam>
        /// <param name="name">The preference name.</param>
        /// <returns>The saved value, else the shipped default.</returns>
        T Read<T>(string name);

        /// <summary>
        /// Writes (saves) a preference.
        /// </summary>
        /// <typeparam name="T">The type of the value.</typeparam>
        /// <param name="name">The preference name.</param>
        /// <param name="value">The value.</param>
        void Write<T>(string name, T value);
    }

    /// <summary>
    /// Names the preference that has been written.
    /// </summary>
    public class PreferenceChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PreferenceChangedEventArgs"/> class.
        /// </summary>
        /// <param name="name">The preference name.</param>
        public PreferenceChangedEventArgs(string name)
        {
            this.Name = name;
        }

        /// <summary>
        /// Gets the preference name.
        /// </summary>
        public string Name { get; private set; }
    }
}
