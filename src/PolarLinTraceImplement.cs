using System;
using System.Collections.Generic;

using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using System.Drawing;
using RC.D3DControls;
using nMath = CenterSpace.NMath.Core;

namespace BelveBex
{
  /// <summary>
  /// representing the Display object, which will be rendered on the screen.
  /// </summary>
  class PolarLinTraceImplement:PolarLogTraceImplement
  {
    /// <summary>
    /// create the circluar trace over an circular grid.
    /// </summary>
    public PolarLinTraceImplement() { }

    /// <summary>
    /// create the circluar trace over an circular grid.
    /// </summary>
    /// <param name="device">the direct 3d device on which cirlces and lines will be rendered</param>
    /// <param name="isAdmittance">whether or not the impedance is in reverse</param>
    /// <param name="traceColor">the color of trace, we need to draw the gray grid to visually seperate the trace is over the grid</param>
    public PolarLinTraceImplement(Microsoft.DirectX.Direct3D.Device device, bool isAdmittance, Color traceColor)
      : base(device, isAdmittance, traceColor) { }


    /// <summary>
    /// This mapping currently matches the log version: the centre is at reference minus five
    /// divisions, and the outer ring of radius 2 is at the reference.
    /// </summary>
    protected override void GetPolarPoint(Trace hostTrace, List<float> realData, List<float> imagData, int i, out float x, out float y)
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
      float maxValue = refValue - totaScale;

      //determine the numberOfScaleRepersentingOneMile and scale the length stand for actual data point
      float scalingRate = 2.0f / totaScale;

      //now calculate the actual the x of the points
      //x value of the points on grid = data at the points - bottom value of the display.
      float xValue = distance - maxValue;
      // Magnitudes at or below the centre value are drawn at the origin.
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
      // Polar to cartesian conversion, with the radius scaled by 2/totaScale.
      x = xValue * cosValue * scalingRate;
      
      y = xValue * sinValue * scalingRate;
    }
  }
}
