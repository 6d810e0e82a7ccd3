/*
 * An instrument extension for a CDMA2000 TX max/min power measurement. It exposes a free-text
 * BlockSlots selector and a MeasurementDuration.
 */
using System;
using System.ComponentModel;
using Nokia.NtaBlockLibrary.UISupport;
namespace Nokia.NtaBlockLibrary.InstrumentSubBlocks
{
    [TypeConverter( typeof( PropertySorter ) )]
    public class Cdma2kTXMaxMinPower : InstrumentExtension
    {
         [PropertyOrder( 0 )]
        public override InstrumentExtensionType InstrumentExtentionType
        {
            get
            {
                return InstrumentExtensionType.Cdma2kTXMaxMinPower;
            }
        }
        [Description("Used to identify which slots of the signal should be measured or if the measurement is on multiple sub blocks. \r " +
            "\nIf not defined the template of the first burst in the frame is measured")]
        [PropertyOrder(1)]
        public String BlockSlots { get; set; }
        
        /// <summary>
        /// There is no setter and the getter always returns 0, so the grid shows a fixed value.
        /// </summary>
        [Description( "Duration in 1.2288MHz clock ticks." )]
        [PropertyOrder(2)]
        public uint MeasurementDuration { get { return 0; } }
    }
}
