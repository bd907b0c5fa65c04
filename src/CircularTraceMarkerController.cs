/*
 * Places markers on the circular chart views. Each shown marker's data index selects a vertex from
 * the array held in SmithChartVerts, and a perspective camera projects that vertex onto the
 * control's client area to position the marker's number label. For every drawn marker, a gray line
 * is also drawn along the grid's bottom edge. The nested MarkerIndicator maps the marker's data
 * value with an orthographic, index-based projection to place a small triangle in the bottom
 * reference strip. drawGcMarker uses the same perspective projection for each switched-on
 * indicator's translated point. Both projection paths overwrite the device's viewport, transforms
 * and render states, so any drawing that follows must set its own.
 */
using System;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Drawing = System.Drawing;

using static AC_MiddleTierPublic.MTEnum;
using AC_MiddleTierPublic;

using RC.D3DControls;

namespace BelveBex
{
    /// <summary>
    /// Marker controller for Smith and Inverse Chart.
    /// </summary>
    internal class CircularTraceMarkerController : MarkerController
    {
        #region instance vairables
        /// <summary>
        /// Width divided by height of the host control's client rectangle, recomputed on every
        /// projection. A value below 1 (a control taller than wide) shrinks the chart scale
        /// further.
        /// </summary>
        protected float aspectRatio;
        /// <summary>
        /// When true, the world transform negates the X scale, so projected points are mirrored
        /// left to right.
        /// </summary>
        protected bool IsAdmittance;
        private CustomVertex.PositionColored[] smithChartVerts;
        #endregion

        #region Properties
        /// <summary>
        /// Both accessors lock on this instance, so reads and writes of the reference from
        /// different threads do not interleave. The getter hands out the shared array itself, not a
        /// copy.
        /// </summary>
        public override CustomVertex.PositionColored[] SmithChartVerts
        {
            get
            {
                lock (this)
                {
                    return this.smithChartVerts;
                }
            }
            set
            {
                lock (this)
                {
                    this.smithChartVerts = value;
                }
            }
        }
        #endregion

        /// <summary>
        /// Scratch buffer of five gray vertices reused by every DrawBottomLines call. The fifth
        /// vertex repeats the first, so a four-segment line strip closes the square.
        /// </summary>
        CustomVertex.PositionColored[] vects = new CustomVertex.PositionColored[5];
        /// <summary>
        /// A single indicator instance serves all markers and is redrawn for each marker with that
        /// marker's values.
        /// </summary>
        private readonly MarkerIndicator markerIndicator = new MarkerIndicator();

        #region Constructors
        internal CircularTraceMarkerController()
        {
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="traceNumber"></param>
        internal CircularTraceMarkerController(TraceEnum traceNumber)
            : base(traceNumber)
        {
        }
        #endregion

        #region Overridden Methods
        /// <summary>
        /// Draws each switched-on GC indicator at its translated point, converted with the same
        /// perspective projection used for the markers. Fill and border both take the trace colour.
        /// </summary>
        protected override void drawGcMarker(Trace hostTrace)
        {
            if (this.GCIndicatorCollection == null)
                return;
            this.markerColor = hostTrace.Color;
            IRenderingSources rc = hostTrace.RenderingResources;
            Drawing.Color uncheckedFillColor = hostTrace.Color;
            Drawing.Color uncheckedBorderColor = this.markerColor;
            if (this.GCIndicatorCollection != null)
            {
                // indicator advances for every entry, on or off, so it always matches the entry's
                // position in the collection. For example, with the second entry off, the third
                // entry still reads the point at position 2 of TranslatedGcPoints.
                GCIndicator indicator = 0;
                foreach (IGCIndicator gc in this.GCIndicatorCollection)
                {
                    if (gc.IsOn)
                    {
                        Drawing.PointF translatedPoint = this.TranslatedGcPoints[indicator];
                        this.DrawGcIndicatorImpl(hostTrace, rc, this.DataPointToScreenPoint(hostTrace, rc, translatedPoint.X, this.TranslatedGcPoints[indicator].Y), gc, uncheckedFillColor, uncheckedBorderColor);
                    }
                    indicator++;
                }
            }
        }
        /// <summary>
        /// Draws gray lines using the grid's outside rectangle, through viewports offset 80 pixels
        /// from the control's left.
        /// </summary>
        private void DrawBottomLines(IRenderingSources rc)
        {
            Drawing.Rectangle rr = rc.RectCalculator.GetGridOutsideRectangle(rc.D3dDevice);

            Microsoft.DirectX.Direct3D.Viewport viewport = new Microsoft.DirectX.Direct3D.Viewport();
            viewport.X = 80 + rr.Width;
            viewport.Y = rr.Top;
            viewport.Width = 1;  // width to the viewport
            viewport.Height = rr.Height;
            viewport.MinZ = 0.0f;
            viewport.MaxZ = 1.0f;
            rc.D3dDevice.Viewport = viewport;

            // Reset the matrices
            rc.D3dDevice.Transform.View = Matrix.Identity;
            // With identity transforms, vertex coordinates are used directly as clip space, so ±1
            // reaches the edges of whichever viewport is active.
            rc.D3dDevice.Transform.Projection = Matrix.Identity;
            rc.D3dDevice.Transform.World = Matrix.Identity;

            const float magnitute = 1f;
            // The five vertices trace the clip-space square (-1,1), (-1,-1), (1,-1), (1,1) and
            // back to (-1,1).
            this.vects[0] = new CustomVertex.PositionColored(-magnitute, magnitute, 0f, Drawing.Color.Gray.ToArgb());
            this.vects[1] = new CustomVertex.PositionColored(-magnitute, -magnitute, 0f, Drawing.Color.Gray.ToArgb());
            this.vects[2] = new CustomVertex.PositionColored(magnitute, -magnitute, 0f, Drawing.Color.Gray.ToArgb());
            this.vects[3] = new CustomVertex.PositionColored(magnitute, magnitute, 0f, Drawing.Color.Gray.ToArgb());
            this.vects[4] = new CustomVertex.PositionColored(-magnitute, magnitute, 0f, Drawing.Color.Gray.ToArgb());
            rc.D3dDevice.VertexFormat = CustomVertex.PositionColored.Format;
            // This viewport is one pixel high, so the top and bottom edges of the square land on
            // the same pixel row. The outline therefore appears as a single horizontal line just
            // under the grid, from x = 80 to 80 + rr.Width.
            Viewport bottomViewport = new Viewport();
            bottomViewport.X = 80;
            bottomViewport.Y = rr.Top + rr.Height;
            bottomViewport.Width = rr.Width;  // width to the viewport
            bottomViewport.Height = 1;
            bottomViewport.MinZ = 0.0f;
            bottomViewport.MaxZ = 1.0f;
            rc.D3dDevice.Viewport = bottomViewport;
            // Four primitives come from five vertices, because a line strip of n vertices draws n
            // − 1 segments.
            rc.D3dDevice.DrawUserPrimitives(PrimitiveType.LineStrip, 4, this.vects);
        }

        /// <summary>
        /// Draws number labels, bottom lines and indicators for markers whose DrawMkr is set. It
        /// returns at once while no vertex array has been supplied.
        /// </summary>
        protected override void draw(Trace hostTrace)
        {
            try
            {
                if (SmithChartVerts == null)
                    return;

                this.markerHostTrace = hostTrace;
                this.markerColor = hostTrace.Color;

                IRenderingSources rc = hostTrace.RenderingResources;

                // draw the mkr num & indicator
                foreach (IMarker marker in MarkerCollection)
                {
                    if (marker.DrawMkr)
                    {
                        // The marker's data point value is truncated to a vertex index, so 12.7
                        // selects vertex 12. Values at or beyond the array length skip the marker.
                        int mkrDataIndex = (int)marker.MarkerDataPointValue;

                        if (mkrDataIndex >= SmithChartVerts.Length)
                            continue;

                        Drawing.PointF mkrPos;
                        // A negative index still reaches the array access here. The catch then
                        // projects the chart origin (0,0) instead and logs the error, so the
                        // marker is still drawn.
                        try
                        {
                            float xmkrPosition = SmithChartVerts[mkrDataIndex].X;
                            float ymkrPosition = SmithChartVerts[mkrDataIndex].Y;
                            mkrPos = DataPointToScreenPoint(hostTrace, rc, xmkrPosition, ymkrPosition);
                        }
                        catch (IndexOutOfRangeException ex)
                        {
                            mkrPos = DataPointToScreenPoint(hostTrace, rc, 0, 0);
                            Util.LogError("Exception caught in the Screen point calculation of the TraceMarkerController->draw method and the details are ->" + ex.Message);
                        }

                        if (IsShowMarkerNumber)
                            DrawMarkerNumber(hostTrace, rc, mkrPos, (int)(marker.MarkerNum), marker.IsActive);

                        // Runs once per drawn marker and leaves the device on a one-pixel viewport
                        // with identity transforms. The next projection resets both.
                        this.DrawBottomLines(rc);

                        // The indicator takes the raw data point value and the result of
                        // GetFinalMarkerValue, both truncated to int, instead of the Smith vertex.
                        // Only its projected X decides where the triangle goes.
                        float indicatorX = marker.MarkerDataPointValue;
                        float indicatorY = GetFinalMarkerValue(hostTrace, marker);
                        if (IsShowMarkerIndicator)
                            markerIndicator.Draw(hostTrace, (int)(indicatorX), (int)indicatorY, IsSinglePoint);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure not caught above is written to the event log and ends drawing for
                // the remaining markers in this pass.
                AC_EventLog.ManagedEventLog.GetInstance().WriteErrorToCajaNueva("Exception caught in the TraceMarkerController->draw method and the details are -> " + ex.Message);
            }
        }

        /// <summary>
        /// Projects a chart-space point onto the control. The viewport covers the whole client
        /// rectangle, a 45° perspective camera sits at z = −5 looking at the origin, and the world
        /// transform scales the chart by 0.8.
        /// </summary>
        protected override Drawing.PointF DataPointToScreenPoint(Trace hostTrace, IRenderingSources rc, float dataPointPosition, float yValue)
        {
            ResetMatrix(rc);

            Util.SetViewPort(rc.D3dDevice, rc.hostControl.ClientRectangle);
            this.aspectRatio = (float)rc.hostControl.ClientRectangle.Width / rc.hostControl.ClientRectangle.Height;

            rc.D3dDevice.Transform.Projection = Matrix.PerspectiveFovLH(Geometry.DegreeToRadian(45.0f), this.aspectRatio, 0.1f, 100.0f);
            rc.D3dDevice.RenderState.ZBufferEnable = true;

            rc.D3dDevice.RenderState.Lighting = false;
            rc.D3dDevice.RenderState.CullMode = Cull.None;

            rc.D3dDevice.RenderState.PointSize = 2;

            rc.D3dDevice.Transform.View = Matrix.LookAtLH(new Vector3(0.0f, 0.0f, -5.0f), new Vector3(), new Vector3(0.0f, 1.0f, 0.0f));
            // Admittance negates the X scale, which mirrors the chart left to right.
            if (this.IsAdmittance)
            {
                // When the control is taller than wide, the scale is multiplied by the aspect
                // ratio so the chart still fits horizontally. For example, a 400×500 client gives
                // 0.8 × 0.8 = 0.64.
                if (this.aspectRatio < 1)
                    rc.D3dDevice.Transform.World = Matrix.Scaling(-this.aspectRatio * 0.8f, this.aspectRatio * 0.8f, 1f);
                else
                    rc.D3dDevice.Transform.World = Matrix.Scaling(-0.8f, 0.8f, 1f);
            }
            else
            {
                if (this.aspectRatio < 1)
                    rc.D3dDevice.Transform.World = Matrix.Scaling(this.aspectRatio * 0.8f, this.aspectRatio * 0.8f, 1f);
                else
                    rc.D3dDevice.Transform.World = Matrix.Scaling(0.8f, 0.8f, 1f);
            }

            // z = 0 puts the point on the chart plane. Project applies world, view, projection and
            // the viewport in turn to give pixel coordinates.
            Vector3 v = new Vector3(dataPointPosition, yValue, 0);
            Device device = rc.D3dDevice;
            v.Project(device.Viewport, device.Transform.Projection, device.Transform.View, device.Transform.World);
            return new Drawing.PointF(v.X, v.Y);
        }
        #endregion

        #region Private Class : MarkerIndicator

        /// <summary>
        /// Draws a small upward triangle in the bottom reference strip under a marker, in the
        /// trace's colour. Its position comes from mapping a data index across the grid.
        /// </summary>
        private class MarkerIndicator
        {
            private bool isSinglePoint;

            public bool IsSinglePoint
            {
                get { return this.isSinglePoint; }
                set { this.isSinglePoint = value; }
            }

            #region Private instance variables

            private System.Drawing.Color markerColor = Drawing.Color.Red;

            // Drawing related instance variables
            private CustomVertex.TransformedColored[] MarkerIndictVertices = new CustomVertex.TransformedColored[3];

            #endregion

            #region Constructors
            internal MarkerIndicator()
            {
            }

            #endregion

            #region Local Methods

            /// <summary>
            /// Only the X of the projected point is used, so y has no effect on where the triangle
            /// lands.
            /// </summary>
            public void Draw(Trace hostTrace, int x, int y, bool isSinglePoint)
            {
                this.markerColor = hostTrace.Color;
                this.isSinglePoint = isSinglePoint;
                IRenderingSources rc = hostTrace.RenderingResources;
                Drawing.PointF pointF = this.DataPointToScreen(hostTrace, rc, x, y);

                DrawMarkerIndicator(pointF.X, hostTrace, rc);
            }

            /// <summary>
            /// Converts data point position to screen point for grid display.
            /// </summary>
            /// <param name="dataPointPosition">Data point position</param>
            /// <param name="yValue">Y value</param>
            /// <returns>Screen coordinate point</returns>
            protected virtual Drawing.PointF DataPointToScreen(Trace hostTrace, IRenderingSources rc, float dataPointPosition, float yValue)
            {
                Drawing.Rectangle rectangle = new Drawing.Rectangle();

                try
                {
                    // Positions past the last point are clamped to it; for example, 1500 on a
                    // 1001-point trace becomes 1000. Negative positions are not clamped.
                    if (dataPointPosition > hostTrace.NumerOfPoint - 1)
                        dataPointPosition = hostTrace.NumerOfPoint - 1;

                    Helper.ResetMatrix(rc);

                    rectangle = rc.RectCalculator.GetGridDrawRectangle(rc.D3dDevice);

                    // A grid with no width returns (0,0) before any transform is set.
                    if (rectangle.Width <= 0)
                        return new Drawing.PointF();

                    Scaling scaling = hostTrace.CurrentGraphObject.Scaling;

                    rc.D3dDevice.Transform.View = Matrix.LookAtLH(new Vector3(0.0f, 0.0f, 4.5f), new Vector3(0.0f, 0.0f, 0.0f), new Vector3(0.0f, 1.0f, 0.0f));

                    rc.D3dDevice.RenderState.Lighting = false;

                    rc.D3dDevice.RenderState.CullMode = Cull.None;

                    // The camera on +z looking toward the origin mirrors X, and the negative right
                    // bound −(N−1) mirrors it back. Index 0 therefore lands on the left edge of
                    // the active viewport and N−1 on the right; with 201 points, index 100 falls
                    // in the middle. Y spans the scale's bottom value to its top value.
                    rc.D3dDevice.Transform.Projection = Matrix.OrthoOffCenterLH(
                        0,
                        -(hostTrace.NumerOfPoint - 1), 
                        scaling.BottomValue, 
                        scaling.TopValue, 
                        1, 
                        300);
                }
                catch (Exception ex)
                {
                    // The message goes to the trace listeners, and projection still runs with
                    // whatever transforms the device holds at that moment.
                    System.Diagnostics.Trace.WriteLine(ex.Message);
                }

                Vector3 v = new Vector3(dataPointPosition, yValue, 0);
                Device device = rc.D3dDevice;
                v.Project(device.Viewport, device.Transform.Projection, device.Transform.View, device.Transform.World);
                Drawing.PointF pointF = new Drawing.PointF(v.X, v.Y);

                // In single-point mode, X is fixed at 80 plus half the grid width using integer
                // division. For example, a width of 601 gives 380.
                if (this.IsSinglePoint)
                    pointF.X = 80 + rectangle.Width / 2;

                return (pointF);
            }

            protected void DrawMarkerIndicator(float xPosition, Trace hostTrace, IRenderingSources rc)
            {
                Drawing.Rectangle rect = rc.RectCalculator.GetBottomRefPointerDrawRectangle(rc.D3dDevice);

                DrawTriangle(rect, xPosition, rc.D3dDevice);
            }

            /// <summary>
            /// Places the apex at x on the strip's top edge and a base ten pixels wide on its
            /// bottom edge, drawn as one triangle in the marker colour.
            /// </summary>
            private void DrawTriangle(Drawing.Rectangle rect, float x, Device device)
            {
                this.MarkerIndictVertices[0].Position = new Vector4(x, rect.Top, 0, 1);
                this.MarkerIndictVertices[0].Color = markerColor.ToArgb();
                this.MarkerIndictVertices[1].Position = new Vector4(x + 5, rect.Bottom, 0, 1);
                this.MarkerIndictVertices[1].Color = markerColor.ToArgb();
                this.MarkerIndictVertices[2].Position = new Vector4(x - 5, rect.Bottom, 0, 1);
                this.MarkerIndictVertices[2].Color = markerColor.ToArgb();

                device.VertexFormat = CustomVertex.TransformedColored.Format;
                device.DrawUserPrimitives(PrimitiveType.TriangleList, 1, this.MarkerIndictVertices);
            }
            #endregion
        }
        #endregion

    }
}
