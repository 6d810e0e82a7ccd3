using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Nokia.NtaBlockLibrary
{
    /// <summary>
    /// WcdmaRXSyncRequest sub block to perform a Sync
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(Nokia.NtaBlockLibrary.UISupport.PropertySorter))]
    public sealed class WcdmaRXSyncRequest : WcdmaSubBlockPoints, System.Runtime.Serialization.ISerializable
    {
        #region fields
        /// <summary>
        /// NonSerialized only affects binary serialization; XmlSerializer still writes Timeout
        /// through its public property.
        /// </summary>
        [NonSerialized]
        private UInt16 timeout;
        #endregion

        #region Constructors
        /// <summary>
        /// Default constructor
        /// </summary>
        public WcdmaRXSyncRequest():base(){}

        /// <summary>
        /// Constructor using points
        /// </summary>
        /// <param name="points">List of measurements points</param>
        private WcdmaRXSyncRequest(List<WcdmaRXPoint> points) : 
            base(points)
        { }

        /// <summary>
        /// Constructor using points and timeout
        /// </summary>
        /// <param name="points">List of measurements points</param>
        /// <param name="timeout">Timeout</param>
        public WcdmaRXSyncRequest(List<WcdmaRXPoint> points, UInt16 timeout) :
            base(points)
        {
            // Timeout counts 10 ms steps, so 100 means 1 s and 65535 means 655.35 s.
            this.Timeout = timeout;
        }

        #endregion
        /// <summary>
        /// Gets the sub block type
        /// </summary>
        [Nokia.NtaBlockLibrary.UISupport.PropertyOrderAttribute(0)]
        public override SubBlockType SubBlockType
        {
            // Fixed tag used to pick this request type.
            get { return SubBlockType.WcdmaRXSyncRequest;}
        }
        
        /// <summary>
        /// Gets and sets the timeout
        /// </summary>
        [Description("Timeout [s]\r\n\nRange: [0; 655, 35]sResolution : 10ms/bit")]
        [Nokia.NtaBlockLibrary.UISupport.PropertyOrderAttribute(10)]
        public UInt16 Timeout
        {
            get { return timeout; }
            set { timeout = value; }
        }
    }

}
