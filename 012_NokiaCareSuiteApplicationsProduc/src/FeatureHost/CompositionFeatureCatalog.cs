namespace Nokia.CareSuite.PlugIns.FeatureHost
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    /// <summary>
    /// The feature plug-ins of one folder, as composed by the container.
    /// </summary>
    public class CompositionFeatureCatalog
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CompositionFeatureCatalog"/> class.
        /// </summary>
        /// <param name="features">The lazily created features.</param>
        public CompositionFeatureCatalog(IEnumerable<Lazy<object, IFeatureMetadata>> features)
        {
            this.Features = new ReadOnlyCollection<Lazy<object, IFeatureMetadata>>(features.ToList());
        }

        /// <summary>
        /// Gets the features.
        /// </summary>
        public ReadOnlyCollection<Lazy<object, IFeatureMetadata>> Features { get; private set; }
    }
}
