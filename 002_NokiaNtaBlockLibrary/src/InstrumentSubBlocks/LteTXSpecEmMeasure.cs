/*
 * An instrument extension for an LTE TX SpecEm measurement. Its only property,
 * MeasurementDuration, has no setter and always returns 0.
 */
using System.ComponentModel;
using Nokia.NtaBlockLibrary.UISupport;
namespace Nokia.NtaBlockLibrary.InstrumentSubBlocks
{
    [TypeConverter( typeof( PropertySorter ) )]
    public class LteTXSpecEmMeasure : InstrumentExtension
    {
        [PropertyOrder(0)]
        public override InstrumentExtensionType InstrumentExtentionType
        {
            get
            {
                return InstrumentExtensionType.LteTXSpecEmMeasure;
            }
        }

        [PropertyOrder(1)]
        [Description( "Measurement time in 1 MHz clock ticks." )]
        public uint MeasurementDuration { get { return 0; } }
    }
}
