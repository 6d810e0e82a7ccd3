namespace Nokia.CareSuite.PlugIns.FeatureHost
{
    using System.Linq;
    using Nokia.CareSuite.PlugIns.FeatureSupportConfigurationReader;

    /// <summary>
    /// A condition a feature's support configuration must meet for the current product.
    /// </summary>
    public interface IFeatureSupportConstraint
    {
        /// <summary>
        /// Tells whether the feature is supported now.
        /// </summary>
        /// <param name="featureSupport">The feature's support configuration.</param>
        /// <returns>True when supported.</returns>
        bool IsSupported(FeatureSupport featureSupport);
    }

    /// <summary>
    /// A constraint met when all its constraints are met.
    /// </summary>
    public class CompositeFeatureSupportConstraint : IFeatureSupportConstraint
    {
        private readonly IFeatureSupportConstraint[] constraints;

        /// <summary>
        /// Initializes a new instance of the <see cref="CompositeFeatureSupportConstraint"/> class.
        /// </summary>
        /// <param name="constraints">The constraints.</param>
        public CompositeFeatureSupportConstraint(params IFeatureSupportConstraint[] constraints)
        {
            this.constraints = constraints;
        }

        /// <summary>
        /// Tells whether every constraint is met.
        /// </summary>
        /// <param name="featureSupport">The feature's support configuration.</param>
        /// <returns>True when all are met.</returns>
        public bool IsSupported(FeatureSupport featureSupport)
        {
            return this.constraints.All(c => c.IsSupported(featureSupport));
        }
    }
}
