namespace Nokia.CareSuite.Configuration.ApplicationConfiguration
{
    using System;
    using Nokia.CareSuite.Applications;

    /// <summary>
    /// The configuration of an application.
    /// </summary>
    public interface IApplicationConfiguration
    {
        /// <summary>
        /// Gets the application.
        /// </summary>
        IApplicationInfo ApplicationInfo { get; }
    }

    /// <summary>
    /// The configuration of an application.
    /// </summary>
    public class ApplicationConfiguration : IApplicationConfiguration
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ApplicationConfiguration"/> class.
        /// </summary>
        /// <param name="applicationInfo">The application.</param>
        public ApplicationConfiguration(IApplicationInfo applicationInfo)
        {
            if (applicationInfo == null)
            {
                throw new ArgumentNullException("applicationInfo");
            }

            this.ApplicationInfo = applicationInfo;
        }

        /// <inheritdoc />
        public IApplicationInfo ApplicationInfo { get; private set; }

        /// <summary>
        /// Gets the properties the application has set; null until set.
        /// </summary>
        public ApplicationConfigurationProperties Properties { get; private set; }

        /// <summary>
        /// Sets the properties of the application.
        /// </summary>
        /// <param name="properties">The properties.</param>
        public void SetProperties(ApplicationConfigurationProperties properties)
        {
            this.Properties = properties;
        }
    }

    /// <summary>
    /// Properties an application sets on its configuration.
    /// </summary>
    public class ApplicationConfigurationProperties
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ApplicationConfigurationProperties"/> class.
        /// </summary>
        /// <param name="featureSupportOverridesEnabled">Whether stored feature support overrides apply.</param>
        /// <param name="featureLayoutEnabled">Whether the features are laid out by a layout file.</param>
        public ApplicationConfigurationProperties(bool featureSupportOverridesEnabled, bool featureLayoutEnabled)
        {
            this.FeatureSupportOverridesEnabled = featureSupportOverridesEnabled;
            this.FeatureLayoutEnabled = featureLayoutEnabled;
        }

        /// <summary>
        /// Gets a value indicating whether stored feature support overrides apply.
        /// </summary>
        public bool FeatureSupportOverridesEnabled { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the features are laid out by a layout file.
        /// </summary>
        public bool FeatureLayoutEnabled { get; private set; }
    }
}
