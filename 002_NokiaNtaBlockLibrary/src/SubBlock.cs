/*
 * Base for request and response subblocks, with custom serialization built on reflection.
 * GetObjectData and the deserialization constructor both walk the same field list from the most
 * derived class up to, but not including, SubBlock. They skip NonSerialized fields. Each value is
 * stored under "DeclaringClass.field", so equal field names in different classes of one hierarchy
 * do not collide. The XmlInclude list lets XmlSerializer recognise each listed derived type where
 * a SubBlock is expected.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml.Serialization;

#endregion

namespace Nokia.NtaBlockLibrary
{
    /// <summary>
    /// Base class of every request and response subblock held by a BlockSequence. The XmlInclude
    /// list names every concrete subblock, so that BlockSequence can save and load them.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(ALSRawMeasurementRequest))]
    [XmlInclude(typeof(ALSRawMeasurementResponse))]
    [XmlInclude(typeof(BarometerUnitMeasurementResponse))]
    [XmlInclude(typeof(Cdma2kRXGainCalibRequest))]
    [XmlInclude(typeof(Cdma2kRXIQRequest))]
    [XmlInclude(typeof(Cdma2kRXIQResponse))]
    [XmlInclude(typeof(Cdma2kRXSnrRequest))]
    [XmlInclude(typeof(Cdma2kRXSnrResponse))]
    [XmlInclude(typeof(FMRadioRXAudioMeasureRequest))]
    [XmlInclude(typeof(FMRadioRXRFTriggerRequest))]
    [XmlInclude(typeof(FTCAdjustResponse))]
    [XmlInclude(typeof(GpsRXCnoRequest))]
    [XmlInclude(typeof(GpsRXTriggerResponse))]
    [XmlInclude(typeof(GsmRXAfcCalibRequest))]
    [XmlInclude(typeof(GsmRXFreqCompCalibRequest))]
    [XmlInclude(typeof(GsmRXFreqCompCalibResponse))]
    [XmlInclude(typeof(LteRXSnrResponse))]
    [XmlInclude(typeof(LtefddRXIqResponse))]
    [XmlInclude(typeof(LtefddTXAlignRequest))]
    [XmlInclude(typeof(MobileTVRXBERResponse))]
    [XmlInclude(typeof(RfCalibrationValuesLoadRequest))]
    [XmlInclude(typeof(RfInformRequest))]
    [XmlInclude(typeof(TdScdmaRXAfcCalibRequest))]
    [XmlInclude(typeof(TdScdmaRXRssiResponse))]
    [XmlInclude(typeof(TdScdmaRXWaitResponse))]
    [XmlInclude(typeof(WcdmaRXAlignResponse))]
    [XmlInclude(typeof(WcdmaRXRssiRequest))]
    [XmlInclude(typeof(WcdmaRXSyncRequest))]
    [XmlInclude(typeof(WcdmaTXDbmResponse))]
    public abstract class SubBlock : ISerializable
    {
        #region Constructors

        protected SubBlock()
        {
        }

        /// <summary>
        /// Deserialization constructor: restores every field that GetObjectData wrote.
        /// </summary>
        protected SubBlock(SerializationInfo info, StreamingContext context)
        {
            // Each field is read back by the same name GetObjectData wrote. A name missing from
            // the stream makes GetValue throw. Renaming a field or its declaring class therefore
            // breaks reading data saved before the rename.
            foreach (FieldInfo field in GetSerializedFields())
            {
                // SetValue through reflection also assigns readonly fields.
                field.SetValue(this, info.GetValue(GetSerializationName(field), field.FieldType));
            }
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets the subblock type
        /// </summary>
        public abstract SubBlockType SubBlockType
        {
            get;
        }

        #endregion

        #region ISerializable Members

        /// <summary>
        /// Writes the fields of the subblock and of its base classes, except those marked
        /// NonSerialized, each under its declaring class name and field name.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            foreach (FieldInfo field in GetSerializedFields())
            {
                // The declared field type is written along with each value, so GetValue can read
                // it back as that type.
                info.AddValue(GetSerializationName(field), field.GetValue(this), field.FieldType);
            }
        }

        #endregion

        #region Private methods

        private List<FieldInfo> GetSerializedFields()
        {
            List<FieldInfo> fields = new List<FieldInfo>();
            // GetType returns the runtime type, so the walk covers every level of the concrete
            // subblock. It ends at SubBlock, whose own fields are excluded.
            for (Type type = GetType(); type != typeof(SubBlock); type = type.BaseType)
            {
                // DeclaredOnly takes each level's own fields once, including private ones that
                // derived types cannot see, so no field is listed twice.
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public |
                    BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!field.IsNotSerialized)
                    {
                        fields.Add(field);
                    }
                }
            }
            return fields;
        }

        private static string GetSerializationName(FieldInfo field)
        {
            // For example, field "channel" declared in LteResponseSubBlock is stored as
            // "LteResponseSubBlock.channel".
            return field.DeclaringType.Name + "." + field.Name;
        }

        #endregion
    }
}
