/*
 * Drives a log-magnitude trace on the bench's default grid and checks limit lines, failure ticks,
 * pass/fail readouts, gate lines and time-domain grids and point placement against pixel positions
 * computed by At. Lines selects line primitives by colour and vertex count, which is how the tests
 * tell apart a stepped limit line (4 points), a flat one (2), a failure tick (5) and a gate trace
 * (201). Limits and FrequencySweep prepare the trace; each test then renders frames and reads the
 * device back.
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
    /// <summary>Limit lines and pass/fail, gate and time-domain modes.</summary>
    public class LimitAndGateTests
    {
        /// <summary>The bench's grid: points 0..200 on x 80..768, values 50..-50 (the default scale) on y 10..537.</summary>
        private static PointF At(float index, float value)
        {
            // x spreads 200 point steps over 688 pixels from 80, and y maps the 100-unit scale
            // over 527 pixels downwards from 10; At(100, 0) is (424, 273.5) and At(0, 50) is (80,
            // 10).
            return new PointF(80 + index * 688 / 200f, 10 + (50 - value) * 527 / 100f);
        }

        private static List<DrawnPrimitive> Lines(Bench b, ITrace trace, Color color, int points)
        {
            // Colours are compared by ARGB because Color equality also weighs whether a colour is
            // named, so Color.Red would not equal the same value built from ARGB.
            return b.Device(trace).Primitives.Where(p => p.FromLine && p.Colors[0].ToArgb() == color.ToArgb() && p.Points.Length == points).ToList();
        }

        private static void AssertPoints(PointF[] actual, params PointF[] expected)
        {
            // Lengths are checked first so a missing vertex fails before indexing; each axis must
            // then agree within 0.01 pixel.
            Assert.Equal(expected.Length, actual.Length);
            for (int k = 0; k < expected.Length; k++)
                Assert.True(Math.Abs(expected[k].X - actual[k].X) < 0.01 && Math.Abs(expected[k].Y - actual[k].Y) < 0.01, expected[k] + " != " + actual[k]);
        }

        private static string Result(Bench b, ITrace trace)
        {
            // Single fails the test if the readout is missing or appears more than once.
            return b.Device(trace).Texts.Single(t => t.Text.EndsWith("Pass") || t.Text.EndsWith("Fail")).Text;
        }

        /// <summary>Log-magnitude trace on 201 points with an upper limit (80 up to point 100, then -20) and a lower one at -90.</summary>
        private static LimitController Limits(Bench b, Func<int, float> value)
        {
            FinalData data = Bench.Data(201, value);
            b.Trace().SetGraphType(MTEnum.GraphTypeEnum.LogMag, data);
            // IsShowing draws the lines and IsTesting judges the data; the ceiling steps from 80
            // to -20 at point 100, while the -90 floor covers every point.
            var limits = new LimitController(data, new List<LimitSegment> {
                new LimitSegment(MTEnum.LimitTestType.Ceiling, 0, 100, 80, 80),
                new LimitSegment(MTEnum.LimitTestType.Ceiling, 100, 200, -20, -20),
                new LimitSegment(MTEnum.LimitTestType.Floor, 0, 200, -90, -90) }) { IsShowing = true, IsTesting = true };
            b.Trace().LimitController = limits;
            // One frame is rendered after the controller is attached, so callers can read lines
            // and the result straight away.
            b.Frame();
            return limits;
        }

        [Fact]
        public void LimitLinesLieOnTheScaleAndFailingPointsAreMarked()
        {
            Bench.Run(b =>
            {
                Limits(b, i => i < 150 ? -30 : -10);
                ITrace trace = b.Trace();

                // 80 and -90 lie beyond the scale: drawn at its top (50) and bottom (-50).
                AssertPoints(Lines(b, trace, Color.Red, 4).Single().Points, At(0, 50), At(100, 50), At(100, -20), At(200, -20));
                AssertPoints(Lines(b, trace, Color.Red, 2).Single().Points, At(0, -50), At(200, -50));

                // Points 150..200 exceed -20: a tick from x - 2 to x + 2 at each.
                List<DrawnPrimitive> ticks = Lines(b, trace, Color.Red, 5);
                // Points 150 to 200 inclusive are 51 points, one tick each, the first belonging to
                // point 150.
                Assert.Equal(51, ticks.Count);
                // At(150, -10) is (596, 326.2), so the tick runs from x 594 to 598 at that height.
                PointF at = At(150, -10);
                Assert.Equal(at.X - 2, ticks[0].Points.Min(p => p.X), 2);
                Assert.Equal(at.X + 2, ticks[0].Points.Max(p => p.X), 2);
                Assert.Equal(at.Y, ticks[0].Points[0].Y, 2);
                Assert.EndsWith(" Fail", Result(b, trace));
            });
        }

        [Fact]
        public void DataInsideTheLimitsPassesAndHiddenLimitsDrawNoLines()
        {
            Bench.Run(b =>
            {
                // -30 stays under both ceilings and above the floor, so no tick is drawn and the
                // readout passes, while the stepped ceiling is still drawn.
                LimitController limits = Limits(b, i => -30);
                Assert.Empty(Lines(b, b.Trace(), Color.Red, 5));
                Assert.Single(Lines(b, b.Trace(), Color.Red, 4));
                Assert.EndsWith(" Pass", Result(b, b.Trace()));

                // Hiding the lines removes every red line primitive, but testing continues, so the
                // Pass readout remains.
                limits.IsShowing = false;
                b.Frame();
                Assert.DoesNotContain(b.Device(b.Trace()).Primitives, p => p.FromLine && p.Colors[0].ToArgb() == Color.Red.ToArgb());
                Assert.EndsWith(" Pass", Result(b, b.Trace()));
            });
        }

        [Fact]
        public void SplitWindowFailsWhenOnlyTheLowerHalfFails()
        {
            Bench.Run(b =>
            {
                FinalData data = Bench.Data(201, i => -30);
                ITrace trace = b.Trace();
                trace.SetGraphType(MTEnum.GraphTypeEnum.DuelMagnitudeDelay, data);
                // The split graph takes two segment lists, one per half: -30 passes the upper -20
                // ceiling but exceeds the lower -35 one.
                trace.LimitController = new LimitController(data,
                    new List<LimitSegment> { new LimitSegment(MTEnum.LimitTestType.Ceiling, 0, 200, -20, -20) },
                    new List<LimitSegment> { new LimitSegment(MTEnum.LimitTestType.Ceiling, 0, 200, -35, -35) }) { IsShowing = true, IsTesting = true };
                b.Frame();

                // One flat line per half; all 201 points fail in the lower half only, giving 201
                // ticks and an overall Fail.
                Assert.Equal(2, Lines(b, trace, Color.Red, 2).Count);
                List<DrawnPrimitive> ticks = Lines(b, trace, Color.Red, 5);
                Assert.Equal(201, ticks.Count);
                // The lower half's grid starts at y 288.
                Assert.All(ticks, t => Assert.True(t.Points[0].Y > 288));
                Assert.EndsWith(" Fail", Result(b, trace));
            });
        }

        [Fact]
        public void GateIsDrawnFromGateDataOnlyWithIsDrawGate()
        {
            Bench.Run(b =>
            {
                ITrace trace = b.Trace();
                trace.SetGraphType(MTEnum.GraphTypeEnum.LogMag, Bench.Data(201, i => -30));
                // The gate data is 0 on points 50 to 150 and -40 elsewhere, apart from the trace
                // data.
                trace.GateData = Bench.Data(201, i => i >= 50 && i <= 150 ? 0 : -40);
                b.Frame();
                // Gate data alone draws nothing until IsDrawGate is set.
                Assert.Empty(Lines(b, trace, Color.Red, 201));

                trace.IsDrawGate = true;
                b.Frame();
                // Line points are relative to the viewport, which starts at the grid's left edge.
                PointF[] gate = Lines(b, trace, Color.Red, 201).Single().Points;
                // After subtracting the grid's left edge of 80, point 0 at -40 lands at x 0, y
                // 484.3, and point 100 at 0 lands at x 344, y 273.5.
                AssertPoints(new[] { gate[0], gate[100] }, new PointF(0, At(0, -40).Y), new PointF(At(100, 0).X - 80, At(100, 0).Y));
            });
        }

        private static void FrequencySweep(Bench b)
        {
            // 201 frequencies from 10 MHz in 5 MHz steps up to 1010 MHz; the index list runs 0 to
            // 200 with -1 appended.
            b.Channel.FrequencyList = Enumerable.Range(0, 201).Select(i => 10e6 + i * 5e6).ToList();
            b.Channel.FrequencyIndexes = Enumerable.Range(0, 201).Concat(new[] { -1 }).ToList();
            b.Trace().SetGraphType(MTEnum.GraphTypeEnum.LogMag, Bench.Data(201, i => -30));
            // A fresh TraceInfo gives the trace the TimeDomain setting that the tests change.
            b.Trace().TraceInfoString = new TraceInfo();
        }

        private static double[] VerticalGridLines(Bench b)
        {
            // Vertical lines are line-list primitives whose first two points share x; their x
            // values are rounded to a tenth of a pixel and duplicates dropped, one x per line.
            return b.Device(b.Trace()).Primitives.Where(p => p.Kind == PrimitiveType.LineList && p.Points[0].X == p.Points[1].X)
                .SelectMany(p => p.Points).Select(p => Math.Round(p.X, 1)).Distinct().ToArray();
        }

        [Fact]
        public void LowPassSwitchesToTheLogGridAndBandPassBack()
        {
            Bench.Run(b =>
            {
                FrequencySweep(b);
                // The grid is drawn before the trace picks it, so a switch shows on the next frame.
                b.Trace().TraceInfoString.TimeDomain = "TLP";
                b.Frame();
                b.Frame();
                // 20 MHz is point 2 and 200 MHz point 38.
                Assert.Contains(Math.Round(At(2, 0).X, 1), VerticalGridLines(b));
                Assert.Contains(Math.Round(At(38, 0).X, 1), VerticalGridLines(b));

                b.Trace().TraceInfoString.TimeDomain = "TBP";
                b.Frame();
                b.Frame();
                // Back on band pass the grid is linear: exactly 11 lines, one every 20 points,
                // from x 80 to 768 in 68.8-pixel steps.
                Assert.Equal(Enumerable.Range(0, 11).Select(k => Math.Round(At(k * 20, 0).X, 1)), VerticalGridLines(b));
            });
        }

        [Fact]
        public void FrequencyBasedModePlacesPointsByTimeOrDistanceList()
        {
            Bench.Run(b =>
            {
                FrequencySweep(b);
                ITrace trace = b.Trace();
                // Times grow as i squared and distances as the square root of i, so the two lists
                // put point 100 in different places.
                trace.TimeList = Enumerable.Range(0, 201).Select(i => (double)i * i).ToList();
                trace.DistanceList = Enumerable.Range(0, 201).Select(i => Math.Sqrt(i)).ToList();
                // The limit is shown but not tested: a ceiling of 0 from point 100 to 200.
                trace.LimitController = new LimitController(trace.TraceData,
                    new List<LimitSegment> { new LimitSegment(MTEnum.LimitTestType.Ceiling, 100, 200, 0, 0) }) { IsShowing = true };
                // The frequency segment sweep is set before the frame that places points by these
                // lists.
                b.Channel.SegSweepType = MTEnum.SegSweepType.Frequency;
                b.Frame();
                PointF[] points = b.Device(trace).Primitives.Single(p => p.Kind == PrimitiveType.LineStrip && p.Points.Length == 201).Points;
                // Point 100 at time 100² of 200²: a quarter of the 688 px grid; the limit line starts there too.
                Assert.Equal(80 + 172, points[100].X, 2);
                Assert.Equal(80 + 172, Lines(b, trace, Color.Red, 2).Single().Points[0].X, 2);

                // With the time unit off, the next frame places points by the distance list.
                trace.IsTdUsingTimeUnit = false;
                b.Frame();
                points = b.Device(trace).Primitives.Single(p => p.Kind == PrimitiveType.LineStrip && p.Points.Length == 201).Points;
                // At distance √100 of √200, whole pixels: 486.
                Assert.Equal(80 + 486, points[100].X, 2);
            });
        }
    }
}
