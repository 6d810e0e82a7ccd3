/*
 * Holds the settings for an FM radio RX trigger request: antenna source, RX frequency in kHz, a
 * trigger level in Q8 dBm and a timeout in ms, ordered 0 to 4 for the PropertySorter grid.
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
    public sealed class FMRadioRXRFTriggerRequest : SubBlock, ISerializable
    {
        /// <summary>
        /// The attribute applies to rfSource alone. Frequency, trigger level and timeout carry no
        /// such mark.
        /// </summary>
        [NonSerialized]
        private FMRadioRFSource rfSource;
        private UInt32 frequency;
        private UInt16 triggerLevel;
        private UInt16 timeout;

        public FMRadioRXRFTriggerRequest() { }

        public FMRadioRXRFTriggerRequest( FMRadioRFSource rfSource, UInt32 frequency, UInt16 triggerLevel, UInt16 timeout)
        {
            RfSource = rfSource;
            Frequency = frequency;
            TriggerLevel = triggerLevel;
            Timeout = timeout;
        }

        [PropertyOrder( 0 )]
        public override SubBlockType SubBlockType
        {
            get
            {
                return SubBlockType.FMRadioRXRFTriggerRequest;
            }
        }

        [PropertyOrder( 1 )]
        [Description( "Source of antenna")]
        public FMRadioRFSource RfSource
        {
            get
            {
                return this.rfSource;
            }
            set
            {
                this.rfSource = value;
            }
        }

        /// <summary>
        /// The value is in kHz; for example, 98500 represents 98.5 MHz.
        /// </summary>
        [PropertyOrder( 2 )]
        [Description( "RX Frequency [kHz]\r\n\nRange [0, 42949672.96] MHz\r\n" )]
        public UInt32 Frequency
        {
            get
            {
                return this.frequency;
            }
            set
            {
                this.frequency = value;
            }
        }

        /// <summary>
        /// Q8 scaling applies: dBm = value / 256, at 1/256 dBm per bit. For example, 2560
        /// represents 10 dBm.
        /// </summary>
        [PropertyOrder( 3 )]
        [TypeConverter( typeof( Q8dBmTypeConverter ) )]
        [Description( "Trigger Level [dBm]\r\n\nInterpreted value = Value (Q8)\r\nAvailable Range: [-128; 127.996] dBm\r\nResolution:  1/256 dBm/bit" )]
        public UInt16 TriggerLevel
        {
            get
            {
                return this.triggerLevel;
            }
            set
            {
                this.triggerLevel = value;
            }
        }

        /// <summary>
        /// The full UInt16 range counts milliseconds, so the longest timeout is 65535 ms, about
        /// 65.5 s.
        /// </summary>
        [PropertyOrder( 4 )]
        [Description( "Time for block execution [ms]\r\n\nRange: [0; 65535] ms" )]
        public UInt16 Timeout
        {
            get
            {
                return this.timeout;
            }
            set
            {
                this.timeout = value;
            }
        }
    }
}
