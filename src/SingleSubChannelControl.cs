using System;
using System.Windows.Forms;

namespace BelveBex
{
    /// <summary>
    /// One trace window of a channel: the trace labels above the window that draws the traces.
    /// </summary>
    public class SingleSubChannelControl : UserControl
    {
        private readonly TraceInfoController traceInfo = new TraceInfoController();
        private readonly DataDisplayControl traceWindow = new DataDisplayControl();
        private int subChannelId;

        public event EventHandler TraceWindowClick;
        public event EventHandler TraceWindowDoubleClick;
        /// <summary>
        /// Raised with the clicked label's Trace as sender.
        /// </summary>
        public event EventHandler TraceAnnotationClick;
        public event EventHandler TraceAnnotationDoubleClick;

        public SingleSubChannelControl()
        {
            traceInfo.Dock = DockStyle.Top;
            traceInfo.NumberOfTraces = 0;
            traceWindow.Dock = DockStyle.Fill;
            // The window is added first so that the labels, docked last, take the top.
            Controls.Add(traceWindow);
            Controls.Add(traceInfo);

            traceWindow.DataDisplayMouseClick += (s, e) => TraceWindowClick?.Invoke(this, e);
            traceWindow.DataDisplayMouseDoubleClick += (s, e) => TraceWindowDoubleClick?.Invoke(this, e);
            traceInfo.TraceAnnotationClick += (s, e) => TraceAnnotationClick?.Invoke(s, e);
            traceInfo.TraceAnnotationDoubleClick += (s, e) => TraceAnnotationDoubleClick?.Invoke(s, e);
        }

        public int SubChannelId
        {
            get { return subChannelId; }
            set { subChannelId = value; }
        }

        internal DataDisplayControl TraceWindow
        {
            get { return traceWindow; }
        }

        internal TraceInfoController TraceInfo
        {
            get { return traceInfo; }
        }

        /// <summary>
        /// Puts the trace into the window and onto the next label; EndAddTrace finishes the set.
        /// </summary>
        internal void BeginAddTrace(Trace trace)
        {
            traceWindow.AddTrace(trace);
            trace.SubChannel = this;
            ((TraceAnnotations)traceInfo.Controls[traceWindow.TraceCollection.Count - 1]).ClientTrace = trace;
        }

        internal void EndAddTrace()
        {
            traceInfo.NumberOfTraces = traceWindow.TraceCollection.Count;
            traceWindow.FinalInit();
        }

        internal void AddTrace(Trace trace)
        {
            BeginAddTrace(trace);
            EndAddTrace();
        }

        internal void RemoveAllTraces()
        {
            traceWindow.RemoveAllTraces();
            traceInfo.NumberOfTraces = 0;
        }

        internal void ResetAllTracesState(TraceState state)
        {
            traceWindow.ResetAllTracesState(state);
        }
    }
}
