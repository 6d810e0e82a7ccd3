#region Using directives

using System;
using System.Collections.Generic;
using Nokia.NtaBlockLibrary.UISupport;

#endregion

namespace Nokia.NtaBlockLibrary
{
    /// <summary>
    /// Base class for GSM requests over a list of points, each with its own band and channel.
    /// </summary>
    [Serializable]
    public abstract class GsmSubBlockPoints : SubBlock
    {
        #region Constructors

        protected GsmSubBlockPoints()
        {
            Points = new List<GsmRXPoint>();
        }

        protected GsmSubBlockPoints(List<GsmRXPoint> points)
        {
            Points = points;
        }

        #endregion

        #region Private data

        private List<GsmRXPoint> points;

        #endregion

        #region Public properties

        /// <summary>
        /// Points of the request
        /// </summary>
        [PropertyOrder(1)]
        public List<GsmRXPoint> Points
        {
            get { return this.points; }
            set { this.points = value; }
        }

        #endregion
    }
}
