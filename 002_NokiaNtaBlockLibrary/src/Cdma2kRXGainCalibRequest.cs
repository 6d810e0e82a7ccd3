#region Using directives

using System.ComponentModel;
using System.Collections.Generic;
using Nokia.NtaBlockLibrary.UISupport;

#endregion

namespace Nokia.NtaBlockLibrary
{
    /// <summary>
    /// Cdma2000 RXGainCalib request
    /// </summary>
    /// <remarks>
    /// RXGainCalib and RXSnr use the same data as Cdma2kSubBlockPoints
    /// </remarks>
    [TypeConverter(typeof(PropertySorter))]
    public sealed class Cdma2kRXGainCalibRequest : Cdma2kSubBlockPoints
    {
        /// <summary>
        /// Request for a CDMA2000 RX gain calibration. It shares all of its point data with
        /// Cdma2kRXSnrRequest, and only the block type differs.
        /// </summary>
        public Cdma2kRXGainCalibRequest()
        {
        }

        public Cdma2kRXGainCalibRequest(List<Cdma2kRXPoint> points)
            : base(points)
        {
        }

        /// <summary>
        /// The block type is the only field that tells this request apart from the SNR request that
        /// uses the same points.
        /// </summary>
        [PropertyOrder(0)]
        public override SubBlockType SubBlockType
        {
            get
            {
                return SubBlockType.Cdma2kRXGainCalibRequest;
            }
        }
    }
}
