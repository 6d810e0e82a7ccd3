/*
 * A TD-SCDMA RX wait response sub-block. It adds a signed 16-bit RSSI reading to the band,
 * channel, status and info kept by TdScdmaResponseSubBlock.
 */
#region Using directives

using System;
using Nokia.NtaBlockLibrary.UISupport;

#endregion

namespace Nokia.NtaBlockLibrary
{
    public sealed class TdScdmaRXWaitResponse : TdScdmaResponseSubBlock
    {
        #region Constructors

        public TdScdmaRXWaitResponse()
        {
        }

        /// <summary>
        /// With no access modifier this constructor is private, so only this class can call it.
        /// </summary>
        TdScdmaRXWaitResponse( int status, int info, TdScdmaBand band, UInt16 channel)
            : base(band, channel)
        {

        }

        public TdScdmaRXWaitResponse(int status, int info)
            : base(status, info)
        {
        }

        /// <summary>
        /// Band and channel are set through the base, then the RSSI. Status and info keep their
        /// defaults.
        /// </summary>
        public TdScdmaRXWaitResponse(TdScdmaBand band, UInt16 channel, Int16 rssi)
            : base(band, channel)
        {
            this.RSSIValue = rssi;  
        }


        #endregion

        #region Private data

        private Int16 rssiValue;

        #endregion

        #region Public properties

        public override SubBlockType SubBlockType
        {
            get
            {
                return SubBlockType.TdScdmaRXWaitResponse;
            }
        }
        #endregion

        public Int16 RSSIValue
        {
            get { return this.rssiValue; }
            set { this.rssiValue = value; }
        }
    }
}
