/*
 * An instrument extension for an LTE TX PUC1 measurement. Its two browsable inputs are an expected
 * level and a timeout. The other properties are hidden from the grid and hold results: power and
 * SEM flags with their values, ACPR_Up and ACPR_Down, a flat SEM result, and minimum and maximum
 * RefSens results.
 */
using System.ComponentModel;
using Nokia.NtaBlockLibrary.UISupport;

namespace Nokia.NtaBlockLibrary.InstrumentSubBlocks
{
    [TypeConverter( typeof( PropertySorter ) )]
    public class LteTXPUC1Measure : InstrumentExtension
    {
        [PropertyOrder( 0 )]
        public override InstrumentExtensionType InstrumentExtentionType
        {
            get
            {
                return InstrumentExtensionType.LteTXPUC1Measure;
            }
        }


        [Description( "Used to identify which slot(s) of the signal that should be measured \r\nor if the measurement is on multiple sub blocks If not defined the template of the first burst in the frame is measured." )]
        [PropertyOrder( 1 )]
        public double ExpectedLevel
        {
            get;
            set;
        }

        /// <summary>
        /// Unlike InstrumentRetrigger, this class fixes no unit for the timeout.
        /// </summary>
        [Description( "Used by the instrument to know when to give up waiting for the signal and instead return an error." )]
        [PropertyOrder( 2 )]
        public int Timeout
        {
            get;
            set;
        }

        /// <summary>
        /// Hidden results start at their defaults, false and 0.0, until something assigns them. A
        /// false PowerIsOK therefore looks the same as one never set, and the same holds for
        /// SemIsOK.
        /// </summary>
        [Browsable( false )]
        public bool PowerIsOK
        {
            get;
            set;
        }

        [Browsable( false )]
        public double PowerResult
        {
            get;
            set;
        }

        [Browsable( false )]
        public double ACPR_Up
        {
            get;
            set;
        }

        [Browsable( false )]
        public double ACPR_Down
        {
            get;
            set;
        }

        [Browsable( false )]
        public bool SemIsOK
        {
            get;
            set;
        }

        [Browsable( false )]
        public double SemResult
        {
            get;
            set;
        }

        [Browsable( false )]
        public double FLatSem_Result
        {
            get;
            set;
        }

        [Browsable( false )]
        public double Min_RefSens_Result
        {
            get;
            set;
        }

        [Browsable( false )]
        public double Max_RefSens_Result
        {
            get;
            set;
        }
    }
}
