/*
 * Draws an admittance chart's memory trace: CircularMemoryTrace supplies the data from TraceMemory
 * and the host's MemoryTraceColor, and this class only picks the renderer.
 */
using System.Drawing;
using AC_MiddleTierPublic;

namespace BelveBex
{
	/// <summary>
	/// Memory trace of an admittance chart.
	/// </summary>
	internal class AdmittanceMemoryTrace : CircularMemoryTrace
	{
		public AdmittanceMemoryTrace(Scaling scaling, MTEnum.FinalDataEnum dataEnum, Color color, bool isOn)
			: base(scaling, dataEnum, color, isOn) { }

		protected override void GetTraceImplementObject(Trace hosTrace, IRenderingSources rc)
		{
			// Built only on the first call, then reused.
			if (this.traceImplement == null)
				this.traceImplement = new CircularTraceImplement(rc.D3dDevice, true, TraceColor);
		}
	}
}
