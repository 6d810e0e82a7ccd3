/*
 * An instrument extension for a retrigger step. It holds an expected level as a double and a
 * timeout after which, per its Description, the instrument returns an error instead of waiting.
 */
#region Using directives

using System;
using System.ComponentModel;
using Nokia.NtaBlockLibrary.UISupport;

#endregion

namespace Nokia.NtaBlockLibrary.InstrumentSubBlocks
{
    [TypeConverter( typeof( PropertySorter ) )]
    public class InstrumentRetrigger : InstrumentExtension
    {
        #region Constructors
        public InstrumentRetrigger()
        {
        }

        [PropertyOrder( 0 )]
        public override InstrumentExtensionType InstrumentExtentionType
        {
            get
            {
                return InstrumentExtensionType.InstrumentRetrigger;
            }
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Stored as a Double with no range check; this class fixes no unit for it.
        /// </summary>
        [PropertyOrder( 1 )]
        [Description( "Used to identify which slot(s) of the signal that should be measured " +
            "\r\nor if the measurement is on multiple sub blocks If not defined the template of the first burst in the frame is measured." )]
        public Double ExpectedLevel { get; set; }

        /// <summary>
        /// Stored as a plain int in ms. Nothing here rejects zero or negative values.
        /// </summary>
        [PropertyOrder( 2 )]
        [Description( "Used by the instrument to know when to give up waiting for the signal and instead return an error. (ms)" )]
        public int Timeout { get; set; }

        #endregion
    }
}
