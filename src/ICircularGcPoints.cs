/*
 * Maps each GCIndicator key to a float point that can be read, written and enumerated.
 */
using System.Collections.Generic;

using MTEnum = AC_MiddleTierPublic.MTEnum;

namespace BelveBex
{
    internal interface ICircularGcPoints
    {
        System.Drawing.PointF this[AC_MiddleTierPublic.MTEnum.GCIndicator key]
        {
            get;
            set;
        }

        /// <summary>
        /// Yields only the points, not their keys.
        /// </summary>
        IEnumerator<System.Drawing.PointF> GetEnumerator();
    }
}
