/*
 * Wraps a list of channel user controls as an IChannelCollection whose indexer uses the channel
 * enum value as the list position. Activation is tracked through each control's IsActive flag.
 * SetActiveChannel raises one channel's flag and notifies the global display control.
 * FireActiveChannelEvent clears every other channel's flag and then raises OnActive with the
 * channel id. GetActiveChannel returns the first flagged channel in list order. The list is held
 * by reference, and its elements are cast to ChannelControl, so it must hold only such controls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

using AC_MiddleTierPublic;

namespace BelveBex
{
    internal class ChannelCollection : IChannelCollection
    {
        List<UserControl> channelCollection;
        EventHandler OnActiveLocal;

        public ChannelCollection(List<UserControl> theChannelCollection)
        {
            channelCollection = theChannelCollection;
        }

        #region IChannelCollection Members

        public IChannel this[MTEnum.ChannelEnum index]
        {
            // The enum value maps directly to the list position, so enum values must follow the
            // order in which the controls were added; a value at or beyond Count throws
            // ArgumentOutOfRangeException.
            get { return (IChannel)channelCollection[(int)index]; }
        }

        public int Count
        {
            get { return channelCollection.Count; }
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IChannelCollection.GetEnumerator()
        {
            return channelCollection.GetEnumerator();
        }

        #endregion

        #region OnActive event operations

        public void FireActiveChannelEvent(MTEnum.ChannelEnum channelEnum)
        {
            UpdateChannelFrame(channelEnum);

            // Copying the delegate first means a handler removed on another thread after the null
            // check cannot leave a null to invoke.
            EventHandler handler = OnActiveLocal;
            if (handler != null)
            {
                ChannelEvent args = new ChannelEvent();
                args.channelId = channelEnum;
                handler(this, args);
            }
        }

        public event EventHandler OnActive
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { OnActiveLocal += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { OnActiveLocal -= value; }
        }

        /// <summary>
        /// Only clears flags and never sets the chosen channel active; raising the new channel's
        /// flag is left to SetActiveChannel.
        /// </summary>
        void UpdateChannelFrame(MTEnum.ChannelEnum channelEnum)
        {
            foreach (IChannel theChannel in channelCollection)
            {
                ChannelControl channelControl = (ChannelControl)theChannel;
                // If this channel is not the new active channel, then make
                // the active channel indicator non-active.
                if (channelControl.ChannelId != channelEnum)
                    channelControl.IsActive = false;
            }
        }
        #endregion

        #region IChannelCollection Members


        public void SetActiveChannel(MTEnum.ChannelEnum index)
        {
            
            try 
            {
                ChannelControl channel = (ChannelControl)channelCollection[(int)index];
                channel.IsActive = true;
                VnaDisplayControl.GetGlobalInstance().OnActiveChannelChanged(channel);

            }
            catch (Exception e)
            {
                Console.WriteLine("Channel not allocated");
                throw e;
            }
        }

        public IChannel GetActiveChannel()
        {
            IChannel result = null;

            foreach (IChannel channel in channelCollection)
            {
                if (channel.IsActive)
                {
                    result = channel;
                    break;
                }
            }

            // With no flagged channel the caller gets UnauthorizedAccessException rather than
            // null.
            if (result == null)
                throw new UnauthorizedAccessException();
            
            return result;
        }

        #endregion
    }
}
