/*
 * Draws a polar chart's memory trace: CircularMemoryTrace supplies the TraceMemory data and the
 * host's MemoryTraceColor, and PolarLogTraceImplement places the points.
 */
using System.Drawing;
using AC_MiddleTierPublic;

namespace BelveBex
{
	/// <summary>
	/// Memory trace of a polar chart.
	/// </summary>
	internal class PolarMemoryTraceDrawingClass : CircularMemoryTrace
	{
		public PolarMemoryTraceDrawingClass(Scaling scaling, MTEnum.FinalDataEnum dataEnum, Color color, bool isOn)
			: base(scaling, dataEnum, color, isOn) { }

		protected override void GetTraceImplementObject(Trace hosTrace, IRenderingSources rc)
		{
			// Built only when none exists; it passes false where the admittance classes pass true.
			if (this.traceImplement == null)
				this.traceImplement = new PolarLogTraceImplement(rc.D3dDevice, false, TraceColor);
		}
	}
}
