/*
 * Holds an ordered list of block items with an id and a name, writes it to and reads it from XML
 * with XmlSerializer, and copies it by an XML round trip. SetChannels walks the items and, for GSM
 * and TD-SCDMA request sub blocks, replaces symbolic channel names with numbers from a table keyed
 * by band and name. That rewrite changes the sub blocks in place, so a clone taken before the call
 * keeps the symbolic names, and items already rewritten stay rewritten if a later lookup fails.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using Nokia.NtaBlockLibrary;
using System.Text;

namespace Nokia.NtaBlockLibrary
{
    /// <summary>
    /// A signalling message block
    /// </summary>
    public class BlockSequence : ICloneable
    {
        /// <summary>
        /// Identity of the block
        /// </summary>
        int id;
        /// <summary>
        /// Name of the block
        /// </summary>
        string name;
        /// <summary>
        /// List of signalling items
        /// </summary>
        List<BlockItem> items = new List<BlockItem>();

        /// <summary>
        /// XmlSerializer needs a parameterless constructor to build the object in Load and Clone;
        /// Items starts as an empty list, so a new sequence can be enumerated at once.
        /// </summary>
        public BlockSequence() { }

        /// <summary>
        /// Gets or sets the Identity of the block
        /// </summary>
        [XmlAttribute]
        public int Id
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// Gets or sets the Name of the block
        /// </summary>
        [XmlAttribute]
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Gets or sets the list of  signalling items
        /// </summary>
        public List<BlockItem> Items
        {
            // The setter lets XmlSerializer and callers replace the whole list; if it is set to
            // null, SetChannels throws when it enumerates the items.
            get { return items; }
            set { items = value; }
        }

        /// <summary>
        /// Saves an xml signalling file
        /// </summary>
        /// <param name="fileName">The file name</param>
        /// <remarks>It uses the XmlSerializer class to create the file, thus the need of the XmlAttribute/XmlElements attributes</remarks>
        public void Save(string fileName)
        {
            // FileMode.Create replaces any existing file of this name. The stream is closed also
            // when Serialize throws.
            using (FileStream filestream = new FileStream(fileName, FileMode.Create))
            {
                // The XmlSerializer(Type) constructor reuses the serialization code it generated
                // on earlier calls, so creating one on every call does not regenerate it.
                XmlSerializer serializer = new XmlSerializer(typeof(BlockSequence));
                // Writes the public read/write members: Id and Name as XML attributes and Items as
                // child elements.
                serializer.Serialize(filestream, this);
            }
        }

        /// <summary>
        /// Loads an xml signalling file written by Save
        /// </summary>
        /// <param name="fileName">The file name</param>
        /// <returns>The sequence read from the file</returns>
        public static BlockSequence Load(string fileName)
        {
            // FileMode.Open throws FileNotFoundException when the file does not exist; the file is
            // opened read-only.
            using (FileStream filestream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(BlockSequence));
                // Deserialize throws InvalidOperationException when the XML does not match the
                // BlockSequence layout; the using block still closes the stream.
                return (BlockSequence)serializer.Deserialize(filestream);
            }
        }

        /// <summary>
        /// Makes a deep copy by writing the sequence to an XML string and reading it back, so the
        /// clone has its own list and item objects, but only state carried by public read/write
        /// members survives the trip.
        /// </summary>
        public object Clone()
        {
            StringBuilder sb = new StringBuilder();
            StringWriter sw = new StringWriter(sb);
            XmlSerializer serializer = new XmlSerializer(typeof(BlockSequence));
            serializer.Serialize(sw, this);
            sw.Close();


            XmlSerializer deserializer = new XmlSerializer(typeof(BlockSequence));
            // Reads the text that the first serializer has just written into sb.
            StringReader sr = new StringReader(sb.ToString());

            object clonedObj = deserializer.Deserialize(sr);
            sr.Close();

            return clonedObj;
        } 

        /// <summary>
        /// Sets the RF channel for all the subblocks in the sequence
        /// </summary>
        /// <param name="channelLookupTable">The channel look-up table. It's generic dictionary in which the key is the channel  
        /// identifier and the value is the actul RF channel</param>
        public void SetChannels(ChannelLookupTable channelLookupTable)
        {
            // Assigns the table to a Dictionary<string, int> and delegates to the overload below,
            // which does all the work.
            Dictionary<string, int> btsChannels = channelLookupTable;
            SetChannels(btsChannels );
        }

        /// <summary>
        /// Rewrites channels in place, one item at a time; sub block types in the first group, and
        /// types not listed at all, are left unchanged because the switch has no default case, and
        /// an item whose SubBlock is null throws NullReferenceException.
        /// </summary>
        public void SetChannels(Dictionary<string, int> channelLookupTable)
        {

            foreach (BlockItem item in this.Items)
            {
                switch (item.SubBlock.SubBlockType)
                {
                    case SubBlockType.AudioSignalGenerateRequest:
                    case SubBlockType.AudioSignalGenerateResponse:
                    case SubBlockType.AudioSignalMeasureRequest:
                    case SubBlockType.AudioSignalMeasureResponse:
                    case SubBlockType.AudioSignalLoopRequest:
                    case SubBlockType.AudioRXTriggerRequest:
                    case SubBlockType.EmAdcRawMeasureRequest:
                    case SubBlockType.EmAdcRawMeasureResponse:
                    case SubBlockType.EmAdcTriggerRequest:
                    case SubBlockType.FMRadioRXAudioMeasureRequest:
                    case SubBlockType.FMRadioRXAudioMeasureResponse:
                    case SubBlockType.FMRadioRXAudioLoopRequest:
                    case SubBlockType.FMRadioRXAudioLoopResponse:
                    case SubBlockType.FMRadioRXRFTriggerRequest:
                    case SubBlockType.FMRadioRXRFTriggerResponse:
                    case SubBlockType.FMRadioRXRssiRequest:
                    case SubBlockType.FMRadioRXRssiResponse:
                    case SubBlockType.FMRadioTXDacRequest:
                    case SubBlockType.FMRadioTXDacResponse:
                    case SubBlockType.GsmRXAfcCalibResponse:
                    case SubBlockType.GsmRXAlignResponse:
                    case SubBlockType.GsmRXFreqCompCalibResponse:
                    case SubBlockType.GsmRXGainCalibResponse:
                    case SubBlockType.GsmRXIqResponse:
                    case SubBlockType.GsmRXRssiResponse:
                    case SubBlockType.GsmRXSnrResponse:
                    case SubBlockType.GsmRXWaitResponse:
                    case SubBlockType.GsmRXSyncResponse:
                    case SubBlockType.GsmTXAlignResponse:
                    case SubBlockType.GsmTXDacResponse:
                    case SubBlockType.RfStopRequest:
                    case SubBlockType.RfCalibrationValuesLoadRequest:
                    case SubBlockType.RfCalibrationValuesLoadResponse:
                    case SubBlockType.RfCalibrationValuesStoreRequest:
                    case SubBlockType.RfIcReadRequest:
                    case SubBlockType.RfIcReadResponse:
                    case SubBlockType.RfIcWriteRequest:
                    case SubBlockType.TdScdmaRXAfcCalibResponse:
                    case SubBlockType.TdScdmaRXGainCalibResponse:
                    case SubBlockType.TdScdmaRXFreqCompCalibResponse:
                    case SubBlockType.TdScdmaRXIqResponse:
                    case SubBlockType.TdScdmaRXRssiResponse:
                    case SubBlockType.TdScdmaRXSnrResponse:
                    case SubBlockType.TdScdmaRXSyncResponse:
                    case SubBlockType.TdScdmaRXWaitResponse:
                    case SubBlockType.TdScdmaTXDacResponse:
                    case SubBlockType.TdScdmaTXDbmResponse:
                    case SubBlockType.WcdmaRXAfcCalibRequest:
                    case SubBlockType.WcdmaRXFreqCompCalibRequest:
                    case SubBlockType.WcdmaRXFreqCompCalibResponse:
                    case SubBlockType.WcdmaRXGainCalibRequest:
                    case SubBlockType.WcdmaRXGainCalibResponse:
                    case SubBlockType.WcdmaRXIqRequest:
                    case SubBlockType.WcdmaRXIqResponse:
                    case SubBlockType.WcdmaRXRssiRequest:
                    case SubBlockType.WcdmaRXRssiResponse:
                    case SubBlockType.WcdmaRXSnrRequest:
                    case SubBlockType.WcdmaRXSnrResponse:
                    case SubBlockType.WcdmaRXWaitRequest:
                    case SubBlockType.WcdmaRXSyncRequest:
                    case SubBlockType.WcdmaRXSyncResponse:
                    case SubBlockType.WcdmaRXWaitResponse:
                    case SubBlockType.WcdmaTXDacRequest:
                    case SubBlockType.WcdmaTXDacResponse:
                    case SubBlockType.WcdmaTXDbmRequest:
                    case SubBlockType.WlanRXRssiRequest:
                    case SubBlockType.WlanRXRssiResponse:
                    case SubBlockType.WlanRXTriggerRequest:
                        break;
                    // The AFC calibration request holds a single Point, so it has its own
                    // overload.
                    case SubBlockType.GsmRXAfcCalibRequest:
                        SetChannel(channelLookupTable, item.SubBlock as GsmRXAfcCalibRequest);
                        break;
                    case SubBlockType.GsmRXGainCalibRequest:
                    case SubBlockType.GsmRXFreqCompCalibRequest:
                    case SubBlockType.GsmRXSnrRequest:
                    case SubBlockType.GsmRXSyncRequest:
                        // These four request types keep a list of points and share the
                        // GsmSubBlockPoints overload, which converts every point.
                        SetChannel(channelLookupTable, item.SubBlock as GsmSubBlockPoints);
                        break;

                    case SubBlockType.GsmRXAlignRequest:
                    case SubBlockType.GsmRXIqRequest:
                    case SubBlockType.GsmRXRssiRequest:
                    case SubBlockType.GsmRXWaitRequest:
                    case SubBlockType.GsmTXAlignRequest:
                    case SubBlockType.GsmTXDacRequest:
                    case SubBlockType.GsmTXPclRequest:
                        // These request types carry one band and one channel directly on the sub
                        // block.
                        SetChannel(channelLookupTable, item.SubBlock as GsmSubBlock);
                        break;
                    // The TD-SCDMA cases mirror the GSM grouping: a single-point AFC request,
                    // point-list requests and requests with one channel.
                    case SubBlockType.TdScdmaRXAfcCalibRequest:
                        SetChannel(channelLookupTable, item.SubBlock as TdScdmaRXAfcCalibRequest);
                        break;
                    case SubBlockType.TdScdmaRXGainCalibRequest:
                    case SubBlockType.TdScdmaRXFreqCompCalibRequest:
                    case SubBlockType.TdScdmaRXSnrRequest:
                    case SubBlockType.TdScdmaRXSyncRequest:
                        SetChannel(channelLookupTable, item.SubBlock as TdScdmaSubBlockPoints);
                        break;

                    case SubBlockType.TdScdmaRXIqRequest:
                    case SubBlockType.TdScdmaRXRssiRequest:
                    case SubBlockType.TdScdmaRXWaitRequest:
                    case SubBlockType.TdScdmaTXDacRequest:
                    case SubBlockType.TdScdmaTXDbmRequest:
                        SetChannel(channelLookupTable, item.SubBlock as TdScdmaSubBlock);
                        break;
                }
            }
        }

        /// <summary>
        /// Leaves a channel that already parses as a short unchanged; otherwise it looks up the
        /// band and name and stores the number as a string, so running it twice has no further
        /// effect.
        /// </summary>
        private static void SetChannel(Dictionary<string, int> channelLookupTable, GsmRXAfcCalibRequest sub)
        {
            short val;
            // Example: "120" and "-5" parse and are kept, while "70000" is outside the short range
            // and is treated as a symbolic name to look up.
            if (short.TryParse(sub.Point.Channel, out val) == true)
            {
                // Already numeric we do not have to do anything
                return;
            }

            // The key is the band's ToString text, an underscore and the channel text: if the band
            // text is "B" and the channel is "Mid", the key is "B_Mid", and a table value of 37
            // sets Channel to "37".
            string key = sub.Point.RFBand.ToString() + "_" + sub.Point.Channel;
            // The dictionary indexer throws KeyNotFoundException when the key is missing, which
            // aborts the whole SetChannels call.
            sub.Point.Channel = channelLookupTable[key].ToString();
        }

        private static void SetChannel(Dictionary<string, int> channelLookupTable, GsmSubBlockPoints sub)
        {
            // Converts each point separately; points before one whose key is missing have already
            // been rewritten when the exception stops the loop.
            for (int i = 0; i < sub.Points.Count; i++)
            {
                short val;
                if (short.TryParse(sub.Points[i].Channel, out val) == true)
                {
                    // Already numeric we do not have to do anything
                    continue;
                }

                string key = sub.Points[i].RFBand.ToString() + "_" + sub.Points[i].Channel;
                sub.Points[i].Channel = channelLookupTable[key].ToString();
            }
        }

        /// <summary>
        /// Same rule as the single-point overload, applied to the channel stored directly on the
        /// sub block.
        /// </summary>
        private static void SetChannel(Dictionary<string, int> channelLookupTable, GsmSubBlock sub)
        {
            short val;
            if (short.TryParse(sub.Channel, out val) == true)
            {
                // Already numeric we do not have to do anything
                return;
            }

            string key = sub.RFBand.ToString() + "_" + sub.Channel;
            sub.Channel = channelLookupTable[key].ToString();
        }

        /// <summary>
        /// TD-SCDMA counterpart of the GSM AFC overload; it uses the same band_channel key format
        /// in the same shared table.
        /// </summary>
        private static void SetChannel(Dictionary<string, int> channelLookupTable, TdScdmaRXAfcCalibRequest sub)
        {
            short val;
            if (short.TryParse(sub.Point.Channel, out val) == true)
            {
                // Already numeric we do not have to do anything
                return;
            }

            string key = sub.Point.RFBand.ToString() + "_" + sub.Point.Channel;
            sub.Point.Channel = channelLookupTable[key].ToString();
        }

        /// <summary>
        /// TD-SCDMA counterpart of the point-list overload; numeric points are skipped and the rest
        /// are looked up.
        /// </summary>
        private static void SetChannel(Dictionary<string, int> channelLookupTable, TdScdmaSubBlockPoints sub)
        {
            for (int i = 0; i < sub.Points.Count; i++)
            {
                short val;
                if (short.TryParse(sub.Points[i].Channel, out val) == true)
                {
                    // Already numeric we do not have to do anything
                    continue;
                }

                string key = sub.Points[i].RFBand.ToString() + "_" + sub.Points[i].Channel;
                sub.Points[i].Channel = channelLookupTable[key].ToString();
            }
        }

        /// <summary>
        /// TD-SCDMA counterpart of the single-channel overload.
        /// </summary>
        private static void SetChannel(Dictionary<string, int> channelLookupTable, TdScdmaSubBlock sub)
        {
            short val;
            if (short.TryParse(sub.Channel, out val) == true)
            {
                // Already numeric we do not have to do anything
                return;
            }

            string key = sub.RFBand.ToString() + "_" + sub.Channel;
            sub.Channel = channelLookupTable[key].ToString();
        }
    }
}
