namespace Nokia.CareSuite.Preferences
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.IO;
    using System.Xml;
    using Nokia.CareSuite.Applications;
    using Nokia.CareSuite.Diagnostics;

    /// <summary>
    /// The preferences of an application: an XML file in the user's application data folder
    /// (<c>Nokia\&lt;application name&gt;\Preferences.xml</c>) over the defaults shipped beside the
    /// application (<c>Preferences.xml</c> in its folder). Both files hold
    /// <c>&lt;Preferences&gt;&lt;Preference Name="..."&gt;value&lt;/Preference&gt;...&lt;/Preferences&gt;</c>.
    /// </summary>
    public class Preferences : IPreferences, IPreferencesAccessor
    {
        private const string FileName = "Preferences.xml";

        private readonly object syncRoot = new object();

        /// <summary>
        /// Initializes a new instance of the <see cref="Preferences"/> class.
        /// </summary>
        /// <param name="applicationInfo">The application whose preferences these are.</param>
        public Preferences(IApplicationInfo applicationInfo)
        {
            if (applicationInfo == null)
            {
                throw new ArgumentNullException("applicationInfo");
            }

            this.DefaultPreferencesFilePath = Path.Combine(applicationInfo.ApplicationAssemblyDirectoryPath, FileName);
            this.UserPreferencesFilePath = Path.Combine(
                Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Nokia"), applicationInfo.ApplicationDisplayName),
                FileName);
        }

        /// <inheritdoc />
        public event EventHandler<PreferenceChangedEventArgs> PreferenceChanged;

        /// <summary>
        /// Gets or sets what a read does when a stored value cannot be read.
        /// </summary>
        public ReadErrorPolicy ReadErrorPolicy { get; set; }

        /// <summary>
        /// Gets or sets what a write does when the user's file cannot be written.
        /// </summary>
        public WriteErrorPolicy WriteErrorPolicy { get; set; }

        /// <summary>
        /// Gets the path of the defaults shipped beside the application.
        /// </summary>
        public string DefaultPreferencesFilePath { get; private set; }

        /// <summary>
        /// Gets the path of the user's preferences.
        /// </summary>
        public string UserPreferencesFilePath { get; private set; }

        /// <inheritdoc />
        public IPreferencesAccessor GetApplicationPreferenceAccessor()
        {
            return this;
        }

        /// <inheritdoc />
        public T Read<T>(string name)
        {
            foreach (string path in new[] { this.UserPreferencesFilePath, this.DefaultPreferencesFilePath })
            {
                try
                {
                    string text;
                    if (this.ReadValues(path).TryGetValue(name, out text))
                    {
                        return ConvertValue<T>(text);
                    }
                }
                catch (Exception exception)
                {
                    if (this.ReadErrorPolicy != ReadErrorPolicy.UseDefaultValue)
                    {
                        throw;
                    }

                    Tracer<Preferences>.WriteWarning(exception, "Preference '" + name + "' could not be read from '" + path + "'.");
                }
            }

            if (this.ReadErrorPolicy != ReadErrorPolicy.UseDefaultValue)
            {
                throw new KeyNotFoundException("Preference '" + name + "' is not set.");
            }

            return default(T);
        }

        /// <inheritdoc />
        public void Write<T>(string name, T value)
        {
            try
            {
                lock (this.syncRoot)
                {
                    Dictionary<string, string> values = this.ReadValues(this.UserPreferencesFilePath);
                    values[name] = Convert.ToString(value, CultureInfo.InvariantCulture);

                    if (this.WriteErrorPolicy == WriteErrorPolicy.TryToCreateAndDiscardOnFailure)
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(this.UserPreferencesFilePath));
                    }

                    XmlDocument document = new XmlDocument();
                    XmlElement root = document.CreateElement("Preferences");
                    document.AppendChild(root);
                    foreach (KeyValuePair<string, string> pair in values)
                    {
                        XmlElement element = document.CreateElement("Preference");
                        element.SetAttribute("Name", pair.Key);
                        element.InnerText = pair.Value;
                        root.AppendChild(element);
                    }

                    document.Save(this.UserPreferencesFilePath);
                }
            }
            catch (Exception exception)
            {
                if (this.WriteErrorPolicy != WriteErrorPolicy.TryToCreateAndDiscardOnFailure)
                {
                    throw;
                }

                Tracer<Preferences>.WriteWarning(exception, "Preference '" + name + "' could not be saved; it is discarded.");
                return;
            }

            EventHandler<PreferenceChangedEventArgs> handler = this.PreferenceChanged;
            if (handler != null)
            {
                handler(this, new PreferenceChangedEventArgs(name));
            }
        }

        private static T ConvertValue<T>(string text)
        {
            if (typeof(T).IsEnum)
            {
                return (T)Enum.Parse(typeof(T), text, true);
            }

            return (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromInvariantString(text);
        }

        private Dictionary<string, string> ReadValues(string path)
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            if (!File.Exists(path))
            {
                return values;
            }

            XmlDocument document = new XmlDocument();
            document.Load(path);
            foreach (XmlElement element in document.DocumentElement.SelectNodes("Preference"))
            {
                values[element.GetAttribute("Name")] = element.InnerText;
            }

            return values;
        }
    }
}
