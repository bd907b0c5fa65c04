/*
 * Computes the pixel rectangles for each part of a trace display from the host control's client
 * size: the trace area, grid, annotation column, reference pointers, marker areas and cursor. Most
 * methods also set the Direct3D viewport through RC.D3DControls.Util.SetViewPort before returning,
 * so callers should draw right after the call, while that device state still holds. Nearly every
 * rectangle starts from GetTraceDrawReferenceRectangle, which builds on the virtual
 * GetClientRectangle. A subclass that overrides GetClientRectangle therefore moves all the
 * rectangles that depend on it. The returned rectangle and the viewport that is set are not always
 * the same rectangle.
 */
using System.Windows.Forms;
using System.Drawing;
using Microsoft.DirectX.Direct3D;
using DF.Utils.Diagnostics;
using RC.D3DControls;
namespace BelveBex
{
    public class CoordinateHelper
    {
        /// <summary>
        /// Control whose ClientSize every rectangle is computed from; assigning HostControl changes
        /// the results of all later calls.
        /// </summary>
        private Control hostControl;
        public Control HostControl
        {
            get { return hostControl; }
            set { hostControl = value; }
        }
        public CoordinateHelper(Control owner)
        {
            hostControl = owner;
        }
        /// <summary>
        /// Left edge is fixed at 82 pixels and the top is 3 pixels below the trace area; the
        /// viewport is set to exactly the rectangle returned.
        /// </summary>
        public System.Drawing.Rectangle GetMarkerReadingRectangle(Microsoft.DirectX.Direct3D.Device D3Ddevice)
        {
            Rectangle traceRect = GetTraceDrawReferenceRectangle();
            Rectangle rect = new Rectangle(82, traceRect.Top + 3, traceRect.Width, traceRect.Height);
            RC.D3DControls.Util.SetViewPort(D3Ddevice, rect);
            return rect;
        }

        public System.Drawing.Rectangle GetMarkerTableRectangle(Microsoft.DirectX.Direct3D.Device D3Ddevice)
        {
            Rectangle traceRect = GetTraceDrawReferenceRectangle();
            Rectangle rect = new Rectangle(8, traceRect.Top + 2, traceRect.Width + 100, traceRect.Height);
            RC.D3DControls.Util.SetViewPort(D3Ddevice, rect);
            return rect;
        }

        /// <summary>
        /// Sets no viewport; it returns a rectangle the size of the trace area, placed at (0, 10).
        /// </summary>
        public virtual System.Drawing.Rectangle GetGridOutsideRectangle(Microsoft.DirectX.Direct3D.Device D3Ddevice)
        {
            Rectangle traceRect = GetTraceDrawReferenceRectangle();
            Rectangle rect = new Rectangle(new Point(0, 10), traceRect.Size);
            return rect;
        }

        /// <summary>
        /// Starts at y = 10 but keeps the full client height, so the bottom edge is
        /// ClientSize.Height + 10.
        /// </summary>
        public virtual Rectangle GetClientRectangle()
        {
            Point location = new Point(0, 10);
            Size size = new Size(hostControl.ClientSize.Width, hostControl.ClientSize.Height);
            Rectangle rect = new Rectangle(location, size);
            return rect;
        }

        #region referece rects
        /// <summary>
        /// Example with a 400x300 client: (0,10,400,300), then X becomes 40, Inflate(-40,0) gives X
        /// 80 and width 320, width -20 gives 300, height -30 gives 270, so the result is
        /// (80,10,300,270).
        /// </summary>
        public Rectangle GetTraceDrawReferenceRectangle()
        {
            Rectangle rect = GetClientRectangle();
            rect.X += 40;
            rect.Inflate(-40, 0);
            rect.Width -= 20;
            rect.Height -= 30;
            return rect;
        }
        #endregion

        /// <summary>
        /// Fixed 65-pixel-wide column at the origin, as tall as the client rectangle.
        /// </summary>
        public virtual Rectangle GetLeftAnnotationRectangle(Microsoft.DirectX.Direct3D.Device D3Ddevice)
        {
            Rectangle screenRect = GetClientRectangle();
            Rectangle rect = new Rectangle(0, 0, 65, screenRect.Height);
            RC.D3DControls.Util.SetViewPort(D3Ddevice, rect);
            return rect;
        }

        /// <summary>
        /// The returned rectangle is at the origin, but the viewport is set to the on-screen trace
        /// rectangle, so the result is in coordinates relative to that viewport.
        /// </summary>
        public virtual Rectangle GetGridDrawRectangle(Microsoft.DirectX.Direct3D.Device D3Ddevice)
        {
            Rectangle traceRect = GetTraceDrawReferenceRectangle();
            Rectangle rect = new Rectangle(new Point(0, 0), traceRect.Size);
            RC.D3DControls.Util.SetViewPort(D3Ddevice, traceRect);
            return rect;
        }

        /// <summary>
        /// Repeats the trace-rectangle steps but takes 18 instead of 30 off the height, and widens
        /// by 80 from x 0; with a 400x300 client the viewport is (0,0,380,282).
        /// </summary>
        public virtual void ResetLimitLineDrawRectangle(Microsoft.DirectX.Direct3D.Device D3Ddevice)
        {
            Rectangle screenRect = GetClientRectangle();
            screenRect.X += 40;
            screenRect.Inflate(-40, 0);
            screenRect.Width -= 20;
            screenRect.Height -= 18;
            Rectangle rect = new Rectangle(0, 0, screenRect.Width + 80, screenRect.Height);
            RC.D3DControls.Util.SetViewPort(D3Ddevice, rect);
        }

        /// <summary>
        /// x 70 lies 10 pixels left of the trace area's left edge (80 in the example above); the
        /// viewport is set to the trace area, not to the rectangle returned.
        /// </summary>
        public virtual Rectangle GetLeftRefPointerDrawRectangle(Microsoft.DirectX.Direct3D.Device D3Ddevice)
        {
            Rectangle traceRect = GetTraceDrawReferenceRectangle();
            Rectangle rect = new Rectangle(70, 0, 10, traceRect.Height + 20);
            RC.D3DControls.Util.SetViewPort(D3Ddevice, traceRect);
            return rect;
        }

        /// <summary>
        /// Starts at the trace area's right edge, with the same height and viewport rules as the
        /// left pointer.
        /// </summary>
        public virtual Rectangle GetRightRefPointerDrawRectangle(Microsoft.DirectX.Direct3D.Device D3Ddevice)
        {
            Rectangle traceRect = GetTraceDrawReferenceRectangle();
            Rectangle rect = new Rectangle(traceRect.Right, 0, 10, traceRect.Height + 20);
            RC.D3DControls.Util.SetViewPort(D3Ddevice, traceRect);
            return rect;
        }

        /// <summary>
        /// The returned rectangle starts at x 80, while the viewport covers the trace width plus 5
        /// pixels on each side, in a 10-pixel strip below the trace area.
        /// </summary>
        public Rectangle GetBottomRefPointerDrawRectangle(Microsoft.DirectX.Direct3D.Device D3Ddevice)
        {
            Rectangle traceRect = GetTraceDrawReferenceRectangle();
            Rectangle rect = new Rectangle(80, traceRect.Bottom, traceRect.Width + 5, 10);
            Rectangle viewRect = new Rectangle(traceRect.Left - 5, traceRect.Bottom, traceRect.Width + 10, 10);
            RC.D3DControls.Util.SetViewPort(D3Ddevice, viewRect);
            return rect;
        }

        /// <summary>
        /// Computes the same rectangle and viewport as GetBottomRefPointerDrawRectangle.
        /// </summary>
        public Rectangle GetCursorDrawRectangle(Microsoft.DirectX.Direct3D.Device D3Ddevice)
        {
            Rectangle traceRect = GetTraceDrawReferenceRectangle();
            Rectangle rect = new Rectangle(80, traceRect.Bottom, traceRect.Width + 5, 10);
            Rectangle viewRect = new Rectangle(traceRect.Left - 5, traceRect.Bottom, traceRect.Width + 10, 10);
            RC.D3DControls.Util.SetViewPort(D3Ddevice, viewRect);
            return rect;
        }
    }
}
