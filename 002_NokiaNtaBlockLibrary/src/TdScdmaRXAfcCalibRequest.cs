/*
 * Models a TD-SCDMA RX AFC calibration request as a subblock holding one point (band and channel)
 * and reporting a fixed subblock type.
 */
#region Using directives

using System;
using System.ComponentModel;
using Nokia.NtaBlockLibrary.UISupport;

#endregion

namespace Nokia.NtaBlockLibrary
{
    /// <summary>
    /// Request for a TD-SCDMA RX AFC calibration on one point.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(PropertySorter))]
    public sealed class TdScdmaRXAfcCalibRequest : SubBlock
    {
        #region Constructors

        public TdScdmaRXAfcCalibRequest()
        {
        }

        #endregion

        #region Private data

        /// <summary>
        /// The point starts as a new instance, so Point stays non-null unless a caller assigns
        /// null.
        /// </summary>
        private TdScdmaRXPoint point = new TdScdmaRXPoint();

        #endregion

        #region Public properties

        [PropertyOrder(0)]
        public override SubBlockType SubBlockType
        {
            get
            {
                // Constant for this class and independent of Point's contents.
                return SubBlockType.TdScdmaRXAfcCalibRequest;
            }
        }

        /// <summary>
        /// Band and channel of the calibration
        /// </summary>
        [PropertyOrder(1)]
        public TdScdmaRXPoint Point
        {
            get { return this.point; }
            set { this.point = value; }
        }

        #endregion
    }
}
