/*
 * Channel state used while the channel shows its normal layout. TraceMax switches to one sub
 * channel, moves the active trace into it and hands control to the maximised state. Layout and
 * trace-limit setters pass straight through to the controller.
 */
using AC_MiddleTierPublic;

namespace BelveBex {
	class TraceNormalState : ChannelStateImp, IChannelState {
		internal TraceNormalState(ChannelControl stateController) {
			this.stateController = stateController;
		}

		internal void SetTraceMaxLayout(Trace trace) {
			// The layout must become a single sub channel first, because AllocateTraceMax casts
			// sub channel 0 to SingleSubChannelControl.
			stateController.ChannelLayout = MTEnum.ChannelSubChannelLayoutEnum.OneSubChannel;
			base.AllocateTraceMax(trace);
		}
		#region IChannelState 成员

		public bool isTraceMax() {
			return false;
		}

		public void SetTraceMax() {
			this.TraceMax();
		}

		public void TraceMax() {
			// With no traces there is nothing to maximise, and the state stays normal.
			if (stateController.TraceCollection.Count >= 1) {
				Trace activeTrace = (Trace)stateController.TraceCollection.GetActiveTrace();

				SetTraceMaxLayout(activeTrace);
				stateController.CurrentChannelState = stateController.traceMaxSate;
			}
		}

		/// <summary>
		/// Already normal, so this does nothing.
		/// </summary>
		public void SetTraceNormal() {
		}

		public MTEnum.ChannelSubChannelLayoutEnum ChannelLayout {
			set {
				stateController.DoChannelLayout(value);
			}
		}

		public MTEnum.TraceEnum LargestTraceNumber {
			set {
				stateController.SetLargetTraceNumber(value);
			}
		}

		public void SetActiveTraceWithoutMax(Trace trace) {
			base.SetActiveTrace(trace);
		}

		#endregion
	}
}
