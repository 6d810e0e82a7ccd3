using System;

namespace Nokia.NtaBlockLibrary
{
    /// <summary>
    /// Respinse for TdScdmaRXRssiRequest sub block
    /// </summary>
    public sealed class TdScdmaRXRssiResponse : TdScdmaResponseSubBlock
    {
        #region fields
        private Int16 rssiTs0;
        private Int16 rssiTs1;
        private Int16 rssiTs2;
        private Int16 rssiTs3;
        private Int16 rssiTs4;
        private Int16 rssiTs5;
        private Int16 rssiTs6;
        RFSignalPath rfSignalPath;
        #endregion

        #region Constructors
        public TdScdmaRXRssiResponse() : base() { }

        /// <summary>
        /// Private and ignores status and info; only band and channel reach the base.
        /// </summary>
        TdScdmaRXRssiResponse(int status, int info, TdScdmaBand rfBand, ushort channel) : base(rfBand, channel) { }

        public TdScdmaRXRssiResponse(int status, int info) :
            base(status, info)
        { }

        /// <summary>
        /// rssiTs7 is accepted but not stored; there is no timeslot 7 property. Status and info are
        /// left at the base defaults.
        /// </summary>
        public TdScdmaRXRssiResponse(TdScdmaBand rfBand, ushort channel, short rssiTs0, short rssiTs1, short rssiTs2, short rssiTs3, short rssiTs4, short rssiTs5, short rssiTs6, short rssiTs7) :
            base(rfBand, channel)
        {
            this.RssiTs0 = rssiTs0;
            this.RssiTs1 = rssiTs1;
            this.RssiTs2 = rssiTs2;
            this.RssiTs3 = rssiTs3;
            this.RssiTs4 = rssiTs4;
            this.RssiTs5 = rssiTs5;
            this.RssiTs6 = rssiTs6;
        }
        #endregion

        /// <summary>
        /// Get the SubBlockType.
        /// </summary>
        public override SubBlockType SubBlockType
        {
            // Fixed tag for the TD-SCDMA RSSI response.
            get { return SubBlockType.TdScdmaRXRssiResponse; }
        }

        /// <summary>
        /// Measured RSSI level in timeslot nr 0.
        /// </summary>
        public Int16 RssiTs0
        {
            get { return rssiTs0; }
            set { rssiTs0 = value; }
        }

        /// <summary>
        /// Measured RSSI level in timeslot nr 1.
        /// </summary>
        public Int16 RssiTs1
        {
            get { return rssiTs1; }
            set { rssiTs1 = value; }
        }

        /// <summary>
        /// Measured RSSI level in timeslot nr 2.
        /// </summary>
        public Int16 RssiTs2
        {
            get { return rssiTs2; }
            set { rssiTs2 = value; }
        }

        /// <summary>
        /// Measured RSSI level in timeslot nr 3.
        /// </summary>
        public Int16 RssiTs3
        {
            get { return rssiTs3; }
            set { rssiTs3 = value; }
        }

        /// <summary>
        /// Measured RSSI level in timeslot nr 4.
        /// </summary>
        public Int16 RssiTs4
        {
            get { return rssiTs4; }
            set { rssiTs4 = value; }
        }

        /// <summary>
        /// Measured RSSI level in timeslot nr 5.
        /// </summary>
        public Int16 RssiTs5
        {
            get { return rssiTs5; }
            set { rssiTs5 = value; }
        }

        /// <summary>
        /// Measured RSSI level in timeslot nr 6.
        /// </summary>
        public Int16 RssiTs6
        {
            get { return rssiTs6; }
            set { rssiTs6 = value; }
        }

		/// <summary>
		/// RF signaling path for the RSSI measurement
		/// </summary>
		public RFSignalPath RfSignalPath
		{
			// Not set by any constructor, so it holds the enum default until assigned.
			get { return rfSignalPath; }
			set { rfSignalPath = value; }
		}
    }
}
