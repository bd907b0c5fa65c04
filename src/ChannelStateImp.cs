using System;
using AC_EventLog;

namespace BelveBex {
	/// <summary>
	/// Base for the two channel states; shares the step that moves a trace into the single enlarged
	/// panel and the active-trace switch.
	/// </summary>
	class ChannelStateImp {
		protected ChannelControl stateController;

		/// <summary>
		/// Every trace window is cleared, then the trace goes alone into sub channel 0, which must be
		/// a SingleSubChannelControl. The channel's TraceCollection keeps all its traces. Errors are
		/// logged to the console and rethrown.
		/// </summary>
		protected void AllocateTraceMax(Trace trace) {
			try {
				stateController.ClearSubChannelTraces();

				SingleSubChannelControl subChannel = stateController.SubChannelCollection[0] as SingleSubChannelControl;
				subChannel.AddTrace(trace);
			} catch (Exception exc) {
				Console.WriteLine(exc.Message);
				throw;
			}
		}

		/// <summary>
		/// Marks the previous trace as NextActive before resetting the new trace's sub channel to
		/// Default, then makes the new trace CurrentActive; errors are logged and swallowed.
		/// </summary>
		public virtual void SetActiveTrace(Trace trace) {
			try {
				stateController.LastActiveTrace.TraceState = TraceState.NextActive;
				trace.SubChannel.ResetAllTracesState(TraceState.Default);
				trace.TraceState = TraceState.CurrentActive;
				stateController.LastActiveTrace = trace;
			} catch (Exception exc) {
				ManagedEventLog.GetInstance().WriteInfoToCajaNueva("Null refererence exception in the ChannelStateImp::SetActiveTrace method. " + exc.Message); 
			}
		}
	}
}
