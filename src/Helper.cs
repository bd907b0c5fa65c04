/*
 * Maps a trace's data coordinates to screen pixels by setting the Direct3D device's transforms and
 * projecting a point through its viewport.
 */
using System;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using RC.D3DControls;
using System.Diagnostics;
using AC_MiddleTierPublic;
using System.Drawing;

namespace BelveBex
{
  internal class Helper
  {
    #region MiscHelpFunctions
    /// <summary>
    /// Sets world, view and projection to identity so the next computation starts from a known
    /// state.
    /// </summary>
    public static void ResetMatrix(IRenderingSources rc)
    {
      rc.D3dDevice.Transform.World = Matrix.Identity;
      rc.D3dDevice.Transform.View = Matrix.Identity;
      rc.D3dDevice.Transform.Projection = Matrix.Identity;
    }

    /// <summary>
    /// Clamps the position to the last point index, so 250 becomes 200 for 201 points. It then
    /// looks from z = 4.5 at the origin with an orthographic projection whose x spans 0 to -(N-1)
    /// and whose y spans the trace's bottom to top scale. It returns (0,0) when the grid rectangle
    /// has no width. Setup exceptions are only written to trace output, and the point is then
    /// projected with whatever transforms the device holds.
    /// </summary>
    public static PointF DataPointToScreenPoint(Trace hostTrace, IRenderingSources rc, float dataPointPosition, float yValue)
    {
      Rectangle rect = new Rectangle();

      Scaling scaling;
      // without exception
      try
      {
        if (dataPointPosition > hostTrace.NumerOfPoint - 1)
        {
          dataPointPosition = hostTrace.NumerOfPoint - 1;
        }
        Helper.ResetMatrix(rc);
        rect = rc.RectCalculator.GetGridDrawRectangle(rc.D3dDevice);
        if (rect.Width <= 0)
        {
          return new PointF();
        }

        scaling = hostTrace.CurrentGraphObject.Scaling;
        rc.D3dDevice.Transform.View
           = Matrix.LookAtLH(
           new Vector3(0, 0, 4.5f),
           new Vector3(0, 0, 0),
           new Vector3(0, 1, 0));
        rc.D3dDevice.RenderState.Lighting = false;
        rc.D3dDevice.RenderState.CullMode = Cull.None;
        rc.D3dDevice.Transform.Projection
          = Matrix.OrthoOffCenterLH(
          0,
          -(hostTrace.NumerOfPoint - 1),
          scaling.BottomValue,
          scaling.TopValue,
          1,
          300);
      }
      catch (Exception ex)
      {
        System.Diagnostics.Trace.WriteLine(ex.Message);
      }

      Device device = rc.D3dDevice;
      Vector3 vp = new Vector3(dataPointPosition, yValue, 0);
      vp.Project(device.Viewport, device.Transform.Projection, device.Transform.View, device.Transform.World);
      PointF pointf = new PointF(vp.X, vp.Y);
      return pointf;
    }

    #endregion MiscHelpFunctions

  }
}
