#region Using directives

using System;
using Nokia.NtaBlockLibrary.UISupport;

#endregion

namespace Nokia.NtaBlockLibrary
{
    /// <summary>
    /// Base class for TD-SCDMA requests that hold a single band and channel.
    /// </summary>
    [Serializable]
    public abstract class TdScdmaSubBlock : SubBlock
    {
        #region Constructors

        protected TdScdmaSubBlock()
        {
        }

        #endregion

        #region Private data

        private TdScdmaBand rfBand;
        private string channel;

        #endregion

        #region Public properties

        /// <summary>
        /// RF band
        /// </summary>
        [PropertyOrder(1)]
        public TdScdmaBand RFBand
        {
            get { return this.rfBand; }
            set { this.rfBand = value; }
        }

        /// <summary>
        /// Channel: a number, or a name that SetChannels resolves through the channel look-up
        /// table.
        /// </summary>
        [PropertyOrder(2)]
        public string Channel
        {
            get { return this.channel; }
            set { this.channel = value; }
        }

        #endregion
    }
}
