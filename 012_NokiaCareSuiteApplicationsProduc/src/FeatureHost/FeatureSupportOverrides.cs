namespace Nokia.CareSuite.PlugIns.FeatureHost
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;
    using Nokia.CareSuite.Applications;
    using Nokia.CareSuite.Diagnostics;

    #endregion

    /// <summary>
    /// Reads the user's feature support overrides from
    /// &lt;application data&gt;\Nokia\&lt;application&gt;\FeatureSupportOverrides.xml.
    /// </summary>
    public class FeatureSupportOverridesReader
    {
        private readonly string filePath;

        /// <summary>
        /// Initializes a new instance of the <see cref="FeatureSupportOverridesReader"/> class.
        /// </summary>
        /// <param name="applicationInfo">The application information.</param>
        public FeatureSupportOverridesReader(IApplicationInfo applicationInfo)
        {
            this.filePath = FeatureSupportOverridesWriter.GetFilePath(applicationInfo);
        }

        /// <summary>
        /// Applies the stored overrides of the host's features.
        /// </summary>
        /// <param name="featureHost">The host whose features are known.</param>
        /// <param name="featureSupportOverrides">The overrides to set.</param>
        public void Read(IFeatureHost featureHost, IFeatureSupportOverrides featureSupportOverrides)
        {
            if (!File.Exists(this.filePath))
            {
                return;
            }

            try
            {
                HashSet<string> featureNames = new HashSet<string>(featureHost.Features.Select(f => FeatureHost.GetFeatureName(f.Metadata.ImplementingType)));
                foreach (XElement element in XDocument.Load(this.filePath).Root.Elements("Feature"))
                {
                    string featureName = (string)element.Attribute("Name");
                    if (featureNames.Contains(featureName))
                    {
                        featureSupportOverrides.SetFeatureSupportOverride(featureName, (bool)element.Attribute("Supported"));
                    }
                }
            }
            catch (Exception exception)
            {
                Tracer<FeatureSupportOverridesReader>.WriteWarning(exception);
            }
        }
    }

    /// <summary>
    /// Stores the user's feature support overrides.
    /// </summary>
    public class FeatureSupportOverridesWriter
    {
        private readonly string filePath;

        /// <summary>
        /// Initializes a new instance of the <see cref="FeatureSupportOverridesWriter"/> class.
        /// </summary>
        /// <param name="applicationInfo">The application information.</param>
        public FeatureSupportOverridesWriter(IApplicationInfo applicationInfo)
        {
            this.filePath = GetFilePath(applicationInfo);
        }

        /// <summary>
        /// Stores the overrides.
        /// </summary>
        /// <param name="featureSupportOverrides">The overrides.</param>
        public void Write(IFeatureSupportOverrides featureSupportOverrides)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(this.filePath));
            new XElement(
                "FeatureSupportOverrides",
                featureSupportOverrides.GetFeatureSupportOverrides().Select(
                    o => new XElement("Feature", new XAttribute("Name", o.Key), new XAttribute("Supported", o.Value)))).Save(this.filePath);
        }

        internal static string GetFilePath(IApplicationInfo applicationInfo)
        {
            return Path.Combine(
                Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Nokia"), applicationInfo.ApplicationDisplayName),
                "FeatureSupportOverrides.xml");
        }
    }
}
