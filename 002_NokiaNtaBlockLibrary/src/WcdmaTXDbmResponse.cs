/*
 * Response sub block with no payload of its own; it reports its type and passes band and channel,
 * or status and info, to the base.
 */
using System;

namespace Nokia.NtaBlockLibrary
{
    public sealed class WcdmaTXDbmResponse : WcdmaResponseSubBlock
    {
		public WcdmaTXDbmResponse() : base() { }

		public WcdmaTXDbmResponse(WcdmaBand rfBand, UInt16 channel) : base(rfBand, channel) { }

        public WcdmaTXDbmResponse(int status, int info):
			base(status, info)
        { }

        public override SubBlockType SubBlockType
        {
            get { return SubBlockType.WcdmaTXDbmResponse; }
        }
    }

}
