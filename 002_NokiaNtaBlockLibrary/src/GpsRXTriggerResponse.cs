/*
 * A payload-free response sub-block. Status and info come from ResponseSubBlock, and only the
 * SubBlockType override sets it apart from other responses.
 */
#region Using directives

using Nokia.NtaBlockLibrary.UISupport;


#endregion

namespace Nokia.NtaBlockLibrary
{
    public sealed class GpsRXTriggerResponse : ResponseSubBlock
    {
        #region Constructors

        public GpsRXTriggerResponse()
        {
        }

        public GpsRXTriggerResponse(int status, int info) : base(status, info)
        {
        }


        #endregion

        #region Public properties

        public override SubBlockType SubBlockType
        {
            get
            {
                return SubBlockType.GpsRXTriggerResponse;
            }
        }

        #endregion
    }
}
