namespace Nokia.NtaBlockLibrary.InstrumentSubBlocks
{
    /// <summary>
    /// Power of one measured segment, listed by LteTXSemMeasure.SegmentPower
    /// </summary>
    public class LteSegmentPower
    {
    }
}
