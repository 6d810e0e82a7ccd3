namespace Nokia.CareSuite.PlugIns.ConnectivityMediaConstraintExtension
{
    #region Using Directives

    using System;
    using System.Linq;
    using System.Xml.Linq;
    using Nokia.CareSuite.Connectivity;
    using Nokia.CareSuite.PlugIns.FeatureHost;
    using Nokia.CareSuite.PlugIns.FeatureSupportConfigurationReader;

    #endregion

    /// <summary>
    /// A feature's requirement that the product is connected over a given media, e.g. USB.
    /// </summary>
    public class ConnectivityMediaRequirement
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectivityMediaRequirement"/> class.
        /// </summary>
        /// <param name="media">The media.</param>
        public ConnectivityMediaRequirement(string media)
        {
            this.Media = media;
        }

        /// <summary>Gets the media.</summary>
        public string Media { get; private set; }
    }

    /// <summary>
    /// Reads &lt;ConnectivityMedia&gt;USB&lt;/ConnectivityMedia&gt; requirements.
    /// </summary>
    public sealed class ConnectivityMediaConstraintReader
    {
        private static readonly ConnectivityMediaConstraintReader instance = new ConnectivityMediaConstraintReader();

        /// <summary>Gets the reader.</summary>
        public static ConnectivityMediaConstraintReader Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Reads a connectivity media requirement.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="requirement">The requirement.</param>
        /// <returns>True for a ConnectivityMedia element.</returns>
        public bool TryRead(XElement element, out object requirement)
        {
            requirement = element.Name == "ConnectivityMedia" ? new ConnectivityMediaRequirement(element.Value.Trim()) : null;
            return requirement != null;
        }
    }

    /// <summary>
    /// Allows a feature only when the selected connection uses one of the media it requires.
    /// </summary>
    public class ConnectivityMediaFeatureSupportConstraint : IFeatureSupportConstraint
    {
        private readonly ISelectedConnection selectedConnection;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectivityMediaFeatureSupportConstraint"/> class.
        /// </summary>
        /// <param name="selectedConnection">The selected connection.</param>
        public ConnectivityMediaFeatureSupportConstraint(ISelectedConnection selectedConnection)
        {
            this.selectedConnection = selectedConnection;
        }

        /// <summary>
        /// Tells whether the feature's media requirements are met.
        /// </summary>
        /// <param name="featureSupport">The feature's support configuration.</param>
        /// <returns>True when it has none or the connection's media is one of them.</returns>
        public bool IsSupported(FeatureSupport featureSupport)
        {
            ConnectivityMediaRequirement[] requirements = featureSupport.Requirements.OfType<ConnectivityMediaRequirement>().ToArray();
            IConnection connection = this.selectedConnection.Connection;
            return requirements.Length == 0 ||
                (connection != null && requirements.Any(r => string.Equals(r.Media, connection.MediaType, StringComparison.OrdinalIgnoreCase)));
        }
    }
}
