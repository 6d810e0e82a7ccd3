using System;
using Nokia.CareSuite.Configuration.ApplicationConfiguration;

namespace Nokia.CareSuite.Features.Incubation
{
    /// <summary>
    /// The configuration the application's features work with.
    /// </summary>
    public interface IApplicationFeaturesConfiguration
    {
        /// <summary>
        /// Gets the application's configuration.
        /// </summary>
        IApplicationConfiguration ApplicationConfiguration { get; }
    }

    /// <summary>
    /// The configuration the application's features work with: the application's configuration
    /// and the product support configuration.
    /// </summary>
    public class ApplicationFeaturesConfiguration : IApplicationFeaturesConfiguration
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ApplicationFeaturesConfiguration"/> class.
        /// </summary>
        /// <param name="applicationConfiguration">The application's configuration.</param>
        /// <param name="productSupportConfigurationReader">Reads the product support configuration.</param>
        public ApplicationFeaturesConfiguration(
            IApplicationConfiguration applicationConfiguration,
            Nokia.CareSuite.PlugIns.ProductSupportConfigurationReader.ProductSupportConfigurationReader productSupportConfigurationReader)
        {
            if (applicationConfiguration == null)
            {
                throw new ArgumentNullException("applicationConfiguration");
            }

            this.ApplicationConfiguration = applicationConfiguration;
        }

        /// <inheritdoc />
        public IApplicationConfiguration ApplicationConfiguration { get; private set; }
    }
}
