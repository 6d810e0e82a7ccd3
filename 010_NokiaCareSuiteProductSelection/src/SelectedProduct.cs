/*
 * Keeps the product type and name of the selected connection, refreshing them from connection
 * events unless a product has been forced. OpenProduct and ScanProduct set the forced flag, and
 * while it holds, connection events are ignored. CloseProduct clears the flag and re-reads the
 * values from the connection. Each change raises ProductTypeChanged with a snapshot of type, name
 * and flag.
 */
using System;
using Nokia.CareSuite.Connectivity;
using Nokia.RD.PlugIn.Attributes;
namespace Nokia.CareSuite.ProductSelection
{
		 



	[Obsolete("Decided to move away from framework - use selected product shared plug-in from pst int if needed.")]
        [PlugIn]
        public class SelectedProduct : ISelectedProductControl
        {
            #region Fields

            private readonly ISelectedConnection selectedConnection;
            private string productType;
            private string productName;
            /// <summary>
            /// When true, the type and name stay as OpenProduct or ScanProduct left them until
            /// CloseProduct runs.
            /// </summary>
            private bool productForced;

            #endregion

            #region Ctors

            public SelectedProduct(ISelectedConnection selectedConnection)
            {
                this.selectedConnection = selectedConnection;
                if (selectedConnection == null)
                {
                    throw new ArgumentNullException("selectedConnection");
                }

                // Both notifications go to one handler, so a changed or an updated connection can
                // each refresh the product while it is not forced.
                this.selectedConnection.ConnectionChanged += HandleSelectedConnectionChanged;
                this.selectedConnection.ConnectionUpdated += HandleSelectedConnectionChanged;

                // The starting values come from the current connection, and no event is raised
                // here.
                productType = GetProductType(this.selectedConnection.Connection);
                productName = GetProductName(this.selectedConnection.Connection);
            }

            /// <summary>
            /// Gives the type only when a connection exists and its product is both connected and
            /// identified; otherwise null, which stands for no product.
            /// </summary>
            private static string GetProductType(IConnection connection)
            {
                if (connection != null && connection.ProductConnected && connection.ProductIdentified)
                {
                    return connection.ProductType;
                }
                return null;
            }

            private static string GetProductName (IConnection connection)
            {
                if (connection != null && connection.ProductConnected && connection.ProductIdentified)
                {
                    return connection.ProductName;
                }
                return null;
            }

            #endregion

            #region ISelectedProduct implementation

            public event EventHandler<SelectedProductEventArgs> ProductTypeChanged;

            public string ProductType
            {
                get
                {
                    return productType;
                }
            }

            public string ProductName
            {
                get
                {
                    return productName;
                }
            }

            public bool IsProductTypeForced
            {
                get
                {
                    return productForced;
                }
            }

            public void ScanProduct()
            {
                // Reads the type straight from the current connection and keeps the existing name;
                // the forced flag then shields it from later connection events.
                productType = selectedConnection.Connection.ProductType;
                productForced = true;

                RaiseEvent(ProductTypeChanged, new SelectedProductEventArgs(productType, productName, productForced));
            }

            #endregion

            #region Event handling

            private void HandleSelectedConnectionChanged(object sender, SelectedConnectionEventArgs e)
            {
                // These locals shadow the fields, so the fields below are reached through "this.".
                string productType = GetProductType(e.Connection);
                string productName = GetProductName(e.Connection);

                // While forced, the values just read are discarded: after OpenProduct("X", "Y"), a
                // new connection leaves ProductType as "X" until CloseProduct.
                if (!productForced)
                {
                    // String inequality compares values, and two nulls count as equal, so an
                    // update with the same type and name raises nothing.
                    if (this.productType != productType || this.productName != productName)
                    {
                        this.productType = productType;
                        this.productName = productName;

                        RaiseEvent(ProductTypeChanged, new SelectedProductEventArgs(this.productType, this.productName, productForced));
                    }
                }
            }

            /// <summary>
            /// The handler parameter holds the delegate read at the call, so the null check and the
            /// invocation use the same value; with no subscribers nothing is called.
            /// </summary>
            private void RaiseEvent<T>(EventHandler<T> handler, T args) where T : EventArgs
            {
                if (handler != null)
                {
                    handler(this, args);
                }
            }

            #endregion

            /// <summary>
            /// Either argument may be null, and the event is raised even if the values did not
            /// change.
            /// </summary>
            public void OpenProduct ( string productType, string productName )
            {
                this.productType = productType;
                this.productName = productName;
                productForced = true;

                RaiseEvent(ProductTypeChanged, new SelectedProductEventArgs(this.productType, this.productName, productForced));
            }

            /// <summary>
            /// Returns to the values connection events would give, and always raises the event,
            /// even when nothing changed.
            /// </summary>
            public void CloseProduct ()
            {
                productForced = false;
                productType = GetProductType(selectedConnection.Connection);
                productName = GetProductName(selectedConnection.Connection);

                RaiseEvent(ProductTypeChanged, new SelectedProductEventArgs(productType, productName, productForced));
            }
        }
}
