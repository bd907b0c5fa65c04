/*
 * Shows and edits a marker search range on rectangular graphs. Two vertical lines, each with a
 * triangle in the bottom reference strip, mark the range's start and stop data points, and the
 * user drags either one with the mouse. Draw builds the range wrapper and the two lines on first
 * use and picks an index- or frequency-based translator from the sweep type. OnMouseDownEvent
 * hit-tests both lines and records the grabbed one in mouseState, OnMouseMoveEvent writes the
 * mouse's data position into that end of the range, and OnMouseUpEvent ends the drag. Every
 * handler returns false and does nothing for circular graph types or while ApplySearchRange is
 * off.
 */
namespace BelveBex.Marker
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;


    using AC_MiddleTierPublic;
    using static AC_MiddleTierPublic.MTEnum;

    using RC.D3DControls;

    using System.Windows.Forms;
    using Microsoft.DirectX;
    using Microsoft.DirectX.Direct3D;

    using Device = Microsoft.DirectX.Direct3D.Device;
    using Line = Microsoft.DirectX.Direct3D.Line;

    /// <summary>
    /// Search Range Controller for Trace Display.
    /// </summary>
    internal class MarkerSearchRangeController : MarkerSearch, IWindowEventHandler
    {
        #region Enum
        /// <summary>
        /// Records which end of the range the last mouse-down grabbed, if any. StartPos or StopPos
        /// makes mouse moves drag that end.
        /// </summary>
        private enum MouseState
        {
            NotHit  = 0,
            StartPos    = 1,
            StopPos    = 2
        }
        #endregion
        #region Instance Variables

        MouseState mouseState = MouseState.NotHit;
        /// <summary>
        /// Hit box around a line's bottom triangle, rebuilt for each test.
        /// </summary>
        private readonly CollisionAwareRectangle HitTestRectIndicator = new CollisionAwareRectangle();
        /// <summary>
        /// Hit strip covering a line's full grid height, rebuilt for each test.
        /// </summary>
        private readonly CollisionAwareRectangle HitTestRectMkrNum = new CollisionAwareRectangle();
        /// <summary>
        /// Index 0 is the start line and index 1 the stop line. The list is created on the first
        /// Draw or mouse-down.
        /// </summary>
        private List<MarkerSearchLine> markerSearchLines;
        /// <summary>
        /// Created lazily in Draw. The mouse handlers read it without a null check, so they need
        /// Draw to have run first.
        /// </summary>
        private MarkerSearchRangeImp markerSearchRange;
        #endregion
        #region Constructors
        /// <summary>
        /// Initializes an instance of <see cref="MarkerSearchRangeController"/> 
        /// </summary>
        public MarkerSearchRangeController(IMarkerSearchRange searchRangeInterface)
        {
            
            // The interface is kept here until Draw wraps it in MarkerSearchRangeImp.
            SearchRangeInterface = searchRangeInterface;
        }
        #endregion

        #region Properties

        private List<MarkerSearchLine> MarkerSearchLines
        {
            get
            {
                return this.markerSearchLines;
            }
            set
            {
                this.markerSearchLines = value; 
            }
        }

        protected MarkerSearchRangeImp MarkerSearchRange
        {
            get { return this.markerSearchRange; }
            set { this.markerSearchRange = value; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Ends any drag by clearing mouseState. The event is always reported as not handled.
        /// </summary>
        public bool OnMouseUpEvent(Trace hostTrace, Point mousePoint)
        {

            if (IsCircularGraphType(hostTrace))
                return false; 
            if (!MarkerSearchRange.ApplySearchRange)
                return false;
            mouseState = MouseState.NotHit;
            return false; 
        }

       


        /// <summary>
        /// Passes the event to ProcessMouseMove once the graph is rectangular and the range is
        /// applied. What comes back from there is always false.
        /// </summary>
        public bool OnMouseMoveEvent(Trace hostTrace, Point mousePoint)
        {
            
            bool eventIsHandled = false;
            
            try
            {
                if (IsCircularGraphType(hostTrace))
                    return eventIsHandled;
                // Before Draw has created MarkerSearchRange, this read throws; the catch below
                // logs it, and the method returns false.
                if (!MarkerSearchRange.ApplySearchRange)
                    return eventIsHandled;
                eventIsHandled = ProcessMouseMove(hostTrace, mousePoint);
            }
            catch (Exception e)
            {
                Util.LogError("Null MarkerSearchRange " + e.Message);
                
            }
            return eventIsHandled;
            
        }

        //keep it Public
        public bool OnMouseDownEvent(Trace hostTrace, Point mousePoint)
        {
            // Hit-tests the start and stop lines against the mouse. A hit raises the trace's focus
            // event and sets mouseState so the following moves drag that line.
            if (IsCircularGraphType(hostTrace))
                return false;
            if (!MarkerSearchRange.ApplySearchRange)
                return false;
            bool eventHandled = false;
            IRenderingSources rc = hostTrace.RenderingResources;
            Rectangle indicatorRectangle = rc.RectCalculator.GetBottomRefPointerDrawRectangle(rc.D3dDevice);
            var dp = this.dpTranslator.ScreenPointToDataPoint(hostTrace, rc, mousePoint.X);
                
            // The lines are built here as well, so a mouse-down before the first Draw still has
            // two entries to test.
            if (MarkerSearchLines == null)
                 CreateMarkerSearchLines();
                // Both lines are tested without stopping at a hit. Where they overlap, the stop
                // line is tested last and wins.
                for (int i = 0; i < MarkerSearchLines.Count; i++)
                {
                    float samplePointInTrace = 0;
                    switch (i)
                    {
                        // Index 0 reads the range's start value and index 1 its stop value.
                        case 0: samplePointInTrace = MarkerSearchRange.StartDataPointValue; break;
                        case 1: samplePointInTrace = MarkerSearchRange.StopDataPointValue; break;
                    }
                    
                  eventHandled = IsMouseOver(hostTrace, samplePointInTrace, indicatorRectangle, mousePoint);
                    if (eventHandled)
                    {
                        hostTrace.FireTraceOnFocusEvent(true);
                        switch (i)
                        {
                            case 0: 
                                mouseState = MouseState.StartPos;
                                break;
                            case 1: mouseState = MouseState.StopPos;
                                break;
                            default: 
                                mouseState = MouseState.NotHit;
                                break;
                        }
                        
                    }
                }
             // The result is discarded, so the caller always sees the event as not handled, even
             // after a line was grabbed.
             eventHandled=false;
             return (eventHandled);
        }

       

       
      
        /// <summary>
        /// Returns the grid draw rectangle, whose top and bottom bound the vertical lines and the
        /// hit strips.
        /// </summary>
        private static Rectangle GetOuterRectangle(Trace hostTrace)
        {
            IRenderingSources rc = hostTrace.RenderingResources;
           Rectangle rectangle = rc.RectCalculator.GetGridDrawRectangle(rc.D3dDevice);
            return (rectangle );
        }

        
        #endregion


        /// <summary>
        /// Relies on enum order: every graph type with a value from SmithChart upward counts as
        /// circular, and every value below it as rectangular.
        /// </summary>
        protected static bool IsCircularGraphType(Trace hostTrace)
        {
            if (hostTrace.CurrentGraphType < GraphTypeEnum.SmithChart)
                return false;
            return true;
        }
        #region Internal Methods
        public void Draw(Trace hostTrace)
        {
            if (IsCircularGraphType(hostTrace))
                return;
            // The wrapper is created on first Draw from the interface given to the constructor.
            if (MarkerSearchRange == null)
                MarkerSearchRange = new MarkerSearchRangeImp(this.SearchRangeInterface);

            if (!markerSearchRange.ApplySearchRange)
                return;
            // SegSweep replaces an index-based translator with a frequency-based one, but only for
            // graph types below CartesianRect. PlainSweep replaces a frequency-based translator
            // with an index-based one. Other sweep types keep the current translator, and each
            // replacement carries over IsSinglePoint.
            switch (hostTrace.ChannelController.SegSweepType)
            {
                case SegSweepType.SegSweep:
                    if (this.dpTranslator is IndexBasedTranlator && hostTrace.CurrentGraphType < GraphTypeEnum.CartesianRect)
                        this.dpTranslator = new FrequencyBasedTranlator(this.IsSinglePoint);

                    break;
                case SegSweepType.PlainSweep:
                    if (this.dpTranslator is FrequencyBasedTranlator)
                        this.dpTranslator = new IndexBasedTranlator(this.IsSinglePoint);

                    break; 
            }
            if (MarkerSearchLines == null)
                CreateMarkerSearchLines();
             float start = MarkerSearchRange.StartDataPointValue;
            float stop = MarkerSearchRange.StopDataPointValue;

            Rectangle rectangle = GetOuterRectangle(hostTrace);
            float gridTop = rectangle.Top;
            float gridBottom = GetOuterRectangle(hostTrace).Bottom;
            // Y is 0 because only the projected X is used to place each line. Both lines span the
            // grid from its top to its bottom edge.
            PointF point = dpTranslator.DataPointToScreenPoint(hostTrace, hostTrace.RenderingResources, start, 0);
            MarkerSearchLines[0].Draw(hostTrace, point.X, gridTop, gridBottom);
            point = dpTranslator.DataPointToScreenPoint(hostTrace, hostTrace.RenderingResources, stop, 0);
            MarkerSearchLines[1].Draw(hostTrace, point.X, gridTop, gridBottom);
        }
        #endregion

        #region Impl Methods
        /// <summary>
        /// Creates exactly two lines, start then stop. The hit-test and draw loops index them by
        /// position.
        /// </summary>
        private void CreateMarkerSearchLines()
        {
            MarkerSearchLines = new List<MarkerSearchLine>(2);
            MarkerSearchLines.Add(new MarkerSearchLine());
            MarkerSearchLines.Add(new MarkerSearchLine());
        }

        /// <summary>
        /// While a line is grabbed, moves that end of the range to the mouse's data position. It
        /// then updates the cursor for hovering over either line and always returns false.
        /// </summary>
        private bool ProcessMouseMove(Trace hostTrace, Point mousePoint)
        {
            bool eventIsHandled = false;
            if (MarkerSearchLines != null)
            {
                IRenderingSources rc = hostTrace.RenderingResources;
                
                Rectangle rectangle = rc.RectCalculator.GetTraceDrawReferenceRectangle();
               
                if (mouseState != MouseState.NotHit)
                {
                    // The resize cursor is set on every move during a drag, even when the mouse
                    // leaves the reference rectangle.
                    rc.hostControl.Cursor = Cursors.SizeWE;

                    // An end only moves while the mouse X lies within the reference rectangle,
                    // inclusive, with one extra pixel on the right. Outside that span, the end
                    // stays where it was.
                    if (mousePoint.X >= rectangle.Left && mousePoint.X <= (rectangle.Right + 1))
                    {
                        float mouseDataPoint = dpTranslator.ScreenPointToDataPoint(hostTrace, rc, mousePoint.X);
                        switch (mouseState)
                        {
                            case MouseState.NotHit: break;
                            case MouseState.StartPos:
                                MarkerSearchRange.StartDataPointValue = mouseDataPoint;
                                break;
                            case MouseState.StopPos:
                                MarkerSearchRange.StopDataPointValue = mouseDataPoint;
                                break;
                        }
                    }
                }
                if (rc.RectCalculator != null)
                {
                    Rectangle indicatorRectangle = rc.RectCalculator.GetBottomRefPointerDrawRectangle(rc.D3dDevice);
                    for (int i = 0; i < MarkerSearchLines.Count; i++)
                    {
                        // Here index 0 tests the stop value and index 1 the start value, the
                        // reverse of the mouse-down order. Each end is still tested exactly once.
                        float samplePointInTrace = i > 0 ? MarkerSearchRange.StartDataPointValue : MarkerSearchRange.StopDataPointValue;
                        eventIsHandled = this.SwitchCursor(hostTrace, rc, samplePointInTrace, indicatorRectangle, mousePoint);
                    }
                }
            }

            eventIsHandled = false;
            return (eventIsHandled);
        }

        /// <summary>
        /// Shows the resize cursor when the mouse hovers a line while the cursor is Default, and
        /// then reports false. True comes back only for a hover when the cursor was already
        /// something other than Default.
        /// </summary>
        private bool SwitchCursor(Trace hostTrace, IRenderingSources rc, float dataPoint, Rectangle bottomIndicatorRect, Point mousePoint)
        {
            bool isMouseOver = IsMouseOver(hostTrace, dataPoint, bottomIndicatorRect, mousePoint);
            if (isMouseOver && (rc.hostControl.Cursor == Cursors.Default))
            {
                rc.hostControl.Cursor = Cursors.SizeWE;
                isMouseOver = false;
            }
            return isMouseOver;
        }


        /// <summary>
        /// A line counts as hit if the mouse is in a 10×10 box starting at the bottom strip's top,
        /// 5 pixels either side of the line. It also counts as hit in a 16-pixel-wide strip
        /// spanning the grid height. For example, a line projected at x = 250.6 gives a box from x
        /// = 245 and a strip from x = 242, because the int cast truncates.
        /// </summary>
        private bool IsMouseOver(Trace hostTrace, float dataPoint, Rectangle bottomIndicatorRect, Point mousePoint)
        {
            IRenderingSources rc = hostTrace.RenderingResources;
            bool isHit = false;
            // The y value has no effect on the result, since only the projected X is used.
            const float y = 1;
            Rectangle rectangle = GetOuterRectangle(hostTrace);
            PointF point = this.dpTranslator.DataPointToScreenPoint(hostTrace, rc, dataPoint, y);
            int top = rectangle.Top;
            int height = rectangle.Height;

            this.HitTestRectIndicator.SetExtent((int)(point.X - 5f), bottomIndicatorRect.Top, 10, 10);
            this.HitTestRectMkrNum.SetExtent((int)(point.X - 8f), top, 16, height);
            if (this.HitTestRectIndicator.IsHit(mousePoint) ||
                (this.HitTestRectMkrNum.IsHit(mousePoint)))
                isHit = true;
            return (isHit);

        }
        #endregion
        #region Private Class : MarkerSearchLine
        /// <summary>
        /// Draws one range line: a patterned vertical Direct3D line across the grid and a triangle
        /// in the bottom reference strip, both in the trace's colour.
        /// </summary>
        private class MarkerSearchLine
        {
            #region constructor
            #endregion

            #region local variables
            
            /// <summary>
            /// The line's two end points, rewritten on every draw.
            /// </summary>
            private readonly Vector2[] lineBuffer = new Vector2[2];
            /// <summary>
            /// Created on first draw against the device current at that time, then reused on later
            /// draws.
            /// </summary>
            private Line traceLine;
            
            /// <summary>
            /// Pre-transformed vertices, so the triangle is placed in pixels without using the
            /// device transforms.
            /// </summary>
            private readonly CustomVertex.TransformedColored[] MarkerIndictVertices = new CustomVertex.TransformedColored[3];
            #endregion

            public MarkerSearchLine()
            {
                
            }

            #region local functions
            /// <summary>
            /// Places the apex at x on the strip's top edge and a base ten pixels wide on its
            /// bottom edge.
            /// </summary>
            private void DrawTriangle(Trace hostTrace, Rectangle rect, float x, Device device)
            {
                this.MarkerIndictVertices[0].Position = new Vector4(x, rect.Top, 0, 1);
                this.MarkerIndictVertices[0].Color = hostTrace.Color.ToArgb();
                this.MarkerIndictVertices[1].Position = new Vector4(x + 5, rect.Bottom, 0, 1);
                this.MarkerIndictVertices[1].Color = hostTrace.Color.ToArgb();
                this.MarkerIndictVertices[2].Position = new Vector4(x - 5, rect.Bottom, 0, 1);
                this.MarkerIndictVertices[2].Color = hostTrace.Color.ToArgb();

                device.VertexFormat = CustomVertex.TransformedColored.Format;
                device.DrawUserPrimitives(PrimitiveType.TriangleList, 1, this.MarkerIndictVertices);
            }

            protected void DrawMarkerIndicator(float xPosition, Trace hostTrace)
            {

                IRenderingSources rc = hostTrace.RenderingResources;
                Rectangle indicatorRectangle = rc.RectCalculator.GetBottomRefPointerDrawRectangle(rc.D3dDevice);

                DrawTriangle(hostTrace,indicatorRectangle, xPosition, rc.D3dDevice);

            }

            #endregion

            /// <summary>
            /// The vertical line is drawn at xPos − 80, while the triangle uses xPos as given.
            /// </summary>
            public void Draw(Trace hostTrace, float xPos,float top, float bottom)
            {
                this.DrawVerticleLine(hostTrace,xPos - 80, top, bottom);

                this.DrawMarkerIndicator(xPos, hostTrace);
            }

            private void DrawVerticleLine(Trace hostTrace, float x, float top, float bottom)
            {
                //create the Direct3D line
                if (traceLine == null)
                {
                    traceLine = new Line(hostTrace.RenderingResources.D3dDevice);
                    lineBuffer[0] = new Vector2(x, top);
                    lineBuffer[1] = new Vector2(x, bottom);
                }

                lineBuffer[0].X = x;
                lineBuffer[0].Y = top;

                lineBuffer[1].X = x;
                lineBuffer[1].Y = bottom;


                traceLine.Width = 1; // assume can't get finer than 1 (especially at high zoom)
                traceLine.Antialias = true;
                // Pattern is a 32-bit on/off stipple repeated along the line, and PatternScale
                // stretches it. Both are reapplied on every draw.
                traceLine.Pattern = Convert.ToInt32(0xff00ff);
                traceLine.PatternScale = 0.5f;

                // only draw if there is at least a line of two datapoints
                if (lineBuffer.Length > 1)
                {
                    // The line's Draw call has to sit between Begin and End.
                    traceLine.Begin();

                    traceLine.Draw(lineBuffer, hostTrace.Color);

                    traceLine.End();
                }
            }

           

            #region Implementation class
            /// <summary>
            /// Holds a standalone form of the index-to-screen mapping. DpToSp clamps the position
            /// to the last point and mirrors X through a +z camera and a negative right bound, so
            /// index 0 maps to the viewport's left edge. Y is spread over the scale's bottom and
            /// top values.
            /// </summary>
            internal class Uitlity
            {
                /// <summary>
                /// Sets the world, view and projection transforms to identity.
                /// </summary>
                static void ResetMatrix(IRenderingSources rc)
                {
                    rc.D3dDevice.Transform.World = Matrix.Identity;
                    rc.D3dDevice.Transform.View = Matrix.Identity;
                    rc.D3dDevice.Transform.Projection = Matrix.Identity;
                }

                /// <summary>
                /// Converts data point position to screen point for grid display.
                /// </summary>
                /// <param name="dataPointPosition">Data point position</param>
                /// <param name="yValue">Y value</param>
                /// <returns>Screen coordinate point</returns>
                public static PointF DpToSp(Trace hostTrace, IRenderingSources rc, float dataPointPosition, float yValue)
                {
                    try
                    {
                        if (dataPointPosition > hostTrace.NumerOfPoint - 1)
                            dataPointPosition = hostTrace.NumerOfPoint - 1;

                        ResetMatrix(rc);

                        Rectangle rectangle = rc.RectCalculator.GetGridDrawRectangle(rc.D3dDevice);

                        // A grid with no width returns (0,0) without setting the projection.
                        if (rectangle.Width <= 0)
                            return new PointF();

                        Scaling scaling = hostTrace.CurrentGraphObject.Scaling;

                        rc.D3dDevice.Transform.View = Matrix.LookAtLH(new Vector3(0.0f, 0.0f, 4.5f), new Vector3(0.0f, 0.0f, 0.0f), new Vector3(0.0f, 1.0f, 0.0f));

                        rc.D3dDevice.RenderState.Lighting = false;

                        rc.D3dDevice.RenderState.CullMode = Cull.None;

                        rc.D3dDevice.Transform.Projection = Matrix.OrthoOffCenterLH(
                            0,
                            -(hostTrace.NumerOfPoint - 1),
                            scaling.BottomValue,
                            scaling.TopValue,
                            1, 300);
                    }
                    catch (Exception ex)
                    {
                        // After a failure, projection continues with whatever transforms are set
                        // at that point.
                        System.Diagnostics.Trace.WriteLine(ex.Message);
                    }

                    Vector3 v = new Vector3(dataPointPosition, yValue, 0);
                    Device device = rc.D3dDevice;
                    v.Project(device.Viewport, device.Transform.Projection, device.Transform.View, device.Transform.World);
                    PointF pointF = new PointF(v.X, v.Y);

                    return (pointF);
                }
            }
            #endregion


        }
        #endregion
        #region Impl Class : MarkerSearchRangeImp

        /// <summary>
        /// Passes start, stop and ApplySearchRange through to the IMarkerSearchRange it wraps. The
        /// virtual members let MarkerSearchRangeImpT keep its own values instead.
        /// </summary>
        internal class MarkerSearchRangeImp
        {
            private readonly IMarkerSearchRange MarkerSearchRange;

            public MarkerSearchRangeImp(IMarkerSearchRange searchRange)
            {
                MarkerSearchRange = searchRange;
            }

            /// <summary>
            /// Leaves the wrapped interface null. MarkerSearchRangeImpT reaches this constructor,
            /// and its overrides do not read the wrapped interface.
            /// </summary>
            public MarkerSearchRangeImp()
            {
                
            }

            public virtual bool ApplySearchRange
            {
                get { return MarkerSearchRange.ApplySearchRange; }
                // The setter discards its value, so ApplySearchRange cannot be changed through
                // this wrapper.
                set { }
            }

            /// <summary>
            /// Setting this writes straight through to the wrapped range, which is how dragging the
            /// start line moves the range itself.
            /// </summary>
            public virtual float StartDataPointValue
            {
                get
                {
                    return MarkerSearchRange.StartDataPointValue;
                }
                set
                {
                    MarkerSearchRange.StartDataPointValue = value;
                }

            }

            public double StartPosition
            {
                get { return MarkerSearchRange.StartPosition; }
            }

            /// <summary>
            /// Like the start value, setting this writes through to the wrapped range when the stop
            /// line is dragged.
            /// </summary>
            public virtual float StopDataPointValue
            {
                get
                {
                    return MarkerSearchRange.StopDataPointValue;
                }
                set
                {
                    MarkerSearchRange.StopDataPointValue = value;
                }
            }

            public double StopPosition
            {
                get { return MarkerSearchRange.StopPosition; }
            }
        }
        /// <summary>
        /// Keeps start, stop and ApplySearchRange in its own fields, so these members work without
        /// an IMarkerSearchRange. Unlike the base, its ApplySearchRange setter stores the value.
        /// </summary>
        internal class MarkerSearchRangeImpT : MarkerSearchRangeImp
        {
            private bool applySearchRange;

            public MarkerSearchRangeImpT(float start, float stop, bool applySearchRange)
            {
                this.start = start;
                this.stop = stop;
                this.applySearchRange = applySearchRange;
            }

            private float start;
            private float stop;
            public override float StartDataPointValue
            {
                get { return start; }
                set { start = value; }
            }

            public override float StopDataPointValue
            {
                get { return stop; }
                set { stop = value; }
            }

            public override bool ApplySearchRange
            {
                get { return applySearchRange; }
                set { applySearchRange = value; }
            }
        }

        #endregion
    }
}
