/*
 * Converts CDMA2000 channel numbers to mobile transmit and receive frequencies in MHz for bands
 * Cdma0, Cdma1 and Cdma2. The two public methods switch on the band and call a private linear
 * formula for each channel range; receive for Cdma0 and Cdma1 is the transmit value plus a fixed
 * offset, while Cdma2 has its own receive table. A channel outside every range throws
 * ArgumentOutOfRangeException, and any other band returns 0.
 */
using System;
using System.Linq;

namespace Nokia.NtaBlockLibrary.Utility
{
    public static class Cdma2kChannelToFrequency
    {
        /// <summary>
        /// Private extension helper; both ends of the range are inclusive.
        /// </summary>
        static bool IsInRange(this Int32 value, Int32 min, Int32 max)
        {
            if (value >= min && value <= max)
                return true;
            return false;
        }

        /// <summary>
        /// Conversion from channel to MHz for TX frequency
        /// </summary>
        /// <param name="band"></param>
        /// <param name="channel"></param>
        /// <returns></returns>
        public static double ChannelToMobileTxFrequency_MHz(Cdma2kBand band, Int32 channel)
        {
            switch (band)
            {
                case Cdma2kBand.Cdma0:
                    return Cdma0ChannelToMobileTxFrequency_MHz(channel);
                case Cdma2kBand.Cdma1:
                    return Cdma1ChannelToMobileTxFrequency_MHz(channel);
                case Cdma2kBand.Cdma2:
                    return Cdma2ChannelToMobileTxFrequency_MHz(channel);
                default:
                    // Bands other than the three handled here return 0 instead of throwing, so
                    // callers cannot tell them apart from a real frequency without checking the
                    // band.
                    return 0;
            }
        }

        /// <summary>
        /// Conversion from channel to MHz for CDMA1 band.
        /// </summary>
        /// <param name="channel"></param>
        /// <returns></returns>
        static double Cdma1ChannelToMobileTxFrequency_MHz(Int32 channel)
        {
            if (channel.IsInRange(0, 1199))
            {
                // Spacing of 0.05 MHz from 1850: channel 0 gives 1850 and channel 1199 gives
                // 1909.95.
                return ((Double)channel * 0.05) + 1850;
            }
            else
            {
                throw new ArgumentOutOfRangeException("channel", "The channel " + channel.ToString() + " is not supported in CDMA2k Band 1");
            }
        }

        /// <summary>
        /// Conversion from channel to MHz for CDMA0 band.
        /// </summary>
        /// <param name="channel"></param>
        /// <returns></returns>
        static double Cdma0ChannelToMobileTxFrequency_MHz(Int32 channel)
        {
            // Channel 1 gives 825.03 and channel 799 gives 848.97; channels 0 and 800 to 990
            // throw.
            if (channel.IsInRange(1, 799))
            {
                return ((Double)channel * 0.03) + 825;
            }
            else if (channel.IsInRange(991, 1023))
            {
                // Offset from 1023, so channel 991 gives 825 - 32 * 0.03 = 824.04.
                return ((Double)(channel - 1023) * 0.03) + 825;
            }
            else if (channel.IsInRange(1024, 1323))
            {
                // Channel 1024 gives 815.04, and each further channel adds 0.03.
                return ((Double)(channel - 1024) * 0.03) + 815.04;
            }
            else
            {
                throw new ArgumentOutOfRangeException("channel", "The channel " + channel.ToString() + " is not supported in CDMA2k Band 0");
            }
        }

        public static double ChannelToMobileRxFrequency_MHz(Cdma2kBand band, Int32 channel)
        {
            switch (band)
            {
                case Cdma2kBand.Cdma0:
                    // Channel 1 receives at 825.03 + 45 = 870.03; Cdma1 adds 80, so channel 1199
                    // gives 1989.95.
                    return Cdma0ChannelToMobileTxFrequency_MHz(channel) + 45.0;
                case Cdma2kBand.Cdma1:
                    return Cdma1ChannelToMobileTxFrequency_MHz(channel) + 80.0;
                case Cdma2kBand.Cdma2:
                    return Cdma2ChannelToMobileRxFrequency_MHz(channel);
                default:
                    return 0;
            }
        }
        static double Cdma2ChannelToMobileTxFrequency_MHz(Int32 channel)
        {

            // Channel 0 gives 889.9875; channels 1001 to 1328 throw.
            if (channel.IsInRange(0, 1000))
            {
                return ((Double)(channel) * 0.025) + 889.9875;
            }
            else if (channel.IsInRange(1329, 2047))
            {
                // Channel 1329 gives 1 * 0.025 + 871.9875 = 872.0125.
                return ((Double)(channel - 1328) * 0.025) + 871.9875;
            }
            else if (channel.IsInRange(2048, 2108))
            {
                return ((Double)(channel - 2048) * 0.025) + 894;
            }
            else
            {
                throw new ArgumentOutOfRangeException("channel", "The channel " + channel.ToString() + " is not supported in CDMA2k Band 2");
            }
        }
        static double Cdma2ChannelToMobileRxFrequency_MHz(Int32 channel)
        {

            // Uses the same channel ranges as the transmit table with separate base values:
            // channel 0 gives 934.9875 and channel 2048 gives 849.
            if (channel.IsInRange(0, 1000))
            {
                return ((Double)(channel) * 0.025) + 934.9875;
            }
            else if (channel.IsInRange(1329, 2047))
            {
                return ((Double)(channel - 1328) * 0.025) + 916.9875;
            }
            else if (channel.IsInRange(2048, 2108))
            {
                return ((Double)(channel - 2048) * 0.025) + 849;
            }
            else
            {
                throw new ArgumentOutOfRangeException("channel", "The channel " + channel.ToString() + " is not supported in CDMA2k Band 2");
            }
        }
    }
}
