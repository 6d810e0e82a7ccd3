/*
 * Orders the expandable property list of an object by PropertyOrder value, then by ordinal name.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.ComponentModel;

#endregion

namespace Nokia.NtaBlockLibrary.UISupport
{
    /// <summary>
    /// Type converter that lists the properties of a subblock in the order given by their
    /// PropertyOrder attributes; properties without one follow, by name.
    /// </summary>
    public class PropertySorter : ExpandableObjectConverter
    {
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(value, attributes);
            List<KeyValuePair<int, string>> orderedProperties = new List<KeyValuePair<int, string>>();
            foreach (PropertyDescriptor property in properties)
            {
                PropertyOrderAttribute orderAttribute = (PropertyOrderAttribute)property.Attributes[typeof(PropertyOrderAttribute)];
                // Properties without the attribute get int.MaxValue, so they follow every ordered
                // one.
                int order = orderAttribute == null ? int.MaxValue : orderAttribute.Order;
                orderedProperties.Add(new KeyValuePair<int, string>(order, property.Name));
            }
            // Ties are broken by ordinal name, which makes the order fixed. For example, A with
            // order 2, B with order 1, and unordered D and C give B, A, C, D.
            orderedProperties.Sort(delegate(KeyValuePair<int, string> left, KeyValuePair<int, string> right)
            {
                int compare = left.Key.CompareTo(right.Key);
                return compare != 0 ? compare : string.CompareOrdinal(left.Value, right.Value);
            });

            List<string> names = new List<string>();
            foreach (KeyValuePair<int, string> orderedProperty in orderedProperties)
            {
                names.Add(orderedProperty.Value);
            }
            // Sort with a name array puts the named properties first, in the array's order.
            return properties.Sort(names.ToArray());
        }
    }
}
