using System;
using System.ComponentModel;

namespace Nokia.NtaBlockLibrary
{
    /// <summary>
    /// This class implements the subblock MobileTVRXBERResponse
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(Nokia.NtaBlockLibrary.UISupport.PropertySorter))]
    public sealed class MobileTVRXBERResponse : ResponseSubBlock
    {
        #region fields

        /// <summary>
        /// Raw 16-bit value as given; no scaling is done in this class.
        /// </summary>
        private short ber;

        #endregion

        #region constructors
        /// <summary>
        /// Default constructor
        /// </summary>
        public MobileTVRXBERResponse() : base() { }

        /// <summary>
        /// Overloaded constructor
        /// </summary>
        /// <param name="status">Status of the subblock</param>
        /// <param name="info">Info of the subblock</param>
        /// <param name="ber">The BER</param>
        public MobileTVRXBERResponse(int status, int info, Int16 ber) : 
            base(status, info)
        {
            // Set through the property so the constructor and later edits share one path.
            BER = ber;
        }
        #endregion
        /// <summary>
        /// Gets the subblock type.
        /// </summary>
        public override SubBlockType SubBlockType
        {
            get { return SubBlockType.MobileTVRXBERResponse; }
        }

        /// <summary>
        /// Gets or sets the BER
        /// </summary>
        public Int16 BER
        {
            get { return ber; }
            set { ber = value; }
        }
    }
}
