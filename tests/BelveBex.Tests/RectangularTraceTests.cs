/*
 * Tests that a shown display draws rectangular traces where the scale puts them. The cases cover
 * LogMag, phase, frequency sweeps, decimated traces, memory views and dual grids. Each test sets
 * trace or channel properties, calls Bench.Frame and reads the recorded primitives and texts back
 * from the trace's Device. Grid and Line turn division numbers into screen y against the trace's
 * reference rectangle, and Strips, CursorTicks and Labels pick out trace lines, cursor ticks and
 * left-margin labels. Mouse replays pointer events on the host control by reflection, to drag the
 * reference position.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AC_MiddleTierPublic;
using Microsoft.DirectX.Direct3D;
using Xunit;
using G = AC_MiddleTierPublic.MTEnum.GraphTypeEnum;
using V = AC_MiddleTierPublic.MTEnum.ViewTraceEnum;

namespace BelveBex.Tests
{
    /// <summary>Rectangular traces as a shown display draws them.</summary>
    public class RectangularTraceTests
    {
        private static Rectangle Grid(ITrace t)
        {
            // Every position check in this class is measured against this rectangle, read back
            // after a Frame.
            return ((Trace)t).RenderingResources.RectCalculator.GetTraceDrawReferenceRectangle();
        }

        private static float Line(Rectangle g, int division, int divisions = 10)
        {
            // Screen y of a division line counted from the top: with 10 divisions, division 5 is
            // the vertical middle of g.
            return g.Top + division * g.Height / (float)divisions;
        }

        private static DrawnPrimitive[] Strips(Bench b, ITrace t)
        {
            // More than five points excludes two-point ticks and five-point boxes, leaving the
            // trace polylines.
            return b.Device(t).Primitives.Where(p => p.Kind == PrimitiveType.LineStrip && !p.FromLine && p.Points.Length > 5).ToArray();
        }

        private static DrawnPrimitive[] CursorTicks(Bench b, ITrace t)
        {
            return b.Device(t).Primitives.Where(p => p.FromLine && p.Points.Length == 2).ToArray();
        }

        private static string[] Labels(Bench b, ITrace t)
        {
            // Labels are texts ending at or left of x 65, sorted top to bottom, so index 0 is the
            // top division.
            return b.Device(t).Texts.Where(x => x.Rect.Right <= 65).OrderBy(x => x.Rect.Y).Select(x => x.Text).ToArray();
        }

        /// <summary>Horizontal grid lines drawn inside rectangle g.</summary>
        private static int HorizontalLines(Bench b, ITrace t, Rectangle g)
        {
            // Only the first segment is tested for being horizontal. Even-indexed points are
            // segment starts, so each segment starting within half a pixel of g counts once.
            return b.Device(t).Primitives.Where(p => p.Kind == PrimitiveType.LineList && p.Points[0].Y == p.Points[1].Y)
                .Sum(p => p.Points.Where((q, i) => i % 2 == 0 && q.Y >= g.Top - 0.5 && q.Y <= g.Bottom + 0.5).Count());
        }

        private static void Near(double expected, double actual, double tolerance = 0.6)
        {
            Assert.InRange(actual, expected - tolerance, expected + tolerance);
        }

        /// <summary>A mouse event on the trace window at client point (x, y), as Windows raises it.</summary>
        private static void Mouse(ITrace t, string name, float x, float y)
        {
            Control window = ((Trace)t).RenderingResources.hostControl;
            // x is truncated and y rounded, so a y that falls half a pixel past a line rounds to
            // the next whole pixel.
            Point p = new Point((int)x, (int)Math.Round(y));
            Cursor.Position = window.PointToScreen(p);
            // name is appended to "On", so it must be the full handler suffix such as "MouseDown";
            // the event goes to the host's first child control.
            typeof(Control).GetMethod("On" + name, BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(window.Controls[0], new object[] { new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0) });
        }

        [Fact]
        public void PointsLandWhereTheScalePutsThemInLogMagAndPhase()
        {
            Bench.Run(b =>
            {
                ITrace t = b.Trace();
                t.SetGraphType(G.LogMag, Bench.Data(201, i => -i / 10f));
                b.Frame();
                Rectangle g = Grid(t);
                PointF[] points = Assert.Single(Strips(b, t)).Points;
                Assert.Equal(201, points.Length);
                for (int i = 0; i < 201; i++)
                {
                    // 201 points span the width in 200 steps, so point 0 lands on the left edge
                    // and point 200 on the right.
                    Near(g.Left + i * g.Width / 200f, points[i].X);
                    // At 10 dB per division with 0 dB on the middle line, point 100 (-10 dB) lands
                    // one division below the middle.
                    Near(Line(g, 5) + i / 100f * g.Height / 10f, points[i].Y);
                }
                Near(g.Left, points[0].X);
                Near(g.Right, points[200].X);

                t.SetGraphType(G.Phase, Bench.Data(201, i => 90f));
                t.ScalePerDivision = 45;
                b.Frame();
                Assert.All(Assert.Single(Strips(b, t)).Points, p => Near(Line(g, 3), p.Y));
            });
        }

        [Fact]
        public void FrequencySweepPlacesPointsByFrequencyAndKeepsTheView()
        {
            Bench.Run(b =>
            {
                // Frequencies grow as i², so x follows frequency, not index: point 10 lies
                // 100e6/400e6 = a quarter of the way across.
                double[] f = Enumerable.Range(0, 21).Select(i => 1e9 + i * i * 1e6).ToArray();
                b.Channel.SegSweepType = MTEnum.SegSweepType.Frequency;
                b.Channel.FrequencyList = f.ToList();
                // The index list covers all 21 frequencies in order and ends with -1, as in the
                // other frequency tests.
                b.Channel.FrequencyIndexes = Enumerable.Range(0, 21).Concat(new[] { -1 }).ToList();
                ITrace t = b.Trace();
                t.CurrentGraphType = G.LogMag;
                t.TraceMemory = Bench.Data(21, i => -30f);
                t.TraceData = Bench.Data(21, i => 0f);
                t.TraceView = V.MemoryOnly;
                b.Frame();
                Rectangle g = Grid(t);
                DrawnPrimitive memory = Assert.Single(Strips(b, t));
                Assert.Equal(t.MemoryTraceColor.ToArgb(), memory.Colors[0].ToArgb());
                for (int i = 0; i < 21; i++)
                    Near(g.Left + (f[i] - f[0]) * g.Width / (f[20] - f[0]), memory.Points[i].X, 1);

                t.TraceView = V.DataOnly;
                b.Frame();
                Assert.Equal(t.Color.ToArgb(), Assert.Single(Strips(b, t)).Colors[0].ToArgb());
                // After the switch to data view, the single cursor tick is centred on the grid's
                // right edge.
                Near(g.Right, Assert.Single(CursorTicks(b, t)).Points.Average(p => p.X));
            });
        }

        [Fact]
        public void FrequencySweepDrawsANaNSampleAtZeroOnLaterSweepsToo()
        {
            Bench.Run(b =>
            {
                b.Channel.SegSweepType = MTEnum.SegSweepType.Frequency;
                b.Channel.FrequencyList = Enumerable.Range(0, 21).Select(i => 1e9 + i * 1e6).ToList();
                b.Channel.FrequencyIndexes = Enumerable.Range(0, 21).Concat(new[] { -1 }).ToList();
                ITrace t = b.Trace();
                t.SetGraphType(G.LogMag, Bench.Data(21, i => -30f));
                b.Frame();
                // The next sweep updates the drawn trace point by point.
                ((FinalData)t.TraceData).SetData(Enumerable.Range(0, 21).Select(i => i == 10 ? float.NaN : -30f));
                b.Frame();
                Near(Line(Grid(t), 5), Assert.Single(Strips(b, t)).Points[10].Y);
            });
        }

        [Fact]
        public void LowpassLogGridFindsDecadeLinesThroughIndexesThatSkipFrequencies()
        {
            Bench.Run(b =>
            {
                // 401 frequencies from 300 kHz to 3 GHz, every second one a point; 1 GHz is nearest point 176.
                b.Channel.FrequencyList = Enumerable.Range(0, 401).Select(k => 3e5 * Math.Pow(10, k / 100.0)).ToList();
                b.Channel.FrequencyIndexes = Enumerable.Range(0, 201).Select(p => 2 * p).Concat(new[] { -1 }).ToList();
                ITrace t = b.Trace();
                t.TraceInfoString = new TraceInfo { TimeDomain = "TLP" };
                t.SetGraphType(G.LogMag, Bench.Data(201, i => 0f));
                b.Frame(); // puts the log grid in place
                // The test expects a grid line at point 176's x only on this second frame.
                b.Frame();
                float x = Grid(t).Left + 176 * Grid(t).Width / 200f;
                Assert.Contains(b.Device(t).Primitives, p => p.Kind == PrimitiveType.LineList && p.Points.Any(q => Math.Abs(q.X - x) < 0.6));
            });
        }

        [Fact]
        public void DecimatedTraceKeepsAPeakInsideASlot()
        {
            Bench.Run(b =>
            {
                ITrace t = b.Trace();
                // Decimated into slots of 4 to 7 points; point 6002 lies inside its slot.
                t.SetGraphType(G.LogMag, Bench.Data(12001, i => i == 6002 ? 0f : -30f));
                b.Frame();
                // Min of y is the highest drawn point, which must be the peak on the middle line.
                Near(Line(Grid(t), 5), Assert.Single(Strips(b, t)).Points.Min(p => p.Y));
            });
        }

        [Fact]
        public void DefaultTypeDrawsOneGridWithFormattedDivisionLabels()
        {
            Bench.Run(b =>
            {
                ITrace t = b.Trace();
                t.TraceData = Bench.Data(201, i => 5e9f);
                t.ReferenceValue = 5e9f;
                t.ScalePerDivision = 1e9f;
                b.Frame();
                Rectangle g = Grid(t);
                Assert.Equal(10, HorizontalLines(b, t, g));
                Assert.Single(Strips(b, t));
                // With the reference 5e9 on the middle line and 1e9 per division, labels run from
                // 1e10 at the top down to 0; the formatter turns 1e10 into "10G".
                string[] expected = Enumerable.Range(0, 11).Select(i => new FormatStateController().FormatString(1e10 - 1e9 * i)).ToArray();
                Assert.Equal(expected, Labels(b, t));
                Assert.Equal("10G", expected[0]);
                DrawnText[] texts = b.Device(t).Texts.Where(x => x.Rect.Right <= 65).OrderBy(x => x.Rect.Y).ToArray();
                for (int i = 0; i <= 10; i++)
                    Near(Line(g, i), texts[i].Rect.Y + texts[i].Rect.Height / 2f, 1);
            });
        }

        [Fact]
        public void ScaleSettingsMoveTraceAndLabelsAndThePointerDrags()
        {
            Bench.Run(b =>
            {
                ITrace t = b.Trace();
                t.TraceData = Bench.Data(201, i => -20f);
                t.ReferenceValue = -20;
                t.ScalePerDivision = 5;
                t.ReferencePosition = 8;
                b.Frame();
                Rectangle g = Grid(t);
                Near(Line(g, 2), Strips(b, t)[0].Points[0].Y);
                Assert.Equal(new[] { "-10", "-15", "-20" }, Labels(b, t).Take(3));

                int raised = -1;
                t.ReferencePositionChanged += (s, e) => raised = ((ReferencePostionIndicatorChangedEvent)e).ReferencePostion;
                Mouse(t, "MouseDown", 75, Line(g, 2));
                Mouse(t, "MouseMove", 75, Line(g, 5) + 4);
                // While dragging, the host shows the vertical resize cursor.
                Assert.Equal(Cursors.SizeNS, ((Trace)t).RenderingResources.hostControl.Cursor);
                Mouse(t, "MouseUp", 75, Line(g, 5) + 4);
                Assert.Equal(5, raised);
                Assert.Equal(5, t.ReferencePosition);
                b.Frame();
                Near(Line(g, 5), Strips(b, t)[0].Points[0].Y);
                Assert.Equal("-20", Labels(b, t)[5]);
            });
        }

        [Fact]
        public void DivisionCountKeepsTheReferenceValueOrMovesItFromPositionZero()
        {
            Bench.Run(b =>
            {
                ITrace t = b.Trace();
                t.SetGraphType(G.LogMag, Bench.Data(201, i => 0f));
                t.ReferenceValue = -20;
                t.ScalePerDivision = 5;
                t.ReferencePosition = 7;
                int raised = -1;
                t.ReferencePositionChanged += (s, e) => raised = ((ReferencePostionIndicatorChangedEvent)e).ReferencePostion;
                // Going from 10 to 12 divisions moves position 7 to 8; labels then read -20 at
                // index 4 (12 - 8) and -30 two divisions lower.
                b.Channel.NumberOfDivisions = 12;
                b.Frame();
                Assert.Equal(12, HorizontalLines(b, t, Grid(t)));
                Assert.Equal(8, raised);
                Assert.Equal(8, t.ReferencePosition);
                Assert.Equal(new[] { "-20", "-30" }, new[] { 4, 6 }.Select(i => Labels(b, t)[i]));

                float level = float.NaN;
                t.ReferenceLevelChanged += (s, e) => level = ((ReferenceLevelChangedEvent)e).ReferenceLevel;
                t.ReferencePosition = 0;
                b.Channel.NumberOfDivisions = 10;
                b.Frame();
                // With the reference at the bottom, the count falls back from 12 to 10 and the
                // level becomes -15 dB. Labels run from -15 + 10·5 = 35 at the top to 10 in the
                // middle.
                Assert.Equal(-15f, level);
                Assert.Equal(0, t.ReferencePosition);
                Assert.Equal(new[] { "35", "10", "-15" }, new[] { 0, 5, 10 }.Select(i => Labels(b, t)[i]));
            });
        }

        [Fact]
        public void MemoryViewsDrawMemoryDataOrBoth()
        {
            Bench.Run(b =>
            {
                ITrace t = b.Trace();
                t.CurrentGraphType = G.LogMag;
                t.MemoryTraceColor = Color.Cyan;
                t.TraceMemory = Bench.Data(12001, i => -30f); // enough points to be decimated
                t.TraceView = V.MemoryOnly;
                b.Frame();
                DrawnPrimitive memory = Assert.Single(Strips(b, t));
                Assert.Equal(Color.Cyan.ToArgb(), memory.Colors[0].ToArgb());
                Near(Line(Grid(t), 8), memory.Points[0].Y);

                t.TraceData = Bench.Data(201, i => 10f);
                t.TraceView = V.DataPlusMemory;
                b.Frame();
                // In DataPlusMemory both strips are drawn, the data strip first and the memory
                // strip second.
                Assert.Equal(new[] { t.Color.ToArgb(), Color.Cyan.ToArgb() }, Strips(b, t).Select(p => p.Colors[0].ToArgb()));

                t.TraceView = V.DataOnly;
                b.Frame();
                Assert.Equal(t.Color.ToArgb(), Assert.Single(Strips(b, t)).Colors[0].ToArgb());
            });
        }

        [Fact]
        public void DualTypeSplitsTheWindowIntoTraceAndDelayGrids()
        {
            Bench.Run(b =>
            {
                ITrace t = b.Trace();
                // Two data sets are passed: 0 for the upper trace and 45 for the delay grid.
                t.SetGraphType(G.DuelMagnitudeDelay, Bench.Data(201, i => 0f, i => 45f));
                b.Frame();
                Rectangle upper = Grid(t), lower = Grid(t.SubTrace);
                Assert.True(upper.Bottom < lower.Top);
                Assert.Equal(10, HorizontalLines(b, t, upper));
                Assert.Equal(10, HorizontalLines(b, t, lower));
                // 22 labels are expected in total, eleven for each of the two grids.
                Assert.Equal(22, Labels(b, t).Length);
                PointF[][] strips = Strips(b, t).Select(p => p.Points).ToArray();
                Assert.Equal(2, strips.Length);
                Assert.Contains(strips, s => s.All(p => Math.Abs(p.Y - Line(upper, 5)) < 0.6));
                // The 45 data set lands one division above the lower grid's middle line.
                Assert.Contains(strips, s => s.All(p => Math.Abs(p.Y - Line(lower, 4)) < 0.6));
            });
        }

        [Fact]
        public void ResizeRedrawsToTheNewSizeAndNumPointReachesTheTraces()
        {
            Bench.Run(b =>
            {
                ITrace t = b.Trace();
                t.SetGraphType(G.LogMag, Bench.Data(101, i => 0f));
                b.Frame();
                Rectangle g = Grid(t);
                // Before NumPoint is set, the single cursor tick is centred on the grid's
                // horizontal middle.
                Near(g.Left + g.Width / 2f, Assert.Single(CursorTicks(b, t)).Points.Average(p => p.X));

                b.Channel.NumPoint = 101;
                b.Form.ClientSize = new Size(600, 400);
                b.Frame();
                Rectangle small = Grid(t);
                Assert.True(small.Width < g.Width && small.Height < g.Height);
                Assert.Equal(101, t.NumerOfPoint);
                PointF[] points = Assert.Single(Strips(b, t)).Points;
                Near(small.Left, points[0].X);
                Near(small.Right, points[100].X);
                Near(Line(small, 5), points[0].Y);
                Assert.Equal(10, HorizontalLines(b, t, small));
                Near(small.Right, Assert.Single(CursorTicks(b, t)).Points.Average(p => p.X));
                DrawnText bottom = b.Device(t).Texts.Single(x => x.Text == "-50");
                // 0 dB in the middle at 10 dB per division puts the "-50" label on the bottom line
                // of the smaller grid.
                Near(small.Bottom, bottom.Rect.Y + bottom.Rect.Height / 2f, 1);
            });
        }

        [Fact]
        public void ShowAndHideCursorOnSingleAndDualTypes()
        {
            Bench.Run(b =>
            {
                ITrace t = b.Trace();
                t.SetGraphType(G.LogMag, Bench.Data(201, i => 0f));
                t.HideCursor();
                b.Frame();
                Assert.Empty(CursorTicks(b, t));

                t.ShowCursor();
                b.Frame();
                PointF[] tick = Assert.Single(CursorTicks(b, t)).Points;
                Near(Grid(t).Right, tick.Average(p => p.X));
                // The cursor tick hangs 2 px below the grid at its right edge.
                Near(Grid(t).Bottom + 2, tick[0].Y);

                t.CurrentGraphType = G.DuelOverlapMagnitudeDelayOverlap;
                b.Frame();
                // In the dual overlap type, the tick moves under the sub-trace's grid instead.
                Near(Grid(t.SubTrace).Bottom + 2, Assert.Single(CursorTicks(b, t)).Points[0].Y);
                t.HideCursor();
                b.Frame();
                Assert.Empty(CursorTicks(b, t));
            });
        }
    }
}
