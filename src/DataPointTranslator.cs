/*
 * Converts between a trace's data points and screen coordinates. DataPointTranslator holds the
 * IsSinglePoint flag and two shared helpers that set an orthographic view and projection on the
 * rendering device, then project a data point or unproject a screen X. IndexBasedTranlator calls
 * those helpers directly, while FrequencyBasedTranlator takes X from the trace's own lookups. Both
 * helpers overwrite the device's world, view and projection matrices and its lighting and cull
 * state, so later drawing on that device must set its own.
 */
using System;
using Microsoft.DirectX.Direct3DX;
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX;
using System.Drawing;

namespace BelveBex
{
    class StatInfo
    {
        public string DeviationReadoutWHeading
        {
            get { return deviationReadoutWHeading; }
            set { deviationReadoutWHeading = value; }
        }
        string deviationReadoutWHeading;
        public string MeanReadoutWHeading
        {
            get { return meanReadoutWHeading; }
            set { meanReadoutWHeading = value; }
        }
        string meanReadoutWHeading;
        public string PeakToPeakReadoutWHeading
        {
            get { return peakToPeakReadoutWHeading; }
            set { peakToPeakReadoutWHeading = value; }
        }
        string peakToPeakReadoutWHeading;
    }
    abstract class DataPointTranslator
    {
        /// <summary>
        /// When true, DpToSp drops the projected X and puts the point at a fixed X in the middle of
        /// the grid.
        /// </summary>
        public bool IsSinglePoint
        {
            get { return isSinglePoint; }
            set { isSinglePoint = value; }
        }
        bool isSinglePoint;
        public abstract float ScreenPointToDataPoint(Trace hostTrace, IRenderingSources rc, float rawPositionX);

        public abstract PointF DataPointToScreenPoint(Trace hostTrace, IRenderingSources rc, float dataPointPosition,
            float yValue);

        /// <summary>
        /// Maps a screen X back to a data point by unprojecting through an orthographic projection
        /// whose X range is 0 to -(NumerOfPoint - 1), as in DpToSp, and whose Y range is the
        /// graph's bottom to top scale. Returns 0 when the grid rectangle has no width.
        /// </summary>
        protected float SpToDp(Trace hostTrace, IRenderingSources rc, float rawPositionX)
        {
           
            // The world matrix stays identity after this reset, so only the view and projection
            // set below take part in the unprojection.
            ResetMatrix(rc);
            Rectangle gridRect = rc.RectCalculator.GetGridDrawRectangle(rc.D3dDevice);
            if (gridRect.Width <= 0)
                return 0.0f;
            Scaling graphScaling = hostTrace.CurrentGraphObject.Scaling;
            // Looking from z 4.5 toward the origin in a left-handed system mirrors X, so the
            // negated right bound puts index 0 at the viewport's left and index NumerOfPoint-1 at
            // its right. For example, with 101 points, index 50 lands in the middle.
            rc.D3dDevice.Transform.View = Matrix.LookAtLH(new Vector3(0.0f, 0.0f, 4.5f),
                new Vector3(0.0f, 0.0f, 0.0f),
                new Vector3(0.0f, 1.0f, 0.0f));
            rc.D3dDevice.RenderState.Lighting = false;
            rc.D3dDevice.RenderState.CullMode = Cull.None;
            rc.D3dDevice.Transform.Projection = Matrix.OrthoOffCenterLH(0.0f, -(hostTrace.NumerOfPoint - 1),
                                        graphScaling.BottomValue, graphScaling.TopValue, 1.0f, 300.0f);
            Microsoft.DirectX.Direct3D.Device device = rc.D3dDevice;
            // Only X is read back, and an orthographic unprojection gives X without regard to the
            // screen Y or depth passed here.
            Microsoft.DirectX.Vector3 point = new Microsoft.DirectX.Vector3(rawPositionX, -50, 0.0f);
            point.Unproject(device.Viewport, device.Transform.Projection, device.Transform.View, device.Transform.World);
            
            return point.X;
        }

        /// <summary>
        /// Uses the same view and projection as SpToDp, so the two are inverse in X. Positions
        /// above the last index are clamped to it, but lower positions are not. Returns an empty
        /// PointF when the grid has no width.
        /// </summary>
        protected PointF DpToSp(Trace hostTrace, IRenderingSources rc, float dataPointPosition,
            float yValue)
        {
            Rectangle gridRect = new Rectangle();
            try
            {
                if (dataPointPosition > hostTrace.NumerOfPoint - 1)
                    dataPointPosition = hostTrace.NumerOfPoint - 1;
                ResetMatrix(rc);
                gridRect = rc.RectCalculator.GetGridDrawRectangle(rc.D3dDevice);
                
                if (gridRect.Width <= 0)
                    return new PointF();
                Scaling graphScaling = hostTrace.CurrentGraphObject.Scaling;
                rc.D3dDevice.Transform.View = Matrix.LookAtLH(new Vector3(0.0f, 0.0f, 4.5f),
                            new Vector3(0.0f, 0.0f, 0.0f),
                            new Vector3(0.0f, 1.0f, 0.0f));
                rc.D3dDevice.RenderState.Lighting = false;
                rc.D3dDevice.RenderState.CullMode = Cull.None;
                rc.D3dDevice.Transform.Projection = Matrix.OrthoOffCenterLH(0.0f, -(hostTrace.NumerOfPoint - 1),
                                    graphScaling.BottomValue, graphScaling.TopValue, 1.0f, 300.0f);
                
            }
            catch (Exception e)
            {
                // Setup failures are only logged, and projection still runs with whatever
                // transforms the device holds at that point.
                System.Diagnostics.Trace.WriteLine(e.Message);
            }
            Microsoft.DirectX.Direct3D.Device device = rc.D3dDevice;

            Microsoft.DirectX.Vector3 point = new Microsoft.DirectX.Vector3(dataPointPosition, yValue, 0.0f);
            point.Project(device.Viewport, device.Transform.Projection, device.Transform.View, device.Transform.World);
            PointF result = new PointF(point.X, point.Y);
            // The division is an integer division: a grid width of 601 gives X = 80 + 300 = 380.
            if (IsSinglePoint)
                result.X = 80 + gridRect.Width / 2;
            return result;
        }

        private void ResetMatrix(IRenderingSources rc)
        {
            rc.D3dDevice.Transform.World = Microsoft.DirectX.Matrix.Identity;
            rc.D3dDevice.Transform.View = Microsoft.DirectX.Matrix.Identity;
            rc.D3dDevice.Transform.Projection = Microsoft.DirectX.Matrix.Identity;
        }

    }
    class IndexBasedTranlator : DataPointTranslator
    {
        public IndexBasedTranlator(bool isSinglePoint)
        {
            IsSinglePoint = isSinglePoint;
        }

        public override float ScreenPointToDataPoint(Trace hostTrace, IRenderingSources rc, float rawPositionX)
        {
            return SpToDp(hostTrace, rc, rawPositionX);
        }

        public override PointF DataPointToScreenPoint(Trace hostTrace, IRenderingSources rc, float dataPointPosition,
            float yValue)
        {
            return DpToSp(hostTrace, rc, dataPointPosition, yValue);
        }
    }
    class FrequencyBasedTranlator : DataPointTranslator
    {
        public FrequencyBasedTranlator(bool isSinglePoint)
        {
            IsSinglePoint = isSinglePoint;
        }

        /// <summary>
        /// The X is truncated to int and 80 is subtracted, the same amount DpToSp adds for a single
        /// point, before the trace looks up its closest logical X. Any exception is logged and 0 is
        /// returned.
        /// </summary>
        public override float ScreenPointToDataPoint(Trace hostTrace, IRenderingSources rc, float rawPositionX)
        {
            float result = 0.0f;
            try
            {
                result = hostTrace.GetClosetLogicalX((int)rawPositionX - 80);
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(e.StackTrace);
            }

            return result;
        }

        public override PointF DataPointToScreenPoint(Trace hostTrace, IRenderingSources rc, 
            float dataPointPosition, float yValue)
        {
            // DpToSp supplies only Y here. Its clamp acts on its own copy, so GetClosetScreenX
            // gets the unclamped position.
            PointF retval = DpToSp(hostTrace, rc, dataPointPosition, yValue);
            float x = hostTrace.GetClosetScreenX(dataPointPosition);                  
            retval.X = x;
            return retval;
        }
    }
}
