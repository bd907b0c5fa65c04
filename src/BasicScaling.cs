using System.Drawing;
using System.Windows.Forms;

namespace BelveBex
{
    /// <summary>
    /// The scaling of a rectangular trace, with the reference-position drag: a press on the left or
    /// right reference pointer takes the mouse, a move carries the pointer to the nearest division
    /// line and the release sets the new reference position.
    /// </summary>
    internal class BasicScaling : Scaling
    {
        /// <summary>
        /// Half the height of a reference pointer triangle; a press this close to it takes it.
        /// </summary>
        private const int PointerHalfHeight = 5;
        /// <summary>
        /// The trace whose press took the pointer. A hidden sub trace may share this scaling and
        /// gets the mouse first, so only the trace that took the press moves and releases it.
        /// </summary>
        private Trace draggingTrace = null;

        public BasicScaling(Trace hostTrace, float scalePerDiv, float refValue)
            : base(scalePerDiv, refValue)
        {
            this.hostTrace = hostTrace;
        }

        /// <summary>
        /// Moves the reference position to the division line nearest to screen row y.
        /// </summary>
        public override void FindAndSetClosetReferencePosition(Trace hostTrace, IRenderingSources rc, int y)
        {
            int closest = 0;
            for (int i = 1; i <= NumberOfDivision && i < ReferenceLines.Count; i++)
            {
                if (System.Math.Abs(ReferenceLines[i] - y) < System.Math.Abs(ReferenceLines[closest] - y))
                    closest = i;
            }
            // The division table counts from the top, the reference position from the bottom.
            ReferencePosition = NumberOfDivision - closest;
        }

        public override float GetYPosition(float amplitude, Rectangle rect)
        {
            if (amplitude >= TopValue)
                return rect.Top;
            if (amplitude <= BottomValue)
                return rect.Bottom;
            return rect.Top + (TopValue - amplitude) * rect.Height / (TopValue - BottomValue);
        }

        /// <summary>
        /// The scale itself draws nothing; the grid and labels draw it.
        /// </summary>
        public override void Render(Trace hostTrace, IRenderingSources rc)
        {
        }

        public override bool OnMouseDownEvent(Trace hostTrace, Point mousePoint)
        {
            draggingTrace = null;
            IRenderingSources rc = hostTrace.RenderingResources;
            if (hostTrace.IsHide || rc == null || rc.RectCalculator == null)
                return false;
            Rectangle left = rc.RectCalculator.GetLeftRefPointerDrawRectangle(rc.D3dDevice);
            Rectangle right = rc.RectCalculator.GetRightRefPointerDrawRectangle(rc.D3dDevice);
            float y = LookupYfromDivision(System.Math.Max(0, NumberOfDivision - ReferencePosition));
            if ((left.Contains(mousePoint) || right.Contains(mousePoint))
                && System.Math.Abs(mousePoint.Y - y) <= PointerHalfHeight)
                draggingTrace = hostTrace;
            return draggingTrace != null;
        }

        public override bool OnMouseMoveEvent(Trace hostTrace, Point mousePoint)
        {
            if (draggingTrace != hostTrace)
                return false;
            IRenderingSources rc = hostTrace.RenderingResources;
            rc.hostControl.Cursor = Cursors.SizeNS;
            FindAndSetClosetReferencePosition(hostTrace, rc, mousePoint.Y);
            return true;
        }

        public override bool OnMouseUpEvent(Trace hostTrace, Point mousePoint)
        {
            if (draggingTrace != hostTrace)
                return false;
            draggingTrace = null;
            FindAndSetClosetReferencePosition(hostTrace, hostTrace.RenderingResources, mousePoint.Y);
            int position = ReferencePosition;
            hostTrace.ReferencePosition = position;
            hostTrace.FireReferencePositionChangedEvent(position);
            return true;
        }
    }
}
