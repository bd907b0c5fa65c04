// Stand-in for the middle tier's markers (AC_MiddleTierPublic): a trace's marker collection and its
// markers, the search range, bandwidth/notch searches, statistics, gain-compression indicators and
// the marker table over channels and traces. Everything reads the trace data it is given when it is
// read, so values and readout strings follow the data and the marker positions; the host sets the
// trace's format, and on circular formats a point's value is complex (its two slots).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;

namespace AC_MiddleTierPublic
{
    /// <summary>
    /// Reads a trace's data: values by point, the stimulus (x) of a point and the readout formats.
    /// </summary>
    public abstract class TraceDataReader
    {
        protected TraceDataReader(IFinalData data, IList<double> stimulus)
        {
            Data = data;
            Stimulus = stimulus;
        }

        public IFinalData Data { get; set; }

        /// <summary>The x value of each point (e.g. frequency); null: the point index.</summary>
        public IList<double> Stimulus { get; set; }

        /// <summary>The trace's format, as the middle tier knows it.</summary>
        public MTEnum.GraphTypeEnum Format { get; set; }

        /// <summary>Smith, admittance and polar formats (SmithChart on, as the display counts them): a point's value is complex.</summary>
        public bool IsCircular
        {
            get { return Format >= MTEnum.GraphTypeEnum.SmithChart; }
        }

        public string StimulusUnit { get; set; } = "Hz";
        public string ValueUnit { get; set; } = "dB";

        public int Count
        {
            get { return Data == null ? 0 : Data.Count; }
        }

        public float Value(int point, MTEnum.FinalDataEnum slot = MTEnum.FinalDataEnum.Primary)
        {
            return Data[slot][point];
        }

        /// <summary>The nearest point to a data point value, within the data.</summary>
        public int Snap(float dataPointValue)
        {
            return (int)Math.Round(Math.Max(0, Math.Min(Count - 1, dataPointValue)));
        }

        /// <summary>The stimulus at a (fractional) point, interpolated between points.</summary>
        public double X(double point)
        {
            if (Stimulus == null)
                return point;
            int i = (int)point;
            return i + 1 < Stimulus.Count ? Stimulus[i] + (point - i) * (Stimulus[i + 1] - Stimulus[i]) : Stimulus[i];
        }

        /// <summary>A stimulus with an SI prefix, e.g. 1.5e9 Hz gives "1.500000 GHz".</summary>
        public string FormatX(double x)
        {
            if (Stimulus == null)
                return x.ToString("0.###", CultureInfo.InvariantCulture);
            int power = x == 0 ? 0 : Math.Max(-4, Math.Min(4, (int)Math.Floor(Math.Log10(Math.Abs(x)) / 3)));
            return (x / Math.Pow(1000, power)).ToString("F6", CultureInfo.InvariantCulture) + " " + "pnum kMGT"[power + 4].ToString().Trim() + StimulusUnit;
        }

        public string FormatY(double y)
        {
            return y.ToString("F3", CultureInfo.InvariantCulture) + " " + ValueUnit;
        }

        /// <summary>A point's value: on circular formats its real and imaginary part, e.g. "0.200 + j0.400".</summary>
        public string FormatValue(int point)
        {
            if (!IsCircular)
                return FormatY(Value(point));
            float imag = Value(point, MTEnum.FinalDataEnum.Secondary);
            return Value(point).ToString("F3", CultureInfo.InvariantCulture) + (imag < 0 ? " - j" : " + j") + Math.Abs(imag).ToString("F3", CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// The markers of one trace (Mkr1 first; markers from Mkr13 on draw as "R"), its search range and
    /// statistics.
    /// </summary>
    public class MarkerCollection : TraceDataReader, IMarkerCollection
    {
        private readonly List<TraceMarker> markers = new List<TraceMarker>();
        private readonly MarkerSearchRange searchRange = new MarkerSearchRange();
        private readonly MarkerStatistics statistics;

        public MarkerCollection(IFinalData data, IList<double> stimulus = null, int count = 16)
            : base(data, stimulus)
        {
            for (int i = 0; i < count; i++)
                markers.Add(new TraceMarker(this, (MTEnum.MarkerEnum)i));
            searchRange.Owner = this;
            statistics = new MarkerStatistics(this);
        }

        public Color MarkerColor { get; set; } = Color.White;

        public TraceMarker this[MTEnum.MarkerEnum markerNum]
        {
            get { return markers[(int)markerNum]; }
        }

        public MarkerSearchRange SearchRange
        {
            get { return searchRange; }
        }

        public MarkerStatistics StatisticInfo
        {
            get { return statistics; }
        }

        IMarkerSearchRange IMarkerCollection.SearchRange
        {
            get { return searchRange; }
        }

        IStatisticInfo IMarkerCollection.StatisticInfo
        {
            get { return statistics; }
        }

        /// <summary>Moves the marker to the nearest point and makes it the active marker.</summary>
        public void UpdateMarkerInfo(MTEnum.MarkerEnum markerNum, float dataPointValue)
        {
            foreach (TraceMarker marker in markers)
                marker.IsActive = marker.MarkerNum == markerNum;
            this[markerNum].Point = Snap(dataPointValue);
        }

        public IEnumerator<IMarker> GetEnumerator()
        {
            return markers.Cast<IMarker>().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class TraceMarker : IMarker, IMarkerDisplayInfo
    {
        private readonly MarkerCollection owner;

        internal TraceMarker(MarkerCollection owner, MTEnum.MarkerEnum markerNum)
        {
            this.owner = owner;
            MarkerNum = markerNum;
            Bandwidth = new BandwidthNotchSearch(owner, this, false);
            Notch = new BandwidthNotchSearch(owner, this, true);
        }

        public bool IsOn { get; set; }
        public bool IsActive { get; internal set; }
        public MTEnum.MarkerEnum MarkerNum { get; private set; }
        public int Point { get; internal set; }
        public BandwidthNotchSearch Bandwidth { get; private set; }
        public BandwidthNotchSearch Notch { get; private set; }

        public bool DrawMkr
        {
            get { return IsOn; }
        }

        public float MarkerDataPointValue
        {
            get { return Point; }
        }

        public float UpperMarkerValue
        {
            get { return owner.Value(Point); }
        }

        public float LowerMarkerValue
        {
            get { return owner.Value(Point, MTEnum.FinalDataEnum.Secondary); }
        }

        public IMarkerDisplayInfo MarkerDisplayInfo
        {
            get { return this; }
        }

        IBandwidthNotchParameters IMarker.BandwidthParameters
        {
            get { return Bandwidth; }
        }

        IBandwidthNotchParameters IMarker.NotchParameters
        {
            get { return Notch; }
        }

        public string MarkerReadoutString
        {
            get { return "Mkr" + ((int)MarkerNum + 1) + " " + owner.FormatX(owner.X(Point)); }
        }

        public string UpperReadoutString
        {
            get { return owner.FormatValue(Point); }
        }

        public string LowerReadoutString
        {
            get { return owner.FormatY(LowerMarkerValue); }
        }

        public string TableReadoutString
        {
            get { return MarkerReadoutString + ", " + UpperReadoutString; }
        }
    }

    /// <summary>Start and stop points, each kept on a point of the data.</summary>
    public class MarkerSearchRange : IMarkerSearchRange
    {
        private float start;
        private float stop;

        internal MarkerCollection Owner { get; set; }

        public bool ApplySearchRange { get; set; }

        public float StartDataPointValue
        {
            get { return start; }
            set { start = Owner.Snap(value); }
        }

        public float StopDataPointValue
        {
            get { return stop; }
            set { stop = Owner.Snap(value); }
        }

        public double StartPosition
        {
            get { return Owner.X(start); }
        }

        public double StopPosition
        {
            get { return Owner.X(stop); }
        }
    }

    /// <summary>
    /// A bandwidth search: the cut-offs are the first points either side of the marker where the
    /// data falls Level dB (3 dB) below the marker value. A notch search: where it rises 3 dB above.
    /// The search stops at the ends of the data.
    /// </summary>
    public class BandwidthNotchSearch : IBandwidthNotchParameters, IBandwidthNotchParameterDisplayInfo
    {
        private readonly MarkerCollection owner;
        private readonly TraceMarker marker;
        private readonly bool isNotch;

        internal BandwidthNotchSearch(MarkerCollection owner, TraceMarker marker, bool isNotch)
        {
            this.owner = owner;
            this.marker = marker;
            this.isNotch = isNotch;
        }

        public bool IsBandwidthDisplay { get; set; }
        public float Level { get; set; } = 3f;

        /// <summary>The level of the shape factor: its bandwidth over the Level bandwidth.</summary>
        public float ShapeLevel { get; set; } = 60f;

        private int CutOff(int step, float level)
        {
            float target = marker.UpperMarkerValue + (isNotch ? level : -level);
            int i = marker.Point;
            while (i + step >= 0 && i + step < owner.Count && (isNotch ? owner.Value(i) < target : owner.Value(i) > target))
                i += step;
            return i;
        }

        private double Width(float level)
        {
            return owner.X(CutOff(1, level)) - owner.X(CutOff(-1, level));
        }

        public float LowerCutOffPositionPointValue
        {
            get { return CutOff(-1, Level); }
        }

        public float HigherCutOffPositionPointValue
        {
            get { return CutOff(1, Level); }
        }

        public float CenterDataPointValue
        {
            get { return (LowerCutOffPositionPointValue + HigherCutOffPositionPointValue) / 2; }
        }

        private double Center
        {
            get { return (owner.X(LowerCutOffPositionPointValue) + owner.X(HigherCutOffPositionPointValue)) / 2; }
        }

        public IBandwidthNotchParameterDisplayInfo BandwidthReadout
        {
            get { return this; }
        }

        public string Bandwidth { get { return owner.FormatX(Width(Level)); } }
        public string BandwidthWHeading { get { return (isNotch ? "Notch: " : "BW: ") + Bandwidth; } }
        public string CenterPosition { get { return owner.FormatX(Center); } }
        public string CenterPositionWHeading { get { return "Cent: " + CenterPosition; } }
        public string LowerCutOffPosition { get { return owner.FormatX(owner.X(LowerCutOffPositionPointValue)); } }
        public string LowerCutOffPositionWHeading { get { return "Low: " + LowerCutOffPosition; } }
        public string HigherCutOffPosition { get { return owner.FormatX(owner.X(HigherCutOffPositionPointValue)); } }
        public string HigherCutOffFreqWHeading { get { return "High: " + HigherCutOffPosition; } }
        public string QFactor { get { return (Center / Width(Level)).ToString("F3", CultureInfo.InvariantCulture); } }
        public string QFactorWHeading { get { return "Q: " + QFactor; } }
        public string LossReadout { get { return owner.FormatY(marker.UpperMarkerValue); } }
        public string LossReadoutWHeading { get { return "Loss: " + LossReadout; } }
        public string ShapeFactor { get { return (Width(ShapeLevel) / Width(Level)).ToString("F3", CultureInfo.InvariantCulture); } }
        public string ShapeFactorWHeading { get { return "Shape: " + ShapeFactor; } }
    }

    /// <summary>Mean, standard deviation and peak-to-peak over the search range if applied, else all points.</summary>
    public class MarkerStatistics : IStatisticInfo, IStatisticReadout
    {
        private readonly MarkerCollection owner;

        internal MarkerStatistics(MarkerCollection owner)
        {
            this.owner = owner;
        }

        public bool IsStatisticDisplay { get; set; }

        public IStatisticReadout StatisticReadout
        {
            get { return this; }
        }

        private int First
        {
            get { return owner.SearchRange.ApplySearchRange ? (int)Math.Min(owner.SearchRange.StartDataPointValue, owner.SearchRange.StopDataPointValue) : 0; }
        }

        private int Last
        {
            get { return owner.SearchRange.ApplySearchRange ? (int)Math.Max(owner.SearchRange.StartDataPointValue, owner.SearchRange.StopDataPointValue) : owner.Count - 1; }
        }

        private List<double> Values(MTEnum.FinalDataEnum slot)
        {
            return Enumerable.Range(First, Last - First + 1).Select(i => (double)owner.Value(i, slot)).ToList();
        }

        private string Mean(MTEnum.FinalDataEnum slot)
        {
            return "mean: " + owner.FormatY(Values(slot).Average());
        }

        private string Deviation(MTEnum.FinalDataEnum slot)
        {
            List<double> v = Values(slot);
            double mean = v.Average();
            return "s.dev: " + owner.FormatY(Math.Sqrt(v.Sum(x => (x - mean) * (x - mean)) / v.Count));
        }

        private string PeakToPeak(MTEnum.FinalDataEnum slot)
        {
            List<double> v = Values(slot);
            return "p-p: " + owner.FormatY(v.Max() - v.Min());
        }

        public string RangeReadout
        {
            get { return "Range: " + owner.FormatX(owner.X(First)) + " - " + owner.FormatX(owner.X(Last)); }
        }

        public string TableReadout
        {
            get { return Mean(0) + ", " + Deviation(0) + ", " + PeakToPeak(0); }
        }

        public string UpperMeanReadoutWHeading { get { return Mean(MTEnum.FinalDataEnum.Primary); } }
        public string LowerMeanReadoutWHeading { get { return Mean(MTEnum.FinalDataEnum.Secondary); } }
        public string UpperDeviationReadoutWHeading { get { return Deviation(MTEnum.FinalDataEnum.Primary); } }
        public string LowerDeviationReadoutWHeading { get { return Deviation(MTEnum.FinalDataEnum.Secondary); } }
        public string UpperPeakToPeakReadoutWHeading { get { return PeakToPeak(MTEnum.FinalDataEnum.Primary); } }
        public string LowerPeakToPeakReadoutWHeading { get { return PeakToPeak(MTEnum.FinalDataEnum.Secondary); } }
    }

    /// <summary>
    /// Gain-compression indicators of a trace of gain over input power: G at the reference point (the
    /// linear gain), C at the first point after it where the gain has fallen CompressionLevel dB
    /// below G (the last point when it never does). On circular formats an indicator's position and
    /// value are the real and imaginary part of its point.
    /// </summary>
    public class GcIndicatorCollection : TraceDataReader, IGCIndicatorCollection
    {
        private readonly List<GcIndicator> indicators;

        public GcIndicatorCollection(IFinalData data, IList<double> stimulus = null)
            : base(data, stimulus)
        {
            indicators = new List<GcIndicator> { new GcIndicator(this, "G"), new GcIndicator(this, "C") };
        }

        public int ReferencePoint { get; set; }
        public float CompressionLevel { get; set; } = 1f;
        public Color GcIndicatorColor { get; set; } = Color.White;

        public GcIndicator this[MTEnum.GCIndicator key]
        {
            get { return indicators[(int)key]; }
        }

        IGCIndicator IGCIndicatorCollection.this[MTEnum.GCIndicator key]
        {
            get { return this[key]; }
        }

        internal int PointOf(GcIndicator indicator)
        {
            int i = ReferencePoint;
            if (indicator == indicators[1])
                while (i + 1 < Count && Value(i) > Value(ReferencePoint) - CompressionLevel)
                    i++;
            return i;
        }

        public IEnumerator<IGCIndicator> GetEnumerator()
        {
            return indicators.Cast<IGCIndicator>().GetEnumerator();
        }
    }

    public class GcIndicator : IGCIndicator
    {
        private readonly GcIndicatorCollection owner;

        internal GcIndicator(GcIndicatorCollection owner, string label)
        {
            this.owner = owner;
            IndicatorLabel = label;
        }

        public string IndicatorLabel { get; private set; }
        public bool IsOn { get; set; }
        public bool IsReadoutStringOn { get; set; }

        private int Point
        {
            get { return owner.PointOf(this); }
        }

        public float IndicatorXPosition
        {
            get { return owner.IsCircular ? owner.Value(Point) : Point; }
        }

        public float IndicatorYValue
        {
            get { return owner.Value(Point, owner.IsCircular ? MTEnum.FinalDataEnum.Secondary : MTEnum.FinalDataEnum.Primary); }
        }

        public string ReadoutString
        {
            get
            {
                int point = Point;
                return IndicatorLabel + ": " + owner.FormatX(owner.X(point)) + ", " + owner.FormatValue(point);
            }
        }
    }

    /// <summary>The marker collections of all channels and traces; a trace given none has no markers.</summary>
    public class MarkerTableData : IMarkerTable
    {
        private readonly Dictionary<MTEnum.ChannelEnum, ChannelMarkers> channels = new Dictionary<MTEnum.ChannelEnum, ChannelMarkers>();

        public ChannelMarkers this[MTEnum.ChannelEnum channel]
        {
            get
            {
                ChannelMarkers markers;
                if (!channels.TryGetValue(channel, out markers))
                    channels[channel] = markers = new ChannelMarkers();
                return markers;
            }
        }

        IChanMarker IMarkerTable.this[MTEnum.ChannelEnum channel]
        {
            get { return this[channel]; }
        }
    }

    public class ChannelMarkers : IChanMarker
    {
        private readonly Dictionary<MTEnum.TraceEnum, IMarkerCollection> traces = new Dictionary<MTEnum.TraceEnum, IMarkerCollection>();

        public IMarkerCollection this[MTEnum.TraceEnum trace]
        {
            get
            {
                IMarkerCollection markers;
                return traces.TryGetValue(trace, out markers) ? markers : new MarkerCollection(null, null, 0);
            }
            set { traces[trace] = value; }
        }
    }
}
