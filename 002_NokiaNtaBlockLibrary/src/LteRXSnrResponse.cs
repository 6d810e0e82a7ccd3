/*
 * An LTE RX SNR response sub-block. It adds two signed 16-bit results, SNR and IQDifference, to
 * the status and info kept by ResponseSubBlock.
 */
#region Using directives

using System;
using Nokia.NtaBlockLibrary.UISupport;


#endregion

namespace Nokia.NtaBlockLibrary
{
    public sealed class LteRXSnrResponse : ResponseSubBlock
    {
        #region Constructors

        public LteRXSnrResponse()
        {            
        }

        public LteRXSnrResponse( int status, int info )
            : base( status, info )
        {
        }


        #endregion

        #region Public properties

        public override SubBlockType SubBlockType
        {
            get
            {
                return SubBlockType.LteRXSnrResponse;
            }
        }

        /// <summary>
        /// No constructor sets these two, so they stay 0 until assigned. No unit conversion happens
        /// here.
        /// </summary>
        public Int16 SNR { get; set; }
        public Int16 IQDifference { get; set; }

        #endregion
    }
}
