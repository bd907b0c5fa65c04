/*
 * Internal enum: a trace fills the whole area or its upper or lower half.
 */
using System.Windows.Forms;

namespace BelveBex
{
    enum TraceWindowSize
    {
        /// <summary>
        /// As the first member, FullSize is 0 and the default value.
        /// </summary>
        FullSize,
        UpperHalf,
        LowerHalf
    }
}
