/*
 * Tests the channel display end to end inside Bench.Run, which hosts it on a shown 800 by 600 form
 * with channel 1 alone in one window. Each test changes state through the public channel and trace
 * API, or by raising input events on inner controls through reflection. It then pumps messages and
 * checks bounds, visibility, which traces each window holds, and the trace states. Drawing is
 * checked two ways: by painting a control onto a bitmap and comparing pixels, or by forcing a
 * render frame and reading the texts and primitives the window's device recorded.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AC_MiddleTierPublic;
using Microsoft.DirectX.Direct3D;
using Xunit;
using Layout = AC_MiddleTierPublic.MTEnum.ChannelSubChannelLayoutEnum;
using Tr = AC_MiddleTierPublic.MTEnum.TraceEnum;

namespace BelveBex.Tests
{
    /// <summary>
    /// Channels, trace windows, selection, labels and the status strip; the
    /// drawing a trace's format and time-domain mode pick.
    /// </summary>
    public class ChannelTests
    {
        /// <summary>
        /// n is 1-based, so the enum value is n - 1; the cast throws InvalidCastException if the
        /// collection holds an IChannel that is not a ChannelControl.
        /// </summary>
        private static ChannelControl Ch(Bench b, int n)
        {
            return (ChannelControl)b.Display.ChannelCollection[(MTEnum.ChannelEnum)(n - 1)];
        }

        /// <summary>
        /// i is a 0-based index into every window of the channel, hidden ones included, so tests
        /// can check Visible on a window the layout does not use.
        /// </summary>
        private static SingleSubChannelControl Win(IChannel channel, int i)
        {
            return (SingleSubChannelControl)((ChannelControl)channel).SubChannelCollection[i];
        }

        /// <summary>
        /// Lists the window's trace ids in its TraceCollection order, each plus one so they read as
        /// trace numbers; a window holding Trace1 and Trace3 gives "1,3".
        /// </summary>
        private static string Ids(SingleSubChannelControl window)
        {
            return string.Join(",", window.TraceWindow.TraceCollection.Select(t => (int)t.TraceId + 1));
        }

        /// <summary>
        /// Sends an input event the way WinForms does, through the control's protected On* method.
        /// </summary>
        private static void Send(Control control, string method)
        {
            // Mouse handlers get a single left click at (2, 2) and all others EventArgs.Empty; the
            // argument type decides which overload Call finds.
            Call(control, method, method.Contains("Mouse") ? new MouseEventArgs(MouseButtons.Left, 1, 2, 2, 0) : EventArgs.Empty);
            // Pumps pending messages so any layout or repaint the handler queued has run before
            // the caller asserts.
            Application.DoEvents();
        }

        private static void Call(Control control, string method, EventArgs args)
        {
            // Looks the handler up on Control by its exact parameter type; Invoke still dispatches
            // to an override in the derived control. A name with no such overload makes GetMethod
            // return null and Invoke throw.
            typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null,
                new[] { args.GetType() }, null).Invoke(control, new object[] { args });
        }

        /// <summary>
        /// Searches direct children only; Single throws when there is no child of type T or more
        /// than one.
        /// </summary>
        private static T Part<T>(Control parent) where T : Control
        {
            return parent.Controls.OfType<T>().Single();
        }

        /// <summary>
        /// Channel 1 with traces 1..3 dealt into two side-by-side windows.
        /// </summary>
        private static void ThreeTraces(Bench b)
        {
            // Three traces and a two-window layout; the tests rely on traces 1 and 3 landing in
            // window 0 and trace 2 in window 1.
            b.Channel.LargestTraceNumber = Tr.Trace3;
            b.Channel.ChannelLayout = Layout.one_by_two;
            // Lets the re-layout the two setters triggered finish before the test reads the
            // windows.
            Application.DoEvents();
        }

        [Fact]
        public void ChannelsAreTiledByTheChannelLayout()
        {
            Bench.Run(b =>
            {
                b.Display.ChannelLayout = Layout.EIGHT;
                // With EIGHT on the 800 by 600 client area, channel 4 sits in the bottom-right
                // quarter.
                Assert.Equal(new Rectangle(400, 300, 400, 300), Ch(b, 4).Bounds);
                // Counts visible channels among Ch1 to Ch17; Ch throws if the collection has fewer
                // entries.
                Assert.Equal(4, Enumerable.Range(1, 17).Count(n => Ch(b, n).Visible));

                // Two channels stacked on the left, one full height on the right; a resize re-tiles.
                b.Display.ChannelLayout = Layout.SIX_TOP_BIG;
                // Resizing the client area and pumping messages makes the display re-tile to 600
                // by 400 under the new layout.
                b.Form.ClientSize = new Size(600, 400);
                Application.DoEvents();
                Assert.Equal(new Rectangle(0, 200, 300, 200), Ch(b, 2).Bounds);
                Assert.Equal(new Rectangle(300, 0, 300, 400), Ch(b, 3).Bounds);
                Assert.Equal(3, Enumerable.Range(1, 17).Count(n => Ch(b, n).Visible));
            });
        }

        [Fact]
        public void ChannelMaxFillsTheDisplayWithTheActiveChannelAndToggles()
        {
            Bench.Run(b =>
            {
                b.Display.ChannelLayout = Layout.TWO;
                b.Display.ChannelCollection.SetActiveChannel(MTEnum.ChannelEnum.Ch2);
                // A double-click on the top edge of the active channel 2 maximises it to the whole
                // client area and hides channel 1.
                Send(Part<TopEdge>(Ch(b, 2)), "OnDoubleClick");
                Assert.Equal(new Rectangle(0, 0, 800, 600), Ch(b, 2).Bounds);
                Assert.False(Ch(b, 1).Visible);

                // While maximised, activating another channel moves the full-area view to that
                // channel.
                b.Display.ChannelCollection.SetActiveChannel(MTEnum.ChannelEnum.Ch1);
                Assert.Equal(new Rectangle(0, 0, 800, 600), Ch(b, 1).Bounds);
                Assert.False(Ch(b, 2).Visible);

                // A second ChannelMax restores the TWO tiling, with channel 2 back in the right
                // half.
                b.Display.ChannelMax();
                Assert.Equal(new Rectangle(400, 0, 400, 600), Ch(b, 2).Bounds);
                Assert.True(Ch(b, 1).Visible && Ch(b, 2).Visible);
            });
        }

        [Fact]
        public void AClickOnAnEdgeMakesTheChannelTheOnlyActiveOne()
        {
            Bench.Run(b =>
            {
                b.Display.ChannelLayout = Layout.TWO;
                IChannelCollection channels = b.Display.ChannelCollection;
                // Before any channel has been set active, GetActiveChannel throws rather than
                // returning null.
                Assert.Throws<UnauthorizedAccessException>(() => channels.GetActiveChannel());
                channels.SetActiveChannel(MTEnum.ChannelEnum.Ch1);
                MTEnum.ChannelEnum? reported = null;
                int channelEvents = 0;
                // The collection event reports the new channel's id through ChannelEvent, while
                // channel 2's own event only counts its activations.
                channels.OnActive += (s, e) => reported = ((ChannelEvent)e).channelId;
                Ch(b, 2).OnActive += (s, e) => channelEvents++;

                Send(Part<LeftEdge>(Ch(b, 2)), "OnMouseClick");
                Assert.Equal(MTEnum.ChannelEnum.Ch2, reported);
                Assert.Equal(1, channelEvents);
                Assert.Same(Ch(b, 2), channels.GetActiveChannel());
                Assert.False(Ch(b, 1).IsActive);
                // The active channel's edge takes the highlight text colour and an inactive one
                // turns gray.
                Assert.Equal(SystemColors.HighlightText, Part<LeftEdge>(Ch(b, 2)).BackColor);
                Assert.Equal(Color.Gray, Part<LeftEdge>(Ch(b, 1)).BackColor);

                // The status strip and the trace window's first child also activate their channel.
                // channelEvents reaches 2 because only the two activations of channel 2 raise its
                // event.
                Send(Part<StatusStrip>(Ch(b, 1)), "OnMouseClick");
                Assert.Same(Ch(b, 1), channels.GetActiveChannel());
                Send(Win(Ch(b, 2), 0).TraceWindow.Controls[0], "OnMouseClick");
                Assert.Same(Ch(b, 2), channels.GetActiveChannel());
                Assert.Equal(2, channelEvents);
            });
        }

        [Fact]
        public void TracesAreDealtRoundRobinIntoTheLayoutsWindows()
        {
            Bench.Run(b =>
            {
                ThreeTraces(b);
                // Round robin over the two windows: trace 1 goes to window 0, trace 2 to window 1,
                // trace 3 back to window 0.
                Assert.Equal("1,3", Ids(Win(b.Channel, 0)));
                Assert.Equal("2", Ids(Win(b.Channel, 1)));
                Assert.Equal(3, b.Channel.TraceCollection.Count);
                Assert.True(Win(b.Channel, 1).Visible && !Win(b.Channel, 2).Visible);
                // Window 1 starts where window 0 ends, and the third window exists but stays
                // hidden.
                Assert.Equal(Win(b.Channel, 0).Width, Win(b.Channel, 1).Left);
                Assert.Same(Win(b.Channel, 1), ((Trace)b.Trace(Tr.Trace2)).SubChannel);
                // The active trace is CurrentActive, the next one NextActive, and the rest
                // Default.
                Assert.Equal(TraceState.CurrentActive, ((Trace)b.Trace()).TraceState);
                Assert.Equal(TraceState.NextActive, ((Trace)b.Trace(Tr.Trace2)).TraceState);
                Assert.Equal(TraceState.Default, ((Trace)b.Trace(Tr.Trace3)).TraceState);
                // Window 0 holds two traces and its label strip is 2 × 15 pixels high.
                Assert.Equal(2 * 15, Win(b.Channel, 0).TraceInfo.Height);

                // The single-trace layouts tile three windows, as many as LayoutToWinNum deals into.
                b.Channel.ChannelLayout = Layout.JustASmithTrace;
                // Under the single-trace layout each of the three traces gets a window of its own,
                // and window 2 becomes visible.
                Assert.Equal(new[] { "1", "2", "3" }, Enumerable.Range(0, 3).Select(i => Ids(Win(b.Channel, i))));
                Assert.True(Win(b.Channel, 2).Visible);
            });
        }

        [Fact]
        public void WithFewerTracesTheHighestOneLeftTakesTheActiveMark()
        {
            Bench.Run(b =>
            {
                ThreeTraces(b);
                b.Channel.TraceCollection.SetActiveTrace(Tr.Trace3);
                // Dropping to two traces removes the active Trace3, so the count falls to 2 and
                // Trace2 becomes CurrentActive.
                b.Channel.LargestTraceNumber = Tr.Trace2;
                Assert.Equal(2, b.Channel.TraceCollection.Count);
                Assert.Equal(TraceState.CurrentActive, ((Trace)b.Trace(Tr.Trace2)).TraceState);
            });
        }

        [Fact]
        public void TraceMaxPutsTheActiveTraceAloneIntoTheFirstWindowAndToggles()
        {
            Bench.Run(b =>
            {
                ThreeTraces(b);
                b.Channel.TraceCollection.SetActiveTrace(Tr.Trace2);
                // TraceMax shows only the active trace 2, in window 0, and hides window 1; the
                // collection still holds all three traces.
                b.Channel.TraceMax();
                Assert.True(b.Channel.isTraceMax());
                Assert.Equal("2", Ids(Win(b.Channel, 0)));
                Assert.False(Win(b.Channel, 1).Visible);
                Assert.Equal(3, b.Channel.TraceCollection.Count);

                b.Channel.TraceCollection.SetActiveTrace(Tr.Trace3);
                // While maximised, a change of active trace swaps which trace window 0 shows.
                Assert.Equal("3", Ids(Win(b.Channel, 0)));

                // The second call restores the earlier one_by_two layout and its round-robin deal.
                b.Channel.TraceMax();
                Assert.False(b.Channel.isTraceMax());
                Assert.Equal(Layout.one_by_two, b.Channel.ChannelLayout);
                Assert.Equal("1,3", Ids(Win(b.Channel, 0)));
                Assert.True(Win(b.Channel, 1).Visible);
            });
        }

        [Fact]
        public void DoubleClicksOnALabelOrTheWindowToggleTraceMax()
        {
            Bench.Run(b =>
            {
                ThreeTraces(b);
                // The first label of window 1 belongs to trace 2.
                var label = Win(b.Channel, 1).TraceInfo.Controls[0];
                // The click first makes trace 2 active, so the double-click then maximises trace
                // 2.
                Send(label, "OnClick");
                Send(label, "OnDoubleClick");
                Assert.True(b.Channel.isTraceMax());
                Assert.Equal("2", Ids(Win(b.Channel, 0)));

                // A double-click on the maximised window restores the layout, and trace 2 returns
                // to window 1.
                Send(Win(b.Channel, 0).TraceWindow.Controls[0], "OnMouseDoubleClick");
                Assert.False(b.Channel.isTraceMax());
                Assert.Equal("2", Ids(Win(b.Channel, 1)));
            });
        }

        /// <summary>The top scale label each of the first four windows drew in the last frame.</summary>
        private static string TopLabels(Bench b)
        {
            // Forces a frame, then takes each of the first four windows' first recorded text
            // ending at or left of x = 65. A window with no device, or no such text, gives an
            // empty entry.
            b.Frame();
            return string.Join(",", Enumerable.Range(0, 4).Select(i => Win(b.Channel, i).TraceWindow.D3dDevice)
                .Select(d => d == null ? "" : string.Join(" ", d.Texts.Where(x => x.Rect.Right <= 65).Select(x => x.Text).Take(1))));
        }

        [Fact]
        public void AfterALayoutChangeOrTraceMaxEachWindowDrawsTheScaleOfItsOwnTrace()
        {
            Bench.Run(b =>
            {
                ThreeTraces(b);
                b.Channel.TraceCollection.SetActiveTrace(Tr.Trace3);
                b.Channel.LargestTraceNumber = Tr.Trace6;
                foreach (ITrace t in b.Channel.TraceCollection)
                    t.ReferenceValue = 100 * ((int)t.TraceId + 1) - 50;
                // Window 0 holds traces 1, 3 and 5 and draws the scale of the active trace 3;
                // windows 2 and 3 are unused in one_by_two.
                Assert.Equal("300,200,,", TopLabels(b));

                b.Channel.ChannelLayout = Layout.two_by_two;
                // After two_by_two re-deals the traces, windows 0 to 3 draw the scales of traces 1
                // to 4.
                Assert.Equal("100,200,300,400", TopLabels(b));
                b.Channel.TraceCollection.SetActiveTrace(Tr.Trace2);
                b.Channel.TraceMax();
                // Maximising trace 2 leaves window 0 drawing trace 2's scale and the other windows
                // drawing none.
                Assert.Equal("200,,,", TopLabels(b));
                b.Channel.TraceMax();
                Assert.Equal("100,200,300,400", TopLabels(b));
            });
        }

        [Fact]
        public void AClickOnATraceLabelMakesItCurrentActive()
        {
            Bench.Run(b =>
            {
                ThreeTraces(b);
                object activated = null;
                int events = 0;
                // The event's sender is the trace that became active.
                b.Channel.TraceCollection.OnActive += (s, e) => { activated = s; events++; };

                Send(Win(b.Channel, 1).TraceInfo.Controls[0], "OnClick");
                Assert.Same(b.Trace(Tr.Trace2), activated);
                Assert.Equal(1, events);
                Assert.Equal(TraceState.CurrentActive, ((Trace)b.Trace(Tr.Trace2)).TraceState);
                // The trace that was CurrentActive steps down to NextActive, and the trace's
                // channel becomes the active channel.
                Assert.Equal(TraceState.NextActive, ((Trace)b.Trace(Tr.Trace1)).TraceState);
                Assert.Same(b.Trace(Tr.Trace2), b.Channel.TraceCollection.GetActiveTrace());
                Assert.True(b.Channel.IsActive);
            });
        }

        /// <summary>
        /// Paints the control as WinForms does onto a bitmap.
        /// </summary>
        private static Bitmap Paint(Control control)
        {
            // The bitmap matches the control's size, and background and foreground are painted
            // with the same arguments, in the order WinForms uses.
            var bitmap = new Bitmap(control.Width, control.Height);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                var args = new PaintEventArgs(g, control.ClientRectangle);
                Call(control, "OnPaintBackground", args);
                Call(control, "OnPaint", args);
            }
            return bitmap;
        }

        private static bool Same(Bitmap a, Bitmap b)
        {
            // Walks every pixel of a in row-major order, with index i at (i % width, i / width); b
            // must be at least as large as a.
            return Enumerable.Range(0, a.Width * a.Height).All(i => a.GetPixel(i % a.Width, i / a.Width) == b.GetPixel(i % a.Width, i / a.Width));
        }

        /// <summary>
        /// Pixels in columns [from, to) that differ from the top-left pixel (the background).
        /// </summary>
        private static int Ink(Bitmap bitmap, int from, int to)
        {
            // The pixel at (0, 0) stands for the background. Columns from to to - 1 are scanned
            // over the full height, so Ink(bmp, 0, 60) covers 60 columns.
            Color background = bitmap.GetPixel(0, 0);
            return Enumerable.Range(from, to - from).Sum(x =>
                Enumerable.Range(0, bitmap.Height).Count(y => bitmap.GetPixel(x, y) != background));
        }

        [Fact]
        public void ALabelShowsTheTraceNumberAndTraceInfoAndRepaintsOnChange()
        {
            Bench.Run(b =>
            {
                ThreeTraces(b);
                Trace trace = (Trace)b.Trace(Tr.Trace2);
                var info = new TraceInfo { Sparam = "S21", Reflection = "Trans", GraphType = "LogM" };
                trace.TraceInfoString = info;
                Control label = Win(b.Channel, 1).TraceInfo.Controls[0];

                // Trace 2 is not active: no triangle and no inverse video, the number and the text
                // in the trace colour.
                var expected = new Bitmap(label.Width, label.Height);
                using (Graphics g = Graphics.FromImage(expected))
                using (Brush brush = new SolidBrush(trace.Color))
                {
                    // Builds the expected label: the trace id's ToString at x = 12, then the info
                    // text 5 pixels after the id's measured width.
                    g.Clear(label.BackColor);
                    string number = trace.TraceId.ToString();
                    g.DrawString(number, label.Font, brush, 12, 0);
                    g.DrawString(info.GetTraceInfo(), label.Font, brush, 12 + (int)g.MeasureString(number, label.Font).Width + 5, 0);
                }
                // The painted label must match pixel for pixel, so any change to font, offsets or
                // colours fails here.
                Assert.True(Same(expected, Paint(label)));

                bool invalidated = false;
                label.Invalidated += (s, e) => invalidated = true;
                // Changing a field of the already assigned info object invalidates the label and
                // changes what it paints, without reassigning TraceInfoString.
                info.RefLevel = "0 dB";
                Assert.True(invalidated);
                Assert.False(Same(expected, Paint(label)));

                b.Channel.TraceCollection.SetActiveTrace(Tr.Trace2);
                // Once trace 2 is active, pixel (2, 5), left of the text start at x = 12, is drawn
                // in the trace colour.
                Assert.Equal(trace.Color.ToArgb(), Paint(label).GetPixel(2, 5).ToArgb());
            });
        }

        [Fact]
        public void AnAssignedTraceInfoRepaintsTheLabelAndSetsItsTimeDomainMode()
        {
            Bench.Run(b =>
            {
                Trace trace = (Trace)b.Trace();
                bool invalidated = false;
                Win(b.Channel, 0).TraceInfo.Controls[0].Invalidated += (s, e) => invalidated = true;
                // Assigning the info invalidates the label, and the test expects "TLP" to set
                // LowPass on both the trace and its SubTrace.
                trace.TraceInfoString = new TraceInfo { Sparam = "S21", TimeDomain = "TLP" };
                Assert.True(invalidated);
                Assert.Equal(MTEnum.TDModeEnum.LowPass, trace.TimeDomainMode);
                Assert.Equal(MTEnum.TDModeEnum.LowPass, ((Trace)trace.SubTrace).TimeDomainMode);
            });
        }

        [Fact]
        public void ChannelInfoAndTitleShowInTheStatusStripAndFrame()
        {
            Bench.Run(b =>
            {
                ChannelControl channel = Ch(b, 1);
                var info = new ChannelInfoType { StartCenter = "Start 1 MHz", StopSpan = "Stop 3 GHz", IfBw = "IFBW 10 kHz" };
                channel.ChannelInfo = info;
                channel.ApplicationType = MTEnum.ApplicationEnum.SA;
                var texts = Part<StatusStrip>(channel).Items.Cast<ToolStripItem>().Select(i => i.Text).ToList();
                // The strip's first five items are the channel name, the application type, then
                // start, stop and IF bandwidth in that order.
                Assert.Equal(new[] { "Ch1", "SA", "Start 1 MHz", "Stop 3 GHz", "IFBW 10 kHz" }, texts.Take(5));

                // Editing the assigned ChannelInfoType object updates item 4 in place.
                info.IfBw = "IFBW 1 kHz";
                Assert.Equal("IFBW 1 kHz", Part<StatusStrip>(channel).Items[4].Text);

                // The title (left) and sweep time (right) show on the top edge only with the title on.
                TopEdge top = Part<TopEdge>(channel);
                channel.ChannelTitle = "Reflection";
                channel.SwpTime = "12.5 ms";
                // With the title off, the top edge paints nothing but background even though a
                // title and sweep time are set.
                Assert.Equal(0, Ink(Paint(top), 0, top.Width));
                channel.IsChannelTitleOn = true;
                // Turning the title on makes the top edge 15 pixels high, and the sub-channel
                // control moves down to start at its bottom.
                Assert.Equal(15, top.Height);
                Assert.Equal(top.Bottom, channel.Controls.OfType<SubChannelControl>().Single().Top);
                Bitmap titled = Paint(top);
                // Ink appears in the leftmost and rightmost 60 columns (title and sweep time), and
                // none in the middle.
                Assert.True(Ink(titled, 0, 60) > 0 && Ink(titled, top.Width - 60, top.Width) > 0);
                Assert.Equal(0, Ink(titled, 100, top.Width - 100));
            });
        }

        /// <summary>The x of point 100 in the trace's 201-point strip of the next frame.</summary>
        private static float Point100(Bench b, ITrace trace)
        {
            b.Frame();
            // Single throws unless exactly one line strip of 201 points was recorded for the
            // trace.
            return b.Device(trace).Primitives.Single(p => p.Kind == PrimitiveType.LineStrip && p.Points.Length == 201).Points[100].X;
        }

        [Fact]
        public void OnAFrequencySweepOnlyTheFrequencyBasedModePlacesPointsByTheTimeList()
        {
            Bench.Run(b =>
            {
                // 201 frequencies from 10 MHz in 5 MHz steps, so point 100 is 510 MHz, the middle
                // of the span.
                b.Channel.FrequencyList = Enumerable.Range(0, 201).Select(i => 10e6 + i * 5e6).ToList();
                b.Channel.FrequencyIndexes = Enumerable.Range(0, 201).Concat(new[] { -1 }).ToList();
                b.Channel.SegSweepType = MTEnum.SegSweepType.Frequency;
                ITrace trace = b.Trace();
                trace.SetGraphType(MTEnum.GraphTypeEnum.LogMag, Bench.Data(201, i => -30));
                trace.TraceInfoString = new TraceInfo();
                // Times i², so point 100 is at 10 000 of 40 000, a quarter of the span.
                trace.TimeList = Enumerable.Range(0, 201).Select(i => (double)i * i).ToList();
                // Point 100 lies at time 100² of 200², a quarter of the 688 px grid, and at the
                // middle frequency, half of it.
                Assert.Equal(80 + 172, Point100(b, trace), 2);
                trace.TraceInfoString.TimeDomain = "TLP";
                Assert.Equal(80 + 344, Point100(b, trace), 2);
                // Clearing TimeDomain brings the point back to x = 252, so the mode is read again
                // on each frame.
                trace.TraceInfoString.TimeDomain = "";
                Assert.Equal(80 + 172, Point100(b, trace), 2);
            });
        }

        [Fact]
        public void TheLastCircularFormatDrawsAsItsSibling()
        {
            Bench.Run(b =>
            {
                ITrace trace = b.Trace();
                trace.SetGraphType(MTEnum.GraphTypeEnum.CircularTransparentCwelX, Bench.Data(201, i => -30));
                b.Frame();
                // Records each primitive's kind and point count under the first circular format.
                var drawn = b.Device(trace).Primitives.Select(p => p.Kind + ":" + p.Points.Length).ToList();
                // Switches only the format on the same data; the second frame must record the same
                // list of primitives.
                trace.CurrentGraphType = MTEnum.GraphTypeEnum.CircularTwoTransparentCwelXs;
                b.Frame();
                Assert.Equal(drawn, b.Device(trace).Primitives.Select(p => p.Kind + ":" + p.Points.Length));
            });
        }
    }
}
