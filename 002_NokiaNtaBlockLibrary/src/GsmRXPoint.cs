#region Using directives

using System;
using System.ComponentModel;
using Nokia.NtaBlockLibrary.UISupport;

#endregion

namespace Nokia.NtaBlockLibrary
{
    /// <summary>
    /// A GSM RX point: band and channel.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(PropertySorter))]
    public class GsmRXPoint
    {
        #region Private data

        private GsmBand rfBand;
        private string channel;

        #endregion

        #region Public properties

        /// <summary>
        /// RF band
        /// </summary>
        [PropertyOrder(1)]
        public GsmBand RFBand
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
