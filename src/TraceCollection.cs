/*
 * Keeps an ordered list of traces for one channel, looked up by a TraceEnum value cast to int, and
 * re-raises each added trace's OnActive as its own event with the trace as sender. Add and Clear
 * keep the handler subscription in step with list membership, and setting the active trace is
 * passed on to HostChannel.
 */
using System;
using System.Collections.Generic;
using AC_MiddleTierPublic;

namespace BelveBex
{
    internal  class TraceCollection:ITraceCollection
    {
        private ChannelControl hostChannel;
        /// <summary>
        /// The channel that host this trace collection
        /// </summary>
        public ChannelControl HostChannel
        {
            get { return hostChannel; }
            set { hostChannel = value; }
        }

        List<ITrace> traceCollection = new List<ITrace>(16);

        ITrace ITraceCollection.this[AC_MiddleTierPublic.MTEnum.TraceEnum index]
        {
            // The enum's int value is used as the list position, so the lookup returns the trace
            // added at that position.
            get { return traceCollection[(int)index]; }
        }

        int ITraceCollection.Count
        {
            get { return traceCollection.Count; }
        }

        System.Collections.IEnumerator ITraceCollection.GetEnumerator()
        {
            return this.traceCollection.GetEnumerator();
        }

        #region ITraceCollection Members

        public void SetActiveTrace(AC_MiddleTierPublic.MTEnum.TraceEnum index)
        {
            Trace trace = (Trace)this.traceCollection[(int)index];
            this.HostChannel.SetActiveTrace(trace);

         }

        /// <summary>
        /// Returns the first trace whose IsActive is true, or null; every item must be a Trace, or
        /// the foreach cast throws.
        /// </summary>
        public ITrace GetActiveTrace()
        {
            ITrace activeTrace = null;
            foreach (Trace item in traceCollection)
            {
                if (item.IsActive)
                {
                    activeTrace = item;
                    break;
                }
            }

            return activeTrace;
        }


        #endregion

        #region ITraceCollection Members


        public event EventHandler OnActive;

        #endregion

        public void Add(ITrace trace)
        {
            traceCollection.Add(trace);
            BasicTrace traceImp = (BasicTrace)trace;
            // Removing before adding keeps a single subscription when the same trace is added
            // twice, although the list then holds it twice; the trace must be a BasicTrace.
            traceImp.OnActive -= new EventHandler(traceImp_OnActive);
            traceImp.OnActive += new EventHandler(traceImp_OnActive);
        }

        void traceImp_OnActive(object sender, EventArgs e)
        {
            if (OnActive!=null)
                OnActive(sender, e);
        }

        public void Clear()
        {
            foreach (ITrace trace in traceCollection)
                ((BasicTrace)trace).OnActive -= new EventHandler(traceImp_OnActive);
            traceCollection.Clear();
        }
    }
}
