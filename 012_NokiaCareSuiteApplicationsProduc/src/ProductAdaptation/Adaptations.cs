namespace Nokia.CareSuite.ProductAdaptation
{
    #region Using Directives

    using System;
    using Nokia.CareSuite.Configuration.ApplicationConfiguration;
    using Nokia.CareSuite.Connectivity;
    using Nokia.CareSuite.DataPackages;
    using Nokia.CareSuite.Diagnostics;
    using Nokia.Draco.Connectivity;
    using Nokia.ProductApi;

    #endregion

    /// <summary>The Wezen adaptation.</summary>
    public interface IWezen
    {
    }

    /// <summary>The Murzim NCSD adaptation.</summary>
    public interface IMurzimNcsd
    {
    }

    /// <summary>The Murzim label adaptation.</summary>
    public interface IMurzimLabel
    {
    }

    /// <summary>The Murzim UEFI adaptation.</summary>
    public interface IMurzimUefi
    {
    }

    /// <summary>The Chi test adaptation.</summary>
    public interface IChiTest
    {
    }

    /// <summary>
    /// A product adaptation: a device library working on its connection.
    /// </summary>
    public abstract class ProductAdaptationBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProductAdaptationBase"/> class.
        /// </summary>
        /// <param name="connection">The adaptation's connection.</param>
        protected ProductAdaptationBase(IAdaptationConnection connection)
        {
            this.AdaptationConnection = connection;
        }

        /// <summary>Gets the adaptation's connection.</summary>
        protected IAdaptationConnection AdaptationConnection { get; private set; }

        /// <summary>
        /// Starts the adaptation: traces the products it gets.
        /// </summary>
        public void Initialize()
        {
            this.AdaptationConnection.ConnectionChanged += (sender, e) => this.TraceConnection();
            this.TraceConnection();
        }

        private void TraceConnection()
        {
            IConnection connection = this.AdaptationConnection.Connection;
            Tracer<ProductAdaptationBase>.WriteInformation(
                "{0}: {1}",
                this.GetType().Name,
                connection == null ? "no product." : "product " + connection.ProductType + " on " + connection.ConnectionId + ".");
        }
    }

    /// <summary>
    /// The product API adaptation.
    /// </summary>
    [CLSCompliant(false)]
    public class Papi : ProductAdaptationBase, IPapi
    {
        private ProductApiClass productApi;

        /// <summary>
        /// Initializes a new instance of the <see cref="Papi"/> class.
        /// </summary>
        /// <param name="papiConnection">The connection.</param>
        /// <param name="dataPackage">The data package.</param>
        public Papi(PapiConnection papiConnection, DataPackage dataPackage)
            : base(papiConnection)
        {
        }

        /// <summary>
        /// Loads the product API and starts the adaptation.
        /// </summary>
        /// <param name="papiPath">The folder the product API is installed in (the PapiPath registry value).</param>
        public void Initialize(string papiPath)
        {
            Tracer<Papi>.WriteInformation("Loading the product API from '{0}'.", papiPath);
            this.productApi = new ProductApiClass(papiPath);
            this.Initialize();
        }

        /// <summary>
        /// Gets the product on the connection.
        /// </summary>
        /// <returns>The product.</returns>
        public IProduct GetProduct()
        {
            if (this.productApi == null)
            {
                throw new InvalidOperationException("The product API is not loaded.");
            }

            IConnection connection = this.AdaptationConnection.Connection;
            return this.productApi.GetProduct(connection == null ? null : connection.ConnectionId);
        }
    }

    /// <summary>The Wezen adaptation.</summary>
    public class Wezen : ProductAdaptationBase, IWezen
    {
        /// <summary>Initializes a new instance of the <see cref="Wezen"/> class.</summary>
        /// <param name="wezenConnection">The connection.</param>
        /// <param name="dataPackage">The data package.</param>
        public Wezen(WezenConnection wezenConnection, DataPackage dataPackage)
            : base(wezenConnection)
        {
        }
    }

    /// <summary>The Murzim NCSD adaptation.</summary>
    public class MurzimNcsd : ProductAdaptationBase, IMurzimNcsd
    {
        /// <summary>Initializes a new instance of the <see cref="MurzimNcsd"/> class.</summary>
        /// <param name="connection">The connection.</param>
        /// <param name="dataPackage">The data package.</param>
        public MurzimNcsd(MurzimNcsdConnection connection, DataPackage dataPackage)
            : base(connection)
        {
        }
    }

    /// <summary>The Murzim label adaptation.</summary>
    public class MurzimLabel : ProductAdaptationBase, IMurzimLabel
    {
        /// <summary>Initializes a new instance of the <see cref="MurzimLabel"/> class.</summary>
        /// <param name="connection">The connection.</param>
        /// <param name="dataPackage">The data package.</param>
        public MurzimLabel(MurzimLabelConnection connection, DataPackage dataPackage)
            : base(connection)
        {
        }
    }

    /// <summary>The Murzim UEFI adaptation.</summary>
    public class MurzimUefi : ProductAdaptationBase, IMurzimUefi
    {
        /// <summary>Initializes a new instance of the <see cref="MurzimUefi"/> class.</summary>
        /// <param name="connection">The connection.</param>
        /// <param name="dataPackage">The data package.</param>
        public MurzimUefi(MurzimUefiConnection connection, DataPackage dataPackage)
            : base(connection)
        {
        }
    }

    /// <summary>
    /// The Chi test adaptation: works on the product while the Chi test connection is attached.
    /// </summary>
    [CLSCompliant(false)]
    public class ChiTest : IChiTest
    {
        private readonly ChiTestConnection chiTestConnection;

        /// <summary>Initializes a new instance of the <see cref="ChiTest"/> class.</summary>
        /// <param name="chiTestConnection">The Chi test connection.</param>
        /// <param name="dataPackage">The data package.</param>
        public ChiTest(ChiTestConnection chiTestConnection, DataPackage dataPackage)
        {
            this.chiTestConnection = chiTestConnection;
        }

        /// <summary>
        /// Starts the adaptation: traces the Chi connection state.
        /// </summary>
        public void Initialize()
        {
            this.chiTestConnection.ConnectionStateChanged += (sender, e) => Tracer<ChiTest>.WriteInformation(
                "Chi test connection '{0}', product connected: {1}.", e.ConnectionId, e.ProductConnected);
        }
    }

    /// <summary>
    /// The Draco adaptation: Draco connections to the product on the selected connection.
    /// </summary>
    [CLSCompliant(false)]
    public class Draco : IDraco
    {
        private readonly ISelectedConnection selectedConnection;

        /// <summary>Initializes a new instance of the <see cref="Draco"/> class.</summary>
        /// <param name="selectedConnection">The selected connection.</param>
        public Draco(ISelectedConnection selectedConnection)
        {
            this.selectedConnection = selectedConnection;
        }

        /// <summary>Gets a value indicating whether a product is connected and identified.</summary>
        public bool IsReady
        {
            get
            {
                IConnection connection = this.selectedConnection.Connection;
                return connection != null && connection.ProductConnected && connection.ProductIdentified;
            }
        }

        /// <summary>
        /// Gets a Draco connection to the product on the selected connection.
        /// </summary>
        /// <returns>The connection.</returns>
        public IDracoConnection GetConnection()
        {
            IConnection connection = this.selectedConnection.Connection;
            if (connection == null)
            {
                throw new InvalidOperationException("No product is connected.");
            }

            return new DracoConnection(connection.ConnectionId);
        }
    }

    /// <summary>
    /// Traces the model (product type and name) of each product connected.
    /// </summary>
    public class PapiConnectionModelNameReader
    {
        private readonly Papi papi;
        private readonly ISelectedConnection selectedConnection;

        /// <summary>
        /// Initializes a new instance of the <see cref="PapiConnectionModelNameReader"/> class.
        /// </summary>
        /// <param name="papi">The product API adaptation.</param>
        /// <param name="applicationConfiguration">The application configuration.</param>
        /// <param name="selectedConnection">The selected connection.</param>
        public PapiConnectionModelNameReader(Papi papi, ApplicationConfiguration applicationConfiguration, ISelectedConnection selectedConnection)
        {
            this.papi = papi;
            this.selectedConnection = selectedConnection;
        }

        /// <summary>
        /// Starts reading.
        /// </summary>
        public void Initialize()
        {
            this.selectedConnection.ConnectionChanged += this.HandleConnectionChanged;
        }

        private void HandleConnectionChanged(object sender, SelectedConnectionEventArgs e)
        {
            if (e.Connection == null || !e.Connection.ProductIdentified)
            {
                return;
            }

            try
            {
                Tracer<PapiConnectionModelNameReader>.WriteInformation(
                    "Connected model: {0} ({1}).",
                    this.papi.GetProduct().ProductInformation.ProductDetection.ProductDetectionInformation.Type,
                    e.Connection.ProductName);
            }
            catch (Exception exception)
            {
                Tracer<PapiConnectionModelNameReader>.WriteWarning(exception);
            }
        }
    }
}
