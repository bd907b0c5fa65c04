using System;
using System.Collections.Generic;
using Microsoft.DirectX.Direct3DX;
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX;
using System.Drawing;
using CenterSpace.NMath.Core;

namespace BelveBex
{
    /// <summary>
    /// Represents where the circle intersects with the adjacent one
    /// </summary>
    public class InterSectPoints
    {
        /// <summary>
        /// p1 and p2 are the two solutions from GetIntersectionPoints. When the circles touch at a
        /// single point, they are equal.
        /// </summary>
        public PointF p1 = new PointF();
        public PointF p2 = new PointF();
    }
    /// <summary>
    /// Represents an individual impedance circle. The Smith Chart contains two lists of these.
    /// </summary>
    public class ImpedanceCircle
    {
        /// <summary>
        ///  when we cannot generate a complete circle, we will have to generate arc segments, 
        /// we need to know the adjacent circle in order to find the intersection points
        /// </summary>
        private ImpedanceCircle adjacentCircle;
        /// <summary>
        /// DirectX vertices to describe the circle
        /// </summary>
        public Microsoft.DirectX.Direct3D.CustomVertex.PositionColored[] Verts
        {
            get { return verts; }
            set { verts = value; }
        }
        Microsoft.DirectX.Direct3D.CustomVertex.PositionColored[] verts;
        /// <summary>
        /// number of points where the circle was sampled when it was generated
        /// </summary>
        public int Np
        {
            get { return np; }
            set { np = value; }
        }
        /// <summary>
        /// Sets the vertex count for full circles and the step count for arcs. PopulateVertexBuffer
        /// overwrites it with the arc point count.
        /// </summary>
        protected int np = 80;
        /// <summary>
        /// The radius of the circle, always returned as an absolute value.
        /// </summary>
        public float Radius
        {
            // Radius can be stored negative, but it is always read back as its absolute value.
            // Code that reads the field radius directly sees the sign.
            get { return NMathFunctions.Abs(radius); }
            set { radius = value; }
        }
        float radius;
        /// <summary>
        /// The center of the circle, can be used to compute shift.
        /// </summary>
        public PointF Center
        {
            get { return center; }
            set { center = value; }
        }
        PointF center;
        public Device Device
        {
            get { return device; }
            set { device = value; }
        }
        Device device;
        public VertexBuffer LineStrip_VB
        {
            get { return lineStrip_VB; }
            set { lineStrip_VB = value; }
        }
        VertexBuffer lineStrip_VB;
        /// <summary>
        /// Color of the circle, it is constant for a circle.
        /// </summary>
        public System.Drawing.Color Color
        {
            get { return color; }
            set { color = value; }
        }
        System.Drawing.Color color;

        private delegate void GeneratePointsDelegate();
        GeneratePointsDelegate doGeneratePoints;

        InterSectPoints cip = new InterSectPoints();
        /// <summary>
        /// Circle is the capacitive circle containing the top of the chart
        /// </summary>
        public InterSectPoints CapacitiveCircleIntersectPoints
        {
            get { return cip; }
            set { cip = value; }
        }
        InterSectPoints rip = new InterSectPoints();
        /// <summary>
        /// Circle is the reactive circle containing the bottom of the chart
        /// </summary>
        public InterSectPoints ReactiveCircleIntersectPoints
        {
            get { return rip; }
            set { rip = value; }
        }
        // Prevent instantiation except through special constructors
        internal ImpedanceCircle()
        { }

        /// <summary>
        /// Builds an arc from the radius and centre of targetCircle, cropped where it meets
        /// adjacentCircle. A centre with Y &gt; 0 takes the reactive path; all others take the
        /// capacitive path. The intersection code throws InvalidOperationException if the two
        /// circles do not cross. Colour is left at its default, but the arc vertices are always
        /// drawn gray.
        /// </summary>
        internal ImpedanceCircle(Device device, ImpedanceCircle targetCircle, ImpedanceCircle adjacentCircle)
        {
            this.adjacentCircle = adjacentCircle;
            this.Device = device;
            this.Radius = targetCircle.Radius;
            this.Center = targetCircle.Center;
            if (targetCircle.Center.Y > 0.0f)
            {
                GenerateReactiveArcPoints();
            }
            else
            {
                GenerateCapacitiveArcPoints();
            }
        }

        internal ImpedanceCircle(Device device, float radius, PointF center, Color color)
        {
            this.Color = color;
            this.Device = device;
            this.Radius = radius;
            this.Center = center;
            // The delegate must be set before CreateCircleVertexBuffer runs, because that method
            // calls it to fill the vertices.
            doGeneratePoints = new GeneratePointsDelegate(()
                => this.GeneratePoints()
                );

            CreateCircleVertexBuffer();
        }

        /// <summary>
        /// This constructor creates no device and no vertex buffer, so a circle built this way
        /// cannot be drawn until those are supplied.
        /// </summary>
        internal ImpedanceCircle(float radius, PointF center, Color color)
        {
          
            this.Color = color;

            this.Radius = radius;

            this.Center = center;
        }

        protected void CreateCircleVertexBuffer()
        {
            // The buffer is allocated in the default pool. It holds exactly np vertices, so np has
            // to be final before this call.
            lineStrip_VB = new VertexBuffer(typeof(CustomVertex.PositionColored),
                                                  np, device,
                                                  Usage.Dynamic | Usage.WriteOnly,
                                                  CustomVertex.PositionColored.Format, Pool.Default);
            verts = new Microsoft.DirectX.Direct3D.CustomVertex.PositionColored[np];
            doGeneratePoints();  //Calculate X and Y.
            lineStrip_VB.SetData(verts, 0, 0);
        }

        protected virtual void GeneratePoints()
        {
            // Calculate the angle between the verticies.  Verticies are evenly spaced 2 * PI / (the number of verticies).
            float theta = (float)(2 * NMathFunctions.PI) / np;

            for (int i = 0; i < np; i++)
            {
                // Convert from polar coorinates (radius and angle) to cartesian (x,y).
                verts[i].Position = new Vector3(this.Center.X + Radius * (float)NMathFunctions.Sin(i * theta),
                                                this.Center.Y + Radius * (float)NMathFunctions.Cos(i * theta),
                                                0f);
                verts[i].Color = this.Color.ToArgb();
            }
            // Close the circle.
            verts[0].Position = this.verts[np - 1].Position;
            verts[0].Color = this.Color.ToArgb();
        }

        /// <summary>
        /// Generates points for the Y>0 half circle and any additional arc segments 
        /// when the circle is cropped by an adjacent circle. Note that arc segments do
        /// not have to be near to either end of the circle.
        /// </summary>
        protected void GenerateReactiveArcPoints()
        {
            // p1 of the intersection is used as the arc end for the reactive (upper) circle.
            InterSectPoints pipts = GetIntersectionPoints(adjacentCircle, this);
            this.ReactiveCircleIntersectPoints = pipts;
            PointF p1 = pipts.p1, p2 = pipts.p2;

            float y;
            y = p1.Y;
            float delta = y;
            float offset = 90.0f;
            double alpha_1 = 0.0;
            if (y < Center.Y)
            {
                delta = Center.Y - y;
                offset = 00f;
                // The angle is measured in degrees from the top of the circle down to the
                // intersection height. For example, delta = Radius/2 gives acos(0.5) = 60 degrees.
                alpha_1 = NMathFunctions.Acos(delta / Radius) / NMathFunctions.PI * 180.0 + offset;
            }
            else
            {
                // compute the angle
                delta = y - Center.Y;
                double tempAlpha = NMathFunctions.Acos(delta / Radius) / NMathFunctions.PI * 180.0;
                // When the intersection lies above the centre, the angle becomes 180 minus the
                // acos result. For example, acos = 60 degrees gives an arc of 120 degrees.
                alpha_1 = 90.0f - (float)tempAlpha + 90.0f;
            }
            // the angle in radians
            float theta1 = (float)(alpha_1 * NMathFunctions.PI / 180.0);
            // delta angle
            float dTheta1 = theta1 / np;
            List<PointF> arcPoints = new List<PointF>();
            // draw from theta -- 0
            float offseta = (float)NMathFunctions.PI;
            // The arc starts at π, the bottom of the circle in this sin/cos convention, and sweeps
            // through theta1 in np steps.
            CalculateArcSegmentPoints(dTheta1, arcPoints, offseta);
            PopulateVertexBuffer(arcPoints);
        }
        /// <summary>
        /// Generates points for the Y<0 half circle and any additional arc segments 
        /// when the circle is cropped by an adjacent circle. Note that arc segments do
        /// not have to be near to either end of the circle.
        /// </summary>
        protected void GenerateCapacitiveArcPoints()
        {
            // get intersection points first
            InterSectPoints pipts = GetIntersectionPoints(adjacentCircle, this);

            CapacitiveCircleIntersectPoints = pipts;
            PointF p1 = pipts.p1, p2 = pipts.p2;
            float y;
            // p2 is used as the arc end for the capacitive (lower) circle.
            y = p2.Y;
            double delta = y;
            double alpha = 0.0;
            if (y < Center.Y)
            {
                delta = NMathFunctions.Abs(y - Center.Y);
                // This uses the raw radius field, unlike the reactive path, which uses the
                // absolute-value Radius.
                alpha = NMathFunctions.Acos(delta / radius) / NMathFunctions.PI * 180.0;
                alpha = 180 - alpha;
            }
            else
            {
                // compute the angle
                delta = NMathFunctions.Abs(Center.Y - y);
                double tempAlpha = NMathFunctions.Acos(delta / radius) / NMathFunctions.PI * 180.0;
                alpha = (float)tempAlpha;
            }
            // the angle in radians
            float theta1 = (float)(alpha * NMathFunctions.PI / 180.0);
            // delta angle
            float dTheta1 = theta1 / np;
            List<PointF> arcPoints = new List<PointF>();
            // compute the starting angle offset
            float offset = 2 * (float)NMathFunctions.PI - theta1;

            CalculateArcSegmentPoints(dTheta1, arcPoints, offset);
            PopulateVertexBuffer(arcPoints);
        }

        /// <summary>
        /// Np is reset to the arc point count before allocation, so the buffer and the array match
        /// the list exactly.
        /// </summary>
        private void PopulateVertexBuffer(List<PointF> arcPoints)
        {
            Np = arcPoints.Count;
            lineStrip_VB = new VertexBuffer(typeof(CustomVertex.PositionColored),
                                                  np, device,
                                                  Usage.Dynamic | Usage.WriteOnly,
                                                  CustomVertex.PositionColored.Format, Pool.Default);
            verts = new Microsoft.DirectX.Direct3D.CustomVertex.PositionColored[np];
            int i = 0;

            foreach (PointF p in arcPoints)
            {
                verts[i].Position = new Vector3(p.X, p.Y, 0f);
                verts[i].Color = Color.Gray.ToArgb();
                ++i;
            }
            lineStrip_VB.SetData(verts, 0, 0);
        }

        private void CalculateArcSegmentPoints(float delta, List<PointF> arcPoints, 
            float offset)
        {
            // The loop runs np + 1 times (i <= np), so the sweep includes both end angles. For
            // example, np = 80 gives 81 points.
            for (int i = 0; i <= np; ++i)
            {

                float xx, yy;

                xx = Center.X + Radius * (float)NMathFunctions.Sin(offset + i * delta);
                yy = Center.Y + Radius * (float)NMathFunctions.Cos(offset + i * delta);
                arcPoints.Add(new PointF(xx, yy));
            }
        }

        /// <summary>
        /// This is standard two-circle intersection. a is the distance from circle1's centre along
        /// the line of centres to the chord, and e is half the chord length. Coincident centres (d
        /// = 0) with equal radii pass both checks and then divide by zero.
        /// </summary>
        protected InterSectPoints GetIntersectionPoints(ImpedanceCircle circle1, ImpedanceCircle circle2)
        {
            double a, b, c, d, e, x, y, f, g;
            b = circle2.Center.X - circle1.Center.X;
            c = circle2.Center.Y - circle1.Center.Y;
            d = NMathFunctions.Sqrt(c * c + b * b);

            if (d > circle1.Radius + circle2.Radius)
            {
                throw new System.InvalidOperationException("no solution. circles do not intersect");
            }
            if (d < NMathFunctions.Abs(circle1.Radius - circle2.Radius))
            {
                throw new System.InvalidOperationException("no solution. one circle is contained in the other ");
            }
            // Example: centres 2 apart on the X axis, both radii 2. Then a = 1, e = √3, and the
            // points are (1, ±√3) relative to circle1.
            a = ((circle1.Radius * circle1.Radius) - (circle2.Radius * circle2.Radius) + (d * d)) / (2 * d);
            x = circle1.Center.X + b * a / d;
            y = circle1.Center.Y + c * a / d;
            e = NMathFunctions.Sqrt((circle1.Radius * circle1.Radius) - (a * a));
            f = -c * (e / d);
            g = b * (e / d);
            InterSectPoints ip = new InterSectPoints();
            ip.p1.X = (float)(x + f);
            ip.p2.X = (float)(x - f);
            ip.p1.Y = (float)(y + g);
            ip.p2.Y = (float)(y - g);
            return ip;
        }
    }


}
