/*
 * A CDMA2000 RX I/Q request sub-block. Band and channel go to the CdmaSubBlock base, and this
 * class adds signal path, duration, I/Q selection and expected level. The public full constructor
 * passes band and channel to the base and then assigns them again through RFBand and Channel
 * before setting the rest. PropertyOrder gives SubBlockType 0 and the added properties 3 to 6.
 */
#region Using directives

using System;
using System.ComponentModel;
using Nokia.NtaBlockLibrary.UISupport;

#endregion

namespace Nokia.NtaBlockLibrary
{
    [TypeConverter(typeof(PropertySorter))]
    public sealed class Cdma2kRXIQRequest : CdmaSubBlock
    {
        #region Constructors

        public Cdma2kRXIQRequest()
        {
        }

        /// <summary>
        /// With no access modifier this constructor is private, so only code inside the class can
        /// build an instance from band and channel alone. The other fields stay at their defaults.
        /// </summary>
        Cdma2kRXIQRequest(
            Cdma2kBand rfBand,
            string channel    
            ) : base(rfBand, channel)
        {
        }

        public Cdma2kRXIQRequest(
            Cdma2kBand rfBand,
            string channel,
            RFSignalPath rfSignal,
            UInt16 duration,
            IQSelect iqSelect,
            Int16 expectedLevel
        )
            : base(rfBand, channel)
        {
            RFBand = rfBand;
            Channel = channel;
            this.RFSignalPath = rfSignal;
            Duration = duration;
            this.IQSelect = iqSelect;
            ExpectedLevel = expectedLevel;
        }

        #endregion

        #region Private data

        private UInt16 duration;
        private IQSelect iqSelect;
        private Int16 expectedLevel;
        private RFSignalPath rfSignalPath;

        #endregion

        #region Public properties

        [PropertyOrder(0)]
        public override SubBlockType SubBlockType
        {
            get
            {
                return SubBlockType.Cdma2kRXIQRequest;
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

        /// <summary>
        /// Duration for which measurement is to be made.
        /// </summary>
        [PropertyOrder( 4 )]
        [Description( "Specifies the duration of time for which the measurement is to be made\r\n" +
                "\nUnit of measure: CDMA2K chip time (1/1.2288MHz)" +
                "\r\nAvailable Range: [0;53.333]ms \r\nResolution: 1 / (1.2288*10^6) s/bit" )]
        public UInt16 Duration
        {
            // The unit is one CDMA2000 chip, 1/1.2288 MHz or about 0.814 µs. For example, 12288
            // chips is 10 ms, and the UInt16 maximum of 65535 gives about 53.333 ms, the top of
            // the described range.
            get { return this.duration; }
            set { this.duration = value; }
        }

        /// <summary>
        /// IQ Select
        /// </summary>
        [PropertyOrder( 5 )]
        public IQSelect IQSelect
        {
            get { return this.iqSelect; }
            set { this.iqSelect = value; }
        }

        /// <summary>
        /// Expected Level
        /// </summary>
        [PropertyOrder( 6 )]
        [TypeConverter( typeof( Q8dBmTypeConverter ) )]
        [Description( "Expected level at the device antenna [dBm]\r\n" +
        "\n(modem will find AGC setting for expected input level)" +
        "\r\nInterpreted value = Value (Q8)" +
        "\r\nAvailable Range: [-128.996 ,127.996] dBm" +
        "\r\nResolution:  1/256 dBm/bit" )]
        public Int16 ExpectedLevel
        {
            // The raw Int16 is a Q8 value, so dBm = value / 256. For example, -12800 means -50 dBm
            // and 32767 means about 127.996 dBm.
            get { return this.expectedLevel; }
            set { this.expectedLevel = value; }
        }

        #endregion        

    }
}
