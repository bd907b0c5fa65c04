/*
 * Public set of traces keyed by TraceEnum; unlike IChannelCollection it also supports Add and
 * Clear.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using static AC_MiddleTierPublic.MTEnum;

namespace BelveBex
{
    public interface ITraceCollection
    {
        void Add(ITrace trace);
        ITrace this[TraceEnum index] { get; }
        int Count { get; }
        IEnumerator GetEnumerator();
        event EventHandler OnActive;
        /// <summary>
        /// Selects by id; GetActiveTrace returns the selected trace.
        /// </summary>
        void SetActiveTrace(TraceEnum index);
        ITrace GetActiveTrace();
        void Clear();
    }
}
