/*
 * Draws the reference-level markers: a small triangle on each side of the trace area, at the
 * screen y of the division where the scaling's reference line sits, in the trace's color. Draw
 * obtains both rectangles from the trace's RectCalculator. Each pointer method then sets the
 * viewport to its own rectangle, replacing the viewport the rectangle getters set.
 */
using System.Drawing;
using Microsoft.DirectX.Direct3D;
using RC.D3DControls;
namespace BelveBex
{	
	internal class ReferenceLevelPositionIndicator : AnnotationObject
	{
        public ReferenceLevelPositionIndicator(Scaling scaling)
		{
			this.Scaling = scaling;
		}

        /// <summary>
        /// Draws nothing unless IsOn is set.
        /// </summary>
        public override void Draw(Trace hostTrace)
        {
            IRenderingSources rc = hostTrace.RenderingResources;
            if (IsOn)
            {
                Rectangle rectLeft = rc.RectCalculator.GetLeftRefPointerDrawRectangle(rc.D3dDevice);
                Rectangle rectRight = rc.RectCalculator.GetRightRefPointerDrawRectangle(rc.D3dDevice);
                float y = 0.0f;
                try
                {
                    int pos = 0;
                    // The division table counts rows down from the top value, while
                    // ReferencePosition counts up from the bottom; with 10 divisions and position
                    // 3 the row is 7, whose level equals the reference value.
                    pos = this.Scaling.NumberOfDivision - this.Scaling.ReferencePosition;
                    if (pos < 0)
                    {
                        pos = 0;    // always stay with the top division
                    }
                    // The int overload returns 0 when the row is not in the table.
                    y = this.Scaling.LookupYfromDivision(pos);
                }
                catch { throw; }
                finally
                {

                    // Inside finally, so both pointers are still drawn, at y 0, if the lookup
                    // throws; the exception is then rethrown.
                    DrawLeftReferencePointer(rectLeft, y, hostTrace);
                    DrawRightReferencePointer(rectRight, y, hostTrace);

                }
            }
        }

        /// <summary>
        /// Right-pointing triangle: the tip is 10 pixels right of rect.Left at y, and the base
        /// spans y-5 to y+5 at rect.Left; TransformedColored vertices skip the transform pipeline,
        /// so x and y are in pixels.
        /// </summary>
        private void DrawLeftReferencePointer(Rectangle rect, float y, Trace hostTrace)
        {
            IRenderingSources rc = hostTrace.RenderingResources;
            RC.D3DControls.Util.SetViewPort(rc.D3dDevice, rect);
            CustomVertex.TransformedColored[] triangle = new CustomVertex.TransformedColored[3];
            // Culling is turned off so the triangle shows whatever its winding order;
            // DrawRightReferencePointer does not set this itself and relies on it still being off
            // after this call.
            rc.D3dDevice.RenderState.CullMode = Cull.None;
            
            triangle[1].Position = new Microsoft.DirectX.Vector4(rect.Left, y - 5, 0.0f, 1.0f);
            triangle[1].Color = hostTrace.Color.ToArgb();
            triangle[0].Position = new Microsoft.DirectX.Vector4(rect.Left + 10, y, 0.0f, 1.0f);
            triangle[0].Color = hostTrace.Color.ToArgb();
            triangle[2].Position = new Microsoft.DirectX.Vector4(rect.Left, y + 5, 0, 1.0f);
            triangle[2].Color = hostTrace.Color.ToArgb();
            rc.D3dDevice.VertexFormat = CustomVertex.TransformedColored.Format;
            rc.D3dDevice.DrawUserPrimitives(PrimitiveType.TriangleList, 1, triangle);
        }
        /// <summary>
        /// Mirror of the left pointer: the tip is at rect.Left and the base at rect.Left + 10.
        /// </summary>
        public void DrawRightReferencePointer(Rectangle rect, float y, Trace hostTrace)
        {
            IRenderingSources rc = hostTrace.RenderingResources;
            RC.D3DControls.Util.SetViewPort(rc.D3dDevice, rect);
            CustomVertex.TransformedColored[]  triangle = new CustomVertex.TransformedColored[3];
            triangle[0].Position = new Microsoft.DirectX.Vector4(rect.Left + 10, y + 5, 0.0f, 1.0f);
            triangle[0].Color = hostTrace.Color.ToArgb();
            triangle[1].Position = new Microsoft.DirectX.Vector4(rect.Left, y, 0.0f, 1.0f);
            triangle[1].Color = hostTrace.Color.ToArgb();
            triangle[2].Position = new Microsoft.DirectX.Vector4(rect.Left + 10, y - 5, 0, 1.0f);
            triangle[2].Color = hostTrace.Color.ToArgb();
            rc.D3dDevice.VertexFormat = CustomVertex.TransformedColored.Format;
            rc.D3dDevice.DrawUserPrimitives(PrimitiveType.TriangleList, 1, triangle);
        }
	}
}
