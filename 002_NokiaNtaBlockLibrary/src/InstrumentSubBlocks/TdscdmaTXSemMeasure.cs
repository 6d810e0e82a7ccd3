using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Nokia.NtaBlockLibrary.InstrumentSubBlocks
{
    /// <summary>
    /// Signalling extension for TdscdmaTXSemMeasure
    /// </summary>
    [TypeConverter(typeof(Nokia.NtaBlockLibrary.UISupport.PropertySorter))]
    public class TdscdmaTXSemMeasure : InstrumentExtension
    {
        /// <summary>
        /// Get the extension type
        /// </summary>
        [Nokia.NtaBlockLibrary.UISupport.PropertyOrderAttribute(0)]
        public override InstrumentExtensionType InstrumentExtentionType
        {
          // The XML type list and property grid rely on this value to tell extensions apart, so it
          // must differ from every other InstrumentExtension.
          get
          {
            // Returns the enum member named after this class; a copy of this class must change it
            // or be treated as this measurement.
            return InstrumentExtensionType.TdscdmaTXSemMeasure;
          }
        }

        /// <summary>
        /// Used to identify which slots of the signal should be measured or if the measurement is on multiple sub blocks. 
        /// If not defined the template of the first burst in the frame is measured
        /// </summary>
        [Nokia.NtaBlockLibrary.UISupport.PropertyOrderAttribute(1)]
        [Description("Used to identify which slots of the signal should be measured or if the measurement is on multiple sub blocks. \r "
                   + "\nIf not defined the template of the first burst in the frame is measured")]
        public String BlockSlot { get; set; }

        /// <summary>
        /// Consequently measured steps. 
        /// </summary>
        [Nokia.NtaBlockLibrary.UISupport.PropertyOrderAttribute(2)]
        [Description("Consequently measured steps.")]
        public UInt32 NoOfFollowingSteps { get; set; }

        /// <summary>
        /// Frequency segments to measure
        /// n = {1,2,3}
        /// </summary>
        [Nokia.NtaBlockLibrary.UISupport.PropertyOrderAttribute(3)]
        [Description("Frequency segments to measure n = {1,2,3}")]
        public UInt16[] Segments { get; set; }

        /// <summary>
        /// Template pass percentage
        /// </summary>
        [Browsable(false)]
        public Double TemplatePassPct { get; set; }

        /// <summary>
        /// Segment Power values measured 
        /// </summary>
        [Browsable(false)]
        public Double[][] SegmentPower { get; set; }
    }
}
