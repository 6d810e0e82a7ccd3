namespace Nokia.CareSuite.PlugIns.FeatureHost
{
    using System;

    /// <summary>
    /// The metadata every feature plug-in export carries.
    /// </summary>
    public interface IFeatureMetadata
    {
        /// <summary>
        /// Gets the class that implements the feature.
        /// </summary>
        Type ImplementingType { get; }
    }
}
