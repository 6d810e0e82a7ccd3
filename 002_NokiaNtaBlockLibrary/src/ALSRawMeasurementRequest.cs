/*
 * A request sub-block that carries one 16-bit Time value, in milliseconds per its Description, and
 * reports its kind through the SubBlockType override. PropertyOrder puts SubBlockType first and
 * Time second when PropertySorter lays out the properties.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using Nokia.NtaBlockLibrary.UISupport;

#endregion

namespace Nokia.NtaBlockLibrary
{
    [Serializable]
    [TypeConverter(typeof(PropertySorter))]
    public sealed class ALSRawMeasurementRequest : SubBlock, ISerializable

    {
        #region Constructors

        public ALSRawMeasurementRequest()
        {
        }

        public ALSRawMeasurementRequest(UInt16 time)
        {
            Time = time;
        }

        #endregion
        
        [PropertyOrder(0)]
        public override SubBlockType SubBlockType
        {
            get
            {
                return SubBlockType.ALSRawMeasurementRequest;
            }
        }

        /// <summary>
        /// [NonSerialized] only removes this field from the formatter's default field-by-field
        /// copy. Because the class implements ISerializable, what gets written is whatever
        /// GetObjectData adds.
        /// </summary>
        [NonSerialized]
        private UInt16 time;

        [PropertyOrder(1)]
        [Description( "Time(ms)" )]
        public UInt16 Time
        {
            get { return this.time; }
            set { this.time = value; }
        }
    }
}
