/*
 * A request sub-block that carries one UInt16 Information value, described as data to write, and
 * is tagged RfInformRequest. The value is ordered after SubBlockType in the grid.
 */
#region Using directives

using System;
using System.ComponentModel;
using Nokia.NtaBlockLibrary.UISupport;

#endregion

namespace Nokia.NtaBlockLibrary
{
    [Serializable]
    [TypeConverter( typeof( PropertySorter ) )]
    public sealed class RfInformRequest : SubBlock
    {
        #region Constructors

        public RfInformRequest()
        {
        }

        public RfInformRequest(UInt16 information)
        {
            Information = information;
        }

        #endregion

        #region Private data

        /// <summary>
        /// [NonSerialized] keeps this field out of the formatter's default field-by-field copy.
        /// </summary>
        [NonSerialized]
        private UInt16 information;

        #endregion

        #region Public properties

        [PropertyOrder(0)]
        public override SubBlockType SubBlockType
        {
            get
            {
                return SubBlockType.RfInformRequest;
            }
        }


        [PropertyOrder(1)]
        [Description("Data to write")]
        public UInt16 Information
        {
            get { return this.information; }
            set { this.information = value; }
        }

        #endregion        
    }
}
