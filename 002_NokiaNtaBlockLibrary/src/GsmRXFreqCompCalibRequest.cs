/*
 * A GSM RX calibration request whose data is the GsmRXPoint list kept by GsmSubBlockPoints. This
 * class adds only its SubBlockType tag, which is listed first in the PropertySorter grid.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Collections.Generic;
using Nokia.NtaBlockLibrary.UISupport;
using System.Runtime.Serialization;

#endregion

namespace Nokia.NtaBlockLibrary
{
    [Serializable]
    [TypeConverter( typeof( PropertySorter ) )]
    public sealed class GsmRXFreqCompCalibRequest : GsmSubBlockPoints, ISerializable
    {
        #region Constructors

        public GsmRXFreqCompCalibRequest()
        {
        }

        /// <summary>
        /// The point list is passed straight to the base constructor.
        /// </summary>
        public GsmRXFreqCompCalibRequest( List<GsmRXPoint> points )
            : base( points )
        {
        }

        #endregion

        #region Public properties

        [PropertyOrder( 0 )]
        public override SubBlockType SubBlockType
        {
            get
            {
                return SubBlockType.GsmRXFreqCompCalibRequest;
            }
        }

        #endregion
    }
}
