using System.Drawing;
using AC_MiddleTierPublic;

namespace BelveBex
{
	/// <summary>
	/// Frequency-based drawing in the time-domain mode.
	/// </summary>
	internal class FrequencyBasedTimeDomainDrawingTrace : FrequencyBasedDrawingTrace
	{
		public FrequencyBasedTimeDomainDrawingTrace(Scaling scaling, MTEnum.FinalDataEnum dataEnum, Color color, bool isOn)
			: base(scaling, dataEnum, color, isOn) { }
	}
}
