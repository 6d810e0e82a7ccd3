/*
 * A response sub-block that adds a pressure reading and a temperature reading, both unsigned
 * 32-bit values with no unit conversion here, to the status and info kept by ResponseSubBlock. The
 * constructors can leave everything at its default, set only status and info, or set all four.
 */
#region Using directives

using System;


#endregion

namespace Nokia.NtaBlockLibrary
{
    public sealed class BarometerUnitMeasurementResponse : ResponseSubBlock
    {
        #region Constructors

        public BarometerUnitMeasurementResponse()
        {
        }

        public BarometerUnitMeasurementResponse(int status, int info) : base(status, info)
        {
        }

        /// <summary>
        /// The base constructor stores status and info first. The two readings are then assigned
        /// through their properties.
        /// </summary>
        public BarometerUnitMeasurementResponse(int status, int info, UInt32 pressure, UInt32 temperature)
            : base(status, info)
        {
            Pressure = pressure;
            Temperature = temperature;
        }


        #endregion

        #region Private data

        private UInt32 pressure;
        private UInt32 temperature;

        #endregion

        #region Public properties

        public override SubBlockType SubBlockType
        {
            get
            {
                return SubBlockType.BarometerUnitMeasurementResponse;
            }
        }
        public UInt32 Pressure
        {
            get { return this.pressure; }
            set { this.pressure = value; }
        }

        public UInt32 Temperature
        {
            get { return this.temperature; }
            set { this.temperature = value; }
        }

        #endregion
    }
}
