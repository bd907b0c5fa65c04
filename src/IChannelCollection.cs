/*
 * Public contract for a set of channels addressed by ChannelEnum, with one active channel.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using static AC_MiddleTierPublic.MTEnum;

namespace BelveBex
{
    // a collection of channels
    public interface IChannelCollection
    {
        /// <summary>
        /// The index is a ChannelEnum id, not a position from zero to Count.
        /// </summary>
        IChannel this[ChannelEnum index] { get; }
        int Count { get; }
        IEnumerator GetEnumerator();
        event EventHandler OnActive;
        /// <summary>
        /// Selects by id; GetActiveChannel then returns that channel.
        /// </summary>
        void SetActiveChannel(ChannelEnum index);
        IChannel GetActiveChannel();
    }
}
