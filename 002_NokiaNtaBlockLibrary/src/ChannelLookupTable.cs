using System.Collections.Generic;

namespace Nokia.NtaBlockLibrary
{
    /// <summary>
    /// The channel look-up table: the key is the channel identifier (band and channel name joined
    /// by an underscore, for example "Gsm900_Low") and the value is the actual RF channel.
    /// </summary>
    public class ChannelLookupTable : Dictionary<string, int>
    {
    }
}
