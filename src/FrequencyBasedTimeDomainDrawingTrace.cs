using System;
using System.Collections.Generic;
using System.Drawing;
using AC_MiddleTierPublic;

namespace BelveBex
{
	/// <summary>
	/// Frequency-based drawing in the time-domain mode: the x positions follow the trace's TimeList,
	/// or its DistanceList when IsTdUsingTimeUnit is false. Without that list they follow the
	/// channel's frequency list, as in FrequencyBasedDrawingTrace.
	/// </summary>
	internal class FrequencyBasedTimeDomainDrawingTrace : FrequencyBasedDrawingTrace
	{
		public FrequencyBasedTimeDomainDrawingTrace(Scaling scaling, MTEnum.FinalDataEnum dataEnum, Color color, bool isOn)
			: base(scaling, dataEnum, color, isOn) { }

		/// <summary>
		/// The first point lands on the grid's left edge and the last counted one on its right edge.
		/// </summary>
		protected override bool BuildFrequencyList(Trace hostTrace)
		{
			List<double> xList = hostTrace.IsTdUsingTimeUnit ? hostTrace.TimeList : hostTrace.DistanceList;
			if (xList == null)
				return base.BuildFrequencyList(hostTrace);
			int count = Math.Min(this.NumberOfPoint, xList.Count);
			double range = xList[count - 1] - xList[0];
			if (range <= 0.0)
				return false;
			Rectangle rect = hostTrace.RenderingResources.RectCalculator.GetGridDrawRectangle(hostTrace.RenderingResources.D3dDevice);
			this.xAxisPointList.Clear();
			for (int i = 0; i < count; i++)
				this.xAxisPointList.Add(new FreqPointList(xList[i], (float)((xList[i] - xList[0]) * rect.Width / range), i));
			return true;
		}
	}
}
