#region Using directives

using System;
using System.Collections.Generic;
using Nokia.NtaBlockLibrary.UISupport;

#endregion

namespace Nokia.NtaBlockLibrary
{   
    public sealed class LtefddRXIqResponse : LteResponseSubBlock
    {
        #region Constructors

        public LtefddRXIqResponse()
        {
        }

        public LtefddRXIqResponse(int status, int info)
            : base(status, info)
        {
        }

        /// <summary>
        /// The given list references are kept as they are, and IQSelect stays at its default. This
        /// constructor does not compare the lengths of the two lists.
        /// </summary>
        public LtefddRXIqResponse(LteBand rfBand, UInt16 channel,
            LteSubFrames sFActivity,
            List<Int16> i_samples,
            List<Int16> q_samples) : base(rfBand, channel)
        {            
            SFActivity = sFActivity;
            I_samples = i_samples;
            Q_samples = q_samples;
        }


        #endregion

        #region Private data
      
        private LteSubFrames sFActivity;
        private List<Int16> i_samples;
        private List<Int16> q_samples;

        #endregion

        #region Public properties

        public override SubBlockType SubBlockType
        {
            get
            {
                return SubBlockType.LtefddRXIqResponse;
            }
        }

        public LteSubFrames SFActivity
        {
            get { return this.sFActivity; }
            set { this.sFActivity = value; }
        }

        public UInt16 VectorLength
        {
            get
            {
                // Requires I_samples to be set: after the parameterless or status/info
                // constructors the list is null and this read throws NullReferenceException. It
                // ignores Q_samples, and counts above 65535 keep only the low 16 bits in an
                // unchecked context.
                return (UInt16)i_samples.Count;
            }
        }

        public IQSelect IQSelect
        { 
            get; 
            set;
        }

        public List<Int16> I_samples
        {
            get
            {
                return this.i_samples;
            }

            set
            {
                this.i_samples = value;
            }
        }
        public List<Int16> Q_samples
        {
            get
            {
                return this.q_samples;
            }

            set
            {
                this.q_samples = value;
            }
        }

        #endregion
    }
}
