/*
 * Supplies two static colour tables of sixteen entries each, one for data traces and one for
 * memory traces; the constructor does nothing, since all members are static.
 */
namespace BelveBex
{
    using System.Drawing;

    public class TraceAttribute
	{
		public TraceAttribute()
		{
		}

		/// <summary>
		/// readonly fixes only the array references, so the Color elements inside can still be
		/// replaced. Every colour is opaque, given either by name or as red, green and blue through
		/// FromArgb.
		/// </summary>
		public static readonly Color[]
			DataTraceColor =
				{
					Color.Yellow, Color.LightGreen, Color.Cyan, Color.Magenta,
					Color.FromArgb (255,127,0),  Color.FromArgb (127,191, 0), Color.FromArgb (0,191,127), Color.FromArgb (0,127,255),
					Color.FromArgb (127,   0,255), Color.FromArgb (255, 63,127), Color.FromArgb (191,159,  0), Color.FromArgb (191,191, 63),
					Color.FromArgb (  0,159,191), Color.FromArgb (63, 63,255), Color.FromArgb (191, 31,191), Color.FromArgb (255,127,191)
				},

			MemoryTraceColor = {
									Color.FromArgb (175,143, 47), Color.FromArgb (127,175, 31), Color.FromArgb (31,175,127), Color.FromArgb (31,111,223), 
									Color.FromArgb (207, 71,127), Color.FromArgb (223,111, 63), Color.FromArgb ( 79,175, 79), Color.FromArgb ( 31,175,127), 
									Color.FromArgb ( 63, 63,255), Color.FromArgb (127, 47,223), Color.FromArgb (179, 83,131), Color.FromArgb (127,159, 63), 
									Color.FromArgb (127,175, 31), Color.FromArgb ( 79, 79,223), Color.FromArgb ( 55, 11,199), Color.FromArgb (122,103,145)
								};
	}
}
