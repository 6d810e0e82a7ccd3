/*
 * Carries the type, name and forced flag with ProductTypeChanged; the constructor sets them once,
 * and the private setters keep callers from altering them.
 */
using System;

namespace Nokia.CareSuite.ProductSelection
{
    public class SelectedProductEventArgs : EventArgs
    {
        public SelectedProductEventArgs(string productType, string productName, bool isProductTypeForced)
        {
            ProductType = productType;
            ProductName = productName;
            IsProductTypeForced = isProductTypeForced;
        }

        public string ProductType { get; private set; }

        public string ProductName { get; private set; }

        public bool IsProductTypeForced { get; private set; }
    }
}
