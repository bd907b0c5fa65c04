using System;
using System.Collections.Generic;

using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using System.Drawing;
using RC.D3DControls;
using AC_MiddleTierPublic;

using MTEnum=AC_MiddleTierPublic.MTEnum;
using nMath = CenterSpace.NMath.Core;

namespace BelveBex
{
  /// <summary>
  /// representing the Display object, which will be rendered on the screen.
  /// </summary>
  class PolarLogTraceImplement:CircularTraceImplement
  {
    /// <summary>
    /// create the circluar trace over an circular grid.
    /// </summary>
    public PolarLogTraceImplement() { }

    /// <summary>
    /// create the circluar trace over an circular grid.
    /// </summary>
    /// <param name="device">the direct 3d device on which cirlces and lines will be rendered</param>
    /// <param name="isAdmittance">whether or not the impedance is in reverse</param>
    /// <param name="traceColor">the color of trace, we need to draw the gray grid to visually seperate the trace is over the grid</param>
    public PolarLogTraceImplement(Microsoft.DirectX.Direct3D.Device device, bool isAdmittance, Color traceColor)
      : base(device, isAdmittance, traceColor) { }

    /// <summary>
    /// this function will take a data point from the oarginal trace and
    /// produce a data point which can be rendered on the transformed grid
    /// </summary>
    /// <param name="hostTrace">the trace object which can provide the grid information</param>
    /// <param name="realData">the magnitude of the original data point</param>
    /// <param name="imagData">the angle of the original data point in degrees</param>
    /// <param name="x">the x position on the transformed grid</param>
    /// <param name="y">the y position on the transformed grid</param>
    /// <remarks>1.8</remarks>
    protected virtual void GetSinglePolarPoint(Trace hostTrace, float realData, float imagData, out float x, out float y)
    {
      // The angle comes in degrees and is converted to radians for Sin and Cos.
      float angle = imagData  * (float)Math.PI  / 180.0f;
      float distance=realData;

      float scalePerDiv = hostTrace.CurrentGraphObject.Scaling.ScalePerDiv;
      float refValue=hostTrace.CurrentGraphObject.Scaling.ReferenceValue;

      //calcualte the data points

      //first we need determin the maxValue of the grid which should be reference value
      //add 5 scale sections
      
      int numberOfScaleOnGrid = 5;
      //bottom under the dispaly
      float totaScale = scalePerDiv * numberOfScaleOnGrid;

      //top of the display
      float maxValue=0;
      // The display spans five divisions below the reference, so the centre of the chart is at
      // refValue - 5*scalePerDiv.
      maxValue = refValue-totaScale;

      //determine the numberOfScaleRepersentingOneMile
      //how many scale sections are there in one Mile unit
      //scaling the length the actual data point.
      float scalingRate = 2.0f/totaScale;

      //now calculate the actual the x of the points
      //x value of the points on grid = data at the points - bottom value of the display.
      float xValue = distance - maxValue;
      // Values at or below the centre value collapse to the origin rather than flipping to the
      // opposite side.
      if (xValue <= 0.0f)
      {
        x = 0.0f;
        y = 0.0f;
        return;
      }

      //calcucate the angle from the imaginary part of the data
      float sinValue = (float)nMath.NMathFunctions.Sin(angle);

      //the similar triangle is built to map the points
      float cosValue = (float)nMath.NMathFunctions.Cos(angle);
      // Example: ref 0, 10 per division gives a centre value of -50 and a rate of 2/50. A value of
      // -25 at 90° maps to (0, 1), half the radius of 2. A zero scalePerDiv makes the rate
      // infinite.
      x = xValue * cosValue  * scalingRate;
      y = xValue * sinValue * scalingRate;
    }

    protected override void TranslateGcMakerPoints(Trace hostTrace)
    {
      MarkerController pMarkers = hostTrace.CirularMarkerController;

      if (pMarkers.GCIndicatorCollection != null)
      {
        // Indicators are stored in order starting at TopLeft, so the order of the collection
        // decides which key each translated point gets.
        MTEnum.GCIndicator index = MTEnum.GCIndicator.TopLeft;
        foreach (IGCIndicator ind in pMarkers.GCIndicatorCollection)
        {
          //get the x,y position
          float x = ind.IndicatorXPosition;
          float y = ind.IndicatorYValue;

          float xS, yS;
          GetSinglePolarPoint(hostTrace, x, y, out xS, out yS);
          if (pMarkers.TranslatedGcPoints != null)
          {
            // The index advances only when the point is stored.
            pMarkers.TranslatedGcPoints[index] = new PointF(xS, yS);
            index = index + 1;
          }
        }
      }
    }
    /// <summary>
    /// put the data in the verts array.
    /// </summary>
    /// <param name="realData">the real parts of the data</param>
    /// <param name="imagData">the imaginary parts of the data</param>
    /// <param name="np">the number of points to draw</param>
    /// <remarks>1.8</remarks>
    public override void PopulateDataPoints(Trace hostTrace, List<float> realData, List<float> imagData, int np,
      TraceProxy proxy)
    {
      // When the point count changes, the buffer is reallocated and then filled below.
      if (Np != np)
      {
        Np = np;
        verts = new CustomVertex.PositionColored[np];
      }

      //adjust the np
      int bounadryPoint = proxy.StopIndex;
      int lastPoint = proxy.StopIndex;

      int capacity = verts.Length;

      // The values computed here for bounadryPoint and capacity are not used by the fill loop
      // below.
      if (this.lastStop < bounadryPoint - 1)
      {
        bounadryPoint = this.lastStop;
      }
      else
      {
        bounadryPoint = lastPoint;
      }


      // The loop is bounded by realData.Count but writes into verts, so the data must not be
      // longer than verts.Length.
      for (int i = 0; i < realData.Count; i++)
      {
        // Filling stops early when the knob moves, which leaves the remaining vertices from the
        // previous frame.
        if (AC_MiddleTierPublic.Utilities.FrontPanel.IsKnobMoved == true)
        {
          break;
        }
        float x;
        float y;

        GetPolarPoint(hostTrace, realData, imagData, i, out x, out y);

        verts[i] = new CustomVertex.PositionColored(x, y, 0, TraceColor.ToArgb());
      }
      // Remembers the stop index for the comparison on the next call.
      this.lastStop = proxy.StopIndex;

      this.TranslateGcMakerPoints(hostTrace);
    }
    /// <summary>
    /// put the data in the verts array.
    /// </summary>
    /// <param name="realData">the real parts of the data</param>
    /// <param name="imagData">the imaginary parts of the data</param>
    /// <param name="np">the number of points to draw</param>
    /// <remarks>1.8</remarks>
    public override void PopulateDataPoints(Trace hostTrace, List<float> realData, List<float> imagData, int np)
    {
      // Same reallocate-then-fill rule as the overload above.
      if (Np != np)
      {
        Np = np;
        verts = new CustomVertex.PositionColored[np];
      }

      // The loop is bounded by verts.Length here, so realData and imagData must hold at least that
      // many entries.
      for (int i=0; i< verts.Length; i++)
      {
        if (AC_MiddleTierPublic.Utilities.FrontPanel.IsKnobMoved == true)
        {
          break;
        }
        float x;
        float y;

        GetPolarPoint(hostTrace, realData, imagData, i, out x, out y);

        verts[i] = new CustomVertex.PositionColored(x, y, 0, TraceColor.ToArgb());
      }
     
      this.TranslateGcMakerPoints(hostTrace);
    }

    /// <summary>
    /// This uses the same mapping as GetSinglePolarPoint, reading index i from the lists.
    /// Subclasses override it for their scaling.
    /// </summary>
    protected virtual void GetPolarPoint(Trace hostTrace, List<float>realData, List<float>imagData, int i, out float x, out float y)
    {
      float angle = imagData[i] * (float)Math.PI / 180.0f;
      float distance = realData[i];

      //calcualte the data points
      float scalePerDiv = hostTrace.CurrentGraphObject.Scaling.ScalePerDiv;
      float refValue = hostTrace.CurrentGraphObject.Scaling.ReferenceValue;

      //first we need determin the maxValue of the grid which should be reference value
      //add 5 scale sections

      int numberOfScaleOnGrid = 5;
      //bottom under the dispaly
      float totaScale = scalePerDiv * numberOfScaleOnGrid;

      //top of the display
      float maxValue = 0;

      maxValue = refValue - totaScale;

      //determine the numberOfScaleRepersentingOneMile
      //how many scale sections are there in one Mile unit
      //scaling the length the actual data point.
      float scalingRate = 2.0f / totaScale;

      //now calculate the actual the x of the points
      //x value of the points on grid = data at the points - bottom value of the display.
      float xValue = distance - maxValue;
      if (xValue <= 0.0f)
      {
        x = 0.0f;
        y = 0.0f;
        return;
      }

      //calcucate the angle form the imaginary part of the data
      float sinValue = (float)nMath.NMathFunctions.Sin(angle);

      //the similar triangle is built to map the points
      float cosValue = (float)nMath.NMathFunctions.Cos(angle);
      x = xValue * cosValue * scalingRate;
      
      y = xValue * sinValue  * scalingRate;
    }
    protected override void ConfigD3dDevice(IRenderingSources rc)
    {
      // Viewport, projection and view are set again on every call, so a resize is picked up before
      // drawing.
      RC.D3DControls.Util.SetViewPort(rc.D3dDevice, rc.hostControl.ClientRectangle);
      aspectRatio = (float)rc.hostControl.ClientRectangle.Width / rc.hostControl.ClientRectangle.Height;
      rc.D3dDevice.Transform.Projection = Microsoft.DirectX.Matrix.PerspectiveFovLH(Geometry.DegreeToRadian(45.0f),
        aspectRatio, 0.1f, 100.0f);

      rc.D3dDevice.RenderState.ZBufferEnable = true;
      rc.D3dDevice.RenderState.Lighting = false;
      rc.D3dDevice.RenderState.CullMode = Cull.None;
      rc.D3dDevice.RenderState.PointSize = 2;

      rc.D3dDevice.Transform.View = Microsoft.DirectX.Matrix.LookAtLH(
        new Vector3(0.0f, 0.0f, -5.0f), new Vector3(),
        new Vector3(0, 1, 0));

      // The negative x scale mirrors the trace for admittance, matching the graticule so trace and
      // grid line up.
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

      rc.D3dDevice.VertexFormat = CustomVertex.PositionColored.Format;
      try
      {
        if (CircularChartVerts.Length > 0)
        {
          // A line strip of n vertices has n-1 segments. Drawing is skipped when the array is
          // empty.
          rc.D3dDevice.DrawUserPrimitives(PrimitiveType.LineStrip, CircularChartVerts.Length-1, CircularChartVerts);
        }

        rc.D3dDevice.Transform.World = Microsoft.DirectX.Matrix.Scaling(1.0f, 1.0f, 1.0f);
      }
      catch
      {
        throw;
      }

    }
  }
}
