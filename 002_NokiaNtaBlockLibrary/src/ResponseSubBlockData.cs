using System;
using System.Collections.Generic;

namespace Nokia.NtaBlockLibrary
{
    /// <summary>
    /// Base class for responses that carry a list of 16-bit data words.
    /// </summary>
    public abstract class ResponseSubBlockData : ResponseSubBlock
    {
        #region fields
        private List<UInt16> data;
        #endregion

        #region Constructors
        protected ResponseSubBlockData() { }

        protected ResponseSubBlockData(List<UInt16> data)
        {
            this.Data = data;
        }

        protected ResponseSubBlockData(int status, int info) : base(status, info) { }

        protected ResponseSubBlockData(int status, int info, List<UInt16> data) : base(status, info)
        {
            this.Data = data;
        }
        #endregion

        /// <summary>
        /// Data words of the response
        /// </summary>
        public List<UInt16> Data
        {
            get { return data; }
            set { data = value; }
        }
    }
}
