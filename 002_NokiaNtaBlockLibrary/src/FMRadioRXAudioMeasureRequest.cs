/*
 * Holds the settings for an FM radio RX audio measurement: antenna source, RX frequency in kHz, a
 * per-step time in ms, and a list of audio frequencies in Hz to report on. NumOfAudioFrequencies
 * is worked out from that list on each read rather than stored, so it cannot drift from the list.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Nokia.NtaBlockLibrary.UISupport;

#endregion

namespace Nokia.NtaBlockLibrary
{
    [Serializable]
    [TypeConverter(typeof(PropertySorter))]
    public sealed class FMRadioRXAudioMeasureRequest : SubBlock, ISerializable
    {
        /// <summary>
        /// The attribute covers rfSource only. The three fields declared below it are not marked.
        /// </summary>
        [NonSerialized]
        private FMRadioRFSource rfSource;
        private UInt32 frequency;
        private UInt16 time;
        private List<UInt16> audioFrequencies;

        public FMRadioRXAudioMeasureRequest() { }

        /// <summary>
        /// The caller's list reference is stored as given. A null list is accepted and reads back
        /// as a count of zero.
        /// </summary>
        public FMRadioRXAudioMeasureRequest(FMRadioRFSource rfSource, UInt32 frequency, UInt16 time, List<UInt16> audioFrequencies)
        {
            RfSource = rfSource;
            Frequency = frequency;
            Time = time;
            AudioFrequencies = audioFrequencies;
        }

        public override SubBlockType SubBlockType
        {
            get
            {
                return SubBlockType.FMRadioRXAudioMeasureRequest;
            }
        }

        [Description( "Source of antenna" )]
        [PropertyOrder( 1 )]
        public FMRadioRFSource RfSource
      
        {
            get { return this.rfSource; }
            set { this.rfSource = value; }
        }

        /// <summary>
        /// The value is in kHz, so 100000 stands for 100 MHz.
        /// </summary>
        [PropertyOrder( 2 )]
        [Description( "RX Frequency [kHz]\r\n\nRange [0, 42949672.96] MHz\r\n" )]
        public UInt32 Frequency
        {
            get { return this.frequency; }
            set { this.frequency = value; }
        }

        [Description( "Number of audio frequencies to report" )]
        [PropertyOrder( 3 )]
        public UInt16 NumOfAudioFrequencies
        {
            // A null list gives 0; otherwise Count is cast to UInt16. In an unchecked context the
            // cast keeps only the low 16 bits, so 65536 entries would read as 0.
            get { return this.audioFrequencies == null ? (UInt16)0 : (UInt16)this.audioFrequencies.Count; }
        }

        [Description( "Frequencies on which to measure and report audio levels [Hz]\r\n\nAvailable range [0, 65535] Hz\r\n" )]
        [PropertyOrder( 4 )]
        public List<UInt16> AudioFrequencies
        {
            get
            {
                return this.audioFrequencies;
            }
            set
            {
                this.audioFrequencies = value;
            }
        }

        [Description( " Duration of each step [ms]\r\n\nAvailable range [0, 65535] ms\r\n" )]
        [PropertyOrder( 5 )]
        public UInt16 Time
        {
            get { return this.time; }
            set { this.time = value; }
        }
    }
}
