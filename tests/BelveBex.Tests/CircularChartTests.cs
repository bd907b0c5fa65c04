/*
 * Renders Smith, admittance and polar charts and checks the primitives and texts recorded on each
 * trace's device, picking primitives out by their index in draw order. Chart sets a trace's graph
 * type and data and renders two frames. Centre then reads the chart's centre and radius off the
 * horizontal line, and every expected position is built from those two values, so the checks do
 * not depend on the window's size. Later tests add memory data, markers, gain-comparison
 * indicators and a second linear trace, and match readout strings exactly.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using AC_MiddleTierPublic;
using Microsoft.DirectX.Direct3D;
using Xunit;

namespace BelveBex.Tests
{
    /// <summary>
    /// Smith and admittance charts, the polar chart, their memory traces and markers. A Smith
    /// frame draws 5 resistance circles, 5 inductive and 5 capacitive arcs, the outer circle, the
    /// horizontal line, then the trace.
    /// </summary>
    public class CircularChartTests
    {
        // Reflection 0, 1 and 0.6 + 0.8j as real and imaginary parts.
        private static readonly float[] Re = { 0f, 1f, 0.6f }, Im = { 0f, 0f, 0.8f };

        /// <summary>
        /// Every geometry test goes through this helper, because a trace's primitives are only
        /// complete after both frames; the returned trace is what callers pass to b.Device.
        /// </summary>
        private static ITrace Chart(Bench b, MTEnum.GraphTypeEnum type, FinalData data)
        {
            ITrace trace = b.Trace();
            trace.CurrentGraphType = type;
            trace.TraceData = data;
            // The first frame sizes the vertex buffers, the second fills them.
            b.Frame();
            b.Frame();
            return trace;
        }

        private static FinalData Gamma()
        {
            // The third point has magnitude 1, since 0.36 + 0.64 = 1 under the root, so it lies on
            // the outer circle like reflection 1; reflection 0 sits at the centre.
            return Bench.Data(3, i => Re[i], i => Im[i]);
        }

        private static float Distance(PointF a, PointF b)
        {
            return (float)Math.Sqrt((a.X - b.X) * (a.X - b.X) + (a.Y - b.Y) * (a.Y - b.Y));
        }

        private static void Near(PointF expected, PointF actual)
        {
            // A half-pixel radius absorbs rounding in the drawn vertices, and the message prints
            // both points so a failure shows how far off it was.
            Assert.True(Distance(expected, actual) < 0.5f, "expected " + expected + ", got " + actual);
        }

        /// <summary>Chart centre and radius on screen, from the horizontal line across the chart.</summary>
        private static PointF Centre(DrawnPrimitive line, out float radius)
        {
            // The first point is taken as the right end, so half the span is the radius and the
            // centre lies one radius to its left; ends at x 500 and 100 give radius 200 and centre
            // x 300, at the line's own height.
            radius = (line.Points[0].X - line.Points[1].X) / 2;
            return new PointF(line.Points[0].X - radius, line.Points[0].Y);
        }

        [Fact]
        public void SmithChartDrawsItsCirclesAndPutsTheReflectionOnThem()
        {
            Bench.Run(b =>
            {
                ITrace trace = Chart(b, MTEnum.GraphTypeEnum.SmithChart, Gamma());
                List<DrawnPrimitive> p = b.Device(trace).Primitives;
                float r;
                // Primitive 16 is the horizontal line; edge is the screen point for reflection 1,
                // the right end of that line.
                PointF c = Centre(p[16], out r);
                PointF edge = new PointF(c.X + r, c.Y);
                // Primitive 15 is the outer circle; a precision of 0 compares distances rounded to
                // whole pixels.
                Assert.All(p[15].Points, q => Assert.Equal(r, Distance(q, c), 0));
                // The R = 50 circle has half the radius and passes through the centre.
                Assert.All(p[2].Points, q => Assert.Equal(r / 2, Distance(q, new PointF(c.X + r / 2, c.Y)), 0));
                // All five resistance circles touch (1, 0).
                Assert.All(p.Take(5), circle => Assert.Equal(edge.X, circle.Points.Max(q => q.X), 0));
                // Each reactance arc runs from (1, 0) to where it meets the outer circle, inside it.
                for (int i = 5; i < 15; i++)
                {
                    // Primitives 5 to 9, the inductive arcs, start at the edge, while 10 to 14,
                    // the capacitive arcs, run the other way and end there; the opposite end of
                    // each is the one checked against the outer circle.
                    PointF[] arc = p[i].Points;
                    Near(edge, i < 10 ? arc.First() : arc.Last());
                    Assert.Equal(r, Distance(i < 10 ? arc.Last() : arc.First(), c), 0);
                    // The half-pixel allowance lets vertices lying on the outer circle itself
                    // pass.
                    Assert.All(arc, q => Assert.True(Distance(q, c) < r + 0.5f));
                }
                // X = +50 and -50 meet the outer circle at +j and -j.
                Near(new PointF(c.X, c.Y - r), p[7].Points.Last());
                Near(new PointF(c.X, c.Y + r), p[12].Points.First());

                // Primitive 17 is the trace, one vertex per data point in Gamma's order.
                PointF[] locus = p[17].Points;
                Assert.Equal(trace.Color.ToArgb(), p[17].Colors[0].ToArgb());
                Near(c, locus[0]);
                Near(edge, locus[1]);
                // Screen y grows downwards, so the imaginary part 0.8 moves the point up by 0.8 r
                // and the real part 0.6 moves it right by 0.6 r; with r 200 and centre (300, 300)
                // that is (420, 140).
                Near(new PointF(c.X + 0.6f * r, c.Y - 0.8f * r), locus[2]);
            });
        }

        [Fact]
        public void AdmittanceChartDrawsTheSmithGridMirrored()
        {
            Bench.Run(b =>
            {
                ITrace trace = Chart(b, MTEnum.GraphTypeEnum.SmithChart, Gamma());
                // Only the seventeen grid primitives are kept, leaving out the trace at index 17.
                List<DrawnPrimitive> smith = b.Device(trace).Primitives.Take(17).ToList();
                float r;
                PointF c = Centre(smith[16], out r);
                // The switch to admittance is rendered with a single frame before its primitives
                // are read.
                trace.CurrentGraphType = MTEnum.GraphTypeEnum.AdmittanceChart;
                b.Frame();
                List<DrawnPrimitive> admittance = b.Device(trace).Primitives;
                for (int i = 0; i < smith.Count; i++)
                    for (int j = 0; j < smith[i].Points.Length; j++)
                        Near(new PointF(2 * c.X - smith[i].Points[j].X, smith[i].Points[j].Y), admittance[i].Points[j]);
            });
        }

        [Fact]
        public void PolarChartDrawsRingsAndSpokesAndPutsMagnitudeAtRadiusAndAngle()
        {
            Bench.Run(b =>
            {
                // Log magnitude (dB) and angle (degrees); the scale is 10 dB a division, the
                // outer ring at 0 dB and the centre five divisions below.
                float[] dB = { 0f, -25f, -60f }, degrees = { 0f, 90f, 45f };
                ITrace trace = Chart(b, MTEnum.GraphTypeEnum.PolarLogMag, Bench.Data(3, i => dB[i], i => degrees[i]));
                List<DrawnPrimitive> p = b.Device(trace).Primitives;
                float r;
                // Primitive 9 is the horizontal line, from which centre and radius come as on the
                // Smith chart.
                PointF c = Centre(p[9], out r);
                // Two diagonals, the filled centre, five rings, the outer circle, horizontal and vertical.
                Near(new PointF(c.X - 0.707f * r, c.Y - 0.707f * r), p[0].Points[0]);
                Near(new PointF(c.X + 0.707f * r, c.Y - 0.707f * r), p[1].Points[0]);
                for (int ring = 0; ring < 5; ring++)
                    Assert.All(p[3 + ring].Points, q => Assert.Equal(r * (1 - 0.2f * ring), Distance(q, c), 0));
                Near(new PointF(c.X, c.Y - r), p[10].Points[0]);
                Near(new PointF(c.X, c.Y + r), p[10].Points[1]);

                PointF[] locus = p[11].Points;
                // 0 dB at 0 degrees lands on the outer ring at the right; -25 dB is two and a half
                // of the five divisions down, radius r/2, straight up at 90 degrees; -60 dB is
                // below the centre's -50 dB and is expected at the centre itself.
                Near(new PointF(c.X + r, c.Y), locus[0]);
                Near(new PointF(c.X, c.Y - r / 2), locus[1]);
                Near(c, locus[2]);
            });
        }

        [Fact]
        public void MemoryTraceOnSmithChartDrawsMemoryDataInMemoryColour()
        {
            Bench.Run(b =>
            {
                // Memory view, memory colour and memory data go on the bench's trace before Chart,
                // which returns that same trace with the data added.
                ITrace trace = b.Trace();
                trace.CurrentGraphType = MTEnum.GraphTypeEnum.SmithChart;
                trace.TraceView = MTEnum.ViewTraceEnum.DataPlusMemory;
                trace.MemoryTraceColor = Color.Magenta;
                // The memory is Gamma with the real part negated, so its second point is
                // reflection -1 at the left edge and its third is -0.6 + 0.8j.
                trace.TraceMemory = Bench.Data(3, i => -Re[i], i => Im[i]);
                ITrace same = Chart(b, MTEnum.GraphTypeEnum.SmithChart, Gamma());
                List<DrawnPrimitive> p = b.Device(same).Primitives;
                float r;
                PointF c = Centre(p[16], out r);
                // Single requires exactly one magenta primitive, so the memory is drawn once and
                // in the memory colour, not the trace colour.
                PointF[] memory = p.Single(q => q.Colors[0].ToArgb() == Color.Magenta.ToArgb()).Points;
                Near(new PointF(c.X - r, c.Y), memory[1]);
                Near(new PointF(c.X - 0.6f * r, c.Y - 0.8f * r), memory[2]);
            });
        }

        [Fact]
        public void SmithTraceShowingDataPlusMemoryWithoutMemoryStillDrawsItsData()
        {
            Bench.Run(b =>
            {
                // The view asks for memory, but no memory data is ever set; a three-vertex
                // primitive in the trace colour shows the data is drawn anyway.
                b.Trace().TraceView = MTEnum.ViewTraceEnum.DataPlusMemory;
                ITrace trace = Chart(b, MTEnum.GraphTypeEnum.SmithChart, Gamma());
                Assert.Contains(b.Device(trace).Primitives, p => p.Points.Length == 3 && p.Colors[0].ToArgb() == trace.Color.ToArgb());
            });
        }

        [Fact]
        public void MarkerOnSmithTraceDrawsItsTagAtItsDataPoint()
        {
            Bench.Run(b =>
            {
                // Marker 1 on point 2; marker 2 one past the last point has no vertex to sit on.
                b.Trace().MarkerCollection = new Markers { new Marker(0, 2f), new Marker(1, 3f) };
                ITrace trace = Chart(b, MTEnum.GraphTypeEnum.SmithChart, Gamma());
                Device device = b.Device(trace);
                // Point 2 of the trace is reflection 0.6 + 0.8j, on the outer circle.
                PointF point = device.Primitives[17].Points[2];
                // The tip line drops from the point to the tag, which is centred above it.
                Assert.Contains(device.Primitives, q => q.Points.Length == 2 && Distance(q.Points[0], point) < 0.5f);
                // Tags are told apart from other texts by the trace colour and a single character;
                // Single then shows that the marker past the last point draws no tag.
                var tags = device.Texts.Where(t => t.Color.ToArgb() == trace.Color.ToArgb() && t.Text.Length == 1).ToList();
                DrawnText tag = Assert.Single(tags);
                Assert.Equal("1", tag.Text);
                // The tag's horizontal centre must lie within a pixel of the point and its bottom
                // edge above it, since smaller y is higher on screen.
                Assert.InRange(tag.Rect.X + tag.Rect.Width / 2f, point.X - 1, point.X + 1);
                Assert.True(tag.Rect.Bottom < point.Y);
            });
        }

        /// <summary>Eleven points from 0 to 0.4 + j0.8 on a Smith chart, the middle one 0.2 + j0.4.</summary>
        private static FinalData Line11()
        {
            // Point i has real part i / 25 and imaginary part 0.08 i, so point 10, the last, is
            // 0.4 + j0.8.
            return Bench.Data(11, i => i / 25f, i => i * 0.08f);
        }

        [Fact]
        public void MarkerReadoutOnSmithChartGivesTheRealAndImaginaryPart()
        {
            Bench.Run(b =>
            {
                // The marker collection wraps the data that the trace then draws, taken back
                // through its Data property, so marker 1 moved to point 5 reads 0.2 + j0.4.
                var markers = new MarkerCollection(Line11()) { Format = MTEnum.GraphTypeEnum.SmithChart };
                markers[MTEnum.MarkerEnum.Mkr1].IsOn = true;
                markers.UpdateMarkerInfo(MTEnum.MarkerEnum.Mkr1, 5);
                b.Trace().MarkerCollection = markers;
                ITrace trace = Chart(b, MTEnum.GraphTypeEnum.SmithChart, markers.Data as FinalData);
                // The readout is matched exactly: marker name, point index, two spaces, then real
                // and imaginary parts to three decimals.
                Assert.Contains(b.Device(trace).Texts, t => t.Text == "Mkr1 5  0.200 + j0.400");
            });
        }

        [Fact]
        public void GcIndicatorsOnSmithChartStandOnTheirPoints()
        {
            Bench.Run(b =>
            {
                // Both indicators and their readouts are switched on, with reference point 5, and
                // the trace draws the collection's own data.
                var gc = new GcIndicatorCollection(Line11()) { ReferencePoint = 5, Format = MTEnum.GraphTypeEnum.SmithChart };
                gc[MTEnum.GCIndicator.G].IsOn = gc[MTEnum.GCIndicator.C].IsOn = true;
                gc[MTEnum.GCIndicator.G].IsReadoutStringOn = gc[MTEnum.GCIndicator.C].IsReadoutStringOn = true;
                b.Trace().GainComparsionIndicatorCollection = gc;
                ITrace trace = Chart(b, MTEnum.GraphTypeEnum.SmithChart, gc.Data as FinalData);
                Device device = b.Device(trace);
                PointF[] locus = device.Primitives[17].Points;
                // Each triangle stands above its point, the apex at the bottom.
                PointF[] apexes = device.Primitives.Where(q => q.Kind == PrimitiveType.TriangleList).Select(q => q.Points.OrderBy(p => p.Y).Last()).ToArray();
                // G is expected on point 5 and C on point 10, the last point.
                Assert.Contains(apexes, a => Distance(a, locus[5]) < 0.5f);
                Assert.Contains(apexes, a => Distance(a, locus[10]) < 0.5f);
                // Readouts are picked out by the ": " they contain and must appear in this order,
                // G before C, each with its point's value to three decimals.
                Assert.Equal(new[] { "G: 5, 0.200 + j0.400", "C: 10, 0.400 + j0.800" }, device.Texts.Where(t => t.Text != null && t.Text.Contains(": ")).Select(t => t.Text));
            });
        }

        [Fact]
        public void SmithAndLinearTracesInOneWindowShareTheLinearGridOnce()
        {
            Bench.Run(b =>
            {
                // Trace2 is set as the largest trace number before it is fetched and given
                // log-magnitude data of 0, -10 and -20.
                b.Channel.LargestTraceNumber = MTEnum.TraceEnum.Trace2;
                ITrace linear = b.Trace(MTEnum.TraceEnum.Trace2);
                linear.CurrentGraphType = MTEnum.GraphTypeEnum.LogMag;
                linear.TraceData = Bench.Data(3, i => -10f * i);
                ITrace smith = Chart(b, MTEnum.GraphTypeEnum.SmithChart, Gamma());
                Device device = b.Device(smith);
                // Both traces draw on one device, so the texts read below come from a single
                // window.
                Assert.Same(device, b.Device(linear));
                // Each of these labels appearing exactly once shows the linear grid is drawn once,
                // not once per trace.
                Assert.Single(device.Texts, t => t.Text == "-50");
                Assert.Single(device.Texts, t => t.Text == "-.2");

                linear.CurrentGraphType = MTEnum.GraphTypeEnum.SmithChart;
                b.Frame();
                // Once both traces are Smith charts, the next frame no longer carries the linear
                // label -50.
                Assert.DoesNotContain(device.Texts, t => t.Text == "-50");
            });
        }

        /// <summary>Test double: the markers a host hands a trace, without bandwidth or statistics.</summary>
        private sealed class Markers : List<IMarker>, IMarkerCollection, IStatisticInfo
        {
            public Color MarkerColor => Color.Cyan;
            public IMarkerSearchRange SearchRange => null;
            public IStatisticInfo StatisticInfo => this;
            public bool IsStatisticDisplay => false;
            public IStatisticReadout StatisticReadout => null;
            /// <summary>
            /// Does nothing, so markers keep the points given to their constructors.
            /// </summary>
            public void UpdateMarkerInfo(MTEnum.MarkerEnum markerNum, float dataPointValue) { }
        }

        /// <summary>
        /// A marker that is always on and drawn, never active, and serves as its own bandwidth and
        /// notch parameters, all zero with bandwidth display off.
        /// </summary>
        private sealed class Marker : IMarker, IBandwidthNotchParameters
        {
            /// <summary>
            /// The number is cast straight to the marker enum; the tag test expects number 0 to be
            /// labelled "1".
            /// </summary>
            public Marker(int number, float point) { MarkerNum = (MTEnum.MarkerEnum)number; MarkerDataPointValue = point; }
            public bool DrawMkr => true;
            public bool IsActive => false;
            public bool IsOn => true;
            public MTEnum.MarkerEnum MarkerNum { get; }
            public float MarkerDataPointValue { get; }
            public float UpperMarkerValue => 0f;
            public float LowerMarkerValue => 0f;
            public IMarkerDisplayInfo MarkerDisplayInfo => null;
            public IBandwidthNotchParameters BandwidthParameters => this;
            public IBandwidthNotchParameters NotchParameters => this;
            public bool IsBandwidthDisplay => false;
            public float CenterDataPointValue => 0f;
            public float LowerCutOffPositionPointValue => 0f;
            public float HigherCutOffPositionPointValue => 0f;
            public IBandwidthNotchParameterDisplayInfo BandwidthReadout => null;
        }
    }
}
