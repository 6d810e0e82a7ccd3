/*
 * An internal instrument extension with no settings of its own. It only reports
 * GsmTXSwitchingMeasure as its type, ordered first in the grid.
 */
using System.ComponentModel;
using Nokia.NtaBlockLibrary.UISupport;

namespace Nokia.NtaBlockLibrary.InstrumentSubBlocks
{
    [TypeConverter( typeof( PropertySorter ) )]
    class GsmTXSwitchingMeasure : InstrumentExtension
    {
        [PropertyOrder( 0 )]
        public override InstrumentExtensionType InstrumentExtentionType
        {
            get
            {
                return InstrumentExtensionType.GsmTXSwitchingMeasure;
            }
        }
    }
}
