/*
 * Tests that markers, search ranges, bandwidth and notch searches, GC indicators and the marker
 * table draw at the expected places on a trace. The tests also check that dragging with the mouse
 * moves markers and search limits. Each test builds a trace through Bench, attaches a marker or
 * indicator collection, calls Frame and then reads back what the recording Device captured as
 * primitives and texts. The helpers find the trace polyline, the tag tips and the marker
 * triangles, and the test compares marker positions against the polyline's screen points. Mouse
 * input is replayed by setting Cursor.Position and invoking Control's protected mouse handlers by
 * reflection.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AC_MiddleTierPublic;
using Microsoft.DirectX.Direct3D;
using RC.D3DControls;
using Xunit;
using Mkr = AC_MiddleTierPublic.MTEnum.MarkerEnum;
using Tr = AC_MiddleTierPublic.MTEnum.TraceEnum;

namespace BelveBex.Tests
{
    public class MarkerTests
    {
        /// <summary>
        /// Point count used by every trace here; Polyline picks out the trace line by this length.
        /// </summary>
        private const int N = 101;

        /// <summary>
        /// Sets the channel to N points and the graph type before assigning the data, so the trace
        /// draws N LogMag points whose value at point i is value(i).
        /// </summary>
        private static FinalData Show(Bench b, ITrace trace, Func<int, float> value)
        {
            b.Channel.NumPoint = N;
            trace.CurrentGraphType = MTEnum.GraphTypeEnum.LogMag;
            FinalData data = Bench.Data(N, value);
            trace.TraceData = data;
            return data;
        }

        /// <summary>
        /// Turns each listed marker on and places it at its point, in the order given. The markers
        /// stay in the returned collection, which is not yet attached to any trace.
        /// </summary>
        private static MarkerCollection On(FinalData data, params (Mkr num, int point)[] markers)
        {
            var collection = new MarkerCollection(data);
            foreach (var m in markers)
            {
                collection[m.num].IsOn = true;
                collection.UpdateMarkerInfo(m.num, m.point);
            }
            return collection;
        }

        /// <summary>The screen points of the trace's drawn data.</summary>
        private static PointF[] Polyline(Device device, ITrace trace)
        {
            // Single() throws if no LineStrip, or more than one, has N points in the trace colour.
            // Tests that add other N-point strips in that colour would break this lookup.
            return device.Primitives.Single(p => p.Kind == PrimitiveType.LineStrip && p.Points.Length == N
                && p.Colors[0].ToArgb() == trace.Color.ToArgb()).Points;
        }

        /// <summary>Where the tag tips start: the marker points.</summary>
        private static PointF[] Tips(Device device)
        {
            // Two-point strips that are not FromLine are the tag stems; their first point is where
            // the stem meets the trace.
            return device.Primitives.Where(p => p.Kind == PrimitiveType.LineStrip && p.Points.Length == 2 && !p.FromLine).Select(p => p.Points[0]).ToArray();
        }

        private static DrawnPrimitive[] Triangles(Device device)
        {
            // Keeps only triangles lying wholly between x 70 and 778, so shapes drawn outside that
            // band do not count.
            return device.Primitives.Where(p => p.Kind == PrimitiveType.TriangleList && p.Points.All(q => q.X > 70 && q.X < 778)).ToArray();
        }

        private static bool Near(PointF a, PointF b)
        {
            // X must match almost exactly (0.01 px), while Y may differ by up to a pixel.
            return Math.Abs(a.X - b.X) < 0.01 && Math.Abs(a.Y - b.Y) < 1;
        }

        private static float CentreX(DrawnText text)
        {
            return text.Rect.X + text.Rect.Width / 2f;
        }

        /// <summary>Puts the pointer over the trace's window and raises the mouse event there.</summary>
        private static void Mouse(ITrace trace, string kind, PointF at)
        {
            // The pointer position reaches the handler only through Cursor.Position, since the
            // MouseEventArgs below carry 0,0.
            Control surface = ((Trace)trace).SubChannel.TraceWindow.Controls.OfType<D3DSimpleSurface>().Single();
            Cursor.Position = surface.PointToScreen(Point.Round(at));
            // kind is appended to "OnMouse", so "Down", "Move" and "Up" reach OnMouseDown,
            // OnMouseMove and OnMouseUp on the surface.
            typeof(Control).GetMethod("OnMouse" + kind, BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(surface, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0) });
        }

        [Fact]
        public void OnMarkersDrawTaggedTipsAndReadoutsAndTheActiveOneIsBoxed()
        {
            Bench.Run(b =>
            {
                ITrace trace = b.Trace();
                // Values fall 0.2 dB per point away from point 50, so point 30 is -4, point 60 is
                // -2 and point 90 is -8 dB, matching the readouts below.
                FinalData data = Show(b, trace, i => -Math.Abs(i - 50) / 5f);
                MarkerCollection markers = On(data, (Mkr.Mkr3, 80), (Mkr.Mkr13, 90), (Mkr.Mkr1, 30), (Mkr.Mkr2, 60));
                // Mkr3 is placed and then switched off, so it must draw nothing: only three tips
                // are expected.
                markers[Mkr.Mkr3].IsOn = false;
                trace.MarkerCollection = markers;
                b.Frame();

                Device device = b.Device(trace);
                PointF[] line = Polyline(device, trace);
                var tips = Tips(device);
                Assert.Equal(3, tips.Length);
                // Tips come out in the order 30, 60, 90, which here is both marker-number order
                // and point order.
                Assert.True(Near(line[30], tips[0]) && Near(line[60], tips[1]) && Near(line[90], tips[2]));
                // Mkr13 is tagged "R" rather than by its number; each tag's centre must lie within
                // 1.5 px of its marker's x.
                foreach (var (text, point) in new[] { ("1", 30), ("2", 60), ("R", 90) })
                    Assert.InRange(CentreX(device.Texts.Single(t => t.Text == text)), line[point].X - 1.5f, line[point].X + 1.5f);
                Assert.Equal(new[] { line[30].X, line[60].X, line[90].X }, Triangles(device).Select(t => t.Points[0].X));

                var readouts = device.Texts.Where(t => t.Text.StartsWith("Mkr")).ToArray();
                // Readouts are listed Mkr1, Mkr2, Mkr13, not in the order On placed the markers.
                Assert.Equal(new[] { "Mkr1 30  -4.000 dB", "Mkr2 60  -2.000 dB", "Mkr13 90  -8.000 dB" }, readouts.Select(t => t.Text));
                Assert.All(readouts, t => Assert.True(t.Rect.X == 82 && t.Color.ToArgb() == trace.Color.ToArgb()));

                // The five-point strip in the trace colour is the closed box. It is centred on
                // point 60, the point of Mkr2, which is the last marker On placed.
                var box = device.Primitives.Single(p => p.Kind == PrimitiveType.LineStrip && p.Points.Length == 5
                    && p.Colors[0].ToArgb() == trace.Color.ToArgb());
                Assert.Equal(line[60].X, (box.Points.Min(p => p.X) + box.Points.Max(p => p.X)) / 2, 3);
            });
        }

        [Fact]
        public void DraggingATagMovesTheMarkerToThePointUnderThePointerAndActivatesItsTrace()
        {
            Bench.Run(b =>
            {
                // A second trace is needed so that the marked trace starts out inactive and the
                // drag can be seen to activate it.
                b.Channel.LargestTraceNumber = Tr.Trace2;
                Show(b, b.Trace(), i => 0);
                ITrace trace = b.Trace(Tr.Trace2);
                // Values are i/10, so the marker's readout after the drag should be 70/10 = 7 dB.
                MarkerCollection markers = On(Show(b, trace, i => i / 10f), (Mkr.Mkr1, 20));
                trace.MarkerCollection = markers;
                b.Frame();
                Assert.False(trace.IsActive);
                PointF[] line = Polyline(b.Device(trace), trace);

                // Pressing 23 px above the marker point grabs its tag; later moves use y 300, so
                // only the pointer's x decides the new point.
                Mouse(trace, "Down", new PointF(line[20].X, line[20].Y - 23));
                Mouse(trace, "Move", new PointF(line[45].X, 300));
                Mouse(trace, "Move", new PointF(line[70].X, 300));
                Mouse(trace, "Up", new PointF(line[70].X, 300));
                b.Frame();

                // The marker ends at point 70, where the button was released, not at 45 where the
                // pointer passed.
                Assert.Equal(70, markers[Mkr.Mkr1].MarkerDataPointValue);
                Assert.True(trace.IsActive);
                Device device = b.Device(trace);
                Assert.True(Near(line[70], Tips(device).Single()));
                Assert.Contains(device.Texts, t => t.Text == "Mkr1 70  7.000 dB");
            });
        }

        /// <summary>Markers whose display info is not there (null).</summary>
        private sealed class NoInfoMarkers : MarkerCollection, IMarkerCollection
        {
            /// <summary>
            /// Only the typed IEnumerable&lt;IMarker&gt; enumeration is replaced. The indexer and
            /// UpdateMarkerInfo used by the test still come from MarkerCollection, so state set
            /// through them shows up in the wrapped markers.
            /// </summary>
            public NoInfoMarkers(FinalData data) : base(data) { }

            IEnumerator<IMarker> IEnumerable<IMarker>.GetEnumerator()
            {
                // Each enumerated marker is wrapped, so any code that walks the collection as
                // IMarker sees no display info on any of them.
                for (IEnumerator<IMarker> e = GetEnumerator(); e.MoveNext();)
                    yield return new NoInfo(e.Current);
            }

            /// <summary>
            /// Forwards every IMarker member to the wrapped marker except MarkerDisplayInfo, which
            /// it reports as null.
            /// </summary>
            private sealed class NoInfo : IMarker
            {
                private readonly IMarker m;
                public NoInfo(IMarker m) { this.m = m; }
                public bool DrawMkr => m.DrawMkr;
                public bool IsActive => m.IsActive;
                public bool IsOn => m.IsOn;
                public Mkr MarkerNum => m.MarkerNum;
                public float MarkerDataPointValue => m.MarkerDataPointValue;
                public float UpperMarkerValue => m.UpperMarkerValue;
                public float LowerMarkerValue => m.LowerMarkerValue;
                public IMarkerDisplayInfo MarkerDisplayInfo => null;
                public IBandwidthNotchParameters BandwidthParameters => m.BandwidthParameters;
                public IBandwidthNotchParameters NotchParameters => m.NotchParameters;
            }
        }

        [Fact]
        public void HoveringAMarkerWithoutDisplayInfoShowsItsReadoutLineAsFlyby()
        {
            Bench.Run(b =>
            {
                ITrace trace = b.Trace();
                var markers = new NoInfoMarkers(Show(b, trace, i => i / 10f));
                markers[Mkr.Mkr1].IsOn = true;
                markers.UpdateMarkerInfo(Mkr.Mkr1, 20);
                trace.MarkerCollection = markers;
                b.Frame();
                PointF[] line = Polyline(b.Device(trace), trace);

                // Hovers, without pressing, 23 px above the marker at point 20, where its tag is
                // drawn.
                Mouse(trace, "Move", new PointF(line[20].X, line[20].Y - 23));
                b.Frame();
                var readouts = b.Device(trace).Texts.Where(t => t.Rect.X == 82).ToArray();
                // The same line, with value 20/10 = 2, is expected twice at x 82; the first of the
                // two must be yellow.
                Assert.Equal(new[] { "Mkr1 XXX GHz, 2.0000", "Mkr1 XXX GHz, 2.0000" }, readouts.Select(t => t.Text));
                Assert.Equal(Color.Yellow.ToArgb(), readouts[0].Color.ToArgb());
            });
        }

        [Fact]
        public void SearchRangeDrawsItsLimitsAndDraggingOneMovesOnlyThatLimit()
        {
            Bench.Run(b =>
            {
                ITrace trace = b.Trace();
                // On with no markers gives a collection with nothing switched on, so at first no
                // triangle should be drawn.
                MarkerCollection markers = On(Show(b, trace, i => 0));
                trace.MarkerCollection = markers;
                b.Frame();
                Assert.Empty(Triangles(b.Device(trace)));

                markers.SearchRange.ApplySearchRange = true;
                markers.SearchRange.StartDataPointValue = 20;
                markers.SearchRange.StopDataPointValue = 80;
                b.Frame();
                Device device = b.Device(trace);
                PointF[] line = Polyline(device, trace);
                Assert.Equal(new[] { line[20].X, line[80].X }, Triangles(device).Select(t => t.Points[0].X));
                // Limit lines are the vertical FromLine primitives; the gap between the two must
                // equal the screen distance from point 20 to point 80.
                var limits = device.Primitives.Where(p => p.FromLine && p.Points[0].X == p.Points[1].X).ToArray();
                Assert.Equal(2, limits.Length);
                Assert.Equal(line[80].X - line[20].X, limits[1].Points[0].X - limits[0].Points[0].X, 3);

                // Pressing at y 540 at the stop limit's x and dragging to point 60 must change
                // only the stop value; the start stays at 20.
                Mouse(trace, "Down", new PointF(line[80].X, 540));
                Mouse(trace, "Move", new PointF(line[60].X, 540));
                Mouse(trace, "Up", new PointF(line[60].X, 540));
                b.Frame();
                Assert.Equal(20, markers.SearchRange.StartDataPointValue);
                Assert.Equal(60, markers.SearchRange.StopDataPointValue);
                Assert.Equal(new[] { line[20].X, line[60].X }, Triangles(b.Device(trace)).Select(t => t.Points[0].X));
            });
        }

        [Fact]
        public void ANewCollectionsSearchRangeIsDrawnAndDragged()
        {
            Bench.Run(b =>
            {
                ITrace trace = b.Trace();
                FinalData data = Show(b, trace, i => 0);
                // Both collections share one data set; the test then checks that swapping in the
                // second replaces the first's range for drawing and dragging.
                MarkerCollection first = On(data), second = On(data);
                first.SearchRange.ApplySearchRange = second.SearchRange.ApplySearchRange = true;
                first.SearchRange.StartDataPointValue = 15;
                first.SearchRange.StopDataPointValue = 60;
                second.SearchRange.StartDataPointValue = 30;
                second.SearchRange.StopDataPointValue = 50;
                trace.MarkerCollection = first;
                b.Frame();
                trace.MarkerCollection = second;
                b.Frame();
                PointF[] line = Polyline(b.Device(trace), trace);
                // Triangles at 30 and 50 show the second collection's range, not the first's 15 to
                // 60.
                Assert.Equal(new[] { line[30].X, line[50].X }, Triangles(b.Device(trace)).Select(t => t.Points[0].X));

                Mouse(trace, "Down", new PointF(line[50].X, 540));
                Mouse(trace, "Move", new PointF(line[40].X, 540));
                Mouse(trace, "Up", new PointF(line[40].X, 540));
                // No Frame follows the release, so the stop value must already be 40 right after
                // the mouse-up handler.
                Assert.Equal(40, second.SearchRange.StopDataPointValue);
            });
        }

        [Fact]
        public void BandwidthAndNotchSearchesDrawTheirPointsAndReadoutsAndFollowANewCollection()
        {
            Bench.Run(b =>
            {
                ITrace trace = b.Trace();
                // A peak of 0 dB at point 30 and a notch of -10 dB at point 75.
                FinalData data = Show(b, trace, i => i < 55 ? -Math.Abs(i - 30) / 5f : -10 + Math.Abs(i - 75) / 2f);
                // The peak at 30 falls 0.2 dB per point, so 3 dB down is reached at 15 and 45:
                // width 30, Q = 30/30 = 1.
                MarkerCollection bandwidth = On(data, (Mkr.Mkr1, 30));
                bandwidth[Mkr.Mkr1].Bandwidth.IsBandwidthDisplay = true;
                trace.MarkerCollection = bandwidth;
                b.Frame();
                AssertSearch(b, trace, "LCH", new[] { 15, 30, 45 },
                    "BW: 30", "Cent: 30", "Low: 15", "High: 45", "Q: 1.000", "Loss: 0.000 dB");

                // The notch at 75 rises 0.5 dB per point, so 3 dB up is reached at 69 and 81:
                // width 12, Q = 75/12 = 6.25.
                MarkerCollection notch = On(data, (Mkr.Mkr1, 75));
                notch[Mkr.Mkr1].Notch.IsBandwidthDisplay = true;
                trace.MarkerCollection = notch;
                b.Frame();
                // The notch search uses lower-case tags, unlike the upper-case ones of the
                // bandwidth search.
                AssertSearch(b, trace, "lch", new[] { 69, 75, 81 },
                    "Notch: 12", "Cent: 75", "Low: 69", "High: 81", "Q: 6.250", "Loss: -10.000 dB");
            });
        }

        /// <summary>
        /// Checks the three search tags in order, that each sits over its point and has a triangle
        /// there, and that the readout lines follow the first Mkr1 text.
        /// </summary>
        private static void AssertSearch(Bench b, ITrace trace, string letters, int[] points, params string[] readout)
        {
            Device device = b.Device(trace);
            PointF[] line = Polyline(device, trace);
            // Tags are the single-letter texts; marker numbers and other readouts are longer and
            // do not match.
            var tips = device.Texts.Where(t => t.Text.Length == 1 && char.IsLetter(t.Text[0])).ToArray();
            Assert.Equal(letters.Select(c => c.ToString()), tips.Select(t => t.Text));
            var triangles = Triangles(device);
            for (int i = 0; i < 3; i++)
            {
                Assert.InRange(CentreX(tips[i]), line[points[i]].X - 1, line[points[i]].X + 1);
                Assert.Contains(triangles, t => t.Points.Any(p => Near(p, line[points[i]])));
            }
            var texts = device.Texts.Select(t => t.Text).ToList();
            // FindIndex gives -1 when no Mkr1 text exists, so first becomes 0 and the comparison
            // starts at the first text.
            int first = texts.FindIndex(t => t.StartsWith("Mkr1")) + 1;
            Assert.Equal(readout, texts.Skip(first).Take(readout.Length));
        }

        [Fact]
        public void GcIndicatorsDrawBelowNearTheTopAndAboveElseAndTheirReadoutsStackAcrossTraces()
        {
            Bench.Run(b =>
            {
                b.Channel.LargestTraceNumber = Tr.Trace2;
                var traces = new[] { b.Trace(), b.Trace(Tr.Trace2) };
                foreach (ITrace trace in traces)
                {
                    // Gain 48 dB falling 0.2 dB a point: G at point 10 (46 dB, near the top), C 10 dB down at point 60.
                    var gc = new GcIndicatorCollection(Show(b, trace, i => 48 - i / 5f)) { ReferencePoint = 10, CompressionLevel = 10 };
                    gc[MTEnum.GCIndicator.G].IsOn = gc[MTEnum.GCIndicator.C].IsOn = true;
                    gc[MTEnum.GCIndicator.G].IsReadoutStringOn = gc[MTEnum.GCIndicator.C].IsReadoutStringOn = true;
                    trace.GainComparsionIndicatorCollection = gc;
                }
                b.Frame();

                Device device = b.Device(traces[0]);
                PointF[] line = Polyline(device, traces[0]);
                PointF g = line[10], c = line[60];
                var triangles = Triangles(device);
                // Below: the apex is the top vertex, at the point; above: the apex is the bottom vertex.
                Assert.Contains(triangles, t => Near(t.Points.OrderBy(p => p.Y).First(), g));
                Assert.Contains(triangles, t => Near(t.Points.OrderBy(p => p.Y).Last(), c));
                // G's letter sits below the point and C's above, each centred within 1 px of its
                // point's x.
                Assert.Contains(device.Texts, t => t.Text == "G" && t.Rect.Y > g.Y && Math.Abs(CentreX(t) - g.X) <= 1);
                Assert.Contains(device.Texts, t => t.Text == "C" && t.Rect.Bottom < c.Y && Math.Abs(CentreX(t) - c.X) <= 1);

                var readouts = device.Texts.Where(t => t.Text.Contains(": ")).ToArray();
                // Both traces hold the same data, so the same two lines appear once per trace,
                // trace 1 first.
                Assert.Equal(new[] { "G: 10, 46.000 dB", "C: 60, 36.000 dB", "G: 10, 46.000 dB", "C: 60, 36.000 dB" }, readouts.Select(t => t.Text));
                // Readout rows start at y 13 and step 15 px per line across both traces.
                Assert.Equal(new[] { 13, 28, 43, 58 }, readouts.Select(t => t.Rect.Y));
                Assert.Equal(traces.SelectMany(t => new[] { t.Color, t.Color }).Select(x => x.ToArgb()), readouts.Select(t => t.Color.ToArgb()));
            });
        }

        [Fact]
        public void MarkerTableListsTheOnMarkersInTraceColoursAndScrolls()
        {
            Bench.Run(b =>
            {
                b.Channel.LargestTraceNumber = Tr.Trace2;
                var table = new MarkerTableData();
                // Values equal the point index, so Mkr1 at 10 reads 10 dB and Mkr2 at 20 reads 20
                // dB; trace 2's values are negated.
                table[MTEnum.ChannelEnum.Ch1][Tr.Trace1] = On(Bench.Data(N, i => i), (Mkr.Mkr1, 10), (Mkr.Mkr2, 20));
                table[MTEnum.ChannelEnum.Ch1][Tr.Trace2] = On(Bench.Data(N, i => -i), (Mkr.Mkr3, 30));
                // Trace 3 lies beyond the channel's largest trace number (Trace2), and its Mkr1 is
                // missing from the expected rows.
                table[MTEnum.ChannelEnum.Ch1][Tr.Trace3] = On(Bench.Data(N, i => i), (Mkr.Mkr1, 40));
                var view = new MarkerTable { MkrTable = table, ChannelCollection = b.Display.ChannelCollection };
                using (Ui.Show(view, 400, 200))
                {
                    b.Frame();
                    // The table draws through the device of its MarkerTableReadout child, not
                    // through a trace's device.
                    Device device = view.Controls[0].Controls.OfType<MarkerTableReadout>().Single().D3dDevice;
                    Assert.Equal(new[] { "Mkr1 10, 10.000 dB", "Mkr2 20, 20.000 dB", "Mkr3 30, -30.000 dB" }, device.Texts.Select(t => t.Text));
                    Color[] colours = { b.Trace().Color, b.Trace().Color, b.Trace(Tr.Trace2).Color };
                    Assert.Equal(colours.Select(c => c.ToArgb()), device.Texts.Select(t => t.Color.ToArgb()));
                    int top = device.Texts[0].Rect.Y;
                    // Rows are 15 px apart, starting from wherever the first row lands.
                    Assert.Equal(new[] { top, top + 15, top + 30 }, device.Texts.Select(t => t.Rect.Y));

                    // Scrolling by one row drops the first row and moves the next up into the same
                    // top position.
                    view.Controls[0].Controls.OfType<VScrollBar>().Single().Value = 1;
                    b.Frame();
                    Assert.Equal("Mkr2 20, 20.000 dB", device.Texts[0].Text);
                    Assert.Equal(top, device.Texts[0].Rect.Y);
                }
            });
        }
    }
}
