/*
 * A request sub-block for an LTE FDD TX align step. Band and channel go to LteSubBlock, and this
 * class adds a duration in µs and a configuration bit pattern, shown at orders 3 and 4 after
 * SubBlockType at 0.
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
    public sealed class LtefddTXAlignRequest : LteSubBlock, ISerializable
    {
        #region Constructors

        public LtefddTXAlignRequest()
        {
        }

        /// <summary>
        /// With no access modifier this constructor is private, so only code in this class can
        /// build an instance from band and channel alone.
        /// </summary>
        LtefddTXAlignRequest(
            LteBand rfBand,
            string channel
            )
            : base(rfBand, channel)
        {
        }

        public LtefddTXAlignRequest(
            LteBand rfBand,
            string channel,
            UInt16 duration,
            UInt16 configPattern
            ) : base(rfBand, channel)
        {
            Duration = duration;
            ConfigPattern = configPattern;
        }
        #endregion        

        #region Private data

        private UInt16 duration;
        private UInt16 configPattern;        

        #endregion

        #region Public properties

        [PropertyOrder(0)]
        public override SubBlockType SubBlockType
        {
            get
            {
                return SubBlockType.LtefddTXAlignRequest;
            }
        }
      

        /// <summary>
        /// Counts 1 µs units: 1000 is 1 ms and 25000 is 25 ms, the top of the described range. The
        /// UInt16 itself reaches 65535 µs, and this class applies no limit.
        /// </summary>
        [PropertyOrder(3)]
        [Description("Duration for which measurement is to be made\r\n" +
            "\nDuration in multiple of N * 1 µs" +
            "\r\n" +
            "\nValid Range: [0.001;25]ms" +
            "\r\n" +
            "\nResolution: 1 µs/bit\r\n")]
        public UInt16 Duration
        {
            get { return this.duration; }
            set { this.duration = value; }
        }

        [PropertyOrder(4)]
        [Description( "Calibration bit pattern ,vendor specified calibrations, can include self calibrations" )]
        public UInt16 ConfigPattern
        {
            // The bit pattern is passed along as a raw UInt16; no bits are read or checked here.
            get { return this.configPattern; }
            set { this.configPattern = value; }
        }

        #endregion
    }
}
