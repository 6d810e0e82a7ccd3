#region Using directives

using System.ComponentModel;
using System.Collections.Generic;
using Nokia.NtaBlockLibrary.UISupport;

#endregion

namespace Nokia.NtaBlockLibrary
{
    /// <summary>
    /// Cdma2000 RXSnr request
    /// </summary>
    /// <remarks>
    /// RXSnr and GainCalib use the same data as Cdma2kSubBlockPoints
    /// </remarks>
    [TypeConverter(typeof(PropertySorter))]
    public sealed class Cdma2kRXSnrRequest : Cdma2kSubBlockPoints
    {
        /// <summary>
        /// Request for a CDMA2000 RX SNR measurement. All of its point data comes from
        /// Cdma2kSubBlockPoints, and only the block type differs.
        /// </summary>
        public Cdma2kRXSnrRequest()
        {
        }

        public Cdma2kRXSnrRequest(List<Cdma2kRXPoint> points)
            : base(points)
        {
        }

        /// <summary>
        /// The block type is the only thing that tells this request apart from
        /// Cdma2kRXGainCalibRequest.
        /// </summary>
        [PropertyOrder(0)]
        public override SubBlockType SubBlockType
        {
            get
            {
                return SubBlockType.Cdma2kRXSnrRequest;
            }
        }
    }
}
