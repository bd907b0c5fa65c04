namespace BelveBex
{
	/// <summary>
	/// The cursor tick of a frequency-based trace.
	/// </summary>
	internal class FreqeuencyBasedCursor : BelveBex.GraphObjects.TraceCursor
	{
	}
}
