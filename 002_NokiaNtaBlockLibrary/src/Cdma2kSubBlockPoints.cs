/*
 * Common base for CDMA2000 request subblocks that carry a list of receive points. The list is
 * exposed as the first property in a sorted property view.
 */
#region Using directives

using System;
using System.Collections.Generic;
using Nokia.NtaBlockLibrary.UISupport;

#endregion

namespace Nokia.NtaBlockLibrary
{
    /// <summary>
    /// Base class for CDMA2000 requests over a list of points.
    /// </summary>
    [Serializable]
    public abstract class Cdma2kSubBlockPoints : SubBlock
    {
        #region Constructors

        protected Cdma2kSubBlockPoints()
        {
            // Starts with an empty list so that Points is never null after this constructor.
            Points = new List<Cdma2kRXPoint>();
        }

        protected Cdma2kSubBlockPoints(List<Cdma2kRXPoint> points)
        {
            // Keeps the caller's list object itself, so later changes through either reference are
            // seen by both.
            Points = points;
        }

        #endregion

        #region Private data

        private List<Cdma2kRXPoint> points;

        #endregion

        #region Public properties

        /// <summary>
        /// Points of the request
        /// </summary>
        [PropertyOrder(1)]
        public List<Cdma2kRXPoint> Points
        {
            get { return this.points; }
            set { this.points = value; }
        }

        #endregion
    }
}
