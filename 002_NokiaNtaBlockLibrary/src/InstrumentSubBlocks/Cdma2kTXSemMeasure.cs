/*
 * An instrument extension for a CDMA2000 TX SEM measurement. Browsable inputs select slots,
 * following bursts and frequency segments, while the hidden TemplatePassPct and SegmentPower
 * properties hold results. The constructor creates an empty SegmentPower list so results can be
 * added without a null check.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using Nokia.NtaBlockLibrary.UISupport;

#endregion

namespace Nokia.NtaBlockLibrary.InstrumentSubBlocks
{
    [TypeConverter( typeof( PropertySorter ) )]
    public class Cdma2kTXSemMeasure : InstrumentExtension
    {
        #region Constructors

        public Cdma2kTXSemMeasure()
        {            
            SegmentPower = new List<Cdma2kSegmentPower>();
        }

        [PropertyOrder(0)]
        public override InstrumentExtensionType InstrumentExtentionType
        {
            get
            {                
                    return InstrumentExtensionType.Cdma2kTXSemMeasure;                
            }
        }

        #endregion

        #region Public properties

        [PropertyOrder( 1 )]
        [Description( "Used to identify which slots of the signal should be measured or if the measurement is on multiple sub blocks. \r " +
            "\nIf not defined the template of the first burst in the frame is measured" )] 
        public String BlockSlots { get; set; }

        [PropertyOrder( 2 )]
        [Description( "Consequently measured steps." )]
        public uint noOfFollowingBursts { get; set; }
        
        [PropertyOrder( 3 )]
        [Description( "Duration in 1.2288MHz clock ticks." )]
        public uint MeasurementDuration { get { return 0;} }

        /// <summary>
        /// The segment list is kept as a plain string; no parsing or format check happens here.
        /// </summary>
        [PropertyOrder( 4 )]
        [Description("Frequency segments to measure.")]
        public String Segments { get; set; }


        /// <summary>
        /// SEM compilance status
        /// </summary>
        [Browsable(false)]
        public double TemplatePassPct { get; set; }

        /// <summary>
        /// The public setter can replace the list the constructor made, including with null.
        /// </summary>
        [Browsable( false )]
        public List<Cdma2kSegmentPower> SegmentPower { get; set; }

        #endregion
    }
}
