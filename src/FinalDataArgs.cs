/*
 * Carries one IFinalData trace result to event handlers as their arguments.
 */
namespace BelveBex
{
    using System;
    using AC_MiddleTierPublic;

    public class FinalDataArgs : EventArgs
	{
		public IFinalData TraceData;

		public FinalDataArgs(IFinalData finalData)
		{
			TraceData = finalData;
		}
	}
}
