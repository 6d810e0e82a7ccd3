namespace Nokia.CareSuite.Connectivity
{
    using System;

    /// <summary>
    /// The connection a product adaptation works on: the selected connection while its product is
    /// connected and identified.
    /// </summary>
    public interface IAdaptationConnection
    {
        /// <summary>Raised when the connection changed.</summary>
        event EventHandler ConnectionChanged;

        /// <summary>Gets the connection; null when no product the adaptation serves is there.</summary>
        IConnection Connection { get; }
    }

    /// <summary>The connection of the product API adaptation.</summary>
    public interface IPapiConnection : IAdaptationConnection
    {
    }

    /// <summary>The connection of the Wezen adaptation.</summary>
    public interface IWezenConnection : IAdaptationConnection
    {
    }

    /// <summary>
    /// Follows the selected connection for one product adaptation.
    /// </summary>
    public abstract class AdaptationConnection : IAdaptationConnection
    {
        private readonly ISelectedConnection selectedConnection;

        /// <summary>
        /// Initializes a new instance of the <see cref="AdaptationConnection"/> class.
        /// </summary>
        /// <param name="selectedConnection">The selected connection.</param>
        protected AdaptationConnection(ISelectedConnection selectedConnection)
        {
            this.selectedConnection = selectedConnection;
        }

        /// <summary>Raised when the connection changed.</summary>
        public event EventHandler ConnectionChanged;

        /// <summary>Gets the connection; null when no product the adaptation serves is there.</summary>
        public IConnection Connection { get; private set; }

        /// <summary>
        /// Starts following the selected connection.
        /// </summary>
        public void Initialize()
        {
            this.selectedConnection.ConnectionChanged += this.HandleSelectedConnectionChanged;
            this.selectedConnection.ConnectionUpdated += this.HandleSelectedConnectionChanged;
            this.Update(this.selectedConnection.Connection);
        }

        /// <summary>
        /// Tells whether the adaptation serves the product on a connection.
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <returns>True when served; by default every product.</returns>
        protected virtual bool Accepts(IConnection connection)
        {
            return true;
        }

        private void HandleSelectedConnectionChanged(object sender, SelectedConnectionEventArgs e)
        {
            this.Update(e.Connection);
        }

        private void Update(IConnection connection)
        {
            this.Connection = connection != null && connection.ProductConnected && connection.ProductIdentified && this.Accepts(connection)
                ? connection
                : null;

            EventHandler handler = this.ConnectionChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>The connection of the product API adaptation.</summary>
    public class PapiConnection : AdaptationConnection, IPapiConnection
    {
        /// <summary>Initializes a new instance of the <see cref="PapiConnection"/> class.</summary>
        /// <param name="selectedConnection">The selected connection.</param>
        public PapiConnection(ISelectedConnection selectedConnection)
            : base(selectedConnection)
        {
        }
    }

    /// <summary>The connection of the Wezen adaptation.</summary>
    public class WezenConnection : AdaptationConnection, IWezenConnection
    {
        /// <summary>Initializes a new instance of the <see cref="WezenConnection"/> class.</summary>
        /// <param name="selectedConnection">The selected connection.</param>
        public WezenConnection(ISelectedConnection selectedConnection)
            : base(selectedConnection)
        {
        }
    }

    /// <summary>The connection of the Murzim adaptations: WP8 products only.</summary>
    public abstract class MurzimConnection : AdaptationConnection
    {
        /// <summary>Initializes a new instance of the <see cref="MurzimConnection"/> class.</summary>
        /// <param name="selectedConnection">The selected connection.</param>
        protected MurzimConnection(ISelectedConnection selectedConnection)
            : base(selectedConnection)
        {
        }

        /// <summary>Tells whether the product is a WP8 product.</summary>
        /// <param name="connection">The connection.</param>
        /// <returns>True for a WP8 connection.</returns>
        protected override bool Accepts(IConnection connection)
        {
            return connection is Wp8ConnectionInternal;
        }
    }

    /// <summary>The connection of the Murzim NCSD adaptation.</summary>
    public class MurzimNcsdConnection : MurzimConnection
    {
        /// <summary>Initializes a new instance of the <see cref="MurzimNcsdConnection"/> class.</summary>
        /// <param name="selectedConnection">The selected connection.</param>
        public MurzimNcsdConnection(ISelectedConnection selectedConnection)
            : base(selectedConnection)
        {
        }
    }

    /// <summary>The connection of the Murzim label adaptation.</summary>
    public class MurzimLabelConnection : MurzimConnection
    {
        /// <summary>Initializes a new instance of the <see cref="MurzimLabelConnection"/> class.</summary>
        /// <param name="selectedConnection">The selected connection.</param>
        public MurzimLabelConnection(ISelectedConnection selectedConnection)
            : base(selectedConnection)
        {
        }
    }

    /// <summary>The connection of the Murzim UEFI adaptation.</summary>
    public class MurzimUefiConnection : MurzimConnection
    {
        /// <summary>Initializes a new instance of the <see cref="MurzimUefiConnection"/> class.</summary>
        /// <param name="selectedConnection">The selected connection.</param>
        public MurzimUefiConnection(ISelectedConnection selectedConnection)
            : base(selectedConnection)
        {
        }
    }
}
