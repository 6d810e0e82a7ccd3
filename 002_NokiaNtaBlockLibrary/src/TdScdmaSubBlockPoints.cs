#region Using directives

using System;
using System.Collections.Generic;
using Nokia.NtaBlockLibrary.UISupport;

#endregion

namespace Nokia.NtaBlockLibrary
{
    /// <summary>
    /// Base class for TD-SCDMA requests over a list of points, each with its own band and channel.
    /// </summary>
    [Serializable]
    public abstract class TdScdmaSubBlockPoints : SubBlock
    {
        #region Constructors

        protected TdScdmaSubBlockPoints()
        {
            Points = new List<TdScdmaRXPoint>();
        }

        #endregion

        #region Private data

        private List<TdScdmaRXPoint> points;

        #endregion

        #region Public properties

        /// <summary>
        /// Points of the request
        /// </summary>
        [PropertyOrder(1)]
        public List<TdScdmaRXPoint> Points
        {
            get { return this.points; }
            set { this.points = value; }
        }

        #endregion
    }
}
