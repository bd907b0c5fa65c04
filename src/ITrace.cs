/*
 * Declares the public contract for one trace: colors, reference level and position, scale per
 * division, and the graph type. It also carries three data sets (trace, memory and gate) and the
 * marker, limit and gain-comparison indicator collections. Time and distance lists sit beside a
 * flag choosing time or distance units.
 */
using System;
using System.Collections.Generic;

using AC_MiddleTierPublic;
using static AC_MiddleTierPublic.MTEnum;
using System.Drawing;

namespace BelveBex
{
    public interface ITrace
    {
        event EventHandler ReferenceLevelChanged;
        event EventHandler ReferencePositionChanged;
        IFinalData GateData { get; set; }
        Boolean IsDrawGate { get; set; }
        Color MemoryTraceColor { get; set; }
        Color MainGraticuleColor { get; set; }
        Color SubGraticuleColor { get; set; }
        TraceInfo TraceInfoString { get; set; }
        /// <summary>
        /// Read-only, unlike NumberOfDivision below.
        /// </summary>
        int NumerOfPoint { get; }
        int NumberOfDivision { get; set; }
        int ReferencePosition { get; set; }
        float ReferenceValue { get; set; }
        float ScalePerDivision { get; set; }
        Color Color {get; set; }
        GraphTypeEnum CurrentGraphType {get; set; }
        TraceEnum TraceId { get; }
        IFinalData TraceData { get; set; }
        IFinalData TraceMemory { get; set; }
        bool IsActive { get; }
        /// <summary>
        /// Sets the graph type and its data in one call, while CurrentGraphType alone changes only
        /// the type.
        /// </summary>
        void SetGraphType(GraphTypeEnum graphType, IFinalData traceData);
        ViewTraceEnum TraceView { get; set; }
        /// <summary>
        /// Get-only, and typed as ITrace itself.
        /// </summary>
        ITrace SubTrace { get; }
        IMarkerCollection MarkerCollection{ get; set; }
        ILimitController LimitController { get; set; }
        IGCIndicatorCollection GainComparsionIndicatorCollection { get; set; }
        void ShowCursor();
        void HideCursor();
        List<double> TimeList { get; set; }
        List<double> DistanceList { get; set; }
        Boolean IsTdUsingTimeUnit { get; set; }
    }
}
