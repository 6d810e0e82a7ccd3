namespace Nokia.NtaBlockLibrary
{
    /// <summary>
    /// One signalling item of a BlockSequence
    /// </summary>
    public class BlockItem
    {
        /// <summary>
        /// Subblock of the item
        /// </summary>
        SubBlock subBlock;

        /// <summary>
        /// Gets or sets the subblock of the item
        /// </summary>
        public SubBlock SubBlock
        {
            get { return subBlock; }
            set { subBlock = value; }
        }
    }
}
