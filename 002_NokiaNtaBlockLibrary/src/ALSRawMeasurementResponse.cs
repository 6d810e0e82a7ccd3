using System;
using System.Collections.Generic;

namespace Nokia.NtaBlockLibrary
{
    /// <summary>
	/// This class implements the response raw measurement
    /// </summary>
    public sealed partial class ALSRawMeasurementResponse : ResponseSubBlock
    {
        #region fields
        /// <summary>
        /// Byte count as given; it is not checked against RawData.Count.
        /// </summary>
        private UInt16 sizeOfRawSample;
        private List<byte> rawData;

        #endregion

        #region Constructors
        /// <summary>
        /// Default constructor
        /// </summary>
        public ALSRawMeasurementResponse() : base() { }

        /// <summary>
        /// Constructor with Status and Info
        /// </summary>
        /// <param name="status"></param>
        /// <param name="info"></param>
        public ALSRawMeasurementResponse(int status, int info) :
            base(status, info)
        { }

		/// <summary>
		/// The list is stored as given, not copied.
		/// </summary>
		public ALSRawMeasurementResponse(int status, int info, UInt16 sizeOfRawSample, List<byte> rawData) :
            base(status, info)
		{
            this.SizeOfRawSample = sizeOfRawSample;
            this.RawData = rawData;
		}
        #endregion

        /// <summary>
        /// Gets the subblock type
        /// </summary>
        public override SubBlockType SubBlockType
        {
            // Fixed tag used to tell this response apart from other ALS blocks.
            get { return SubBlockType.ALSRawMeasurementResponse; }
        }

        /// <summary>
        /// Length of acquired raw sample data. Referenced in bytes.
        /// </summary>
        public UInt16 SizeOfRawSample
        {
            get { return sizeOfRawSample; }
            set { sizeOfRawSample = value; }
        }

        /// <summary>
        /// Raw data sample
        /// </summary>
        public List<byte> RawData
        {
            get { return rawData; }
            set { rawData = value; }
        }
    }
}
