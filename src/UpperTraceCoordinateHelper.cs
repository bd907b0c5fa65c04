/*
 * Places the trace layout in the upper half of the host control by overriding GetClientRectangle.
 * Inherited rectangle methods follow it, and the annotation column and the outside grid rectangle
 * are redefined for this layout.
 */
using System.Windows.Forms;
using System.Drawing;
using RC.D3DControls;
using Microsoft.DirectX.Direct3D;

namespace BelveBex
{
	internal class UpperTraceCoordinateHelper : CoordinateHelper
	{
		public UpperTraceCoordinateHelper(Control owner) : base(owner) { }
		/// <summary>
		/// Keeps Y at 10 and halves the height, with a minimum of 40; example: (0,10,w,300) becomes
		/// (0,10,w,150).
		/// </summary>
		public override Rectangle GetClientRectangle()
		{
            Rectangle rect = base.GetClientRectangle();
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
			Rectangle rect = new Rectangle(0, 0, 65, screenRect.Height);
			RC.D3DControls.Util.SetViewPort(D3Ddevice, rect);
			return rect;
		}

		public override Rectangle GetGridOutsideRectangle(Microsoft.DirectX.Direct3D.Device D3Ddevice)
		{
			Rectangle traceRect = GetTraceDrawReferenceRectangle();

			// Same placement as the base method: the trace-area size at (0, 10).
			Rectangle rect = new Rectangle(new Point(0, 10), traceRect.Size);
			return rect;
		}

	}
}
