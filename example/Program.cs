using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using AC_MiddleTierPublic;
using AC_MiddleTierPublic.Sweep;
using BelveBex;

namespace Example
{
    /// <summary>
    /// The host's part: a form with the display, two channels side by side, and a marker table.
    /// Channel 1 has two trace windows with three traces: a band-pass response in log magnitude
    /// (with its memory, two markers, one with a bandwidth search, and an upper limit) and its
    /// phase. Channel 2 shows the reflection of a series RLC on a Smith chart. New data arrives
    /// every 200 ms; the display draws it every frame.
    /// </summary>
    internal class MainForm : Form
    {
        private const int Points = 201;
        private readonly VnaDisplayControl display = new VnaDisplayControl();
        private readonly MarkerTable markerTable = new MarkerTable();
        private readonly Timer sweep = new Timer { Interval = 200 };
        private readonly Random noise = new Random();
        private readonly List<double> frequencies = new List<double>();
        private FinalData response, phase, reflection;

        public MainForm()
        {
            Text = "BelveBex example";
            ClientSize = new Size(1000, 700);
            display.Dock = DockStyle.Fill;
            markerTable.Dock = DockStyle.Bottom;
            markerTable.Height = 120;
            Controls.Add(display);
            Controls.Add(markerTable);
            foreach (IChannel channel in display.ChannelCollection)
                channel.LogSweep = new LogFrequencySweep();
            Load += (s, e) => SetUp();
        }

        private void SetUp()
        {
            display.ChannelLayout = MTEnum.ChannelSubChannelLayoutEnum.TWO;

            IChannel channel1 = display.ChannelCollection[MTEnum.ChannelEnum.Ch1];
            channel1.ChannelLayout = MTEnum.ChannelSubChannelLayoutEnum.one_by_two;
            channel1.LargestTraceNumber = MTEnum.TraceEnum.Trace3;
            channel1.ChannelTitle = "Filter response";
            channel1.SwpTime = "41.2 ms";
            channel1.IsChannelTitleOn = true;
            channel1.ChannelInfo = new ChannelInfoType
            {
                ApplicationType = "NA",
                StartCenter = "Start 300 kHz",
                StopSpan = "Stop 3 GHz",
                IfBw = "IFBW 10 kHz",
                AdditionalProcessing = "Avg 16",
                CalOnOff = "Cor",
            };
            channel1.TraceCollection[MTEnum.TraceEnum.Trace1].TraceInfoString = new TraceInfo
            {
                Sparam = "S21",
                Reflection = "Trans",
                GraphType = "LogM",
                RefLevel = "0.00 dB",
                ScaleDivision = "10.00 dB/",
                RefPosition = "Pos 9",
            };
            GiveTracesData(channel1);
            GiveSmithChartData(display.ChannelCollection[MTEnum.ChannelEnum.Ch2]);

            sweep.Tick += (s, e) => Measure();
            sweep.Start();
            display.ChannelCollection.SetActiveChannel(MTEnum.ChannelEnum.Ch1);
        }

        /// <summary>
        /// Channel 1: a 201-point sweep from 300 kHz to 3 GHz; trace 1 the magnitude with its
        /// memory, markers and limit, trace 2 the phase.
        /// </summary>
        private void GiveTracesData(IChannel channel)
        {
            var indexes = new List<int>();
            for (int i = 0; i < Points; i++)
            {
                frequencies.Add(300e3 + (3e9 - 300e3) * i / (Points - 1));
                indexes.Add(i);
            }
            indexes.Add(-1);                        // the index list ends with -1
            channel.FrequencyList = frequencies;    // SegSweepType stays Frequency (the default)
            channel.FrequencyIndexes = indexes;
            channel.NumPoint = Points;

            List<float> dB, degrees;
            BandPass(out dB, out degrees);
            response = new FinalData(dB, degrees);
            phase = new FinalData(degrees);

            ITrace magnitude = channel.TraceCollection[MTEnum.TraceEnum.Trace1];
            magnitude.SetGraphType(MTEnum.GraphTypeEnum.LogMag, response);
            magnitude.ReferenceValue = 0;
            magnitude.ScalePerDivision = 10;
            magnitude.ReferencePosition = 9;
            magnitude.TraceMemory = new FinalData(dB);          // a stored copy of the first sweep
            magnitude.TraceView = MTEnum.ViewTraceEnum.DataPlusMemory;

            // Two markers, the active one on the peak with a bandwidth search.
            var markers = new MarkerCollection(response, frequencies);
            markers[MTEnum.MarkerEnum.Mkr2].IsOn = true;
            markers.UpdateMarkerInfo(MTEnum.MarkerEnum.Mkr2, Points / 4);
            markers[MTEnum.MarkerEnum.Mkr1].IsOn = true;
            markers.UpdateMarkerInfo(MTEnum.MarkerEnum.Mkr1, dB.IndexOf(dB.Max()));
            markers[MTEnum.MarkerEnum.Mkr1].Bandwidth.IsBandwidthDisplay = true;
            magnitude.MarkerCollection = markers;
            var table = new MarkerTableData();
            table[MTEnum.ChannelEnum.Ch1][MTEnum.TraceEnum.Trace1] = markers;
            markerTable.MkrTable = table;
            markerTable.ChannelCollection = display.ChannelCollection;

            // Upper limit: -30 dB on the skirts, -10 dB over the pass band; the flanks exceed it.
            var upper = new List<LimitSegment>
            {
                new LimitSegment(MTEnum.LimitTestType.Ceiling, 0, 90, -30, -30),
                new LimitSegment(MTEnum.LimitTestType.Ceiling, 90, 110, -10, -10),
                new LimitSegment(MTEnum.LimitTestType.Ceiling, 110, Points - 1, -30, -30),
            };
            magnitude.LimitController = new LimitController(response, upper)
            {
                IsShowing = true,
                IsTesting = true,
                LimitLineColor = Color.Red,
            };

            ITrace angle = channel.TraceCollection[MTEnum.TraceEnum.Trace2];
            angle.SetGraphType(MTEnum.GraphTypeEnum.Phase, phase);
            angle.ReferenceValue = 0;
            angle.ScalePerDivision = 45;
        }

        /// <summary>
        /// Channel 2: one Smith chart trace.
        /// </summary>
        private void GiveSmithChartData(IChannel channel)
        {
            channel.ChannelLayout = MTEnum.ChannelSubChannelLayoutEnum.one_by_one;
            channel.LargestTraceNumber = MTEnum.TraceEnum.Trace1;
            ITrace smith = channel.TraceCollection[MTEnum.TraceEnum.Trace1];
            smith.CurrentGraphType = MTEnum.GraphTypeEnum.SmithChart;
            List<float> re, im;
            SeriesRlc(25, out re, out im);
            reflection = new FinalData(re, im);
            smith.TraceData = reflection;
        }

        private void Measure()
        {
            List<float> dB, degrees, re, im;
            BandPass(out dB, out degrees);
            response.SetData(dB, degrees);
            phase.SetData(degrees);
            SeriesRlc(35 + 25 * Math.Sin(Environment.TickCount / 2000.0), out re, out im);
            reflection.SetData(re, im);
        }

        /// <summary>
        /// Third-order band-pass, centre 1.5 GHz, 300 MHz wide, 1 dB loss, a little noise.
        /// </summary>
        private void BandPass(out List<float> dB, out List<float> degrees)
        {
            const double centre = 1.5e9, bandwidth = 300e6;
            dB = new List<float>();
            degrees = new List<float>();
            foreach (double f in frequencies)
            {
                double x = (f / centre - centre / f) * centre / bandwidth;
                dB.Add((float)(-1.0 - 30 * Math.Log10(1 + x * x) + 0.2 * (noise.NextDouble() - 0.5)));
                double a = -3 * Math.Atan(x) * 180 / Math.PI;
                degrees.Add((float)(a - 360 * Math.Round(a / 360)));
            }
        }

        /// <summary>
        /// Reflection of R in series with 100 nH and 10 pF in 50 ohm, 10 MHz to 1 GHz:
        /// Gamma = (Z - 50) / (Z + 50), real part and imaginary part.
        /// </summary>
        private static void SeriesRlc(double resistance, out List<float> re, out List<float> im)
        {
            re = new List<float>();
            im = new List<float>();
            for (int i = 0; i < Points; i++)
            {
                double w = 2 * Math.PI * (10e6 + i * (1e9 - 10e6) / (Points - 1));
                double x = w * 100e-9 - 1 / (w * 10e-12);
                double nr = resistance - 50, dr = resistance + 50, d = dr * dr + x * x;
                re.Add((float)((nr * dr + x * x) / d));
                im.Add((float)((x * dr - nr * x) / d));
            }
        }

        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new MainForm());
        }
    }
}
