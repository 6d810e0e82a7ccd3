/*
 * Base for TD-SCDMA response subblocks, adding the RF band and channel number that such a response
 * refers to.
 */
using System;

namespace Nokia.NtaBlockLibrary
{
    /// <summary>
    /// Base class for TD-SCDMA response sub blocks
    /// </summary>
    [Serializable]
    public abstract class TdScdmaResponseSubBlock : ResponseSubBlock
    {
        #region fields
        private TdScdmaBand rfBand;
        private UInt16 channel;
        #endregion

        #region Constructors
        protected TdScdmaResponseSubBlock() : base() { }

        /// <summary>
        /// Band and channel keep their default values here: the enum's zero value and channel 0.
        /// </summary>
        protected TdScdmaResponseSubBlock(int status, int info) : base(status, info) { }

        /// <summary>
        /// The base class's parameterless constructor runs implicitly before the band and channel
        /// are set.
        /// </summary>
        protected TdScdmaResponseSubBlock(TdScdmaBand rfBand, UInt16 channel)
        {
            RFBand = rfBand;
            Channel = channel;
        }
        #endregion

        /// <summary>
        /// RF band
        /// </summary>
        public TdScdmaBand RFBand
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
