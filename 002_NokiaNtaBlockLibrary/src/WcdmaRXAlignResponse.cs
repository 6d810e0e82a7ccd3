/*
 * A WCDMA RX align response whose payload is a list of UInt16 values kept by ResponseSubBlockData.
 * Its four constructors pass data and status/info to the base in every combination, and the class
 * adds only its SubBlockType tag.
 */
#region Using directives

using System;
using System.Collections.Generic;
using Nokia.NtaBlockLibrary.UISupport;

#endregion

namespace Nokia.NtaBlockLibrary
{
    public sealed class WcdmaRXAlignResponse : ResponseSubBlockData
    {
        #region Constructors

        public WcdmaRXAlignResponse()
        {
        }

        public WcdmaRXAlignResponse(List<UInt16> data)
            : base( data )
        {
        }

        public WcdmaRXAlignResponse(int status, int info,
            List<UInt16> data)
            : base(status, info, data)
        {
        }

        public WcdmaRXAlignResponse(int status, int info)
            : base(status, info)
        {
        }


        #endregion

        #region Public properties

        public override SubBlockType SubBlockType
        {
            get
            {
                return SubBlockType.WcdmaRXAlignResponse;
            }
        }

        #endregion
    }
}
