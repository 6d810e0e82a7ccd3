/*
 * Keeps the RF band and channel number that WCDMA response sub blocks share, on top of the
 * ResponseSubBlock base, which gets status and info only through the second constructor.
 */
using System;

namespace Nokia.NtaBlockLibrary
{
    /// <summary>
    /// Base class for WCDMA response sub blocks
    /// </summary>
    [Serializable]
    public abstract class WcdmaResponseSubBlock : ResponseSubBlock
    {
        #region fields
        private WcdmaBand rfBand;
        private UInt16 channel;
        #endregion

        #region Constructors
        protected WcdmaResponseSubBlock() : base() { }

        protected WcdmaResponseSubBlock(int status, int info) : base(status, info) { }

        /// <summary>
        /// Chains implicitly to the parameterless base constructor, so no status or info is passed
        /// to the base here.
        /// </summary>
        protected WcdmaResponseSubBlock(WcdmaBand rfBand, UInt16 channel)
        {
            RFBand = rfBand;
            Channel = channel;
        }
        #endregion

        /// <summary>
        /// RF band
        /// </summary>
        public WcdmaBand RFBand
        {
            get { return rfBand; }
            set { rfBand = value; }
        }

        /// <summary>
        /// Channel number
        /// </summary>
        public UInt16 Channel
        {
            get { return channel; }
            set { channel = value; }
        }
    }
}
