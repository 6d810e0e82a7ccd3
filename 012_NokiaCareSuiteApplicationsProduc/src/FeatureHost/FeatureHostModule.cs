namespace Nokia.CareSuite.PlugIns.FeatureHost
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Nokia.CareSuite.Diagnostics;

    /// <summary>
    /// A group of features the feature host offers, e.g. the worker plug-ins.
    /// </summary>
    public class FeatureHostModule
    {
        private readonly CompositionFeatureCatalog catalog;

        /// <summary>
        /// Initializes a new instance of the <see cref="FeatureHostModule"/> class.
        /// </summary>
        /// <param name="catalog">The catalog of the module's features.</param>
        public FeatureHostModule(CompositionFeatureCatalog catalog)
        {
            this.catalog = catalog;
            this.Features = new ReadOnlyCollection<Lazy<object, IFeatureMetadata>>(new Lazy<object, IFeatureMetadata>[0]);
        }

        /// <summary>
        /// Gets the features of the module, once initialized.
        /// </summary>
        public ReadOnlyCollection<Lazy<object, IFeatureMetadata>> Features { get; private set; }

        /// <summary>
        /// Takes the features of the catalog.
        /// </summary>
        public void Initialize()
        {
            this.Features = this.catalog.Features;
            foreach (Lazy<object, IFeatureMetadata> feature in this.Features)
            {
                Tracer<FeatureHostModule>.WriteInformation("Feature '{0}' found.", feature.Metadata.ImplementingType);
            }
        }

        /// <summary>
        /// Gets the features of the module that implement a given interface, creating them.
        /// </summary>
        /// <typeparam name="T">The interface.</typeparam>
        /// <returns>The feature instances.</returns>
        public IEnumerable<T> GetFeatures<T>()
        {
            return this.Features
                .Where(f => typeof(T).IsAssignableFrom(f.Metadata.ImplementingType))
                .Select(f => (T)f.Value)
                .ToList();
        }
    }
}
