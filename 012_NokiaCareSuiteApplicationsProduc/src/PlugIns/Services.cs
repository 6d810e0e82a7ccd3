namespace Nokia.CareSuite.DataPackages
{
    /// <summary>The data package of the selected product.</summary>
    public interface IDataPackage
    {
    }

    /// <summary>The data package of the selected product, shared by the product adaptations.</summary>
    public class DataPackage : IDataPackage
    {
    }
}

namespace Nokia.CareSuite.PlugIns.MandatoryFileUpdater
{
    using Nokia.CareSuite.DataPackages.DownloadManager;
    using Nokia.CareSuite.Preferences;

    /// <summary>Keeps the files every data package needs up to date.</summary>
    public class MandatoryFileUpdater
    {
        /// <summary>Initializes a new instance of the <see cref="MandatoryFileUpdater"/> class.</summary>
        /// <param name="fiRe">The FiRe access.</param>
        /// <param name="downloadManager">The download manager.</param>
        /// <param name="preferences">The preferences.</param>
        public MandatoryFileUpdater(PlugIns.FiRe.FiRe fiRe, DownloadManager downloadManager, IPreferences preferences)
        {
        }
    }
}

namespace Nokia.CareSuite.PlugIns.DataPackageSelection
{
    using Nokia.CareSuite.Connectivity;
    using Nokia.CareSuite.DataPackages;
    using Nokia.CareSuite.Net;
    using Nokia.CareSuite.PlugIns.MandatoryFileUpdater;
    using Nokia.CareSuite.PlugIns.ProductInformation;
    using Nokia.CareSuite.Preferences;

    /// <summary>Selects the data package of the connected product.</summary>
    public class DataPackageSelection
    {
        /// <summary>Initializes a new instance of the <see cref="DataPackageSelection"/> class.</summary>
        /// <param name="selectedConnection">The selected connection.</param>
        /// <param name="productInformation">The product information.</param>
        /// <param name="localDataPackageAccess">The local data packages.</param>
        /// <param name="preferences">The preferences.</param>
        /// <param name="dataPackage">The data package.</param>
        /// <param name="applicationNetworkMode">The network mode.</param>
        /// <param name="mandatoryFileUpdater">The mandatory file updater.</param>
        public DataPackageSelection(
            ISelectedConnection selectedConnection,
            IProductInfo productInformation,
            ILocalDataPackageAccess localDataPackageAccess,
            IPreferences preferences,
            DataPackage dataPackage,
            IApplicationNetworkMode applicationNetworkMode,
            MandatoryFileUpdater mandatoryFileUpdater)
        {
        }
    }
}

namespace Nokia.CareSuite.PlugIns.DataPackageDownload
{
    using Nokia.CareSuite.DataPackages.DownloadManager;
    using Nokia.CareSuite.Net;
    using Nokia.CareSuite.Preferences;

    /// <summary>Downloads data packages for plug-ins.</summary>
    public interface IDataPackageDownload
    {
    }

    /// <summary>Downloads data packages for plug-ins through the download manager.</summary>
    public class DataPackageDownload : IDataPackageDownload
    {
        /// <summary>Initializes a new instance of the <see cref="DataPackageDownload"/> class.</summary>
        /// <param name="downloadManager">The download manager.</param>
        /// <param name="applicationNetworkMode">The network mode.</param>
        /// <param name="preferences">The preferences.</param>
        /// <param name="fiRe">The FiRe access.</param>
        public DataPackageDownload(DownloadManager downloadManager, IApplicationNetworkMode applicationNetworkMode, IPreferences preferences, PlugIns.FiRe.FiRe fiRe)
        {
        }
    }
}

namespace Nokia.CareSuite.PlugIns.ProductSoftwareStatus
{
    using Nokia.CareSuite.Connectivity;
    using Nokia.CareSuite.DataPackages;
    using Nokia.CareSuite.PlugIns.ProductInformation;

    /// <summary>The software status of the connected product.</summary>
    public interface IProductSoftwareStatus
    {
    }

    /// <summary>The software status of the connected product against its data package.</summary>
    public class ProductSoftwareStatus : IProductSoftwareStatus
    {
        /// <summary>Initializes a new instance of the <see cref="ProductSoftwareStatus"/> class.</summary>
        /// <param name="dataPackage">The data package.</param>
        /// <param name="productInformation">The product information.</param>
        /// <param name="selectedConnection">The selected connection.</param>
        public ProductSoftwareStatus(IDataPackage dataPackage, IProductInfo productInformation, ISelectedConnection selectedConnection)
        {
        }
    }
}

namespace Nokia.CareSuite.PlugIns.Policy
{
    using Nokia.CareSuite.PlugIns.ProductInformation;

    /// <summary>Whether software updates are offered.</summary>
    public interface ISoftwareUpdatePolicy
    {
    }

    /// <summary>What plug-ins display.</summary>
    public interface IDisplayPolicy
    {
    }

    /// <summary>Which data packages are used.</summary>
    public interface IDataPackagesPolicy
    {
    }

    /// <summary>Whether software updates are offered for the connected product.</summary>
    public class SoftwareUpdatePolicy : ISoftwareUpdatePolicy
    {
        /// <summary>Initializes a new instance of the <see cref="SoftwareUpdatePolicy"/> class.</summary>
        /// <param name="productInformation">The product information.</param>
        public SoftwareUpdatePolicy(IProductInfo productInformation)
        {
        }
    }
}

namespace Nokia.CareSuite.PlugIns.PolicyForExternal
{
    using Nokia.CareSuite.PlugIns.Policy;

    /// <summary>What plug-ins display for external stores.</summary>
    public class DisplayPolicy : IDisplayPolicy
    {
    }

    /// <summary>Which data packages external stores use.</summary>
    public class DataPackagesPolicy : IDataPackagesPolicy
    {
    }
}

namespace Nokia.CareSuite.ProductModeManagement
{
    using Nokia.CareSuite.ProductAdaptation;

    /// <summary>Switches the product's mode through the product API.</summary>
    public interface IPapiProductModeManager
    {
    }

    /// <summary>Switches the product's mode through the product API.</summary>
    public class PapiProductModeManager : IPapiProductModeManager
    {
        /// <summary>Initializes a new instance of the <see cref="PapiProductModeManager"/> class.</summary>
        /// <param name="papi">The product API adaptation.</param>
        [System.CLSCompliant(false)]
        public PapiProductModeManager(IPapi papi)
        {
        }
    }
}

namespace Nokia.CareSuite.PlugIns.RefurbishLoggerWrapper
{
    using System;

    /// <summary>The refurbishment log plug-ins write to.</summary>
    public interface IRefurbishLoggerWrapper
    {
    }

    /// <summary>The refurbishment log plug-ins write to.</summary>
    public sealed class RefurbishLoggerWrapper : IRefurbishLoggerWrapper, IDisposable
    {
        /// <summary>Closes the log.</summary>
        public void Dispose()
        {
        }
    }
}

namespace Nokia.CareSuite.Reporting.FiReReporting
{
    using Nokia.CareSuite.Applications;
    using Nokia.CareSuite.FiRe;

    /// <summary>Reports to the FiRe server.</summary>
    public interface IFiReReporting
    {
    }

    /// <summary>Reports to the FiRe server.</summary>
    public class FiReReporting : IFiReReporting
    {
        /// <summary>Initializes a new instance of the <see cref="FiReReporting"/> class.</summary>
        /// <param name="fiReManager">The FiRe manager.</param>
        /// <param name="applicationInfo">The application information.</param>
        public FiReReporting(FiReManager fiReManager, IApplicationInfo applicationInfo)
        {
        }
    }
}
