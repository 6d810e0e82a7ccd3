/*
 * Read-only view of the current product's type and name, with a change event.
 */
using System;

namespace Nokia.CareSuite.ProductSelection
{
    public interface ISelectedProduct
    {
        event EventHandler<SelectedProductEventArgs> ProductTypeChanged;

        string ProductType { get; }

        string ProductName { get; }

        bool IsProductTypeForced { get; }
    }
}
