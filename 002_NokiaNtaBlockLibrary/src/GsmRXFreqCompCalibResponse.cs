/*
 * A response sub-block whose payload is a list of UInt16 values kept by ResponseSubBlockData. Its
 * four constructors cover every mix of status/info and data and hand all arguments to the base.
 */
#region Using directives

using System;
using System.Collections.Generic;
using Nokia.NtaBlockLibrary.UISupport;


#endregion

namespace Nokia.NtaBlockLibrary
{
    public sealed class GsmRXFreqCompCalibResponse : ResponseSubBlockData
    {
        #region Constructors

        public GsmRXFreqCompCalibResponse()
        {            
        }

        public GsmRXFreqCompCalibResponse(List<UInt16> data)
            : base(data)
        {
        }

        /// <summary>
        /// Sets status and info only. The data list is left at whatever the base gives it.
        /// </summary>
        public GsmRXFreqCompCalibResponse(int status, int info)
            : base(status, info)
        {
        }

        public GsmRXFreqCompCalibResponse(int status, int info,
            List<UInt16> data)
            : base(status, info, data)
        {
        }


        #endregion

        #region Public properties

        public override SubBlockType SubBlockType
        {
            get {                
                    return SubBlockType.GsmRXFreqCompCalibResponse;                
            }
        }

        #endregion
    }
}
