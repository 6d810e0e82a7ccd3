/*
 * Holds the list of WCDMA RX points that a request works over. The parameterless constructor
 * starts with an empty list. The other constructor keeps a reference to the caller's list, so
 * later changes made through either reference show in both.
 */
#region Using directives

using System;
using System.Collections.Generic;
using Nokia.NtaBlockLibrary.UISupport;

#endregion

namespace Nokia.NtaBlockLibrary
{
    /// <summary>
    /// Base class for WCDMA requests over a list of points.
    /// </summary>
    [Serializable]
    public abstract class WcdmaSubBlockPoints : SubBlock
    {
        #region Constructors

        protected WcdmaSubBlockPoints()
        {
            Points = new List<WcdmaRXPoint>();
        }

        /// <summary>
        /// No null check is made: a null argument leaves Points null until it is set again.
        /// </summary>
        protected WcdmaSubBlockPoints(List<WcdmaRXPoint> points)
        {
            Points = points;
        }

        #endregion

        #region Private data

        private List<WcdmaRXPoint> points;

        #endregion

        #region Public properties

        /// <summary>
        /// Points of the request
        /// </summary>
        [PropertyOrder(1)]
        public List<WcdmaRXPoint> Points
        {
            get { return this.points; }
            set { this.points = value; }
        }

        #endregion
    }
}
