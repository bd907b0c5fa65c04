/*
 * Adds no behaviour of its own to MarkerController. Its two constructors only pass control to the
 * base, and the second forwards the trace number, so everything this controller does comes from
 * MarkerController.
 */
using Forms = System.Windows.Forms;
using Drawing = System.Drawing;
using Diagnostics = System.Diagnostics;
using Microsoft.DirectX.Direct3D;

using AC_MiddleTierPublic;
using static AC_MiddleTierPublic.MTEnum;


namespace BelveBex
{
    /// <summary>
    /// Marker controller for Rectangular and Polar.
    /// </summary>
    internal class BasicMarkerController : MarkerController
    {
        #region Constructors
        internal BasicMarkerController()
        {
        }
        /// <param name="traceNumber"></param>
        internal BasicMarkerController(TraceEnum traceNumber)
            : base(traceNumber)
        {
        }
        #endregion
    }
}
