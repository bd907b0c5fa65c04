/*
 * Bit flags for a trace's state, so values can be combined.
 */
using System;
using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using AC_MiddleTierPublic;
using static AC_MiddleTierPublic.MTEnum;

namespace BelveBex
{
    /// <summary>
    /// Each member is a single bit, so bitwise OR combines them; Default is 1, so 0 means no state
    /// set.
    /// </summary>
    [FlagsAttribute]
	public enum TraceState
    {
        Default = 0x00000001,
        NextActive = 0x00000002,
        CurrentActive = 0x00000004,
	}
}
