/*
 * Declares the public contract for one channel: its title, sweep type and timing, point count,
 * layout, and the traces it owns. It also links back to the IChannelCollection holding it and
 * raises OnActive. The trace maximize and normal methods and the frequency lists mirror members on
 * the internal channel interfaces.
 */
using System;
using System.Collections.Generic;
using AC_MiddleTierPublic;
using static AC_MiddleTierPublic.MTEnum;
using AC_MiddleTierPublic.Sweep;

namespace BelveBex
{
    public interface IChannel
    {
        String ChannelTitle { get; set; }
        String SwpTime { get; set; }
        bool IsChannelTitleOn { get; set; }
        ChannelInfoType ChannelInfo { get; set; }
        SweepTypeEnum SweepType { get; set; }
        ChannelEnum ChannelId { get; set; }
        ChannelSubChannelLayoutEnum ChannelLayout { get; set; }
        TraceEnum LargestTraceNumber { get; set; }
        int NumPoint { get; set; }
        /// <summary>
        /// Get-only, so callers can change the traces inside but cannot replace the collection
        /// itself.
        /// </summary>
        ITraceCollection TraceCollection { get; }
        ApplicationEnum ApplicationType { get; set; }
        event EventHandler OnActive;

        /// <summary>
        /// Settable, unlike TraceCollection, so the owning collection is assigned from outside.
        /// </summary>
        IChannelCollection ChannelCollection { get; set; }
        bool IsActive { get; }
        void SetTraceMax();
        bool isTraceMax();
        void TraceMax();
        void SetTraceNormal();
        UInt16 NumberOfDivisions { get; set; }
        SegSweepType SegSweepType { get; set; }
        object ChannelSynObject { get; set; }
        List<double> FrequencyList { get; set; }
        List<int> FrequencyIndexes { get; set; }
        /// <summary>
        /// Write-only: callers can flag an X-axis change but cannot read the flag back through this
        /// interface.
        /// </summary>
        bool IsXAxisChanged { set; }
        ILogFrequencySweep LogSweep { get; set; }
        NIVNAModel NIVNAModel { get; set; }
    }
}
