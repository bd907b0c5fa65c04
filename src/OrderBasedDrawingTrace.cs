/*
 * Draws a trace as a Direct3D line strip in a normalised world space; DeciOrderBasedDrawingTrace
 * and GatingTrace override parts of it. Draw hands the host trace to a delegate that IsOn switches
 * between DrawTrace and DrawNothing. DrawTrace goes to DrawRealTrace when the final data exists.
 * That method refreshes the shared TraceProxy under the final data's lock, reallocates verts when
 * the point count changes, and sets the world transform from Scaling. It then rewrites all
 * vertices or only the newly scanned part, and draws the strip and the cursor.
 */
using System;
using System.Collections.Generic;
using CenterSpace.NMath.Core;
using System.Threading;
using System.Drawing;
using AC_MiddleTierPublic;
using VertexType = Microsoft.DirectX.Direct3D.CustomVertex.PositionColored;

namespace BelveBex
{
    class OrderBasedDrawingTrace : TraceDrawingClass
    {
        private bool isOn = true;
        protected System.Random r = new System.Random();

        /// <summary>
        /// Setting IsOn swaps the draw delegate, so turning a trace off makes Draw a no-op without
        /// any checks inside the drawing code.
        /// </summary>
        public override bool IsOn
        {
            get
            {
                return isOn;
            }
            set
            {
                if (value)
                {
                    doDrawTrace = this.DrawTrace;
                }
                else
                {
                    doDrawTrace = this.DrawNothing;
                }
                isOn = value;
            }
        }

        /// <summary>
        /// IsOn is assigned here so doDrawTrace is set before the first Draw call; Scaling must be
        /// non-null because NumberOfPoint reads through it.
        /// </summary>
        public OrderBasedDrawingTrace(Scaling scaling, MTEnum.FinalDataEnum dataEnum, Color color, bool isOn)
        {
            this.finalDataEnum = dataEnum;
            this.Scaling = scaling;
            this.IsOn = isOn;
            this.TraceColor = color;
            cursor = new BelveBex.GraphObjects.TraceCursor();
        }
        public override IFinalData GetFinalData(Trace hostTrace)
        {
            return hostTrace.TraceData;
        }
        /// <summary>
        /// This is the routin to draw the Trace on since it will be reused everythings.
        /// </summary>
        protected virtual void DrawTrace(Trace hostTrace)
        {
            IFinalData finalData = GetFinalData(hostTrace);
            // Null final data falls back to DrawFakeTrace, which draws nothing at this level.
            if (finalData != null)
            {
                DrawRealTrace(hostTrace);
            }
            else
            {
                DrawFakeTrace(hostTrace);
            }
        }
        protected virtual void DrawFakeTrace(Trace hostTrace)
        {
            
        }
        /// <summary>
        /// Holds the final data's lock only for ValidateAndUpdate, then the proxy's FinalData lock
        /// while the buffers are rebuilt and refilled; drawing happens after both locks are
        /// released. traceProxy is created on first use and must exist before
        /// ConfigD3dDrawingSurface, which reads it.
        /// </summary>
        protected virtual void DrawRealTrace(Trace hostTrace)
        {
            if (traceProxy == null)
            {
                traceProxy = new TraceProxy(finalDataEnum);
            }

            IFinalData finalData = GetFinalData(hostTrace);

            bool noData = true;
            // ------- Thread Race Condition ---------
            lock (finalData)
            {
                try
                {
                    noData = traceProxy.ValidateAndUpdate(hostTrace, finalData);
                }
                catch (ArgumentOutOfRangeException e)
                {
                    String.Format("Temperory out of range exception - {0}", e.Message);
                }
            }
            // Continues only when ValidateAndUpdate returned true; an ArgumentOutOfRangeException
            // leaves noData at true, and drawing goes on.
            if(!noData) return;
            if (traceProxy.FinalData == null) return;
            Microsoft.DirectX.Direct3D.Device device =  traceProxy.Device;
            lock (traceProxy.FinalData)
            {
                // Copies the proxy's count into Scaling.NumberOfPoint, which ConfigVectorBuffer,
                // the update methods and DrawVectorBuffer all read.
                NumberOfPoint = traceProxy.NumberOfPoint;
                
                if (this.LastNumPoint != this.NumberOfPoint)
                {

                    ConfigVectorBuffer(device);
                }
                ConfigD3dDrawingSurface(device);
                if (traceProxy.TraceData.Count > 0)
                {
                    try
                    {

                        // A changed count rewrites every vertex; otherwise only the range scanned
                        // since the last frame is rewritten.
                        if (this.LastNumPoint != this.NumberOfPoint)
                        {
                            UpdateVectorBufferFull(traceProxy.TraceData);
                        }
                        else
                        {
                            UpdateVectorBufferSegment(traceProxy.TraceData);
                        }
                    }
                    catch (Exception e)
                    {
                        System.Console.WriteLine(e.Message + "Draw Trace");
                        throw;
                    }
                }
                else
                {
                    UpdateVectorFullWithFakeData();
                }
            }
            LastNumPoint = NumberOfPoint;
            DrawVectorBuffer(device);
            DrawCursor(hostTrace);
        }

        /// <summary>
        /// A strip of n vertices draws n-1 segments; the single-point layout draws two segments
        /// through the three vertices from CreateSinglePointTrace.
        /// </summary>
        protected virtual void DrawVectorBuffer(Microsoft.DirectX.Direct3D.Device device)
        {
            device.VertexFormat = VertexType.Format;

            if (NumberOfPoint > 1)
            {
                device.DrawUserPrimitives(Microsoft.DirectX.Direct3D.PrimitiveType.LineStrip, verts.Length - 1, verts);
            }
            else
            {
                device.DrawUserPrimitives(Microsoft.DirectX.Direct3D.PrimitiveType.LineStrip, 2, verts);
            }
        }

        protected static void UpdateVectorFullWithFakeData()
        {
        }

        /// <summary>
        /// Rewrites vertices from the first newly scanned index to the end of traceData. Example:
        /// lastStopindex 50 and StopIndex 80 rewrite 50..Count-1. When StopIndex is not past
        /// lastStopindex (for example 80 then 80), scanning restarts at 0 and every vertex is
        /// rewritten; a StopIndex of 0 then leaves them all unchanged.
        /// </summary>
        protected virtual void UpdateVectorBufferSegment(List<float> traceData)
        {
            try
            {
                int currentStopIndex = traceProxy.StopIndex;
                int scannedStartIndex;//Trace Data can not be negative (dB scale), 
                //-----So, tryign to scann the negative region doens't make any sense
                //-----Neither any point after stopindex (scannedstop) delete
                if (lastStopindex >= currentStopIndex)
                {
                    scannedStartIndex = 0;
                }
                else
                {
                    scannedStartIndex = lastStopindex;
                }

                lastStopindex = currentStopIndex;
                if (lastStopindex <= 0) lastStopindex = 0;
                if (NumberOfPoint > 1)
                {
                    if (currentStopIndex - scannedStartIndex > 0)
                    {
                        // The loop runs to the end of traceData, not to StopIndex, so verts must
                        // be at least as long as traceData; otherwise the IndexOutOfRangeException
                        // is logged and rethrown.
                        for (int i = scannedStartIndex; i <= traceData.Count - 1; i++)
                        {

                            verts[i].Y = traceData[i];
                            verts[i].X = i;
                            verts[i].Color = this.TraceColor.ToArgb();
                        }
                    }

                }
                else
                {
                    // For a single point, the three-vertex flat segment is rebuilt from
                    // traceData[0].
                    CreateSinglePointTrace(traceData);
                }
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
                throw;
            }
        }
        /// <summary>
        /// Writes every sample as vertex (i, value); traceData longer than verts throws, and the
        /// exception is logged and rethrown.
        /// </summary>
        protected virtual void UpdateVectorBufferFull(List<float> traceData)
        {
            try
            {
                if (NumberOfPoint > 1)
                {
                    int l = traceData.Count;
                    for (int i = 0; i < l; i++)
                    {
                        verts[i].Y = traceData[i];
                        verts[i].X = i;
                        verts[i].Color = this.TraceColor.ToArgb();
                    }
                }
                else
                {
                    CreateSinglePointTrace(traceData);
                }
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
                throw;
            }
        }

        /// <summary>
        /// Configure D3D device, reset matrix, correctly scaling projection for point placement.
        /// </summary>
        protected virtual void ConfigD3dDrawingSurface(Microsoft.DirectX.Direct3D.Device device)
        {
            // Turn of 3D lighting, because we are using our texture color
            device.RenderState.Lighting = false;
            device.RenderState.CullMode = Microsoft.DirectX.Direct3D.Cull.Clockwise;
            device.RenderState.ZBufferEnable = true;
            // ----- Setup Scaling Trace Space to fit NMath Function -------------  
            float topValue = this.Scaling.TopValue;
            float bottomValue = this.Scaling.BottomValue;
            int numPoint = 0;
            if (traceProxy.NumberOfPoint > 1)
            {
                // x runs 0..n-1, so the span to fit is n-1. Example: 201 points give numPoint 200,
                // relativeX -100 and xScaling 0.01, mapping x 0 to -1 and x 200 to 1.
                numPoint = traceProxy.NumberOfPoint - 1;
            }
            else
            {
                // For a single point, numPoint 1, relativeX -1 and xScaling 2 put the three
                // vertices at x -2, 0 and 2, so the flat segment runs past both edges of the -1..1
                // range.
                numPoint = 1;
            }
            device.Transform.World = Microsoft.DirectX.Matrix.Identity;
            device.Transform.View = Microsoft.DirectX.Matrix.Identity;
            device.Transform.Projection = Microsoft.DirectX.Matrix.Identity;

            float hightValue = NMathFunctions.Abs(topValue - bottomValue);
            float storedHightValue = hightValue;
            float deltaTopValue = 0;
            float deltaBottomValue = -hightValue / 2;
            // Moves the middle of the range to 0 before yScaling 2/height maps it to -1..1.
            // Example: bottom -120 and top -20 give height 100 and deltaTopValue 70, so -120
            // becomes -1 and -20 becomes 1.
            deltaTopValue = -(bottomValue - deltaBottomValue);

            // ------------Number of Points & Value of Points(Scaling) --------------------
            float relativeX = 0;
            if (NumberOfPoint > 1)
            {
                relativeX = -(float)numPoint / 2;
            }
            else
            {
                relativeX = -1;
            }
            float xScaling = 2.0f / numPoint;
            float yScaling = 2.0f / (storedHightValue);
            // Row-vector order: the translation is applied before the scaling, and the z scale of
            // 0 puts every vertex at z 0.
            device.Transform.World = Microsoft.DirectX.Matrix.Multiply(device.Transform.World, Microsoft.DirectX.Matrix.Translation(relativeX, (deltaTopValue), 0.0f));
            device.Transform.World = Microsoft.DirectX.Matrix.Multiply(device.Transform.World, Microsoft.DirectX.Matrix.Scaling(xScaling, yScaling, 0.0f));
            
        }
        /// <summary>
        /// One more consideration: 
        /// Constaint requirement: more or less points cost same resource at each time step, effective marker size come into account
        /// This leave two boundary condition: one or more points.
        /// </summary>
        /// <param name="device"></param>
        protected virtual void ConfigVectorBuffer(Microsoft.DirectX.Direct3D.Device device)
        {
            // Allocates one zeroed vertex per point, or three for the single-point layout; the
            // update methods fill in the contents.
            if (NumberOfPoint > 1)
            {
                verts = new VertexType[NumberOfPoint];
            }
            else
            {
                try
                {
                    verts = new VertexType[3];  //-------One Extra point to make up triangle   
                }
                catch (Exception)
                {
                }

            }
        }

        /// <summary>
        /// Builds a flat three-vertex segment at x 0, 1 and 2 from the first sample; it needs a
        /// non-empty traceData and a verts of at least three entries.
        /// </summary>
        protected virtual void CreateSinglePointTrace(List<float> traceData)
        {
            float y = traceData[0];
            verts[0].Position = new Microsoft.DirectX.Vector3(0, y, 1f);
            verts[0].Color = this.TraceColor.ToArgb();
            verts[1].Position = new Microsoft.DirectX.Vector3(1f,  y, 1f);
            verts[1].Color = this.TraceColor.ToArgb();
            verts[2].Position = new Microsoft.DirectX.Vector3(2f,  y, 1f);
            verts[2].Color = this.TraceColor.ToArgb();
        }

        /// <summary>
        /// Stores the host trace, which TraceColor reads, before running whichever delegate IsOn
        /// chose.
        /// </summary>
        public override void Draw(Trace hostTrace)
        {
            HostTrace = hostTrace;
            doDrawTrace(hostTrace);
        }
        protected override void DrawCursor(Trace hostTrace)
        {
            // Cursor drawing follows ShowCursor and HideCursor.
            if (isShowCursor) cursor.Draw(hostTrace);
        }


        public override float GetClosetScreenX(float logicalX)
        {
            return 0;
        }

        public override float GetClosetLogicalX(int screenX)
        {
            return 0;
        }

        /// <summary>
        /// Does nothing here; DeciOrderBasedDrawingTrace overrides it to take samples from the data
        /// event.
        /// </summary>
        public override void traceData_DataReady(object sender, TraceDataventArgs e)
        {
        }
    }

}
