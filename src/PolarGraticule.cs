using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using System.Drawing;

using CustomVertex=Microsoft.DirectX.Direct3D.CustomVertex;

namespace BelveBex
{
  /// <summary>
  /// Polar grid lines, the horizontal and verticle grid lines are topped
  /// from the same point. The length of each line is distributed per the sin or cos
  /// value of the 45 degree increment.
  /// </summary>
  class PolarGraticule:SmithGraticule
  {
    /// <summary>
    /// Grid context of all annotation in the S11 chart
    /// </summary>
    protected  GracticuleContext polarContext;

    /// <summary>
    /// the vertical line of the two horizontal and vertical grid lines.
    /// </summary>
    protected CustomVertex.PositionColored[] virticalLine = new CustomVertex.PositionColored[3];
    protected CustomVertex.PositionColored[] inclinedForwardLine = new CustomVertex.PositionColored[3];
    protected CustomVertex.PositionColored[] inclinedBackwardLine = new CustomVertex.PositionColored[3];

    /// <summary>
    /// create an polar grid.
    /// </summary>
    public PolarGraticule(){}

    /// <summary>
    /// create an polar grid.
    /// </summary>
    /// <param name="device">the direct 3d device on which cirlces and lines will be rendered</param>
    /// <param name="isAdmittance">whether or not the impedance is in reverse</param>
    /// <param name="traceColor">the color of trace, we need to draw the gray grid to visually seperate the trace is over the grid</param>
    public PolarGraticule(Microsoft.DirectX.Direct3D.Device device, bool isAdmittance, Color traceColor) 
      : base(device, isAdmittance, traceColor)
    {
      // Circles are built before the straight lines and annotation points, so the circle list is
      // filled from the outermost ring inward when the constructor returns.
      PopulatePolarCircles(device);
      CreateStraightGridLines();
      
      // Eight entries are added first so the indexed assignments that follow have slots to write
      // into; assigning by index on an empty list would throw.
      for (int i = 0; i < 8; i++)
      {
        polarCircleAnnotationPoints.Add(new PointF());
      }
      
      // Fills the eight slots with label positions around the outer ring of radius 2.
      PopulatePolarCircleAnnotationPoints();
    }
    protected void PopulatePolarCircleAnnotationPoints()
    {
      // Labels sit every 45 degrees, clockwise from the top. 1.414 is 2 * cos(45°), so the
      // diagonal points also lie on the radius 2 ring.
      polarCircleAnnotationPoints[0] = new PointF(0.0f, 2.0f);
      polarCircleAnnotationPoints[1] = new PointF((float)1.414, (float)1.414);
      polarCircleAnnotationPoints[2] = new PointF(2.0f, 0.0f);
      polarCircleAnnotationPoints[3] = new PointF((float)1.414, (float)-1.414);
      
      polarCircleAnnotationPoints[4] = new PointF(0.0f, -2.0f);
      polarCircleAnnotationPoints[5] = new PointF((float)-1.414, (float)-1.414);
      polarCircleAnnotationPoints[6] = new PointF(-2.0f, 0.0f);
      polarCircleAnnotationPoints[7] = new PointF((float)-1.414, (float)1.414);
    }
    /// <summary>
    /// draw the inner circles of the polar grid
    /// </summary>
    /// <param name="rc"></param>
    protected override void DrawInnerCircles(IRenderingSources rc)
    {
      DrawPolarCircles(rc);
    }
    protected void CreateStraightGridLines()
    {
      // 0.707 * 2 = 1.414, which puts the diagonal line ends on the outer ring at 45 and 135
      // degrees.
      float cosFortyFiveDegree = 0.707f;

      int startPoint = 0;
      int endPoint = 1;
      //create the virtical line
      CreateVirticalLine();

      //create the inclined lines
      inclinedBackwardLine[startPoint] = new CustomVertex.PositionColored(-cosFortyFiveDegree*2,
        cosFortyFiveDegree * 2, 0, SubGraticuleColor.ToArgb());
      // The backward diagonal runs from upper left (-1.414, 1.414) to lower right (1.414, -1.414).
      inclinedBackwardLine[endPoint] = new CustomVertex.PositionColored(cosFortyFiveDegree * 2,
        -cosFortyFiveDegree * 2, 0, SubGraticuleColor.ToArgb());
      // The third vertex repeats the end point. Render draws each line as a two-primitive line
      // strip, so this gives a zero-length second segment instead of reading past the data.
      inclinedBackwardLine[2] = inclinedBackwardLine[endPoint];

      //create the inclined lines
      inclinedForwardLine[startPoint] = new CustomVertex.PositionColored(cosFortyFiveDegree * 2,
        cosFortyFiveDegree * 2,
        0, SubGraticuleColor.ToArgb());
      // The forward diagonal runs from upper right (1.414, 1.414) to lower left.
      inclinedForwardLine[endPoint] = new CustomVertex.PositionColored(-cosFortyFiveDegree * 2,
        -cosFortyFiveDegree * 2, 0, SubGraticuleColor.ToArgb());
      inclinedForwardLine[2] = inclinedForwardLine[endPoint];

    }
    private void CreateVirticalLine()
    {
      int startPoint = 0;
      int endPoint = 1;

      // The vertical line spans the full diameter, from y = 2 down to y = -2, through the centre.
      virticalLine[startPoint] = new CustomVertex.PositionColored(0, 2.0f, 0, SubGraticuleColor.ToArgb());
      virticalLine[endPoint] = new CustomVertex.PositionColored(0, -2.0f, 0, SubGraticuleColor.ToArgb());
      // The end vertex is repeated for the same two-primitive line strip as the diagonals.
      virticalLine[2] = virticalLine[endPoint];
    }
    /// <summary>
    /// Populate the sub circles in the polar grid.
    /// </summary>
    /// <param name="device"></param>
    protected override void PopulatePolarCircles(Microsoft.DirectX.Direct3D.Device device)
    {
      // Five rings, stepping down by 0.4, give radii 2.0, 1.6, 1.2, 0.8 and 0.4. Only the first,
      // outer ring takes the main colour.
      float incrementValue = 0.4f;
      float radius = 2.0f;
      for (int i = 0; i < 5; i++)
      {
        Color circleColor = this.MainGraticuleColor;
        if (i > 0)
        {
          circleColor = this.SubGraticuleColor;
        }

        ImpedanceCircle imc = new ImpedanceCircle(device, radius, new PointF(0.0f, 0.0f), circleColor);
        polarCircles.Add(imc);
        radius -= incrementValue;
      }
      // The loop leaves radius at 0.0, so adding the step back gives 0.4. The black circle is
      // drawn again over the innermost ring.
      radius = radius + incrementValue;
      ImpedanceCircle innerCircle = new ImpedanceCircle(device, radius, new PointF(0.0f, 0.0f), Color.Black);
      polarCircles.Add(innerCircle);
    }
    protected override void UpdateSubGraticulelCircleColor()
    {
      int lastIndex = polarCircles.Count-1;
      // Index 0 (outer ring) and the last index (black inner circle) are skipped, so neither takes
      // the sub colour.
      for (int i = 1; i < lastIndex; i++)
      {
        ImpedanceCircle imc = polarCircles[i];
        // The last vertex is left unchanged.
        int l = imc.Verts.Length-1;
        for (int j = 0; j < l; j++)
        {
          imc.Verts[j].Color = this.SubGraticuleColor.ToArgb();
        }
      }
      IsSubGraticuleColorChanged = false;
    }
    
    protected override void UpdateMainGraticulelCircleColor()
    {
      
      // Only the boundary circle and the straight lines take the main colour here.
      ImpedanceCircle imc = boundaryCircle;
      int l1 = imc.Verts.Length-1;
      for (int k = 0; k < l1; k++)
      {
        imc.Verts[k].Color = this.MainGraticuleColor.ToArgb();
      }

      //polar line on the horizontal
      int l2 = horizontalLine.Length-1;
      // Loops over horizontalLine.Length-1 and uses that same index for the other three line
      // arrays, so all four must be at least as long as horizontalLine.
      for (int k = 0; k < l2; k++)
      {
        horizontalLine[k].Color = this.MainGraticuleColor.ToArgb();
        
        virticalLine[k].Color = this.MainGraticuleColor.ToArgb();

        inclinedBackwardLine[k].Color = this.MainGraticuleColor.ToArgb();

        inclinedForwardLine[k].Color = this.MainGraticuleColor.ToArgb();
      }
      // Clearing the flag keeps the vertex colours from being rewritten on every frame.
      IsMainGraticuleColorChanged = false;
    }
    public override void Render(Trace hostTrace)
    {
      if (IsSubGraticuleColorChanged)
      {
        UpdateSubGraticulelCircleColor();
      }
      if (IsMainGraticuleColorChanged)
      {
        UpdateMainGraticulelCircleColor();
      }

      IRenderingSources rc=hostTrace.RenderingResources;

      ConfigD3dDevice(rc);

      // The negative x scale mirrors the chart left to right for admittance. When the window is
      // taller than wide, both axes shrink by the aspect ratio so the circle stays inside the
      // width.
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
          // The 0.8 factor leaves a margin around the radius 2 chart. At aspect 0.5 the scale
          // becomes 0.4.
          rc.D3dDevice.Transform.World = Microsoft.DirectX.Matrix.Scaling(aspectRatio * 0.8f, aspectRatio * 0.8f, 1.0f);
        }
        else
        {
          rc.D3dDevice.Transform.World = Microsoft.DirectX.Matrix.Scaling(0.8f, 0.8f, 1.0f);
        }
      }
      rc.D3dDevice.VertexFormat = CustomVertex.PositionColored.Format;

      //polar inclined backward line
      rc.D3dDevice.DrawUserPrimitives(PrimitiveType.LineStrip, 2, inclinedBackwardLine);

      //polar inclined forward line
      rc.D3dDevice.DrawUserPrimitives(PrimitiveType.LineStrip, 2, inclinedForwardLine);

      // The diagonals are drawn before the circles, and the horizontal and vertical lines after
      // them, so the main axes end up on top.
      DrawInnerCircles(rc);
      DrawOuterCircue(rc);

      //polar line on the horizontal
      rc.D3dDevice.DrawUserPrimitives(PrimitiveType.LineStrip, 2, horizontalLine);

      //polar virtical line
      rc.D3dDevice.DrawUserPrimitives(PrimitiveType.LineStrip, 2, virticalLine);
     
      //draw the grid contexts
      if (polarContext == null)
      {
        // Annotation is built lazily on the first render, because it needs hostTrace and the
        // rendering resources.
        polarContext = new PolarGracticuleContext();
        polarContext.BuildAnnotation(hostTrace, rc, IsAdmittance, polarCircleAnnotationPoints);
      }
      if (IsSizeChanged)
      {
        // Labels are rebuilt when the size changes, because their screen positions depend on the
        // viewport.
        polarContext.BuildAnnotation(hostTrace, rc, IsAdmittance, polarCircleAnnotationPoints);
        this.IsSizeChanged = false;
      }
      
      polarContext.Draw(hostTrace, rc);
      
      // The world transform is reset so later drawing on this device is not scaled or mirrored.
      rc.D3dDevice.Transform.World = Microsoft.DirectX.Matrix.Scaling(1.0f, 1.0f, 1.0f);
    }
  }
}
