/*
 * Converts between a Q8 fixed-point level and its dBm text for the property grid. ConvertTo
 * divides the 16-bit value by 256. ConvertFrom parses the dBm text, multiplies it by 256 and
 * rounds. The context's property descriptor decides whether the result is boxed as Int16 or
 * UInt16, so one converter serves both property types.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Globalization;

#endregion

namespace Nokia.NtaBlockLibrary.UISupport
{
    /// <summary>
    /// Shows a Q8 fixed-point level (Int16, or the same 16 bits in a UInt16) as dBm, value/256,
    /// and turns a dBm text back into the Q8 value of the property's type.
    /// </summary>
    public class Q8dBmTypeConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string text = value as string;
            if (text == null)
            {
                return base.ConvertFrom(context, culture, value);
            }

            double dBm = double.Parse(text.Trim(), NumberStyles.Float, culture);
            // For example, -10.5 dBm gives -2688. Text outside about -128 to +127.996 dBm
            // overflows the checked cast and throws OverflowException.
            Int16 q8 = checked((Int16)Math.Round(dBm * 256));
            if (context != null && context.PropertyDescriptor != null &&
                context.PropertyDescriptor.PropertyType == typeof(UInt16))
            {
                // This keeps the same 16 bits, so -2688 becomes 62848.
                return unchecked((UInt16)q8);
            }
            return q8;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && (value is Int16 || value is UInt16))
            {
                // A UInt16 of 62848 is read back as -2688, which gives "-10.5".
                Int16 q8 = value is UInt16 ? unchecked((Int16)(UInt16)value) : (Int16)value;
                return (q8 / 256.0).ToString(culture);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
