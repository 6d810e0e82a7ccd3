namespace Nokia.NtaBlockLibrary.InstrumentSubBlocks
{
    /// <summary>
    /// Power of one measured segment, listed by Cdma2kTXSemMeasure.SegmentPower
    /// </summary>
    public class Cdma2kSegmentPower
    {
    }
}
