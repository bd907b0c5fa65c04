using System.Drawing;
using AC_MiddleTierPublic;

namespace BelveBex
{
	/// <summary>
	/// Trace on an admittance chart: the Smith chart drawing in its admittance form.
	/// </summary>
	internal class AdmittanceTraceDrawingClass : CircularTraceDrawingClass
	{
		public AdmittanceTraceDrawingClass(Scaling scaling, MTEnum.FinalDataEnum dataEnum, Color color, bool isOn)
			: base(scaling, dataEnum, color, isOn) { }

		protected override void GetTraceImplementObject(Trace hosTrace, IRenderingSources rc)
		{
			if (this.traceImplement == null)
				this.traceImplement = new CircularTraceImplement(rc.D3dDevice, true, TraceColor);
		}
	}
}
