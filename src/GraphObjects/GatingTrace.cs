/*
 * Draws the gate data of a trace as a red patterned line in screen space. DrawRealTrace refreshes
 * the shared TraceProxy from the host trace's GateData and reallocates lineBuffer when the proxy's
 * point count changes. It then either projects every sample (UpdateVectorBufferFull) or only the
 * stretch scanned since the last frame (UpdateVectorBufferSegment). Projection goes through DpToSp
 * or, when the proxy's IsDecimated is set, DeciDpToSp; both set the device's view and projection
 * so that data coordinates come out as pixel positions in lineBuffer, which is then passed to a
 * Direct3D Line.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using Microsoft.DirectX;
using AC_MiddleTierPublic;
using VertexType = Microsoft.DirectX.Direct3D.CustomVertex.PositionColored;
using Line = Microsoft.DirectX.Direct3D.Line;

namespace BelveBex.GraphObjects
{
    class GatingTrace : OrderBasedDrawingTrace
    {

        #region Needed Fields

        /// <summary>
        /// Created on the first draw from the host trace's device and reused for every later frame.
        /// </summary>
        private Microsoft.DirectX.Direct3D.Line traceLine;
        /// <summary>
        /// Screen positions of the gate points, one per data point. It is replaced with a buffer of
        /// the proxy's point count whenever that count changes, and updated in place otherwise.
        /// </summary>
        private Vector2[] lineBuffer = new Vector2[201];

        #endregion

        public GatingTrace(Scaling scaling, MTEnum.FinalDataEnum dataEnum, Color color, bool isOn)
            :
            base(scaling, dataEnum, color, isOn)
        {

        }
        /// <summary>
        /// Points the shared drawing flow at the gate data instead of the trace data used by
        /// OrderBasedDrawingTrace.
        /// </summary>
        public override IFinalData GetFinalData(Trace hostTrace)
        {
            return hostTrace.GateData;
        }

        /// <summary>
        /// Projects data[start..stop] to screen positions. stop is clamped to the host trace's last
        /// point index, and an empty list comes back when the grid has no width. Each index i
        /// becomes the world point (i, data[i], 0), projected through the device's viewport and
        /// transforms.
        /// </summary>
        protected List<Vector2> DpToSp(Trace hostTrace, IRenderingSources rc, List<float> data, int start, int stop)
        {
            Rectangle gridRect =new Rectangle();
            if (stop >= hostTrace.NumerOfPoint)
            {
                stop = hostTrace.NumerOfPoint - 1;
            }
            Helper.ResetMatrix(rc);
            gridRect = rc.RectCalculator.GetGridDrawRectangle(rc.D3dDevice);
            List<Vector2> list = new List<Vector2>((stop - start + 1));
            if (gridRect.Width <= 0)
            {
                return list;
            }
            Scaling scaling;
            try
            {
                // read scaling property from trace
                scaling = hostTrace.CurrentGraphObject.Scaling;
                // Looking from z 4.5 towards the origin in a left-handed view mirrors x, so the
                // projection's right edge is -(n-1): index 0 lands on the left edge and index n-1
                // on the right. BottomValue and TopValue map to the bottom and top of the
                // viewport.
                rc.D3dDevice.Transform.View = Matrix.LookAtLH(new Vector3(0f, 0f, 4.5f), new Vector3(0f, 0f, 0.0f), new Vector3(0f, 1f, 0f));
                rc.D3dDevice.RenderState.Lighting = false;
                rc.D3dDevice.RenderState.CullMode = Microsoft.DirectX.Direct3D.Cull.None;
                
                rc.D3dDevice.Transform.Projection = Matrix.OrthoOffCenterLH(0f, -(hostTrace.NumerOfPoint - 1), scaling.BottomValue, scaling.TopValue, 1f, 300f);
                
            }
            catch (Exception e)
            {
                // If reading the scaling fails, the error is logged and the points are still
                // projected with whatever view and projection the device holds at that moment.
                System.Diagnostics.Trace.WriteLine(e.Message);
            }
            
            Microsoft.DirectX.Direct3D.Device device =rc.D3dDevice;
            for (int i = start; i <= stop; i++)
            {
                Vector3 newVector = new Vector3(i, data[i], 0f);
                // Vector3.Project returns viewport pixel coordinates, so list holds screen
                // positions ready for Line.Draw.
                newVector.Project(device.Viewport, device.Transform.Projection, device.Transform.View, device.Transform.World);
                // Minus -80, due to the graph control window size, should be trimmed to 0.0 to 200
                Vector2 p = new Vector2(newVector.X - 80f, newVector.Y);
                list.Add(p);
            }
            return list;
        }
        
         // x: [0~(n-1)],y: [0~(n-1)]: scanned point center point
        // x: [0~(n-1)],y: [BottomValue ~ TopValue] : real data point
        protected List<Vector2> DeciDpToSp(Trace hostTrace, IRenderingSources rc, List<float> data, int start, int stop)
        {
            Rectangle gridRect = new Rectangle();
            // Same projection as DpToSp, but both the clamp and the x span come from this object's
            // NumberOfPoint (its Scaling) rather than from the host trace.
            if (stop >= NumberOfPoint)
            {
                stop = NumberOfPoint - 1;
            }
            Helper.ResetMatrix(rc);
            gridRect = rc.RectCalculator.GetGridDrawRectangle(rc.D3dDevice);
            List<Vector2> list = new List<Vector2>((stop - start + 1));
            if (gridRect.Width <= 0)
            {
                return list;
            }
            Scaling scaling;
            try
            {
                // read scaling property from trace
                scaling = hostTrace.CurrentGraphObject.Scaling;
                rc.D3dDevice.Transform.View = Matrix.LookAtLH(new Vector3(0f, 0f, 4.5f), new Vector3(0f, 0f, 0.0f), new Vector3(0f, 1f, 0f));
                rc.D3dDevice.RenderState.Lighting = false;
                rc.D3dDevice.RenderState.CullMode = Microsoft.DirectX.Direct3D.Cull.None;

                rc.D3dDevice.Transform.Projection = Matrix.OrthoOffCenterLH(0f, -(NumberOfPoint - 1), scaling.BottomValue, scaling.TopValue, 1f, 300f);

            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(e.Message);
            }

            Microsoft.DirectX.Direct3D.Device device = rc.D3dDevice;
            for (int i = start; i <= stop; i++)
            {
                Vector3 newVector = new Vector3(i, data[i], 0f);
                newVector.Project(device.Viewport, device.Transform.Projection, device.Transform.View, device.Transform.World);
                // Minus -80, due to the graph control window size, should be trimmed to 0.0 to 200
                Vector2 p = new Vector2(newVector.X - 80f, newVector.Y);
                list.Add(p);
            }
            return list;
        }
        /// <summary>
        /// Re-projects every sample and copies the positions into lineBuffer from index 0; it does
        /// nothing when NumberOfPoint is 1 or less. The proxy's SynRoot is held while projecting.
        /// List.CopyTo throws if the list is longer than lineBuffer; any exception is logged and
        /// rethrown to DrawRealTrace.
        /// </summary>
        protected virtual void UpdateVectorBufferFull(Trace hostTrace,  List<float> traceData)
        {
            try
            {
                if (NumberOfPoint > 1)
                {
                    lock ( traceProxy.SynRoot)
                    {
                        int l = traceData.Count;
                        List<Vector2> pList = DpToSp(hostTrace,hostTrace.RenderingResources, traceData, 0, l - 1);
                        pList.CopyTo(lineBuffer);
                    }
                }
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
                throw;
            }
            
        }
        /// <summary>
        /// Projects only the indices scanned since the previous call and writes them into
        /// lineBuffer at the same positions. Example: lastStopindex 50 and StopIndex 80 re-project
        /// points 50..80. A following StopIndex of 10 is not past 80, so scanning restarts at 0 and
        /// projects 0..10.
        /// </summary>
        protected virtual void UpdateVectorBufferSegment(Trace hostTrace, List<float> traceData)
        {
            try
            {
                int currentStopIndex = traceProxy.StopIndex;
                int scannedStartIndex; //Trace Data can not be negative (dB scale), 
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
                if (scannedStartIndex < 0) scannedStartIndex = 0;
                // Stored before projecting, so the next call starts where this one stopped even if
                // projection throws.
                lastStopindex = currentStopIndex;

                if (NumberOfPoint > 1)
                {
                    List<Vector2> pList;
                    if (!traceProxy.IsDecimated)
                    {
                        pList = DpToSp(hostTrace, hostTrace.RenderingResources, traceData, scannedStartIndex, currentStopIndex);
                    }
                    else
                    {
                        pList = DeciDpToSp(hostTrace, hostTrace.RenderingResources, traceData, scannedStartIndex, currentStopIndex);
                    }
                    // The offset keeps each projected point at its data index in lineBuffer.
                    pList.CopyTo(lineBuffer, scannedStartIndex);
                }
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.Message);
                throw;
            }
        }
        /// <summary>
        /// Per-frame gate drawing. It uses the same proxy refresh as
        /// OrderBasedDrawingTrace.DrawRealTrace, but the output is projected 2-D points drawn with
        /// a Direct3D Line rather than a vertex buffer.
        /// </summary>
        protected override void DrawRealTrace(Trace hostTrace)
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
                    // Drawing continues only while noData is true. An ArgumentOutOfRangeException
                    // leaves it at its initial true, so the frame is still drawn from the proxy's
                    // current contents.
                    noData = traceProxy.ValidateAndUpdate(hostTrace, finalData);
                }
                catch (ArgumentOutOfRangeException e)
                {
                    String.Format("Temperory out of range exception - {0}", e.Message);
                }
            }
            if (!noData) return;
            if (traceProxy.FinalData == null) return;
            Microsoft.DirectX.Direct3D.Device device = traceProxy.Device;
            int np = traceProxy.NumberOfPoint;
            lock (traceProxy.FinalData)
            {
                // A changed point count means a new, zeroed buffer of np positions, which the full
                // update below refills; otherwise the segment update patches the existing buffer.
                if (LastNumPoint != np)
                {
                    this.lineBuffer = new Vector2[np];
                }
                
                // With no samples the buffer keeps its previous positions, or zeros after a
                // reallocation.
                if (traceProxy.TraceData.Count > 0)
                {
                    try
                    {

                        if (LastNumPoint != np)
                        {
                            UpdateVectorBufferFull(hostTrace, traceProxy.TraceData);
                        }
                        else
                        {
                            UpdateVectorBufferSegment(hostTrace, traceProxy.TraceData);
                        }
                    }
                    catch (Exception e)
                    {
                        System.Console.WriteLine(e.Message + "Draw Trace");
                        throw;
                    }
                }
                
            }
            // Recorded after the update so the next frame compares against the count just drawn.
            LastNumPoint = np;
            if (this.traceLine == null)
            {
                this.traceLine = new Line(hostTrace.RenderingResources.D3dDevice);
            }

            traceLine.Width = 1.0f;
            traceLine.Antialias = true;
            traceLine.Pattern = 0xff00ff;
            traceLine.PatternScale = 0.5f;
            // A line needs at least two points. The colour is always red here, independent of
            // TraceColor.
            if (lineBuffer.Length > 1)
            {
                
                traceLine.Begin();
                traceLine.Draw(lineBuffer, Color.Red);
                traceLine.End();
            }
            DrawCursor(hostTrace);
        }
        
    }
}
