namespace Nokia.CareSuite.PlugIns.FeatureHost
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    /// <summary>
    /// Extensions for feature plug-ins grouped by the folder of their assembly.
    /// </summary>
    public static class FeaturePlugInExtensions
    {
        /// <summary>
        /// Gets the plug-ins of the groups whose folder has the given name.
        /// </summary>
        /// <param name="featurePlugIns">The plug-ins grouped by folder path.</param>
        /// <param name="directoryName">The folder name, e.g. "WorkerPlugIns".</param>
        /// <returns>The plug-ins of that folder.</returns>
        public static IEnumerable<Lazy<object, IFeatureMetadata>> WhereDirectoryName(
            this IEnumerable<IGrouping<string, Lazy<object, IFeatureMetadata>>> featurePlugIns,
            string directoryName)
        {
            return featurePlugIns
                .Where(g => string.Equals(Path.GetFileName(g.Key), directoryName, StringComparison.OrdinalIgnoreCase))
                .SelectMany(g => g)
                .ToList();
        }
    }
}
