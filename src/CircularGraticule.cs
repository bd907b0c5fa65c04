/*
 * Builds and draws a circular impedance chart with Direct3D. The chart has a boundary circle of
 * radius 2 at the origin, a horizontal axis, and families of constant-resistance and
 * constant-reactance circles whose radii come from a value and a Z of 50, plus annotation anchor
 * points for each family. The constructor computes all geometry once, in a fixed order, because
 * every circle is derived from the boundary radius. Subclasses call ConfigD3dDevice to set the
 * camera and world scale, then the Draw methods, which draw each circle's vertex array as a line
 * strip. PopulateDataPoints turns incoming real and imaginary samples into trace vertices in
 * verts, using lastStop across calls, and then places marker points with the same mapping.
 */
using System;
using System.Collections.Generic;
using Microsoft.DirectX;
using D3DDevice = Microsoft.DirectX.Direct3D.Device;
using Microsoft.DirectX.Direct3D;
using CenterSpace.NMath.Core;
using RC.D3DControls;
using AC_MiddleTierPublic;
using static AC_MiddleTierPublic.MTEnum;
using System.Drawing;
using AC_MiddleTierPublic.Utilities;
using AC_MiddleTierPublic.Types;

namespace BelveBex
{
    /// <summary>
    /// Shared geometry and drawing for circular charts; a concrete chart supplies the rendering
    /// sequence by calling the protected configuration and draw methods below.
    /// </summary>
    internal abstract class CircularGraticule : Graticule
    {
        /// <summary>
        /// Number of trace vertices: PlotPoints sets it to the length of its fixed table, and
        /// PopulateDataPoints compares it with the incoming count to decide whether to reallocate
        /// verts.
        /// </summary>
        protected int Np;
        /// <summary>
        /// When true, ConfigD3dDevice and SmithGraticule.Render mirror the chart horizontally with
        /// a negative x scale.
        /// </summary>
        protected bool IsAdmittance;
        /// <summary>
        /// Width divided by height of the host control, recomputed on each ConfigD3dDevice call and
        /// read afterwards to shrink the chart on tall controls.
        /// </summary>
        protected float aspectRatio;
        protected ImpedanceCircle boundaryCircle;
        /// <summary>
        /// Annotation contexts stay null until the subclass's first render creates them.
        /// </summary>
        protected GracticuleContext capContext;
        protected GracticuleContext reaContext;
        protected GracticuleContext resContext;
        /// <summary>
        /// Trace vertices drawn in TraceColor; first filled by PlotPoints in the constructor, later
        /// refilled by PopulateDataPoints.
        /// </summary>
        protected CustomVertex.PositionColored[] verts;
        /// <summary>
        /// StopIndex seen on the previous PopulateDataPoints call; it starts at 0 and is used to
        /// detect skipped or wrapped index ranges.
        /// </summary>
        protected int lastStop;

        #region Properties
        protected Scaling Scaling
        {
            get { return scaling; }
            set { scaling = value; }
        }

        private System.Drawing.Color traceColor = System.Drawing.Color.Red;
        public System.Drawing.Color TraceColor
        {
            get
            {
                return traceColor;
            }
            set
            {
                traceColor = value;
            }
        }

        private Scaling scaling;

        #endregion //Properties

        protected MatrixStack matrixStack = new MatrixStack();
        /// <summary>
        /// Three vertices from x = 2 to x = -2 on y = 0, spanning the boundary's diameter; filled
        /// by CreateHorizontalLine.
        /// </summary>
        protected CustomVertex.PositionColored[] horizontalLine = new CustomVertex.PositionColored[3];

        protected List<ImpedanceCircle> resistiveCircle = new List<ImpedanceCircle>();
        protected List<ImpedanceCircle> capacitiveCircle = new List<ImpedanceCircle>();
        protected List<ImpedanceCircle> inductiveCircles = new List<ImpedanceCircle>();
        protected List<ImpedanceCircle> polarCircles = new List<ImpedanceCircle>();

        protected List<PointF> capactiveCircleAnnotationPoints = new List<PointF>(6);
        protected List<PointF> reactiveCircleAnnotationPoints = new List<PointF>(6);
        protected List<PointF> resistiveCircleAnnotationPoints = new List<PointF>(6);
        protected List<PointF> polarCircleAnnotationPoints = new List<PointF>(8);

        public CircularGraticule()
        { }

        /// <summary>
        /// Builds all geometry once; the boundary circle must come first because every other
        /// circle's radius and center is computed from boundaryCircle.Radius.
        /// </summary>
        public CircularGraticule(Device device, bool isAdmittance, System.Drawing.Color traceColor)
        {
            // The Populate methods assign annotation points by index, which throws on an empty
            // List, so six empty points are added first; the polar list gets none here.
            for (int i = 0; i < 6; i++)
            {
                capactiveCircleAnnotationPoints.Add(new PointF());
                reactiveCircleAnnotationPoints.Add(new PointF());
                resistiveCircleAnnotationPoints.Add(new PointF());
            }
            this.TraceColor = traceColor;
            IsAdmittance = isAdmittance;

            // Radius 2 is also the distance at which GetSinglSmithChartPoint places data of
            // magnitude 1.
            boundaryCircle = new ImpedanceCircle(device, 2f, new PointF(0f, 0f), MainGraticuleColor);
            CreateHorizontalLine();
            PopulateResistiveCircle(device);
            PopulateReactiveCircles(device);
            PopulateCapacitiveCircles(device);
            PlotPoints(device);
        }

        /// <summary>
        /// Empty in this class and not called by the constructor, so polarCircles stays empty
        /// unless a subclass fills it; DrawPolarCircles needs six entries.
        /// </summary>
        protected virtual void PopulatePolarCircles(Device device) { }

        /// <summary>
        /// Recolors every vertex of the capacitive, resistive and inductive circles with
        /// SubGraticuleColor, then clears the flag so Render skips this until the color changes
        /// again.
        /// </summary>
        protected override void UpdateSubGraticulelCircleColor()
        {
            // capacitive subgraticule
            UpdateSubGraticuleCircleColor(capacitiveCircle);
            // resistive subgraticule
            UpdateSubGraticuleCircleColor(resistiveCircle);

            // inductive graticule
            UpdateSubGraticuleCircleColor(inductiveCircles);

            IsSubGraticuleColorChanged = false;
        }

        /// <summary>
        /// Writes MainGraticuleColor into every boundary-circle vertex and all three
        /// horizontal-line vertices, then clears the flag; only the vertex arrays change, so the
        /// color shows on the next draw.
        /// </summary>
        protected virtual void UpdateMainGraticulelCircleColor()
        {
            for (int i = boundaryCircle.Np, j = 0; j < i; j++)
            {
                boundaryCircle.Verts[j].Color = MainGraticuleColor.ToArgb();
            }
            this.horizontalLine[0].Color = MainGraticuleColor.ToArgb();
            this.horizontalLine[1].Color = MainGraticuleColor.ToArgb();
            this.horizontalLine[2].Color = MainGraticuleColor.ToArgb();
            IsMainGraticuleColorChanged = false;
        }

        private void UpdateSubGraticuleCircleColor(List<ImpedanceCircle> circles)
        {
            int i, j;
            foreach (ImpedanceCircle ic in circles)
            {
                for (i = ic.Np, j = 0; j < i; j++)
                {
                    ic.Verts[j].Color = SubGraticuleColor.ToArgb();
                }
            }
        }

        /// <summary>
        /// Adds five constant-resistance circles for R = 10, 25, 50, 100 and 250 with Z = 50, each
        /// touching the boundary's rightmost point (2, 0). Annotation k is the leftmost point of
        /// circle k, center.X - radius = 2 - 2r; for R = 50, r = 1 and the point is (0, 0). Slot 5
        /// takes the boundary's leftmost point (-2, 0).
        /// </summary>
        private void PopulateResistiveCircle(Device device)
        {
            float R = 10f;
            ImpedanceCircle resC0 = GetReistiveCircle(device, boundaryCircle, R, 50);
            resistiveCircle.Add(resC0);
            resistiveCircleAnnotationPoints[0] = new PointF(resC0.Center.X - resC0.Radius, resC0.Center.Y);

            R = 25f;
            ImpedanceCircle resC1 = GetReistiveCircle(device, boundaryCircle, R, 50);
            resistiveCircle.Add(resC1);
            resistiveCircleAnnotationPoints[1] = new PointF(resC1.Center.X - resC1.Radius, resC1.Center.Y);
            
            R = 50f;
            ImpedanceCircle resC2 = GetReistiveCircle(device, boundaryCircle, R, 50);
            resistiveCircle.Add(resC2);
            resistiveCircleAnnotationPoints[2] = new PointF(resC2.Center.X - resC2.Radius, resC2.Center.Y);
           
            R = 100f;
            ImpedanceCircle resC3 = GetReistiveCircle(device, boundaryCircle, R, 50);
            resistiveCircle.Add(resC3);
            resistiveCircleAnnotationPoints[3] = new PointF(resC3.Center.X - resC3.Radius, resC3.Center.Y);

            R = 250f;
            ImpedanceCircle resC4 = GetReistiveCircle(device, boundaryCircle, R, 50);
            resistiveCircle.Add(resC4);
            resistiveCircleAnnotationPoints[4] = new PointF(resC4.Center.X - resC4.Radius, resC4.Center.Y);

            resistiveCircleAnnotationPoints[5] = new PointF(boundaryCircle.Center.X - boundaryCircle.Radius, boundaryCircle.Center.Y);
        }

        /// <summary>
        /// Adds five circles for X = -10 down to -250, centered below the axis at x = 2. Each is
        /// passed with the boundary to an ImpedanceCircle constructor, and annotation k is p2 of
        /// the result's CapacitiveCircleIntersectPoints; slot 5 keeps its empty point.
        /// </summary>
        private void PopulateCapacitiveCircles(Device device)
        {
            float X = -10f;
            ImpedanceCircle cap0 = GetReactiveCircle(device, boundaryCircle, X, 50);
            cap0 = new ImpedanceCircle(device, cap0, boundaryCircle);
            capacitiveCircle.Add(cap0);
            capactiveCircleAnnotationPoints[0] = cap0.CapacitiveCircleIntersectPoints.p2;

            X = -25f;
            ImpedanceCircle cap1 = GetReactiveCircle(device, boundaryCircle, X, 50);
            cap1 = new ImpedanceCircle(device, cap1, boundaryCircle);
            capacitiveCircle.Add(cap1);
            capactiveCircleAnnotationPoints[1] = cap1.CapacitiveCircleIntersectPoints.p2;

            X = -50f;
            ImpedanceCircle cap2 = GetReactiveCircle(device, boundaryCircle, X, 50);
            cap2 = new ImpedanceCircle(device, cap2, boundaryCircle);
            capacitiveCircle.Add(cap2);
            capactiveCircleAnnotationPoints[2] = cap2.CapacitiveCircleIntersectPoints.p2;

            X = -100f;
            ImpedanceCircle cap3 = GetReactiveCircle(device, boundaryCircle, X, 50);
            cap3 = new ImpedanceCircle(device, cap3, boundaryCircle);
            capacitiveCircle.Add(cap3);
            capactiveCircleAnnotationPoints[3] = cap3.CapacitiveCircleIntersectPoints.p2;

            X = -250f;
            ImpedanceCircle cap4 = GetReactiveCircle(device, boundaryCircle, X, 50);
            cap4 = new ImpedanceCircle(device, cap4, boundaryCircle);
            capacitiveCircle.Add(cap4);
            capactiveCircleAnnotationPoints[4] = cap4.CapacitiveCircleIntersectPoints.p2;
        }

        /// <summary>
        /// Same as the capacitive set but with positive X, giving circles centered above the axis
        /// at x = 2; annotation k is p1 of ReactiveCircleIntersectPoints, and slot 5 stays empty.
        /// </summary>
        private void PopulateReactiveCircles(Device device)
        {
            float X = 10;
            ImpedanceCircle ind0 = GetReactiveCircle(device, boundaryCircle, X, 50);
            ind0 = new ImpedanceCircle(device, ind0, boundaryCircle);
            inductiveCircles.Add(ind0);
            reactiveCircleAnnotationPoints[0] = ind0.ReactiveCircleIntersectPoints.p1;

            X = 25f;
            ImpedanceCircle ind1 = GetReactiveCircle(device, boundaryCircle, X, 50);
            ind1 = new ImpedanceCircle(device, ind1, boundaryCircle);
            inductiveCircles.Add(ind1);
            reactiveCircleAnnotationPoints[1] = ind1.ReactiveCircleIntersectPoints.p1;

            X = 50f;
            ImpedanceCircle ind2 = GetReactiveCircle(device, boundaryCircle, X, 50);
            ind2 = new ImpedanceCircle(device, ind2, boundaryCircle);
            inductiveCircles.Add(ind2);
            reactiveCircleAnnotationPoints[2] = ind2.ReactiveCircleIntersectPoints.p1;

            X = 100f;
            ImpedanceCircle ind3 = GetReactiveCircle(device, boundaryCircle, X, 50);
            ind3 = new ImpedanceCircle(device, ind3, boundaryCircle);
            inductiveCircles.Add(ind3);
            reactiveCircleAnnotationPoints[3] = ind3.ReactiveCircleIntersectPoints.p1;

            X = 250f;
            ImpedanceCircle ind4 = GetReactiveCircle(device, boundaryCircle, X, 50);
            ind4 = new ImpedanceCircle(device, ind4, boundaryCircle);
            inductiveCircles.Add(ind4);
            reactiveCircleAnnotationPoints[4] = ind4.ReactiveCircleIntersectPoints.p1;
        }

        /// <summary>
        /// Scale factor u = 1 / (1 + R/Z): R = 0 gives u = 1, which is the boundary itself; R = Z
        /// gives 0.5; u falls toward 0 as R grows. R = 25, Z = 50 gives u = 1/1.5 and r = 1.333 on
        /// a boundary of 2. A negative R between -Z and 0 makes u greater than 1.
        /// </summary>
        private float GetResistiveCircleRadius(float boundaryRadius, float R, float Z)
        {
            float u = 1    / ( 1 + (R / Z) );
            float r = boundaryRadius * u;
            return r;
        }
        /// <summary>
        /// Radius is boundaryRadius * Z / |R|, so the sign of R only affects the center the caller
        /// picks. With Z = 50 and a boundary of 2, R = 10 gives r = 10 and R = 250 gives r = 0.4. R
        /// = 0 is a float division by zero, giving an infinite radius rather than an exception.
        /// </summary>
        private float GetInductiveCircleRadius(float boundaryRadius, float R, float Z)
        {
            R = NMathFunctions.Abs(R);
            float v = Z / R;
            float r = boundaryRadius * v;
            return r;
        }
        /// <summary>
        /// Constant-reactance circle with device-backed vertices. Its center is at (boundaryRadius,
        /// ±r), directly above or below the boundary's rightmost point, so every such circle passes
        /// through (2, 0). R = 10 gives center (2, 10) and radius 10; R = 0 takes the negative
        /// branch.
        /// </summary>
        private ImpedanceCircle GetReactiveCircle(Device device, ImpedanceCircle boundaryCircle, float R, float Z)
        {
            float r;
            r = GetInductiveCircleRadius(boundaryCircle.Radius, R, Z);
            PointF center;
            if (R > 0)
            {
                center = new PointF(boundaryCircle.Radius, 0 + r);
            }
            else
            {
                center = new PointF(boundaryCircle.Radius, 0 - r);
            }

            ImpedanceCircle c = new ImpedanceCircle(device, r, center, this.MainGraticuleColor);
            return c;
        }

        /// <summary>
        /// Same geometry as the overload above, but built with the ImpedanceCircle constructor that
        /// takes no device; PlotPoints uses it because it needs only radius and center for the
        /// intersection math.
        /// </summary>
        private ImpedanceCircle GetReactiveCircle(ImpedanceCircle boundaryCircle, float R, float Z)
        {
            float r;
            r = GetInductiveCircleRadius(boundaryCircle.Radius, R, Z);
            PointF center;
            if (R > 0)
            {
                center = new PointF(boundaryCircle.Radius, 0 + r);
            }
            else
            {
                center = new PointF(boundaryCircle.Radius, 0 - r);
            }

            ImpedanceCircle c = new ImpedanceCircle(r, center, this.MainGraticuleColor);
            return c;
        }

        /// <summary>
        /// Constant-resistance circle centered at (boundaryRadius - r, 0), so it touches the
        /// boundary at (boundaryRadius, 0).
        /// </summary>
        private ImpedanceCircle GetReistiveCircle(Device device, ImpedanceCircle boundaryCircle, float R, float Z)
        {
            float r = GetResistiveCircleRadius(boundaryCircle.Radius, R, Z);
            PointF center = new PointF(boundaryCircle.Radius - r, 0);
            ImpedanceCircle c = new ImpedanceCircle(device, r, center, this.MainGraticuleColor);
            return c;
        }

        /// <summary>
        /// Device-free twin of the overload above, used by PlotPoints.
        /// </summary>
        private ImpedanceCircle GetReistiveCircle(ImpedanceCircle boundaryCircle, float R, float Z)
        {
            float r = GetResistiveCircleRadius(boundaryCircle.Radius, R, Z);
            PointF center = new PointF(boundaryCircle.Radius - r, 0);
            ImpedanceCircle c = new ImpedanceCircle(r, center, this.MainGraticuleColor);
            return c;
        }

        /// <summary>
        /// The second and third vertices are equal, so the two-segment strip drawn in
        /// SmithGraticule.Render ends with a zero-length segment; the visible line spans the full
        /// boundary diameter.
        /// </summary>
        protected virtual void CreateHorizontalLine()
        {
            horizontalLine[0] = new CustomVertex.PositionColored(2f, 0, 0, this.MainGraticuleColor.ToArgb());
            horizontalLine[1] = new CustomVertex.PositionColored(-2f, 0, 0, this.MainGraticuleColor.ToArgb());
            horizontalLine[2] = new CustomVertex.PositionColored(-2f, 0, 0, this.MainGraticuleColor.ToArgb());
        }

        /// <summary>
        /// Two-circle intersection. With d the distance between centers, a = (R² - r² + d²) / 2d is
        /// the distance from circle1's center to the chord midpoint (x3, y3), and h = sqrt(R² - a²)
        /// is half the chord. For example, R = r = 2 at (0,0) and (2,0) gives d = 2, a = 1,
        /// midpoint (1, 0), h = √3, p1 = (1, √3) and p2 = (1, -√3). Tangent circles give h = 0 and
        /// two equal points.
        /// </summary>
        protected InterSectPoints GetIntersectionPoints(ImpedanceCircle circle1, ImpedanceCircle circle2)
        {
            double d = 0, a = 0, h = 0, x3 = 0, y3 = 0;
            float R = circle1.Radius;
            float r = circle2.Radius;
            InterSectPoints ips;

            // determine distance
            double dx = circle2.Center.X - circle1.Center.X;
            double dy = circle2.Center.Y - circle1.Center.Y;
            d = NMathFunctions.Sqrt(dy * dy + dx * dx);

            // there is no solution. 
            // circles do not intersect
            if (d > R + r)
            {
                throw new InvalidOperationException("no solution. circles do not intersect");
            }

            // one circle is contained in the other
            if (d < NMathFunctions.Abs(R - r))
            {
                throw new InvalidOperationException("no solution. one circle is contained in the other ");
            }

            // Find a (the distance from circle #0 to l) and h (one half the length of l).
            a = ((R * R) - (r * r) + (d * d)) / (2 * d);

            // Find coordinates of line l
            x3 = circle1.Center.X + dx * a / d;
            y3 = circle1.Center.Y + dy * a / d;

            h = NMathFunctions.Sqrt(R * R - a * a);

            // The complex case when the circles cross at
            // two different points.

            double rx = -dy * (h / d);
            // (rx, ry) is half the chord, perpendicular to the line between centers, so p1 lies to
            // the left of the direction from circle1 to circle2 and p2 to the right.
            double ry = dx * (h / d);
            ips = new InterSectPoints();
            ips.p1.X = (float)(x3 + rx);
            ips.p2.X = (float)(x3 - rx);
            ips.p1.Y = (float)(y3 + ry);
            ips.p2.Y = (float)(y3 - ry);

            return ips;
        }



        /// <summary>
        /// Fills verts with a fixed eight-point trace. For each (R, X) pair it intersects the
        /// resistive and reactive circles built with Z = 50, keeping p1 when X is positive and p2
        /// otherwise. Np is set to the table length, so a later PopulateDataPoints call with a
        /// different count reallocates.
        /// </summary>
        private void PlotPoints(Device device)
        {
            float[] R = new float[] { -2.1506f, 1.9254f, -1.2677f, -0.83666f, -0.06366f, -0.2105f, -0.50948f, -0.50948f };
            float[] X = new float[] { -70.107f, -69.3f, -67.948f, -54.02f, -42.912f, -34.04f, -26.029f, -26.029f };
            Np = X.Length;
            verts = new CustomVertex.PositionColored[Np];
            for (int i = verts.Length, j = 0; j < i; j++)
            {
                float r = R[j];
                float x = X[j];
                ImpedanceCircle resC = GetReistiveCircle(boundaryCircle, r, 50);
                ImpedanceCircle reactiveCircle = GetReactiveCircle(boundaryCircle, x, 50);
                InterSectPoints ips = GetIntersectionPoints(resC, reactiveCircle);
                PointF crossing;
                if (x > 0)
                    crossing = ips.p1;
                else
                    crossing = ips.p2;
                verts[j] = new CustomVertex.PositionColored(crossing.X, crossing.Y, 0, this.TraceColor.ToArgb());
            }
        }

        /// <summary>
        /// Hands out the verts array itself; setting it replaces the array without changing Np.
        /// </summary>
        public CustomVertex.PositionColored[] CircularChartVerts
        {
            get
            {
                try
                {
                    return verts;
                }
                catch
                {
                    throw;
                }
            }
            set
            {
                verts = value;
            }
        }

        /// <summary>
        /// Sets the viewport to the host control's client area, a 45° perspective with near 0.1 and
        /// far 100, and a camera at z = -5 looking at the origin with +y up. The world transform
        /// scales by 0.8, further multiplied by the aspect ratio when the control is taller than
        /// wide so the circle still fits across; 400 × 800 gives 0.5 and a scale of 0.4. Admittance
        /// negates the x scale.
        /// </summary>
        protected virtual void ConfigD3dDevice(IRenderingSources rc)
        {
            Util.SetViewPort(rc.D3dDevice, rc.hostControl.ClientRectangle);
            aspectRatio = (float)rc.hostControl.ClientRectangle.Width / rc.hostControl.ClientRectangle.Height;
            rc.D3dDevice.Transform.Projection = Matrix.PerspectiveFovLH( Geometry.DegreeToRadian( 45.0f ), aspectRatio, 0.1f, 100.0f );
            rc.D3dDevice.RenderState.ZBufferEnable = true;
            rc.D3dDevice.RenderState.Lighting = false;
            rc.D3dDevice.RenderState.CullMode = Cull.None;
            rc.D3dDevice.RenderState.PointSize = 2;
            rc.D3dDevice.Transform.View = Matrix.LookAtLH( new Vector3( 0.0f, 0.0f, -5.0f ), new Vector3(), new Vector3( 0.0f, 1.0f, 0.0f ) );
            if (IsAdmittance)
            {
                if (aspectRatio < 1)
                {
                    rc.D3dDevice.Transform.World = Matrix.Scaling(-aspectRatio * 0.8f, aspectRatio * 0.8f, 1);
                }
                else
                {
                    rc.D3dDevice.Transform.World = Matrix.Scaling(-0.8f, 0.8f, 1);
                }
            }
            else
            {
                if (aspectRatio < 1)
                {
                    rc.D3dDevice.Transform.World = Matrix.Scaling(aspectRatio * 0.8f, aspectRatio * 0.8f, 1);
                }
                else
                {
                    rc.D3dDevice.Transform.World = Matrix.Scaling(0.8f, 0.8f, 1);
                }
            }
        }

        /// <summary>
        /// A line strip over Np vertices has Np - 1 segments, hence the primitive count.
        /// </summary>
        protected void DrawOuterCircue(IRenderingSources rc)
        {
            rc.D3dDevice.VertexFormat = (VertexFormats.Position | VertexFormats.Diffuse);
            rc.D3dDevice.DrawUserPrimitives(PrimitiveType.LineStrip, (boundaryCircle.Np - 1), this.boundaryCircle.Verts);
        }

        /// <summary>
        /// Draws polarCircles[5] as a filled triangle fan, then circles 0 to 4 as line strips, so
        /// the list must hold at least six circles; this class adds none.
        /// </summary>
        protected virtual void DrawPolarCircles(IRenderingSources rc)
        {
            rc.D3dDevice.VertexFormat = (VertexFormats.Position | VertexFormats.Diffuse);
            rc.D3dDevice.DrawUserPrimitives(PrimitiveType.TriangleFan, (this.polarCircles[5].Np) - 1, this.polarCircles[5].Verts);
            for (int i = 0; i < 5; i++)
            {
                ImpedanceCircle c = this.polarCircles[i];
                rc.D3dDevice.DrawUserPrimitives(PrimitiveType.LineStrip, (c.Np) - 1, c.Verts);
            }
        }

        /// <summary>
        /// Draws resistive, then inductive, then capacitive circles, each as a line strip of Np - 1
        /// segments taken from its own vertex array.
        /// </summary>
        protected virtual void DrawInnerCircles(IRenderingSources rc)
        {
            rc.D3dDevice.VertexFormat = (VertexFormats.Position | VertexFormats.Diffuse);
            foreach (ImpedanceCircle c in resistiveCircle)
            {
                rc.D3dDevice.DrawUserPrimitives(PrimitiveType.LineStrip, (c.Np) - 1, c.Verts);
            }

            // draw inductive circles, (+X)
            foreach (ImpedanceCircle c in inductiveCircles)
            {
                rc.D3dDevice.SetStreamSource(0, c.LineStrip_VB, 0);
                rc.D3dDevice.DrawUserPrimitives(PrimitiveType.LineStrip, (c.Np) - 1, c.Verts);
            }
            // draw capacitive circles, (-X)
            foreach (ImpedanceCircle c in capacitiveCircle)
            {
                rc.D3dDevice.SetStreamSource(0, c.LineStrip_VB, 0);
                rc.D3dDevice.DrawUserPrimitives(PrimitiveType.LineStrip, (c.Np) - 1, c.Verts);
            }
        }

        /// <summary>
        /// Doubles both parts, so a value of magnitude 1 lands on the radius-2 boundary: 0.5 + 0.5j
        /// maps to (1, 1).
        /// </summary>
        protected static void GetSinglSmithChartPoint(Trace hostTrace, float realData, float imagData, out float x, out float y)
        {
            x = realData * 2;
            y = imagData * 2;
        }

        /// <summary>
        /// If the point count changed, this call only reallocates verts (all zero) and returns; the
        /// next call with the same count fills it. Otherwise it refills the trace's StartIndex to
        /// StopIndex range, widened in the two cases below, then records lastStop and places the
        /// markers.
        /// </summary>
        public override void PopulateDataPoints(Trace hostTrace, List<float> realData, List<float> imagData, int np)
        {
            if (Np != np)
            {
                Np = np;
                verts = new CustomVertex.PositionColored[np];
            }
            else
            {
                int startIndex = hostTrace.TraceData.StartIndex;
                int endIndex = hostTrace.TraceData.StopIndex;
                int t = verts.Length;
                // A gap since the last call, with lastStop more than one below the new start,
                // pulls the start back so skipped points get filled: lastStop 10, start 15 and
                // stop 20 fills 10 to 20.
                if (lastStop < startIndex - 1)
                {
                    startIndex = lastStop;
                }
                else
                {
                    // A start below lastStop means the sweep wrapped, so the end is pushed to the
                    // array length to refresh the old tail: t = 100, lastStop 90 and start 0 fills
                    // 0 to 99.
                    if (startIndex < lastStop)
                    {
                        endIndex = t;
                    }
                }
                for (int i = startIndex; i <= endIndex; i++)
                {
                    // Stops at the last valid index, and abandons the update as soon as the front
                    // panel knob moves, leaving later vertices from the previous pass.
                    if ((i > (t - 1)) || (FrontPanel.IsKnobMoved == true))
                    {
                        break;
                    }
                    if (i < verts.Length)
                    {
                        float rd = realData[i];
                        float id = imagData[i];
                        float x, y;
                        GetSinglSmithChartPoint(hostTrace, rd, id, out x, out y);
                        verts[i] = new CustomVertex.PositionColored(x, y, 0, this.TraceColor.ToArgb());
                    }
                }
                // Stores the reported stop index rather than the widened end, so the next
                // comparison uses the trace's actual sweep position.
                lastStop = hostTrace.TraceData.StopIndex;
                TranslateGcMakerPoints(hostTrace);
            }
        }

        /// <summary>
        /// Same resize rule as the overload above, but once the count matches, the loop recomputes
        /// every vertex from index 0 and stops early only if the knob moves; lastStop comes from
        /// the proxy.
        /// </summary>
        public override void PopulateDataPoints(Trace hostTrace, List<float> realData, List<float> imagData, int np, TraceProxy proxy)
        {
            if (Np != np)
            {
                Np = np;
                verts = new CustomVertex.PositionColored[np];
            }
            else
            {
                int startIndex = proxy.StopIndex;
                int endIndex = proxy.StopIndex;
                int t = verts.Length;
                if (lastStop < startIndex - 1)
                {
                    startIndex = lastStop;
                }
                if (lastStop >= (t - 1))
                {
                    startIndex = 0;
                }
                for (int i = 0; i <= t; i++)
                {
                    if ((i > (t - 1)) || (FrontPanel.IsKnobMoved == true))
                    {
                        break;
                    }
                    if (i < verts.Length)
                    {
                        float rd = realData[i];
                        float id = imagData[i];
                        float x, y;
                        GetSinglSmithChartPoint(hostTrace, rd, id, out x, out y);
                        verts[i] = new CustomVertex.PositionColored(x, y, 0, this.TraceColor.ToArgb());
                    }
                }
                lastStop = proxy.StopIndex;
                TranslateGcMakerPoints(hostTrace);
            }
        }

        /// <summary>
        /// Places each indicator's x position and y value (the real and imaginary part of its point)
        /// on the chart as the trace's vertices are placed, into TranslatedGcPoints, keyed by
        /// consecutive GCIndicator values starting at G, in collection order.
        /// </summary>
        protected virtual void TranslateGcMakerPoints(Trace hostTrace)
        {
            MarkerController ctrl = hostTrace.CirularMarkerController;
            if (ctrl.GCIndicatorCollection != null)
            {
                GCIndicator idx = GCIndicator.G;
                foreach (IGCIndicator igc in ctrl.GCIndicatorCollection)
                {
                    float x0 = igc.IndicatorXPosition;
                    float y0 = igc.IndicatorYValue;
                    float x, y;
                    GetSinglSmithChartPoint(hostTrace, x0, y0, out x, out y);
                    // When TranslatedGcPoints is null the indicator is skipped and idx does not
                    // advance.
                    if (ctrl.TranslatedGcPoints != null)
                    {
                        ctrl.TranslatedGcPoints[idx] = new PointF(x, y);
                        idx++;
                    }
                }
            }
        }
    }
}
