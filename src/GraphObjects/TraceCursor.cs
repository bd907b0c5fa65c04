/*
 * Draws a marker cursor as a short white horizontal tick just below the top of the cursor drawing
 * rectangle. Its horizontal position comes either from a screen X passed in directly or from the
 * trace's stop index, which DataPointToScreenPoint maps to the screen through an orthographic
 * projection over the grid rectangle. Both Draw overloads share one lazily created Line and the
 * two-element v2 endpoint buffer, so each call overwrites the previous endpoints.
 * GetFinalTraceData picks the primary or secondary data series according to the trace's graph
 * type.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using System.Drawing;

using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

using nMath = CenterSpace.NMath.Core;

using MTEnum = AC_MiddleTierPublic.MTEnum;

namespace BelveBex.GraphObjects
{
  /// <summary>
  /// the marker cursor drawn on top of a trace.
  /// </summary>
  class TraceCursor
  {

    /// <summary>
    /// a line representing the marker cursor.
    /// </summary>
    private Line line;

    /// <summary>
    /// the verticies for Microsoft.DirectX.Direct3D.Line.draw
    /// </summary>
    private Vector2[] v2 = new Vector2[2];

    /// <summary>
    /// Two pre-transformed screen-space vertices that UpdateCursorTipVertices fills as a vertical
    /// segment centred on a point.
    /// </summary>
    protected CustomVertex.TransformedColored[] CursorTipVertices =
      new CustomVertex.TransformedColored[2];
    /// <summary>
    /// create an trace cursor
    /// </summary>
    public TraceCursor()
    {
      
    }
    /// <summary>
    /// Only screenX is used from the caller's position; the 1.0f Y placeholder is replaced by
    /// displayRect.Top + 2 before drawing.
    /// </summary>
    public virtual void Draw(float screenX, Trace hostTrace)
    {
      IRenderingSources rc = hostTrace.RenderingResources;
      
      PointF cursorXY = new PointF(screenX, 1.0f);
      Rectangle displayRect = rc.RectCalculator.GetCursorDrawRectangle(rc.D3dDevice);

      //draw the cursor line
      Helper.ResetMatrix(rc);
      
      RC.D3DControls.Util.SetViewPort(rc.D3dDevice, rc.hostControl.ClientRectangle);
      cursorXY.Y = displayRect.Top+2;

      // The Line is bound to the device of the first call and reused on later calls, even if the
      // host trace supplies a different device.
      if (this.line == null)
      {
        this.line = new Line(rc.D3dDevice);
      }
      line.Width = 1.0f;

      // The endpoints sit 5 pixels either side of the cursor X, giving a 10-pixel tick; for
      // screenX = 100 they run from 95 to 105 at the same Y.
      v2[0].X = cursorXY.X - 5.0f;
      v2[0].Y = cursorXY.Y;
      v2[1].X = cursorXY.X + 5.0f;
      v2[1].Y = cursorXY.Y;

      line.Begin();
      line.Draw(v2, Color.White);
      line.End();
      
    }
    protected virtual void ResetMatrix(IRenderingSources rc)
    {
      rc.D3dDevice.Transform.World = Matrix.Identity;
      rc.D3dDevice.Transform.View = Matrix.Identity;
      rc.D3dDevice.Transform.Projection = Matrix.Identity;
    }
    /// <summary>
    /// Maps a point index and data value to screen pixels by projecting through the device
    /// transforms this method sets, then returns the projected X and Y.
    /// </summary>
    protected PointF DataPointToScreenPoint(Trace hostTrace, IRenderingSources rc, float dataPointPosition, float yValue)
    {
      Rectangle displayRect = new Rectangle();
      try
      {
        // Clamps only the upper end: with NumerOfPoint = 201, a position of 250 becomes 200;
        // negative positions pass through unchanged.
        if (dataPointPosition > hostTrace.NumerOfPoint - 1)
        {
          dataPointPosition = hostTrace.NumerOfPoint - 1;
        }
        this.ResetMatrix(rc);

        displayRect = rc.RectCalculator.GetGridDrawRectangle(rc.D3dDevice);
        
        // An empty or collapsed grid rectangle yields (0, 0) without projecting anything.
        if (displayRect.Width <= 0)
        {
          return new PointF();
        }

        Scaling scaling = hostTrace.CurrentGraphObject.Scaling;

        rc.D3dDevice.Transform.View = Matrix.LookAtLH(
        new Vector3(0.0f, 0.0f, 4.5f), new Vector3(0.0f, 0.0f, 0.0f),
        new Vector3(0.0f, 1.0f, 0.0f));
        rc.D3dDevice.RenderState.Lighting = false;
        rc.D3dDevice.RenderState.CullMode = Cull.None;


        // The horizontal range runs from 0 to -(NumerOfPoint - 1) and the vertical range from the
        // scaling's BottomValue to its TopValue, so the Y value is placed relative to the current
        // scale.
        rc.D3dDevice.Transform.Projection = Matrix.OrthoOffCenterLH(0, -(hostTrace.NumerOfPoint - 1),
          scaling.BottomValue, scaling.TopValue, 1.0f, 300f);
      }
      catch(Exception ex)
      {
        // After an exception is logged, projection still runs with whatever transforms are set on
        // the device at that moment.
        System.Diagnostics.Trace.WriteLine(ex.Message);
      }
      Device device = rc.D3dDevice;
      Vector3 pv = new Vector3(dataPointPosition, yValue, 0);
      pv.Project(device.Viewport, device.Transform.Projection, device.Transform.View, device.Transform.World);
      PointF pf = new PointF(pv.X, pv.Y);
      return pf;
    }
    protected virtual void UpdateCursorTipVertices(PointF positionF, Color color)
    {

      // The w component of 1 goes with the pre-transformed vertex format; the two vertices sit 10
      // pixels below and above the point, making a 20-pixel vertical mark.
      CursorTipVertices[0].Position = new Vector4(positionF.X, positionF.Y + 10, 0, 1);
      CursorTipVertices[0].Color = color.ToArgb();

      CursorTipVertices[1].Position = new Vector4(positionF.X, positionF.Y - 10, 0, 1);
      CursorTipVertices[1].Color = color.ToArgb();
     
    }
    /// <summary>
    /// Q, Angle and SWR read the Secondary series; every other graph type, including ones matched
    /// only by the default branch, reads Primary.
    /// </summary>
    public static List<float> GetFinalTraceData(Trace hostTrace)
    {
      MTEnum.GraphTypeEnum graphType=hostTrace.CurrentGraphType;
      AC_MiddleTierPublic.IFinalData traceData = hostTrace.TraceData;
      List<float> dispData=null;

      switch (graphType)
      {
        case (MTEnum.GraphTypeEnum.RealData):
        case (MTEnum.GraphTypeEnum.Impedance):
        case (MTEnum.GraphTypeEnum.VSWR):
        case (MTEnum.GraphTypeEnum.Inductance):
        case (MTEnum.GraphTypeEnum.Capacitance):
        case (MTEnum.GraphTypeEnum.SParameters):
        case (MTEnum.GraphTypeEnum.Input_power):
        case (MTEnum.GraphTypeEnum.Admittance):
        case (MTEnum.GraphTypeEnum.ImpedanceMagnitude):
        case (MTEnum.GraphTypeEnum.ImaginaryData):
        case ( MTEnum.GraphTypeEnum.Real_Imaginary):
        case (MTEnum.GraphTypeEnum.Input_power_by_Frequency):
          {
            dispData = traceData[MTEnum.FinalDataEnum.Primary];
          }
          break;
        case MTEnum.GraphTypeEnum.Q:
        case MTEnum.GraphTypeEnum.Angle:
        case MTEnum.GraphTypeEnum.SWR:
          {
            dispData = traceData[MTEnum.FinalDataEnum.Secondary];
          }
          break;
        case MTEnum.GraphTypeEnum.Z_Polar:
        case MTEnum.GraphTypeEnum.InOut:
        case MTEnum.GraphTypeEnum.Transmission:
        case MTEnum.GraphTypeEnum.RealGain:
        case MTEnum.GraphTypeEnum.MaximumGain:
        case MTEnum.GraphTypeEnum.StabilityFactor:
          {
            dispData = traceData[MTEnum.FinalDataEnum.Primary];
          }
          break;
        case MTEnum.GraphTypeEnum.MultiPortParameters:
          {
            dispData = traceData[MTEnum.FinalDataEnum.Primary];
          }
          break;
        case MTEnum.GraphTypeEnum.MultiPortParameters2:
          {
            dispData = traceData[MTEnum.FinalDataEnum.Primary];
          }
          break;
        case MTEnum.GraphTypeEnum.MultiPortParameters3:
        case MTEnum.GraphTypeEnum.MultiPortParameters4:
          {
            dispData = traceData[MTEnum.FinalDataEnum.Primary];
          }
          break;
        case MTEnum.GraphTypeEnum.Y_Polar:
          {
            dispData = traceData[MTEnum.FinalDataEnum.Primary];
          }
          break;
        case MTEnum.GraphTypeEnum.Noise:
          {
            dispData = traceData[MTEnum.FinalDataEnum.Primary];
          }
          break;
        default:
          dispData = traceData[MTEnum.FinalDataEnum.Primary];
          break;
      }
      return dispData;
    }
    public virtual void Draw(Trace hostTrace)
          
    {
      List<float> dispData=GetFinalTraceData(hostTrace);

      // The cursor is placed at the trace's stop index, so it follows the last point of the
      // current data.
      int dataPointPosition = hostTrace.TraceData.StopIndex;
      IRenderingSources rc = hostTrace.RenderingResources;

      // This projection uses the device viewport as it stands before the SetViewPort call below;
      // only its X survives, because Y is overwritten with the rectangle top.
      PointF cursorXY = DataPointToScreenPoint(hostTrace, rc, dataPointPosition, 1.0f);

      Rectangle displayRect = rc.RectCalculator.GetCursorDrawRectangle(rc.D3dDevice);

      //draw the cursor line
      Helper.ResetMatrix(rc);

      RC.D3DControls.Util.SetViewPort(rc.D3dDevice, rc.hostControl.ClientRectangle);
      cursorXY.Y = displayRect.Top + 2;

      if (this.line == null)
      {
        this.line = new Line(rc.D3dDevice);
      }
      line.Width = 1.0f;

      v2[0].X = cursorXY.X - 5.0f;
      v2[0].Y = cursorXY.Y;
      v2[1].X = cursorXY.X + 5.0f;
      v2[1].Y = cursorXY.Y;

      line.Begin();
      line.Draw(v2, Color.White);
      line.End();
    }
  }
}
