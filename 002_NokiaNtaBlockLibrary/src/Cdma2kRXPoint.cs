#region Using directives

using System;

#endregion

namespace Nokia.NtaBlockLibrary
{
    /// <summary>
    /// A CDMA2000 RX point of a Cdma2kSubBlockPoints request.
    /// </summary>
    [Serializable]
    public class Cdma2kRXPoint
    {
    }
}
