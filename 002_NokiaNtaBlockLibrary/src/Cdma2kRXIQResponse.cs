using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Nokia.NtaBlockLibrary
{
    /// <summary>
    /// Base class for Cdma2k Response sub blocks
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(Nokia.NtaBlockLibrary.UISupport.PropertySorter))]
    public abstract class Cdma2kResponseSubBlock : ResponseSubBlock
    {
		/// <summary>
		/// NonSerialized only affects binary serialization; XmlSerializer still writes RFBand
		/// through its public property.
		/// </summary>
		[NonSerialized]
		private Cdma2kBand rfBand;
        private string channel;

        #region Constructors
        /// <summary>
        /// Public parameterless constructor, needed when a derived block is rebuilt from XML.
        /// </summary>
        public Cdma2kResponseSubBlock() : base() { }

        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="status">Status of the subblock</param>
        /// <param name="info">Info of the subblock</param>
        protected Cdma2kResponseSubBlock(int status, int info) : base(status, info)
        {
        }

        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="rfBand">The band the signaling will use</param>
        /// <param name="channel">The channel the signaling will use</param>
        public Cdma2kResponseSubBlock(Cdma2kBand rfBand, string channel)
        {
			// Band and channel are set through the properties so derived classes see the same path
			// as later edits.
			RFBand = rfBand;
            Channel = channel;
        }
        #endregion

        /// <summary>
		/// RF band
        /// </summary>
		[Description("Band\r\n\nCDMA2K_0: 800 MHz cellular band\r\nCDMA2K_1: 1.8 to 2.0 GHz PCS band\r\nCDMA2K_2: 872 to 960 MHz TACS band\r\nCDMA2K_3: 832 to 925 MHz JTACS band\r\nCDMA2K_4: 1.75 to 1.87 GHz Korean PCS band\r\nCDMA2K_5: 450 MHz NMT band\r\nCDMA2K_6: 2 GHz IMT-2000 band\r\nCDMA2K_7: 700 MHz band\r\nCDMA2K_8: 1800 MHz band\r\nCDMA2K_9: 900 MHz band\r\nCDMA2K_10: Secondary 800 MHz band\r\nCDMA2K_11: 400 MHz European PAMR band\r\nCDMA2K_12: 800 MHz PAMR band\r\nCDMA2K_13: 2.5 GHz IMT-2000 Extension Band\r\nCDMA2K_14: US PCS 1.9GHz Band\r\nCDMA2K_15: AWS Band\r\nCDMA2K_16: US 2.5GHz Band\r\nCDMA2K_18: 700MHz Public Safety Band\r\nCDMA2K_19: Lower 700MHz Band\r\nCDMA2K_20: L-Band\r\nCDMA2K_21: S-Band\r\n")]
		[Nokia.NtaBlockLibrary.UISupport.PropertyOrderAttribute(10)]
		public Cdma2kBand RFBand
        {
            // Plain get and set with no range check; any Cdma2kBand value, even an undefined one,
            // is kept.
            get { return rfBand; }
            set { rfBand = value; }
        }

        /// <summary>
        /// Channel
        /// </summary>
        [Description("Channel\r\n\nChannel number, definition per 3GPP UARFCN")]
        [Nokia.NtaBlockLibrary.UISupport.PropertyOrderAttribute(2)]
        public string Channel
        {
            // The channel is held as text so it can be a name from a look-up table or a number.
            get { return channel; }
            set { channel = value; }
        }
    }

    /// <summary>
    /// Response created by Cdma2kRXIQRequest sub block
    /// </summary>
	public sealed class Cdma2kRXIQResponse : Cdma2kResponseSubBlock
    {
        #region fields
		IQSelect iqSelect;
        List<short> i_samples;
        List<short> q_samples;

        #endregion

        #region Constructors
        /// <summary>
        /// Leaves both sample lists null, so VectorLength throws until ISamples is set.
        /// </summary>
        public Cdma2kRXIQResponse() : base() { }
        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="status">Status of the subblock</param>
        /// <param name="info">Info of the subblock</param>
        public Cdma2kRXIQResponse(int status, int info) :
            base(status, info)
        {
        }

        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="rfBand">A Cdma2k band</param>
        /// <param name="channel">The channel </param>
        /// <param name="iqSelect">iqSelect</param>
        /// <param name="i_samples">I-samples</param>
        /// <param name="q_samples">Q-samples</param>
        public Cdma2kRXIQResponse(Cdma2kBand rfBand, string channel, IQSelect iqSelect, List<short> i_samples, List<short> q_samples) :
            base(rfBand, channel)
        {
            // The lists are stored as given, not copied, so later changes by the caller show up
            // here.
            this.IQSelect = iqSelect;
            this.i_samples = i_samples;
            this.q_samples = q_samples;
        }
        #endregion

        /// <summary>
        /// Sample capture data select
        /// </summary>
        public IQSelect IQSelect
        {
            get { return iqSelect; }
            set { iqSelect = value; }
        }

        /// <summary>
        /// Length of data vector
        /// </summary>
        public UInt16 VectorLength
        {
            get { return (UInt16)i_samples.Count; }
        }

        /// <summary>
        /// I-samples 
        /// </summary>
        public List<short> ISamples
        {
            // Returns the stored list itself, so callers can change the samples in place.
            get { return i_samples; }
            set { i_samples = value; }
        }

        /// <summary>
        /// Q-samples
        /// </summary>
        public List<short> QSamples
        {
            get { return q_samples; }
            set { q_samples = value; }
        }

        /// <summary>
        /// Gets the subblock type.
        /// </summary>
        public override SubBlockType SubBlockType
        {
			// Fixed tag telling readers this block holds IQ capture data.
			get { return SubBlockType.Cdma2kRXIQResponse; }
        }
    }
}
