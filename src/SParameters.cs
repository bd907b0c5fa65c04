/*
 * Names four S-parameters, with S22 listed before S21.
 */
namespace BelveBex
{
    public enum SParameters
    {
		/// <summary>
		/// Values follow declaration order from 0, so S22 is 2 and S21 is 3.
		/// </summary>
		S11,
		S12,
		S22,
		S21
	}
}
