namespace Nokia.NtaBlockLibrary
{
    /// <summary>
    /// GSM band
    /// </summary>
    public enum GsmBand
    {
        Gsm900
    }

    /// <summary>
    /// CDMA2000 band class
    /// </summary>
    public enum Cdma2kBand
    {
        Cdma0,
        Cdma1,
        Cdma2
    }

    /// <summary>
    /// WCDMA band
    /// </summary>
    public enum WcdmaBand
    {
        Wcdma1
    }

    /// <summary>
    /// LTE band
    /// </summary>
    public enum LteBand
    {
        Lte1
    }

    /// <summary>
    /// TD-SCDMA band
    /// </summary>
    public enum TdScdmaBand
    {
        TdScdmaA
    }

    /// <summary>
    /// RF signal path
    /// </summary>
    public enum RFSignalPath
    {
        MainPath = 0,
        DiversityPath = 1
    }

    /// <summary>
    /// Sample capture data select
    /// </summary>
    public enum IQSelect
    {
        IQ
    }

    /// <summary>
    /// LTE sub frame activity
    /// </summary>
    public enum LteSubFrames
    {
        None
    }

    /// <summary>
    /// Source of the FM radio antenna
    /// </summary>
    public enum FMRadioRFSource
    {
        Default
    }
}
