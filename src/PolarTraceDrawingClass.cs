/*
 * Draws a data trace on a polar chart; CircularTraceDrawingClass does the rest.
 */
using System.Drawing;
using AC_MiddleTierPublic;

namespace BelveBex
{
	/// <summary>
	/// Trace on a polar chart, placed by PolarLogTraceImplement.
	/// </summary>
	internal class PolarTraceDrawingClass : CircularTraceDrawingClass
	{
		public PolarTraceDrawingClass(Scaling scaling, MTEnum.FinalDataEnum dataEnum, Color color, bool isOn)
			: base(scaling, dataEnum, color, isOn) { }

		protected override void GetTraceImplementObject(Trace hosTrace, IRenderingSources rc)
		{
			// Created once with the TraceColor of that moment, then reused on later calls.
			if (this.traceImplement == null)
				this.traceImplement = new PolarLogTraceImplement(rc.D3dDevice, false, TraceColor);
		}
	}
}
