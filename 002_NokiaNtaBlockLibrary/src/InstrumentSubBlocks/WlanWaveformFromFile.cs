/*
 * An instrument extension that names a WLAN waveform file location through Path. The hidden
 * AdditionalPathsActivation string is kept for additional paths.
 */
using System.ComponentModel;
using Nokia.NtaBlockLibrary.UISupport;
namespace Nokia.NtaBlockLibrary.InstrumentSubBlocks
{
    [TypeConverter( typeof( PropertySorter ) )]
    public class WlanWaveformFromFile : InstrumentExtension
    {
        #region Constructors

        [PropertyOrder(0)]
        public override InstrumentExtensionType InstrumentExtentionType
        {
            get {
                return InstrumentExtensionType.WlanWaveformFromFile;                
            }
        }
     

        #endregion

        #region Private data

        private string path;

        #endregion

        #region Public properties

        /// <summary>
        /// The location is stored exactly as given and nothing here resolves or checks it. The
        /// string must therefore make sense wherever the file is finally opened.
        /// </summary>
        [PropertyOrder(1)]
        [Description("General: The location of the waveform file on both Linux server running a NTA Service and Dirhasi R&D system. " +
            "\r\nTSD: ")]
        public string Path
        {
            get { return this.path; }
            set { this.path = value; }
        }

        /// <summary>
        /// According to its inline comment, this holds one byte per path used as a bool. This class
        /// never reads it.
        /// </summary>
        [Browsable(false)]
        [Description("For future extensions. Activation data for additional paths.")]
        public string AdditionalPathsActivation { get; set; }//one byte per path - bool

        #endregion
    }
}
