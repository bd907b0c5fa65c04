/*
 * Two internal interfaces split a channel's inner contract. IChannelState covers maximizing and
 * restoring traces and choosing the active trace. IChannelController takes callbacks from a Trace
 * and holds sweep, frequency and axis settings passed down from the IChannel layer.
 */
using System;
using System.Collections.Generic;

using static AC_MiddleTierPublic.MTEnum;
using AC_MiddleTierPublic.Sweep;

namespace BelveBex
{
    internal interface IChannelState
    {
        void SetTraceMax();
        void TraceMax();
        void SetTraceNormal();

        bool isTraceMax();
        void SetActiveTrace(Trace trace);
        /// <summary>
        /// A second way to make a trace active, separate from SetActiveTrace.
        /// </summary>
        void SetActiveTraceWithoutMax(Trace trace);
        /// <summary>
        /// Write-only here, while IChannel exposes both get and set.
        /// </summary>
        ChannelSubChannelLayoutEnum ChannelLayout { set; }
        TraceEnum LargestTraceNumber { set; }
    }

    internal interface IChannelController
    {
        // call back from Trace
        void OnActiveTraceChanged(Trace trace);

        // from upper layer of IChannel
        ChannelSubChannelLayoutEnum ChannelLayout { get; }
        void OnTraceDoubleClicked(Trace trace);
        void OnTraceAnnotationDoubleClicked(Trace trace);
        UInt16 NumberOfDivisions { get; set; }
        SegSweepType SegSweepType { get; set; }
        object ChannelSynObject { get; set; }
        List<double> FrequencyList { get; set; }
        List<int> FrequencyIndexes { get; set; }
        bool IsXAxisChanged { set; }
        SweepTypeEnum SweepType { get; set; }
        /// <summary>
        /// Read-only, beside the settable SweepType.
        /// </summary>
        bool IsCwMode { get; }
        SweepParam<double> SweepParameters { get; }
    }
}
