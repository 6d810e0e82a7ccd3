#region Using directives

using System;


#endregion

namespace Nokia.NtaBlockLibrary
{
    /// <summary>
    /// Response from the ambient light sensor. It carries lux, glare, UV readings and status flags.
    /// </summary>
    public sealed partial class ALSRawMeasurementResponse : ResponseSubBlock
    {
        #region Private data

        /// <summary>
        /// This holds the time the measurement began, in device units.
        /// </summary>
        private UInt32 sampleTime;
        private float luxValue;
        /// <summary>
        /// The UVA and UVB raw readings are single bytes, from 0 to 255. The irradiance fields hold
        /// the scaled values as floats.
        /// </summary>
        private Byte uvaLight;
        private Byte uvbLight;
        private float discomfortGlare;
        private float glareIndex;
        /// <summary>
        /// This holds the irradiance in mW/m².
        /// </summary>
        private float uvAIrradiance;
        private float uvBIrradiance;
        private float uvIndex;
        /// <summary>
        /// Both status fields are uint flags. The comments on UvStatus say 1 means saturated and 0
        /// means not.
        /// </summary>
        private uint uvStatus;
        private uint staturation;

        #endregion

        #region Public properties

        /// <summary>
        /// Lux value
        /// </summary>
        public float LuxValue
        {
            get { return this.luxValue; }
            set { this.luxValue = value; }
        }

        /// <summary>
        /// Dicom Fort Glare index as specified in UGR standard (one of cie glare indexes)
        /// Used for measuring the discomfort level of glare
        /// </summary>
        public float DiscomfortGlare
        {
            get { return this.discomfortGlare; }
            set { this.discomfortGlare = value; }
        }

        /// <summary>
        /// Glare index for disability like the inability to see because of glare
        /// Number of veiling luminance / average luminance of road
        /// </summary>
        public float GlareIndex
        {
            get { return this.glareIndex; }
            set { this.glareIndex = value; }
        }

        /// <summary>
        /// UVB measurement
        /// </summary>
        public Byte UV_B_Light
        {
            get
            {
                return this.uvbLight;
            }
            set
            {
                this.uvbLight = value;
            }
        }

        /// <summary>
        /// UVA measurement
        /// </summary>
        public Byte UV_A_Light
        {
            get
            {
                return this.uvaLight;
            }
            set
            {
                this.uvaLight = value;
            }
        }

        /// <summary>
        /// UVA irradiance in milliwatts per sqare meter [mW/m2]
        /// </summary>
        public float UvAIrradiance
        {
            get { return this.uvAIrradiance; }
            set { this.uvAIrradiance = value; }
        }

        /// <summary>
        /// UVB irradiance in milliwatts per square meter [mW/m2]
        /// </summary>
        public float UvBIrradiance
        {
            get { return this.uvBIrradiance; }
            set { this.uvBIrradiance = value; }
        }

        /// <summary>
        /// UV exposure index
        /// </summary>
        public float UvIndex
        {
            get { return this.uvIndex; }
            set { this.uvIndex = value; }
        }

        /// <summary>
        /// Uv sensor satuation and power supple status. 1 if saturated, 0 if not
        /// </summary>
        public uint UvStatus
        {
            get { return this.uvStatus; }
            set { this.uvStatus = value; }
        }

        /// <summary>
        /// Stauration flag for immensly bright light
        /// </summary>
        public uint Staturation
        {
            get { return this.staturation; }
            set { this.staturation = value; }
        }

        /// <summary>
        /// Time when the measurement is begun
        /// </summary>
        public UInt32 SampleTime
        {
            get { return this.sampleTime; }
            set { this.sampleTime = value; }
        }

        #endregion
    }
}
