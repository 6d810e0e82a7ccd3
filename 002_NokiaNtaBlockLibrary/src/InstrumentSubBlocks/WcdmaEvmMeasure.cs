/*
 * An instrument extension for a WCDMA EVM measurement. A slot selector and a count of following
 * bursts are its inputs, and MeasurementDuration is fixed at 0. Four hidden doubles receive the
 * results: RMS EVM, peak EVM, I/Q origin offset and frequency error.
 */
#region Using directives

using System.ComponentModel;
using Nokia.NtaBlockLibrary.UISupport;

#endregion

namespace Nokia.NtaBlockLibrary.InstrumentSubBlocks
{
    [TypeConverter(typeof(PropertySorter))]
    public class WcdmaEvmMeasure : InstrumentExtension
    {
        #region Constructors

        [PropertyOrder(0)]
        public override InstrumentExtensionType InstrumentExtentionType
        {
            get
            {                
                    return InstrumentExtensionType.WcdmaEvmMeasure;                
            }
        }

        #endregion

        #region Public properties

        [PropertyOrder(1)]
        [Description( "Used to identify which slots of the signal should be measured or if the measurement is on multiple sub blocks. \r " +
            "\nIf not defined the template of the first burst in the frame is measured" )]
        public string BlockSlot { get; set; }
        [PropertyOrder(2)]
        [Description("Consequently measured steps.")]
        public uint noOfFollowingBursts { get; set; }

        

        /// <summary>
        /// ReadOnly(true) matches the missing setter, so the grid shows 0 and allows no edit. At
        /// the stated 3.84 MHz ticks, 3840 ticks would be 1 ms.
        /// </summary>
        [PropertyOrder(3)]
        [Description( "Currently not supported. Derived from StepDuration from the Sub block it attached to. Duration in 3.84MHz clock ticks." )]
        [ReadOnly( true )]
        public uint MeasurementDuration
        {
            get
            {                
                return 0;                
            }
        }

        /// <summary>
        /// RMS Evm
        /// </summary>
        [Browsable(false)]
        public double RmsEvm { get; set; }

        /// <summary>
        /// These result properties start at 0.0 and are hidden from the grid like RmsEvm.
        /// </summary>
        [Browsable( false )]
        public double PeakEvm { get; set; }

        [Browsable( false )]
        public double IqOriginOffset { get; set; }

        [Browsable( false )]
        public double FrequencyError { get; set; }

        #endregion
    }
}
