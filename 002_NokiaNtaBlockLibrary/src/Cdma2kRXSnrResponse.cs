using System;

namespace Nokia.NtaBlockLibrary
{
    /// <summary>
    /// Respinse for Cdma2kRXSnrRequest sub block
	/// Test mode is : 20
    /// </summary>
    public sealed class Cdma2kRXSnrResponse : ResponseSubBlock
    {
		/// <summary>
		/// Parameterless constructor so the block can be created before its fields are filled.
		/// </summary>
		public Cdma2kRXSnrResponse() : base() { }
        
        public Cdma2kRXSnrResponse(int status, int info) :
            base(status, info)
        { }

        /// <summary>
        /// Gets the sub block type
        /// </summary>
        public override SubBlockType SubBlockType
        {
            // Fixed tag that tells consumers how to read SNR and IQDifference as 8.8 fixed-point
            // dB values.
            get { return SubBlockType.Cdma2kRXSnrResponse; }
        }

        /// <summary>
        /// 16bit Signal-to-Noise Ratio (SNR) value composed of [15:8]-Integer part and [7:0]-Fractional part
        /// Unit: dB 
		/// Range: –8000hex...7FFFhex i.e. –128…127.996 dB
		/// Hardcoded to value 0xFFFF i.e. -0.039 dB when signal is lost
        /// </summary>
        public short  SNR { get; set; }

        /// <summary>
        /// 16bit signed value composed of [15:8]-Integer part and [7:0]-Fractional part.
		/// Unit: dB
		/// Range: -256.996 dB…255.996 dB
        /// </summary>
        public short IQDifference { get; set; }
    }

}
