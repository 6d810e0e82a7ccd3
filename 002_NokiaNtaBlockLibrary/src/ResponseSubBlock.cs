using System;

namespace Nokia.NtaBlockLibrary
{
    /// <summary>
    /// Base class for response sub blocks: every response carries the status and info the device
    /// returned.
    /// </summary>
    [Serializable]
    public abstract class ResponseSubBlock : SubBlock
    {
        #region fields
        private int status;
        private int info;
        #endregion

        #region Constructors
        /// <summary>
        /// Default constructor
        /// </summary>
        protected ResponseSubBlock() : base() { }

        /// <summary>
        /// Constructor with Status and Info
        /// </summary>
        /// <param name="status">Status of the subblock</param>
        /// <param name="info">Info of the subblock</param>
        protected ResponseSubBlock(int status, int info)
        {
            this.Status = status;
            this.Info = info;
        }
        #endregion

        /// <summary>
        /// Status of the subblock
        /// </summary>
        public int Status
        {
            get { return status; }
            set { status = value; }
        }

        /// <summary>
        /// Info of the subblock
        /// </summary>
        public int Info
        {
            get { return info; }
            set { info = value; }
        }
    }
}
