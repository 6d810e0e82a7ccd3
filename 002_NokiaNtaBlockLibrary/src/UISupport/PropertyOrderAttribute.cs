using System;

namespace Nokia.NtaBlockLibrary.UISupport
{
    /// <summary>
    /// Gives the place of a property in the property grid; PropertySorter lists the properties of
    /// a subblock by this order.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class PropertyOrderAttribute : Attribute
    {
        private int order;

        public PropertyOrderAttribute(int order)
        {
            this.order = order;
        }

        /// <summary>
        /// Place of the property, lowest first
        /// </summary>
        public int Order
        {
            get { return this.order; }
        }
    }
}
