using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Nokia.NtaBlockLibrary.InstrumentSubBlocks
{
    /// <summary>
    /// Request for Cdma2k occupied bandwidth measurement
    /// </summary>
    [TypeConverter(typeof(Nokia.NtaBlockLibrary.UISupport.PropertySorter))]
    public class Cdma2kTXObwMeasure : InstrumentExtension
    {	
        /// <summary>
        /// A public parameterless constructor is needed by XmlSerializer and by the property grid
        /// to create the extension.
        /// </summary>
        public Cdma2kTXObwMeasure():base()
        {
        }
        /// <summary>
        /// Get the extension type
        /// </summary>
        [Nokia.NtaBlockLibrary.UISupport.PropertyOrderAttribute(0)]
        public override InstrumentExtensionType InstrumentExtentionType
        {
          get
          {
            // The constant here is what identifies this extension as an occupied bandwidth
            // request.
            return InstrumentExtensionType.Cdma2kTXObwMeasure;
          }
        }

        /// <summary>
        /// Used to identify which slots of the signal should be measured or if the measurement is on multiple sub blocks. 
        /// If not defined the template of the first burst in the frame is measured
        /// </summary>
        [Nokia.NtaBlockLibrary.UISupport.PropertyOrderAttribute(1)]
        [Description("Used to identify which slots of the signal should be measured or if the measurement is on multiple sub blocks. \r "
                   + "\nIf not defined the template of the first burst in the frame is measured")]
        public String BlockSlots { get; set; }

        /// <summary>
        /// Consequently measured steps. 
        /// </summary>
        [Description("Consequently measured steps.")]
        [Nokia.NtaBlockLibrary.UISupport.PropertyOrderAttribute(2)]
        public UInt32 noOfFollowingBursts { get; set; }

        /// <summary>
        /// Duration in 1.2288MHz clock ticks.
        /// </summary>
        [Nokia.NtaBlockLibrary.UISupport.PropertyOrderAttribute(3)]
        [Description("Duration in 1.2288MHz clock ticks.")]
        public UInt32 MeasurementDuration
        {
            // Always zero and has no setter, so it is shown read-only and XmlSerializer skips it;
            // any duration typed elsewhere is not carried by this block.
            get { return 0; }
        }

        /// <summary>
        /// Measurement start offset in 1.2288 MHz clock ticks.
        /// </summary>
        [Description("Measurement start offset in 1.2288 MHz clock ticks.")]
        [Nokia.NtaBlockLibrary.UISupport.PropertyOrderAttribute(4)]
        public float MeasurementOffset { get; set; }
        /// <summary>
        /// Measure occupied bandwidth.
        /// </summary>
        [Browsable(false)]
        [Description("Measure occupied bandwidth.")]
        public double OccupiedBandwith_Hz { get; set; }
	}
}
