/*
 * An instrument extension for an LTE TX SEM measurement. Browsable inputs choose slots, following
 * sub-frames and segments, while the hidden TemplatePassPct and SegmentPower properties carry
 * results.
 */
#region Using directives

using System.Collections.Generic;
using System.ComponentModel;
using Nokia.NtaBlockLibrary.UISupport;

#endregion

namespace Nokia.NtaBlockLibrary.InstrumentSubBlocks
{
    [TypeConverter( typeof( PropertySorter ) )]
    public class LteTXSemMeasure : InstrumentExtension
    {
        #region Constructors

        /// <summary>
        /// SegmentPower starts as an empty list so callers can add entries at once. The public
        /// setter can still swap it or set it to null.
        /// </summary>
        public LteTXSemMeasure()
        {            
            SegmentPower = new List<LteSegmentPower>();
        }

        [PropertyOrder(0)]
        public override InstrumentExtensionType InstrumentExtentionType
        {
            get { return InstrumentExtensionType.LteTXSemMeasure; }

        }

        #endregion

        #region Public properties

        [PropertyOrder(1)]
        [Description( "Used to identify which slots of the signal should be measured or if the measurement is on multiple sub blocks. \r " +
            "\nIf not defined the template of the first burst in the frame is measured" )] 
        public string BlockSlots { get; set; }


        [PropertyOrder(2)]
        [Description( "Consequently measured sub frames.")]
        public uint NoOfFollowingSubFrames { get; set; }

        /// <summary>
        /// Free text whose Description lists n from 1 to 9, a different set from the one in
        /// LteTXSBEMMeasure. Neither set is enforced here.
        /// </summary>
        [PropertyOrder(3)]
        [Description("Frequency segments to measure. n = {1,2,3,4,5,6,7,8,9}")]
        public string Segments { get; set; }



        /// <summary>
        /// SEM compilance status
        /// </summary>
        [Browsable(false)]
        public double TemplatePassPct { get; set; }

        [Browsable( false )]
        public List<LteSegmentPower> SegmentPower { get; set; }

        #endregion
    }
}
