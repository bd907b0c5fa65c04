using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using System.Drawing;
using RC.D3DControls;

namespace BelveBex
{
  /// <summary>
  /// representing the Display object, which will be rendered on the screen.
  /// </summary>
  class CircularTraceImplement:CircularGraticule
  {
    /// <summary>
    /// create the circluar trace over an circular grid.
    /// </summary>
    public CircularTraceImplement() { }

    /// <summary>
    /// create the circluar trace over an circular grid.
    /// </summary>
    /// <param name="device">the direct 3d device on which cirlces and lines will be rendered</param>
    /// <param name="isAdmittance">whether or not the impedance is in reverse</param>
    /// <param name="traceColor">the color of trace, we need to draw the gray grid to visually seperate the trace is over the grid</param>
    public CircularTraceImplement(Microsoft.DirectX.Direct3D.Device device, bool isAdmittance, Color traceColor)
      : base(device, isAdmittance, traceColor) { }

    /// <summary>
    /// this function will take a data point from the oarginal trace and
    /// produce a data point which can be rendered on the transformed grid
    /// </summary>
    /// <param name="hostTrace">the trace object which can provide the grid information</param>
    /// <param name="rc">the rendering context which has the pointer to the d3d device</param>
    /// <param name="dataPointPosition">the x position of the original data point</param>
    /// <param name="yValue">the y position of the original data point</param>
    /// <returns>a data point which can be directly rendered on the transformed grid.</returns>
    /// <remarks>1.8</remarks>
    protected PointF dptosp(Trace hostTrace, IRenderingSources rc, float dataPointPosition, float yValue)
    {
      // This repeats the device setup used for drawing, so that projecting a point gives the same
      // screen position the trace is drawn at.
      Helper.ResetMatrix(rc);
      RC.D3DControls.Util.SetViewPort(rc.D3dDevice, rc.hostControl.ClientRectangle);
      // Width over height. A zero client height makes this infinite or NaN.
      aspectRatio = (float)rc.hostControl.ClientRectangle.Width / rc.hostControl.ClientRectangle.Height;
      rc.D3dDevice.Transform.Projection = Microsoft.DirectX.Matrix.PerspectiveFovLH(Geometry.DegreeToRadian(45.0f),
        aspectRatio, 0.1f, 100.0f);

      rc.D3dDevice.RenderState.ZBufferEnable = true;
      rc.D3dDevice.RenderState.Lighting = false;
      rc.D3dDevice.RenderState.CullMode = Cull.None;
      rc.D3dDevice.RenderState.PointSize = 2;

      // The camera sits at z = -5, looking at the origin with +y up, the same view used by
      // ConfigD3dDevice.
      rc.D3dDevice.Transform.View = Microsoft.DirectX.Matrix.LookAtLH(
        new Vector3(0.0f, 0.0f, -5.0f), new Vector3(),
        new Vector3(0, 1, 0));

      // The world scale must match what Render uses, including the admittance mirror, or projected
      // points will not line up with the drawn trace.
      if (IsAdmittance)
      {
        if (aspectRatio < 1.0f)
        {
          rc.D3dDevice.Transform.World = Microsoft.DirectX.Matrix.Scaling(-aspectRatio * 0.8f, aspectRatio * 0.8f, 1.0f);
        }
        else
        {
          rc.D3dDevice.Transform.World = Microsoft.DirectX.Matrix.Scaling(-0.8f, 0.8f, 1.0f);
        }
      }
      else
      {
        if (aspectRatio < 1.0f)
        {
          rc.D3dDevice.Transform.World = Microsoft.DirectX.Matrix.Scaling(aspectRatio * 0.8f, aspectRatio * 0.8f, 1.0f);
        }
        else
        {
          rc.D3dDevice.Transform.World = Microsoft.DirectX.Matrix.Scaling(0.8f, 0.8f, 1.0f);
        }
      }
      Device device = rc.D3dDevice;
      Microsoft.DirectX.Vector3 pv = new Microsoft.DirectX.Vector3(dataPointPosition, yValue, 0);
      // Project maps the world point through world, view, projection and viewport, giving window
      // pixel coordinates.
      pv.Project(device.Viewport, device.Transform.Projection, device.Transform.View, device.Transform.World);
      return new PointF(pv.X, pv.Y);
    }

    /// <summary>
    /// render the data points which form the trace.
    /// </summary>
    /// <param name="hostTrace">the trace which holds the rendering context with the pointer to the d3d device</param>
    /// <remarks> 1.8 </remarks>
    public override void Render(Trace hostTrace)
    {
      IRenderingSources rc = hostTrace.RenderingResources;

      ConfigD3dDevice(rc);
      // Unlike the graticule, this path has no admittance mirror, so it only scales.
      if (aspectRatio < 1.0f)
      {
        rc.D3dDevice.Transform.World = Microsoft.DirectX.Matrix.Scaling(aspectRatio * 0.8f, aspectRatio * 0.8f, 1.0f);
      }
      else
      {
        rc.D3dDevice.Transform.World = Microsoft.DirectX.Matrix.Scaling(0.8f, 0.8f, 1.0f);
      }
      try
      {
        if (CircularChartVerts.Length > 0)
        {
          // A line strip of n vertices has n-1 segments. The Length > 0 check prevents a call with
          // -1 primitives.
          rc.D3dDevice.DrawUserPrimitives(PrimitiveType.LineStrip, CircularChartVerts.Length-1, CircularChartVerts);
        }

        // Resets the world transform for later drawing. This does not run if drawing throws.
        rc.D3dDevice.Transform.World = Microsoft.DirectX.Matrix.Scaling(1.0f, 1.0f, 1.0f);
      }
      catch
      {
        throw;
      }

    }
    public override void UpdateBackground(Trace hostTrace)
    {
    }
    /// <summary>
    /// a structure used in polar log chart and polar lin chart construction.
    /// </summary>
    private class LineInfo
    {
      /// <summary>
      /// the point in the range left side.
      /// </summary>
      public CustomVertex.PositionColored Start;
      /// <summary>
      /// the point of the upper or lower boundry.
      /// </summary>
      public CustomVertex.PositionColored Stop;
      /// <summary>
      /// the number of points on the line.
      /// </summary>
      public int Count;
    }
  }
}
