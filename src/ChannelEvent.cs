using System;
using AC_MiddleTierPublic;

namespace BelveBex
{
    /// <summary>
    /// Arguments of IChannelCollection.OnActive: the channel that became active.
    /// </summary>
    public class ChannelEvent : EventArgs
    {
        public MTEnum.ChannelEnum channelId;
    }
}
