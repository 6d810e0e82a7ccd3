#region Using directives

using System;
using System.ComponentModel;
using Nokia.NtaBlockLibrary.UISupport;

#endregion

namespace Nokia.NtaBlockLibrary
{
    /// <summary>
    /// Request for a GSM RX AFC calibration on one point.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(PropertySorter))]
    public sealed class GsmRXAfcCalibRequest : SubBlock
    {
        #region Constructors

        public GsmRXAfcCalibRequest()
        {
        }

        #endregion

        #region Private data

        private GsmRXPoint point = new GsmRXPoint();

        #endregion

        #region Public properties

        [PropertyOrder(0)]
        public override SubBlockType SubBlockType
        {
            get
            {
                return SubBlockType.GsmRXAfcCalibRequest;
            }
        }

        /// <summary>
        /// Band and channel of the calibration
        /// </summary>
        [PropertyOrder(1)]
        public GsmRXPoint Point
        {
            get { return this.point; }
            set { this.point = value; }
        }

        #endregion
    }
}
