/*
 * Request sub block carrying a vendor-defined Config value and a DataSelect flag that chooses
 * calibrated or default values, with PropertyOrder attributes that place SubBlockType, Config and
 * DataSelect in that order in the property grid.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel;

namespace Nokia.NtaBlockLibrary
{
    /// <summary>
    /// This class implements the RfCalibrationValuesLoadRequest.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(Nokia.NtaBlockLibrary.UISupport.PropertySorter))]
    sealed public class RfCalibrationValuesLoadRequest : SubBlock, System.Runtime.Serialization.ISerializable
    {
        #region fields
        /// <summary>
        /// NonSerialized only affects runtime formatters; XmlSerializer ignores it and still writes
        /// Config through its public property.
        /// </summary>
        [NonSerialized]
        private short config;
        private short dataSelect;
        #endregion

        #region constructors
        /// <summary>
        /// Default constructor
        /// </summary>
        public RfCalibrationValuesLoadRequest():base(){}

        /// <summary>
        /// Sets both values through the properties, which store them without any range check.
        /// </summary>
        public RfCalibrationValuesLoadRequest(short config, short dataSelect)
        {
            this.Config = config;
            this.DataSelect = dataSelect;
        }
        #endregion

        [Description("Defined by vendor\r\n\nCould be band number, system, etc.")]
        [Nokia.NtaBlockLibrary.UISupport.PropertyOrderAttribute(1)]
        public short Config
        {
            get { return config; }
            set { config = value; }
        }
            
        /// <summary>
        /// The setter does not restrict the value to the 0 or 1 listed in the description.
        /// </summary>
        [Nokia.NtaBlockLibrary.UISupport.PropertyOrderAttribute(2)]
        [Description("Select calibrated or default values\r\n\n0 : load calibrated values\r\n1 : load default values")]
        public short  DataSelect
        {
            get { return dataSelect; }
            set { dataSelect = value; }
        }
        /// <summary>
        /// Get the sub block type
        /// </summary>
        [Nokia.NtaBlockLibrary.UISupport.PropertyOrderAttribute(0)]
        public override SubBlockType SubBlockType
        {
            // Fixed type tag that identifies this request among the sub block kinds.
            get { return SubBlockType.RfCalibrationValuesLoadRequest; }

        }
    }
}
