namespace Nokia.NtaBlockLibrary.InstrumentSubBlocks
{
    /// <summary>
    /// Base class of the instrument settings and results attached to a subblock.
    /// </summary>
    public abstract class InstrumentExtension
    {
        protected InstrumentExtension()
        {
        }

        /// <summary>
        /// Gets the kind of the extension
        /// </summary>
        public abstract InstrumentExtensionType InstrumentExtentionType
        {
            get;
        }
    }
}
