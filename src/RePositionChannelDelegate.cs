/*
 * Delegate type taking a RowColClass, sizes and offsets on both axes, and an index the callee may
 * change.
 */
using System;

namespace BelveBex
{
    internal delegate void RePositionChannelDelegate(RowColClass rowCol, Int32 cx, Int32 xOffset, Int32 cy, Int32 yOffset, ref Int32 index);
}
