/*
 * An instrument extension for a WCDMA TX OBW measurement. Its inputs are a slot selector, a count
 * of following steps and a start offset in 3.84 MHz ticks. The hidden OccupiedBandwith_Hz holds
 * the result as an Int32.
 */
using System;
using System.ComponentModel;
using Nokia.NtaBlockLibrary.UISupport;
namespace Nokia.NtaBlockLibrary.InstrumentSubBlocks
{
    [TypeConverter( typeof( PropertySorter ) )]
    public class WcdmaTXObwMeasure : InstrumentExtension
    {
        #region Constructor        

        [PropertyOrder( 0 )]
        public override InstrumentExtensionType InstrumentExtentionType
        {
            get
            {
                return InstrumentExtensionType.WcdmaTXObwMeasure;
            }
        }

        #endregion

        #region Public properties

        [PropertyOrder( 1 )]
        [Description( "Used to identify which slots of the signal should be measured or if the measurement is on multiple sub blocks. \r " +
            "\nIf not defined the template of the first burst in the frame is measured" )] 
        public string BlockSlots { get; set; }

        [PropertyOrder( 2 )]
        [Description( "Consequently measured steps." )]
        public uint noOfFollowingSteps { get; set; }

        [PropertyOrder( 3 )]
        [Description( "Duration in 3.84MHz clock ticks." )]
        public uint MeasurementDuration { get { return 0; } }

        /// <summary>
        /// A float offset in 1/3.84 MHz ticks of about 0.26 µs each. For example, 3840 ticks is 1
        /// ms, and the float type allows fractions of a tick.
        /// </summary>
        [PropertyOrder( 4 )]
        [Description( "Measurement start offset in 3.84 MHz clock ticks." )]
        public float MeasurementOffset { get; set; }

        [Browsable( false )]
        [Description( "Measure occupied bandwidth." )]
        public Int32 OccupiedBandwith_Hz { get; set; }

        #endregion
    }
}
