/*
 * Checks the block library's persistence and helpers. It round-trips BlockSequence objects through
 * XML files and clones, resolves named channels against a lookup table, converts CDMA2000 channels
 * to frequencies, and checks the property order and value converters that a property grid would
 * use, as well as binary serialization of sub-blocks. Sequences are built with Sequence, which
 * wraps each sub-block in a BlockItem. The Xml helper gives a text form that works as a structural
 * equality check between two sequences. Files go to a per-instance temporary folder that Dispose
 * removes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using Nokia.NtaBlockLibrary;
using Nokia.NtaBlockLibrary.Utility;
using Xunit;

namespace Tests
{
    public class NtaBlockLibraryTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "nta-" + Guid.NewGuid().ToString("N"));

        public NtaBlockLibraryTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        private static BlockSequence Sequence(params SubBlock[] subBlocks)
        {
            // Id and Name are fixed so that both sides of every XML comparison carry the same
            // header.
            BlockSequence sequence = new BlockSequence { Id = 7, Name = "seq" };
            foreach (SubBlock subBlock in subBlocks)
            {
                // Items keep the argument order, which the tests rely on when indexing Items.
                sequence.Items.Add(new BlockItem { SubBlock = subBlock });
            }
            return sequence;
        }

        /// <summary>The sequence as XML, without empty elements: a list left null loads as an empty one.</summary>
        private static string Xml(BlockSequence sequence)
        {
            StringWriter writer = new StringWriter();
            new XmlSerializer(typeof(BlockSequence)).Serialize(writer, sequence);
            // Removes attribute-less self-closing elements such as "<RawData />" together with the
            // whitespace before them. A list that was null before saving and one that is empty
            // after loading then compare equal.
            return Regex.Replace(writer.ToString(), @"\s*<\w+ />", "");
        }

        private BlockSequence SaveAndLoad(BlockSequence sequence)
        {
            // Every call reuses the same path, overwriting the file from any earlier call in the
            // same test.
            string file = Path.Combine(folder, "sequence.xml");
            sequence.Save(file);
            return BlockSequence.Load(file);
        }

        private static GsmRXPoint Gsm(string channel)
        {
            return new GsmRXPoint { RFBand = GsmBand.Gsm900, Channel = channel };
        }

        [Fact]
        public void SaveThenLoadGivesAnEqualSequenceHoldingEverySubBlockType()
        {
            // Reflection collects every concrete SubBlock subclass in the library's assembly, so a
            // newly added type is covered automatically. Activator.CreateInstance needs a
            // parameterless constructor on each one, and throws for any type that lacks it.
            List<SubBlock> subBlocks = typeof(SubBlock).Assembly.GetTypes()
                .Where(type => type.IsSubclassOf(typeof(SubBlock)) && !type.IsAbstract)
                .Select(type => (SubBlock)Activator.CreateInstance(type)).ToList();
            // Default-constructed instances leave lists and floats empty; these three add
            // populated byte, point and level values so those fields are exercised too.
            subBlocks.Add(new ALSRawMeasurementResponse(1, 2, 3, new List<byte> { 4, 5 }) { LuxValue = 6.5f });
            subBlocks.Add(new GsmRXFreqCompCalibRequest(new List<GsmRXPoint> { Gsm("Low"), Gsm("512") }));
            subBlocks.Add(new Cdma2kRXIQRequest(Cdma2kBand.Cdma1, "600", RFSignalPath.DiversityPath, 100, IQSelect.IQ, -384));
            BlockSequence sequence = Sequence(subBlocks.ToArray());

            BlockSequence loaded = SaveAndLoad(sequence);

            Assert.Equal(Xml(sequence), Xml(loaded));
            Assert.Equal(subBlocks.Select(s => s.GetType()), loaded.Items.Select(i => i.SubBlock.GetType()));
            // For every type, the SubBlockType value's name must equal the class name.
            Assert.Equal(subBlocks.Select(s => s.GetType().Name), loaded.Items.Select(i => i.SubBlock.SubBlockType.ToString()));
            // Last is needed because the default-constructed ALSRawMeasurementResponse comes
            // earlier in the list; the populated one was added after it.
            ALSRawMeasurementResponse als = loaded.Items.Select(i => i.SubBlock).OfType<ALSRawMeasurementResponse>().Last();
            Assert.Equal(new byte[] { 4, 5 }, als.RawData);
            Assert.Equal(6.5f, als.LuxValue);
        }

        [Fact]
        public void ResponseStatusAndInfoSurviveSaveAndLoad()
        {
            BlockSequence loaded = SaveAndLoad(Sequence(new MobileTVRXBERResponse(3, -4, 5), new WcdmaRXAlignResponse(6, 7, new List<ushort> { 8 })));

            MobileTVRXBERResponse ber = (MobileTVRXBERResponse)loaded.Items[0].SubBlock;
            WcdmaRXAlignResponse align = (WcdmaRXAlignResponse)loaded.Items[1].SubBlock;
            // Status and Info come from the response base while BER and Data are type-specific, so
            // both inherited and own fields are covered.
            Assert.Equal(new[] { 3, -4, 5 }, new[] { ber.Status, ber.Info, ber.BER });
            Assert.Equal(new[] { 6, 7, 8 }, new[] { align.Status, align.Info, align.Data[0] });
        }

        [Fact]
        public void CloneGivesAnEqualIndependentCopy()
        {
            BlockSequence sequence = Sequence(new GsmRXFreqCompCalibRequest(new List<GsmRXPoint> { Gsm("Low") }), new LtefddRXIqResponse(LteBand.Lte1, 300, LteSubFrames.None, new List<short> { 1, -1 }, new List<short> { 2, -2 }));

            BlockSequence clone = (BlockSequence)sequence.Clone();

            Assert.Equal(Xml(sequence), Xml(clone));
            ((GsmRXFreqCompCalibRequest)clone.Items[0].SubBlock).Points[0].Channel = "High";
            // The original still reads Low after the clone's nested point was changed, so Clone
            // copies the point list and its points rather than sharing them.
            Assert.Equal("Low", ((GsmRXFreqCompCalibRequest)sequence.Items[0].SubBlock).Points[0].Channel);
        }

        [Fact]
        public void SetChannelsReplacesNamedChannelsAndKeepsNumericOnes()
        {
            GsmRXFreqCompCalibRequest points = new GsmRXFreqCompCalibRequest(new List<GsmRXPoint> { Gsm("Low"), Gsm("512") });
            GsmRXAfcCalibRequest gsmAfc = new GsmRXAfcCalibRequest { Point = Gsm("High") };
            TdScdmaRXAfcCalibRequest tdAfc = new TdScdmaRXAfcCalibRequest();
            tdAfc.Point.Channel = "Mid";
            WcdmaRXRssiRequest skipped = new WcdmaRXRssiRequest(WcdmaBand.Wcdma1, "Low", IQSelect.IQ, 1, 0, RFSignalPath.MainPath);
            // Keys combine band and channel name, for example Gsm900 and Low give "Gsm900_Low" and
            // resolve to 1. The default TdScdmaRXAfcCalibRequest is looked up under
            // "TdScdmaA_Mid".
            ChannelLookupTable table = new ChannelLookupTable { { "Gsm900_Low", 1 }, { "Gsm900_High", 124 }, { "TdScdmaA_Mid", 10087 } };

            Sequence(points, gsmAfc, tdAfc, skipped).SetChannels(table);

            // "512" is already numeric and stays unchanged. The WCDMA request keeps "Low" although
            // the table has no WCDMA key and nothing throws, so SetChannels does not touch that
            // block type.
            Assert.Equal(new[] { "1", "512", "124", "10087", "Low" },
                new[] { points.Points[0].Channel, points.Points[1].Channel, gsmAfc.Point.Channel, tdAfc.Point.Channel, skipped.Channel });
        }

        [Fact]
        public void SetChannelsThrowsForAChannelNameMissingFromTheTable()
        {
            BlockSequence sequence = Sequence(new GsmRXAfcCalibRequest { Point = Gsm("Low") });

            // Only Gsm900_High is present, so resolving Low finds no key.
            Assert.Throws<KeyNotFoundException>(() => sequence.SetChannels(new ChannelLookupTable { { "Gsm900_High", 124 } }));
        }

        [Fact]
        public void Cdma2kChannelToFrequencyGivesTheStatedFrequencies()
        {
            // The third argument is the number of decimal places compared.
            Assert.Equal(836.52, Cdma2kChannelToFrequency.ChannelToMobileTxFrequency_MHz(Cdma2kBand.Cdma0, 384), 6);
            Assert.Equal(815.04, Cdma2kChannelToFrequency.ChannelToMobileTxFrequency_MHz(Cdma2kBand.Cdma0, 1024), 6);
            Assert.Equal(881.52, Cdma2kChannelToFrequency.ChannelToMobileRxFrequency_MHz(Cdma2kBand.Cdma0, 384), 6);
            Assert.Equal(1960.0, Cdma2kChannelToFrequency.ChannelToMobileRxFrequency_MHz(Cdma2kBand.Cdma1, 600), 6);
            Assert.Equal(872.0125, Cdma2kChannelToFrequency.ChannelToMobileTxFrequency_MHz(Cdma2kBand.Cdma2, 1329), 6);
            Assert.Equal(849.0, Cdma2kChannelToFrequency.ChannelToMobileRxFrequency_MHz(Cdma2kBand.Cdma2, 2048), 6);
        }

        [Fact]
        public void Cdma2kChannelToFrequencyThrowsForAChannelOutOfTheBand()
        {
            // Channel 800 in Cdma0 and channel 1100 in Cdma2 lie outside those bands.
            Assert.Throws<ArgumentOutOfRangeException>(() => Cdma2kChannelToFrequency.ChannelToMobileTxFrequency_MHz(Cdma2kBand.Cdma0, 800));
            Assert.Throws<ArgumentOutOfRangeException>(() => Cdma2kChannelToFrequency.ChannelToMobileRxFrequency_MHz(Cdma2kBand.Cdma2, 1100));
        }

        [Fact]
        public void PropertySorterListsASubBlocksPropertiesInPropertyOrder()
        {
            Cdma2kRXIQRequest request = new Cdma2kRXIQRequest();

            // Reads properties through the sub-block's type converter, the route a property grid
            // takes, rather than through plain reflection order.
            PropertyDescriptorCollection properties = TypeDescriptor.GetConverter(request).GetProperties(request);

            // SubBlockType comes first, followed by the request's own properties in their set
            // order.
            Assert.Equal(new[] { "SubBlockType", "RFBand", "Channel", "RFSignalPath", "Duration", "IQSelect", "ExpectedLevel" },
                properties.Cast<PropertyDescriptor>().Select(p => p.Name));
        }

        [Fact]
        public void Q8dBmConverterShowsAndReadsTheLevelAsDbm()
        {
            TypeConverter expectedLevel = TypeDescriptor.GetProperties(typeof(WcdmaRXRssiRequest))["ExpectedLevel"].Converter;
            TypeConverter triggerLevel = TypeDescriptor.GetProperties(typeof(FMRadioRXRFTriggerRequest))["TriggerLevel"].Converter;

            // -384 shows as -1.5 and parses back, which fits a divisor of 256.
            Assert.Equal("-1.5", expectedLevel.ConvertToInvariantString((short)-384));
            Assert.Equal((short)-384, expectedLevel.ConvertFromInvariantString("-1.5"));
            // 0xFF00 read as a signed 16-bit value is -256, and -256 divided by 256 gives -1, so
            // the trigger converter treats the unsigned field as signed.
            Assert.Equal("-1", triggerLevel.ConvertToInvariantString((ushort)0xFF00));
        }

        [Fact]
        public void SubBlockSerializationWritesAndReadsTheState()
        {
            BinaryFormatter formatter = new BinaryFormatter();
            MemoryStream stream = new MemoryStream();
            // A full BinaryFormatter round trip, which needs the sub-block to be serializable and
            // to restore Time.
            formatter.Serialize(stream, new GpsRXCnoRequest { Time = 9 });
            stream.Position = 0;
            Assert.Equal(9, ((GpsRXCnoRequest)formatter.Deserialize(stream)).Time);

            SerializationInfo info = new SerializationInfo(typeof(Cdma2kRXIQResponse), new FormatterConverter());
            // Calls GetObjectData directly with null IQ lists. The stored values must include
            // Status and the channel text but not the band as an enum value.
            new Cdma2kRXIQResponse(Cdma2kBand.Cdma2, "384", IQSelect.IQ, null, null) { Status = 5 }.GetObjectData(info, new StreamingContext());
            List<object> values = new List<object>();
            for (SerializationInfoEnumerator entry = info.GetEnumerator(); entry.MoveNext();)
            {
                values.Add(entry.Value);
            }
            Assert.Contains(5, values);
            Assert.Contains("384", values);
            Assert.DoesNotContain(Cdma2kBand.Cdma2, values);
        }
    }
}
