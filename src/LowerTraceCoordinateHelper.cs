/*
 * Places the trace layout in the lower half of the host control by overriding GetClientRectangle.
 * Inherited methods that call GetClientRectangle, GetTraceDrawReferenceRectangle among them, pick
 * up the lower half without further changes. The annotation column and the reference pointers are
 * moved to match.
 */
using System.Windows.Forms;
using System.Drawing;
using RC.D3DControls;
using Microsoft.DirectX.Direct3D;

namespace BelveBex
{
	internal class LowerTraceCoordinateHelper	: CoordinateHelper
	{
		public LowerTraceCoordinateHelper(Control owner) : base(owner) { }

        /// <summary>
        /// Calls base.GetClientRectangle, so the limit-line viewport is computed from the full
        /// client area, not from the lower half.
        /// </summary>
        public override void ResetLimitLineDrawRectangle(Microsoft.DirectX.Direct3D.Device D3Ddevice)
        {
            Rectangle screenRect = base.GetClientRectangle();
            screenRect.X += 40;
            screenRect.Inflate(-40, 0);
            screenRect.Width -= 20;
            screenRect.Height -= 18;
            Rectangle rect = new Rectangle(0, 0, screenRect.Width + 80, screenRect.Height);
            RC.D3DControls.Util.SetViewPort(D3Ddevice, rect);
        }

		/// <summary>
		/// Example: a base of (0,10,w,300) gives Y 160 and height 150; a base height of 60 gives
		/// height 30, which is raised to 40.
		/// </summary>
		public override Rectangle GetClientRectangle()
		{
            Rectangle rect = base.GetClientRectangle();
            rect.Y += rect.Height / 2;
            rect.Height /= 2;
            if (rect.Height <= 40)
            {
                rect.Height = 40;
            }
			return rect;
		}

		public override Rectangle GetLeftAnnotationRectangle(Microsoft.DirectX.Direct3D.Device D3Ddevice)
		{
			Rectangle screenRect = GetClientRectangle();
			// Top minus 10: with the example above, the column starts at y 150.
			Rectangle rect = new Rectangle(0, screenRect.Top - 10, 65, screenRect.Height);
			RC.D3DControls.Util.SetViewPort(D3Ddevice, rect);
			return rect;
		}

		public override Rectangle GetGridOutsideRectangle(Microsoft.DirectX.Direct3D.Device D3Ddevice)
		{
			// Returns the on-screen trace rectangle itself, rather than a copy of its size moved
			// to (0, 10).
			Rectangle rect = GetTraceDrawReferenceRectangle();
			return rect;
		}

        public override Rectangle GetLeftRefPointerDrawRectangle(Microsoft.DirectX.Direct3D.Device D3Ddevice)
        {
            Rectangle traceRect = GetTraceDrawReferenceRectangle();
            // Reaches 20 pixels above and 20 pixels below the trace area.
            Rectangle rect = new Rectangle(70, traceRect.Top - 20, 10, traceRect.Height + 40);
            RC.D3DControls.Util.SetViewPort(D3Ddevice, traceRect);
            return rect;
        }

        public override Rectangle GetRightRefPointerDrawRectangle(Microsoft.DirectX.Direct3D.Device D3Ddevice)
        {
            Rectangle traceRect = GetTraceDrawReferenceRectangle();
            Rectangle rect = new Rectangle(traceRect.Right, traceRect.Top - 20, 10, traceRect.Height + 40);
            RC.D3DControls.Util.SetViewPort(D3Ddevice, traceRect);
            return rect;
        }

    }
}
