/*
 * Channel state used while one trace fills the channel. Most exits restore PreviousChannelLayout
 * and switch the controller to its normal state, while SetActiveTrace keeps the channel maximised
 * and moves the newly active trace into the single sub channel.
 */
using AC_MiddleTierPublic;

namespace BelveBex
{
    class TraceMaxState : ChannelStateImp, IChannelState
    {
        internal TraceMaxState(ChannelControl stateController)
        {
            this.stateController = stateController;
        }

        private Trace GetActiveTrace(){
            
            return null;
        }
        # region IChannelState 成员

        public bool isTraceMax()
        {
            return true;
        }

        /// <summary>
        /// Already maximised, so this does nothing.
        /// </summary>
        public void SetTraceMax()
        {
        }

        /// <summary>
        /// Toggles back: restores the layout saved before maximising, then makes the normal state
        /// current.
        /// </summary>
        public void TraceMax()
        {
            stateController.ChannelLayout = stateController.PreviousChannelLayout;
            stateController.CurrentChannelState = stateController.traceNormalState;
        }

        public void SetTraceNormal()
        {
            this.TraceMax();
        }

        public override void SetActiveTrace(Trace trace)
        {
            // Marks the trace active first, then clears the trace windows and puts it alone in sub
            // channel 0.
            base.SetActiveTrace(trace);
            base.AllocateTraceMax(trace);
        }

        public MTEnum.ChannelSubChannelLayoutEnum ChannelLayout
        {
            set
            {
                stateController.DoChannelLayout(value);
                // Any explicit layout change ends the maximised view.
                stateController.CurrentChannelState = stateController.traceNormalState;
            }
        }

        public MTEnum.TraceEnum LargestTraceNumber
        {
            set
            {
                // Restores the earlier layout before applying the new trace limit, so the limit
                // acts on the normal layout rather than the single-sub-channel one.
                stateController.ChannelLayout = stateController.PreviousChannelLayout;
                stateController.SetLargetTraceNumber(value);
                stateController.CurrentChannelState = stateController.traceNormalState;
            }
        }

        public void SetActiveTraceWithoutMax(Trace trace)
        {
            base.SetActiveTrace(trace);
        }

        #endregion
    }
}
