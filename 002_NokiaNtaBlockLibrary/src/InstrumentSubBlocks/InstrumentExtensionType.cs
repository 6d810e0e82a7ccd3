/*
 * Names the kinds of instrument extension.
 */
namespace Nokia.NtaBlockLibrary.InstrumentSubBlocks
{
    /// <summary>
    /// Identifies the kind of an InstrumentExtension
    /// </summary>
    public enum InstrumentExtensionType
    {
        /// <summary>
        /// With no explicit values, members are numbered from 0 in declaration order. Inserting or
        /// reordering members changes the numbers of those that follow.
        /// </summary>
        Cdma2kTXMaxMinPower,
        Cdma2kTXObwMeasure,
        Cdma2kTXSemMeasure,
        GsmTXSwitchingMeasure,
        InstrumentRetrigger,
        LteTXPUC1Measure,
        LteTXSBEMMeasure,
        LteTXSemMeasure,
        LteTXSpecEmMeasure,
        TdscdmaTXSemMeasure,
        WcdmaEvmMeasure,
        WcdmaTXObwMeasure,
        WcdmaWaveformFromFile,
        WlanWaveformFromFile
    }
}
