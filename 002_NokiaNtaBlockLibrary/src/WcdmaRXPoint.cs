#region Using directives

using System;

#endregion

namespace Nokia.NtaBlockLibrary
{
    /// <summary>
    /// A WCDMA RX point of a WcdmaSubBlockPoints request.
    /// </summary>
    [Serializable]
    public class WcdmaRXPoint
    {
    }
}
