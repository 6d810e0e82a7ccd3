/*
 * A response sub-block with no payload of its own. It carries only the status and info kept by
 * ResponseSubBlock and reports FTCAdjustResponse as its kind.
 */
#region Using directives

using System;
using System.ComponentModel;
using Nokia.NtaBlockLibrary.UISupport;


#endregion

namespace Nokia.NtaBlockLibrary
{
    [Serializable]
    [TypeConverter(typeof(PropertySorter))]
    public sealed class FTCAdjustResponse : ResponseSubBlock
    {
        #region Constructors

        public FTCAdjustResponse()
        {
        }

        /// <summary>
        /// Status and info are forwarded unchanged to the base.
        /// </summary>
        public FTCAdjustResponse(int status, int info)
            : base(status, info)
        {
        }


        #endregion

        #region Public properties

        public override SubBlockType SubBlockType
        {
            get
            {
                return SubBlockType.FTCAdjustResponse;
            }
        }
        

        #endregion
    }
}
