/*
 * A request sub-block for a WCDMA RX RSSI measurement. Band and channel go to WcdmaSubBlock, and
 * this class adds I/Q selection, a duration in chips, an expected level in Q8 dBm and the RF
 * signal path. The properties are ordered 0 and 3 to 6 for the PropertySorter grid.
 */
#region Using directives

using System;
using System.ComponentModel;
using Nokia.NtaBlockLibrary.UISupport;
using System.Runtime.Serialization;

#endregion

namespace Nokia.NtaBlockLibrary
{
    [Serializable]
    [TypeConverter( typeof( PropertySorter ) )]
    public sealed class WcdmaRXRssiRequest : WcdmaSubBlock, ISerializable
    {
        #region Constructors

        public WcdmaRXRssiRequest()
        {
        }

        /// <summary>
        /// With no access modifier this constructor is private. It leaves I/Q selection, duration,
        /// level and path at their defaults.
        /// </summary>
        WcdmaRXRssiRequest
            (
            WcdmaBand rfBand,
            string channel
            )
            : base(rfBand, channel)
        {
        }

        public WcdmaRXRssiRequest(
            WcdmaBand rfBand,
            string channel,
            IQSelect iqSelect,
            UInt16 duration,
            Int16 expectedLevel,
            RFSignalPath rfSignalPath
            ) : base(rfBand, channel)
        {
            IQSelect = iqSelect;
            Duration = duration;
            ExpectedLevel = expectedLevel;
            RFSignalPath = rfSignalPath;
        }

        #endregion

        #region Private data

        /// <summary>
        /// The attribute applies only to duration; iqSelect, expectedLevel and rfSignalPath are not
        /// marked.
        /// </summary>
        [NonSerialized]
        private UInt16 duration;
        private IQSelect iqSelect;
        private Int16 expectedLevel;
        private RFSignalPath rfSignalPath;

        #endregion

        #region Public properties

        [PropertyOrder( 0 )]
        public override SubBlockType SubBlockType
        {
            get
            {
                return SubBlockType.WcdmaRXRssiRequest;
            }
        }
        /// <summary>
        /// RF Signal Path
        /// </summary>
        [PropertyOrder( 3 )]
        [Description( "RF Signal Path\r\n\n0: MainPath\r\n1: DiversityPath" )]
        public RFSignalPath RFSignalPath
        {
            get { return this.rfSignalPath; }
            set { this.rfSignalPath = value; }
        }

        [PropertyOrder( 4 )]
        [Description( "Timeout, specifies the duration of time for " +
        "which the measurement is to be made" +
        "\r\n" +
        "\nAvailable Range: [0; 17.0667] ms" +
        "\r\nResolution: 1/3.84*10^6 s/bit" )]
        public UInt16 Duration
        {
            // One unit is 1/3.84 MHz, about 0.26 µs. For example, 3840 units make 1 ms, and the
            // UInt16 maximum of 65535 gives about 17.0667 ms, the top of the described range.
            get { return this.duration; }
            set { this.duration = value; }
        }

        [PropertyOrder( 5 )]
        public IQSelect IQSelect
        {
            get { return this.iqSelect; }
            set { this.iqSelect = value; }
        }

        [PropertyOrder( 6 )]
        [TypeConverter( typeof( Q8dBmTypeConverter ) )]
        [Description( "Expected level at the device antenna [dBm]\r\n" +
        "\n(modem will find AGC setting for expected input level)" +
        "\r\nInterpreted value = Value (Q8)" +
        "\r\nAvailable Range: [-128.996 ,127.996] dBm" +
        "\r\nResolution:  1/256 dBm/bit" )]
        public Int16 ExpectedLevel
        {
            // A Q8 value, so dBm = value / 256. For example, -15360 means -60 dBm and 256 means 1
            // dBm.
            get { return this.expectedLevel; }
            set { this.expectedLevel = value; }
        }

        #endregion
    }
}
