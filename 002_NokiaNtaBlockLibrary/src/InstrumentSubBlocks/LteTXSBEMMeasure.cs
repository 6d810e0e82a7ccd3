/*
 * An instrument extension for an LTE TX SBEM measurement with three browsable inputs: a slot
 * selector string, a count of following sub-frames and a segment list string. It holds no result
 * properties.
 */
using System.ComponentModel;
using Nokia.NtaBlockLibrary.UISupport;
namespace Nokia.NtaBlockLibrary.InstrumentSubBlocks
{
    [TypeConverter( typeof( PropertySorter ) )]
    public class LteTXSBEMMeasure : InstrumentExtension
    {
        [PropertyOrder(0)]
        public override InstrumentExtensionType InstrumentExtentionType
        {
            get
            {
                return InstrumentExtensionType.LteTXSBEMMeasure;
            }
        }


        [PropertyOrder(1)]
        [Description( "Used to identify which slots of the signal should be measured or if the measurement is on multiple sub blocks. \r " +
            "\nIf not defined the template of the first burst in the frame is measured" )] 
        public string BlockSlots { get; set; }

        [PropertyOrder(2)]
        [Description( "Consequently measured sub frames.")]
        public uint NoOfFollowingSubFrames { get; set; }

        /// <summary>
        /// Kept as text. The n values listed in the Description are not checked here.
        /// </summary>
        [PropertyOrder(3)]
        [Description("Frequency segments to measure. n= {-4,-3,-2,1,2,3} ")]
        public string Segments { get; set; }
    }
}
