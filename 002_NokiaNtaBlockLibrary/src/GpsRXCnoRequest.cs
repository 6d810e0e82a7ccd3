/*
 * A GPS RX request sub-block that carries one step duration in ms and serializes it by hand.
 * GetObjectData writes it under the key "Time" after the base data, and the private serialization
 * constructor reads it back under the same key.
 */
#region Using directives

using System;
using System.Runtime.Serialization;
using System.ComponentModel;
using Nokia.NtaBlockLibrary.UISupport;

#endregion

namespace Nokia.NtaBlockLibrary
{
    [Serializable]
    [TypeConverter( typeof( PropertySorter ) )]
    public class GpsRXCnoRequest : SubBlock, ISerializable
    {
        public GpsRXCnoRequest() { }

        /// <summary>
        /// With no access modifier this constructor is private. Outside code sets Time through the
        /// property instead.
        /// </summary>
        GpsRXCnoRequest( UInt16 time )
        {
            Time = time;
        }

        [PropertyOrder( 0 )]
        public override SubBlockType SubBlockType
        {
            get
            {
                return SubBlockType.GpsRXCnoRequest;
            }
        }

        [PropertyOrder(1)]
        [Description( "Duration of step [ms]\r\n\nAvailable range: [0; 65535] ms" )]
        public UInt16 Time
        {
            get { return this.time; }
            set { this.time = value; }
        }

        /// <summary>
        /// [NonSerialized] keeps the field out of the formatter's default copy, so Time travels
        /// only through the "Time" entry.
        /// </summary>
        [NonSerialized]
        private UInt16 time;

        #region ISerializable Members

        public void GetObjectData( SerializationInfo info, StreamingContext context )
        {
            base.GetObjectData(info, context);
            info.AddValue( "Time", this.time );
        }


        #endregion

        /// <summary>
        /// The formatter calls this constructor when deserializing. The key must match the one
        /// written in GetObjectData, or GetUInt16 throws.
        /// </summary>
        GpsRXCnoRequest( SerializationInfo info, StreamingContext context ) :
            base( info, context )
        {
            this.time = info.GetUInt16( "Time" );
        }
    }
}
