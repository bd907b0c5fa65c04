using System.Drawing;
using AC_MiddleTierPublic;

namespace BelveBex
{
	/// <summary>
	/// Memory trace of a Smith chart: data from TraceMemory, drawn in the host's MemoryTraceColor.
	/// </summary>
	internal class CircularMemoryTrace : CircularTraceDrawingClass
	{
		public CircularMemoryTrace(Scaling scaling, MTEnum.FinalDataEnum dataEnum, Color color, bool isOn)
			: base(scaling, dataEnum, color, isOn) { }

		public override Color TraceColor
		{
			get
			{
				if (this.HostTrace != null)
				{
					return this.HostTrace.MemoryTraceColor;
				}
				else return base.TraceColor;
			}
			set
			{
				base.TraceColor = value;
			}
		}

		public override IFinalData GetFinalData(Trace hostTrace)
		{
			return hostTrace.TraceMemory;
		}
	}
}
