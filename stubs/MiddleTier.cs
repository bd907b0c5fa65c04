// Stand-in for the AC_MiddleTierPublic assembly (the instrument's middle tier): the MTEnum enums, the
// interfaces src/ consumes or implements, the sweep types, FrontPanel, and a working FinalData.
// Written only from how src/ uses these names; the enum values meet the order and value rules the code relies on.

using System;
using System.Collections.Generic;
using System.Drawing;

namespace AC_MiddleTierPublic
{
    /// <summary>
    /// Holder of the middle tier's enums. A class (not a namespace) because src writes MTEnum.X with
    /// only "using AC_MiddleTierPublic;"; files with bare names use "using static AC_MiddleTierPublic.MTEnum;".
    /// </summary>
    public class MTEnum
    {
        /// <summary>Application running on a channel; ToString() is shown in the status bar.</summary>
        public enum ApplicationEnum
        {
            NA = 0,
            SA = 1,
        }

        /// <summary>
        /// Channel ids. (int) is the position in the channel list (Ch1 = 0); ChannelTiler creates 17
        /// channel controls and VnaDisplayControl numbers them Ch1, Ch1 + 1, ... so there are 17 names.
        /// </summary>
        public enum ChannelEnum
        {
            Ch1 = 0, Ch2, Ch3, Ch4, Ch5, Ch6, Ch7, Ch8, Ch9, Ch10, Ch11, Ch12, Ch13, Ch14, Ch15, Ch16, Ch17,
        }

        /// <summary>
        /// Layouts. Channel names (ONE..TWENTY, SIX_*) and sub-channel names (one_by_one.., JustA*, ..) are
        /// two names for one value, row by row of the two layout tables (ChannelTiler / SubChannelControl).
        /// NoTraceDisplay (sub-channel only) has its own value; OneSubChannel = one_by_one.
        /// Values make MarkerController's labels 3, 9, 20, 21 = FOUR (1x3), SIX_LEFT_2BY4_RIGHT (1x4),
        /// NINETEEN (3x4), TWENTY (4x4). No switch or Dictionary in src uses two names of one value.
        /// </summary>
        public enum ChannelSubChannelLayoutEnum
        {
            ONE = 0,
            TWO = 1,
            THREE = 2,
            FOUR = 3,
            FIVE = 4,
            SIX_LEFT_BIG = 5,
            SIX_RIGHT_BIG = 6,
            SIX_TOP_BIG = 7,
            SIX_BOTTOM_BIG = 8,
            SIX_LEFT_2BY4_RIGHT = 9,
            SIX_RIGHT_4BY2_LEFT = 10,
            EIGHT = 11,
            NINE = 12,
            ELEVEN = 13,
            THIRTEEN = 14,
            FOURTEEN = 15,
            FIFTEEN = 16,
            SIXTEEN = 17,
            SEVENTEEN = 18,
            EIGHTEEN = 19,
            NINETEEN = 20,
            TWENTY = 21,
            NoTraceDisplay = 22,

            one_by_one = ONE,
            one_by_two = TWO,
            two_by_one = THREE,
            one_by_three = FOUR,
            three_by_one = FIVE,
            FrequencyResponse = SIX_LEFT_BIG,
            JustAfrequencyTavbleTrace = SIX_RIGHT_BIG,
            JustAPolarTrace = SIX_TOP_BIG,
            JustASmithTrace = SIX_BOTTOM_BIG,
            one_by_four = SIX_LEFT_2BY4_RIGHT,
            four_by_one = SIX_RIGHT_4BY2_LEFT,
            two_by_two = EIGHT,
            OneColonTwoHorizontal = NINE,
            OneColonTwoVertical = ELEVEN,
            TwoColonOneHorizontal = THIRTEEN,
            TwoColonOneVertical = FOURTEEN,
            one_by_five = FIFTEEN,
            two_by_three = SIXTEEN,
            three_by_two = SEVENTEEN,
            three_by_three = EIGHTEEN,
            four_by_two = NINETEEN,
            five_by_two = TWENTY,
            OneSubChannel = one_by_one,
        }

        /// <summary>
        /// Graph types. Rules met (from src):
        /// - MarkerController numeric labels: 1, 4, 10, 15 read the lower value / data index 1
        ///   (GroupDelay = 1; DelayTime = 4, the lower half of the Duel* types; Q = 10 and SWR = 15, which
        ///   TraceCursor reads from Secondary); 18..29 show both readouts (18..21 the four Duel* types,
        ///   22..29 the overlap and Lissajous types and Real_Imaginary); StepResponse (17) and
        ///   MagnitudePhase (3) are outside the numeric labels of the same switch.
        /// - CartesianRect = 14: "(int)type &lt; 14" equals "type &lt; CartesianRect" (types 0..13 may use a
        ///   frequency x axis).
        /// - Every rectangular type is below SmithChart; SmithChart..AdmittanceRealImaginaryInFrequency is
        ///   the contiguous block of all circular (Smith / polar / admittance / Circular*) types and
        ///   AdmittanceRealImaginaryInFrequency is the last value.
        /// - Every type Trace.BuildGraphicObjects stores is &lt;= CircularTwoTransparentCwelXs, the last
        ///   Circular* type (Trace.SetGraphicObjectResource loops 0..CircularTwoTransparentCwelXs).
        /// - default(GraphTypeEnum) = SingleRect, the type a Trace starts with. All values are distinct.
        /// </summary>
        public enum GraphTypeEnum
        {
            // Rectangular, frequency x axis possible (< CartesianRect).
            SingleRect = 0,
            GroupDelay = 1,
            Magnitude = 2,
            MagnitudePhase = 3,
            DelayTime = 4,
            Phase = 5,
            SingleRectInterpolated = 6,
            Marker = 7,
            LogMag = 8,
            LinMag = 9,
            Q = 10,
            Real = 11,
            Imag = 12,
            VSWR = 13,

            // Rectangular, not frequency based.
            CartesianRect = 14,
            SWR = 15,
            Time = 16,
            StepResponse = 17,

            // Dual readouts (upper and lower), 18..29.
            DuelMagnitudeDelay = 18,
            DuelMagnitudeDelayOverlap = 19,
            DuelOverlapMagnitudeDelay = 20,
            DuelOverlapMagnitudeDelayOverlap = 21,
            SingleRectOverlap = 22,
            MagnitudeOverlap = 23,
            PhaseOverlap = 24,
            DelayTimeOverlap = 25,
            LissajousInterpolatedOverlap = 26,
            Lissajous = 27,
            LissajousInterpolated = 28,
            Real_Imaginary = 29,

            // Other rectangular types (none is built by Trace.BuildGraphicObjects).
            Angle = 30,
            Gd,
            Group_Delay_Fr,
            LinearPhase,
            Unwrapped,
            ReIm,
            NormalizedReal,
            NormalizedImag,
            NormalizedPhase,
            RealData,
            ImaginaryData,
            Impedance,
            ImpedanceMagnitude,
            Admittance,
            Inductance,
            Capacitance,
            SParameters,
            Input_power,
            Input_power_by_Frequency,
            InOut,
            Transmission,
            RealGain,
            MaximumGain,
            StabilityFactor,
            MultiPortParameters,
            MultiPortParameters2,
            MultiPortParameters3,
            MultiPortParameters4,
            Noise,
            NoiseAmplitude,
            NoisePower,
            S11LogMg,
            S21LogMg,
            S12LogMg,
            S22LogMg,
            S31LogMg,
            S13LogMg,
            S33LogMg,
            S44LogMg,
            S55LogMg,
            S66LogMg,
            S77LogMg,
            S88LogMg,
            IFBWLogMg,
            S11PhaseR,
            S22PhaseR,
            S21DelayPhaseMg,
            MaterialPhase,
            MaterialPermeabilityReal,
            MaterialPermeabilityImag,
            MaterialCalcatedEpsF1,
            PlainImpR,
            PlainImpX,
            PTEMagRpAngFr,
            PTEMagRpPDegFr,

            // Circular block: SmithChart .. AdmittanceRealImaginaryInFrequency (last value).
            SmithChart,
            NormalizedSmithChart,
            SmithReal,
            SmithImag,
            Smith,
            PolarLogMag,
            PolarPhase,
            PolarReal,
            PolarImag,
            PolarMagPhase,
            Z_Polar,
            Y_Polar,
            AdmittanceChart,
            NormalizedAdmittanceChart,
            Susceptance,
            Conductance,
            CircularSWR,
            CircularSolidCwelR,
            CircularTwoSolidCwelRs,
            CircularTransparentCwelR,
            CircularTwoTransparentCwelRs,
            CircularSolidCwelG,
            CircularTwoSolidCwelGs,
            CircularTransparentCwelG,
            CircularTwoTransparentCwelGs,
            CircularSolidCwelX,
            CircularTwoSolidCwelXs,
            CircularTransparentCwelX,
            CircularTwoTransparentCwelXs,
            AdmittanceRealImaginaryInFrequency,
        }

        /// <summary>
        /// Data slots of IFinalData: 0 = upper/primary data, 1 = lower/secondary data. The other names
        /// are the same two slots: FinalData1/2 (BandWidthNotch, parallel to MarkerController's
        /// (FinalDataEnum)0/1), RealData/ImagData (the two lists of a Smith trace), LogMag (the formatted
        /// data most rectangular types draw) and Unwrapped (drawn by Gd, ReIm and SWR, which read data
        /// index 1 / FinalData2 / Secondary elsewhere).
        /// </summary>
        public enum FinalDataEnum
        {
            Primary = 0,
            Secondary = 1,
            FinalData1 = Primary,
            FinalData2 = Secondary,
            RealData = Primary,
            ImagData = Secondary,
            LogMag = Primary,
            Unwrapped = Secondary,
        }

        /// <summary>
        /// Trace ids: Trace1..Trace16 = 0..15 (list / colour index). Trace0 is a placeholder id
        /// (TraceAnnotations' default trace) outside every index range.
        /// </summary>
        public enum TraceEnum
        {
            // Tr1 and Tr12 (the marker table's loop bounds) are second names of Trace1 and Trace12;
            // in this order Mono's ToString() gives the TraceN names, which the trace labels show.
            Tr1 = 0, Trace0 = -1, Tr12 = 11,
            Trace1 = 0, Trace2, Trace3, Trace4, Trace5, Trace6, Trace7, Trace8,
            Trace9, Trace10, Trace11, Trace12, Trace13, Trace14, Trace15, Trace16,
        }

        /// <summary>DataOnly = 0 so a trace whose view was never set shows its data.</summary>
        public enum ViewTraceEnum
        {
            DataOnly = 0,
            MemoryOnly = 1,
            DataPlusMemory = 2,
            DataMinusMemory = 3,
            None = 4,
        }

        /// <summary>
        /// Time-domain mode. Nothing = FrequencyBased: TraceInfo maps any text but "TBP"/"TLP" to Nothing,
        /// and FrequencyBased is the only non-transformed (plain frequency) mode InnerTrace knows; it is 0,
        /// a Trace's default. LowPass ("TLP") = Lowpass_Impulse: InnerTrace treats both low-pass modes alike.
        /// </summary>
        public enum TDModeEnum
        {
            FrequencyBased = 0,
            Lowpass_Impulse = 1,
            Lowpass_Step = 2,
            Bandpass = 3,
            Nothing = FrequencyBased,
            LowPass = Lowpass_Impulse,
        }

        /// <summary>
        /// Gain-comparison indicator keys, used as list positions 0 and 1 (G then C) and incremented.
        /// TopLeft = 0 too: PolarLogTraceImplement starts its index at TopLeft and stores the collection's
        /// two points at TopLeft and TopLeft + 1 into a two-slot list.
        /// </summary>
        public enum GCIndicator
        {
            G = 0,
            C = 1,
            TopLeft = G,
        }

        /// <summary>
        /// Segment sweep type. 0 = frequency-based x axis (SegSweep, Frequency, FrequencyBased), 1 = index
        /// based (PlainSweep, Order, IndexBased): MarkerController (0/1), MarkerSearchRangeController
        /// (SegSweep/PlainSweep), InnerTrace (Frequency/Order) and LimitLineController
        /// (FrequencyBased/IndexBased) pick the same translator / drawing class for each pair.
        /// </summary>
        public enum SegSweepType
        {
            SegSweep = 0,
            PlainSweep = 1,
            Frequency = SegSweep,
            FrequencyBased = SegSweep,
            Order = PlainSweep,
            IndexBased = PlainSweep,
        }

        public enum SweepTypeEnum
        {
            Frequency = 0,
            Power = 1,
            CwTime = 2,
        }

        public enum RENROTIXModel
        {
            NA_ONLY = 0,
        }

        public enum NIVNAModel
        {
            Unknown = 0,
            NIVNA = 1,
            NIVNA_Ta = 2,
        }

        /// <summary>Marker numbers, Mkr1 = 0 (the displayed number is value + 1).</summary>
        public enum MarkerEnum
        {
            Mkr1 = 0, Mkr2, Mkr3, Mkr4, Mkr5, Mkr6, Mkr7, Mkr8,
            Mkr9, Mkr10, Mkr11, Mkr12, Mkr13, Mkr14, Mkr15, Mkr16,
        }

        public enum WindowSizeOption
        {
            Window_Open_Access = 0,
        }

        public enum LimitTestType
        {
            Ceiling = 0,
            Floor = 1,
        }
    }

    // ------------------------------------------------------------------------------------------
    // Final data
    // ------------------------------------------------------------------------------------------

    public delegate void TraceDataReadyHandler(object sender, TraceDataventArgs e);

    /// <summary>Carries the new (primary) trace data of a DataReady event.</summary>
    public class TraceDataventArgs : EventArgs
    {
        private readonly List<float> traceData;

        public TraceDataventArgs(List<float> traceData)
        {
            this.traceData = traceData;
        }

        public List<float> TraceData
        {
            get { return traceData; }
        }
    }

    /// <summary>
    /// A trace's data as the middle tier hands it over. src locks on the object while reading it.
    /// </summary>
    public interface IFinalData
    {
        /// <summary>The data list of a slot (0 = primary, 1 = secondary).</summary>
        List<float> this[MTEnum.FinalDataEnum index] { get; }

        /// <summary>Number of values held in the data lists.</summary>
        int Count { get; }

        /// <summary>Number of points of the sweep.</summary>
        int NumPoints { get; }

        /// <summary>First index updated by the last data (inclusive).</summary>
        int StartIndex { get; }

        /// <summary>Last index updated by the last data (inclusive); NumPoints - 1 after a full sweep.</summary>
        int StopIndex { get; }

        /// <summary>The real values (the primary slot).</summary>
        List<float> RealValues { get; }

        event TraceDataReadyHandler DataReady;
    }

    /// <summary>
    /// Working final data: two float lists (slot 0 = Primary, 1 = Secondary) of one full sweep. The lists
    /// keep their identity for the object's lifetime; SetData copies new values into them while holding
    /// the object's lock (src locks the IFinalData object while reading), then raises DataReady with the
    /// primary list.
    /// </summary>
    public class FinalData : IFinalData
    {
        private readonly List<float> primary = new List<float>();
        private readonly List<float> secondary = new List<float>();

        public event TraceDataReadyHandler DataReady;

        /// <summary>Data from the given values (copied; no event, since nobody listens yet).</summary>
        public FinalData(IEnumerable<float> primaryData, IEnumerable<float> secondaryData = null)
        {
            Store(primaryData, secondaryData);
        }

        public List<float> this[MTEnum.FinalDataEnum index]
        {
            get
            {
                switch ((int)index)
                {
                    case 0: return primary;
                    case 1: return secondary;
                    default: throw new ArgumentOutOfRangeException("index", index, "FinalData holds slots 0 and 1 only.");
                }
            }
        }

        public int Count
        {
            get { return primary.Count; }
        }

        public int NumPoints
        {
            get { return primary.Count; }
        }

        /// <summary>A full sweep updates every point: 0 .. NumPoints - 1.</summary>
        public int StartIndex
        {
            get { return 0; }
        }

        public int StopIndex
        {
            get { return NumPoints - 1; }
        }

        public List<float> RealValues
        {
            get { return primary; }
        }

        /// <summary>
        /// A new sweep: replaces both slots (a null secondary gives zeros of the primary's length), then
        /// raises DataReady.
        /// </summary>
        public void SetData(IEnumerable<float> primaryData, IEnumerable<float> secondaryData = null)
        {
            lock (this)
            {
                Store(primaryData, secondaryData);
            }
            TraceDataReadyHandler handler = DataReady;
            if (handler != null)
                handler(this, new TraceDataventArgs(primary));
        }

        private void Store(IEnumerable<float> primaryData, IEnumerable<float> secondaryData)
        {
            // Copy first, so passing this object's own lists back in works.
            List<float> p = new List<float>(primaryData);
            List<float> s = secondaryData == null ? null : new List<float>(secondaryData);
            primary.Clear();
            primary.AddRange(p);
            secondary.Clear();
            if (s != null)
                secondary.AddRange(s);
            else
                for (int i = 0; i < p.Count; i++)
                    secondary.Add(0f);
        }
    }

    // ------------------------------------------------------------------------------------------
    // Markers
    // ------------------------------------------------------------------------------------------

    public interface IMarker
    {
        bool DrawMkr { get; }
        bool IsActive { get; }
        bool IsOn { get; }
        MTEnum.MarkerEnum MarkerNum { get; }
        float MarkerDataPointValue { get; }
        float UpperMarkerValue { get; }
        float LowerMarkerValue { get; }
        IMarkerDisplayInfo MarkerDisplayInfo { get; }
        IBandwidthNotchParameters BandwidthParameters { get; }
        IBandwidthNotchParameters NotchParameters { get; }
    }

    public interface IMarkerDisplayInfo
    {
        string UpperReadoutString { get; }
        string LowerReadoutString { get; }
        string MarkerReadoutString { get; }
        string TableReadoutString { get; }
    }

    public interface IMarkerCollection : IEnumerable<IMarker>
    {
        Color MarkerColor { get; }
        IMarkerSearchRange SearchRange { get; }
        IStatisticInfo StatisticInfo { get; }
        void UpdateMarkerInfo(MTEnum.MarkerEnum markerNum, float dataPointValue);
    }

    public interface IStatisticInfo
    {
        bool IsStatisticDisplay { get; }
        IStatisticReadout StatisticReadout { get; }
    }

    public interface IStatisticReadout
    {
        string RangeReadout { get; }
        string TableReadout { get; }
        string UpperMeanReadoutWHeading { get; }
        string LowerMeanReadoutWHeading { get; }
        string UpperDeviationReadoutWHeading { get; }
        string LowerDeviationReadoutWHeading { get; }
        string UpperPeakToPeakReadoutWHeading { get; }
        string LowerPeakToPeakReadoutWHeading { get; }
    }

    public interface IMarkerSearchRange
    {
        bool ApplySearchRange { get; }
        float StartDataPointValue { get; set; }
        float StopDataPointValue { get; set; }
        double StartPosition { get; }
        double StopPosition { get; }
    }

    /// <summary>Markers of all channels.</summary>
    public interface IMarkerTable
    {
        IChanMarker this[MTEnum.ChannelEnum channel] { get; }
    }

    /// <summary>Markers of one channel, per trace.</summary>
    public interface IChanMarker
    {
        IMarkerCollection this[MTEnum.TraceEnum trace] { get; }
    }

    public interface IBandwidthNotchParameters
    {
        bool IsBandwidthDisplay { get; }
        float CenterDataPointValue { get; }
        float LowerCutOffPositionPointValue { get; }
        float HigherCutOffPositionPointValue { get; }
        IBandwidthNotchParameterDisplayInfo BandwidthReadout { get; }
    }

    public interface IBandwidthNotchParameterDisplayInfo
    {
        string Bandwidth { get; }
        string BandwidthWHeading { get; }
        string CenterPosition { get; }
        string CenterPositionWHeading { get; }
        string HigherCutOffFreqWHeading { get; }
        string HigherCutOffPosition { get; }
        string LossReadout { get; }
        string LossReadoutWHeading { get; }
        string LowerCutOffPosition { get; }
        string LowerCutOffPositionWHeading { get; }
        string QFactor { get; }
        string QFactorWHeading { get; }
        string ShapeFactor { get; }
        string ShapeFactorWHeading { get; }
    }

    // ------------------------------------------------------------------------------------------
    // Gain-comparison indicators (implemented inside src: members must stay exactly these)
    // ------------------------------------------------------------------------------------------

    public interface IGCIndicator
    {
        string IndicatorLabel { get; }
        float IndicatorXPosition { get; }
        float IndicatorYValue { get; }
        bool IsOn { get; }
        bool IsReadoutStringOn { get; }
        string ReadoutString { get; }
    }

    /// <summary>Declares GetEnumerator itself (foreach works on it) and does not extend IEnumerable.</summary>
    public interface IGCIndicatorCollection
    {
        IEnumerator<IGCIndicator> GetEnumerator();
        IGCIndicator this[MTEnum.GCIndicator key] { get; }
        Color GcIndicatorColor { get; set; }
    }

    // ------------------------------------------------------------------------------------------
    // Limit lines
    // ------------------------------------------------------------------------------------------

    public interface ILimitController
    {
        bool IsShowing { get; }
        bool IsTesting { get; }
        Color LimitLineColor { get; }
        ILimitCollection LimitCollection { get; }
        ILimitCollection LowerTraceLimitCollection { get; }
    }

    public interface ILimitCollection
    {
        object AccessLock { get; }
        bool IsShowing { get; }
        bool IsTesting { get; }
        bool IsTestPass { get; }
        List<ILimitFailPoint> LimitFailPoints { get; }
        List<List<PointF>> UpperLimitLines { get; }
        List<List<PointF>> LowerLimitLines { get; }
    }

    /// <summary>A failing point; src reads it through ILimitPoint (cast with "as").</summary>
    public interface ILimitFailPoint
    {
    }

    public interface ILimitPoint
    {
        int Index { get; }
        float ValueY { get; }
        MTEnum.LimitTestType TestType { get; }
    }

    public interface ILimitSegment
    {
        bool IsActive { get; }
        bool IsOn { get; }
        int StartIndex { get; }
        int StopIndex { get; }
        float Y1 { get; }
        float Y2 { get; }
    }
}

namespace AC_MiddleTierPublic.Sweep
{
    public interface ILogFrequencySweep
    {
        IFrequencySweep Frequency { get; }
        ICwMode CwMode { get; }
    }

    public interface IFrequencySweep
    {
        event EventHandler<SweepRangeEventArgs<double>> FrequencySweepEvent;
    }

    public interface ICwMode
    {
        bool IsCwOn { get; }
    }

    /// <summary>
    /// The channel's sweep: the frequency range (raising FrequencySweepEvent when a new range is
    /// set) and the CW flag.
    /// </summary>
    public class LogFrequencySweep : ILogFrequencySweep, IFrequencySweep, ICwMode
    {
        public event EventHandler<SweepRangeEventArgs<double>> FrequencySweepEvent;

        public IFrequencySweep Frequency { get { return this; } }
        public ICwMode CwMode { get { return this; } }
        public bool IsCwOn { get; set; }

        public void SetRange(string appName, double start, double stop)
        {
            EventHandler<SweepRangeEventArgs<double>> handler = FrequencySweepEvent;
            if (handler != null)
                handler(this, new SweepRangeEventArgs<double>(appName, start, stop, (start + stop) / 2));
        }
    }

    /// <summary>Sweep range of an application.</summary>
    public class SweepParam<T>
    {
        public string AppName { get; set; }
        public T Center { get; set; }
        public T Start { get; set; }
        public T Stop { get; set; }
    }

    public class SweepRangeEventArgs<T> : EventArgs
    {
        public SweepRangeEventArgs(string appName, T start, T stop, T center)
        {
            AppName = appName;
            Start = start;
            Stop = stop;
            Center = center;
        }

        public string AppName { get; private set; }
        public T Center { get; private set; }
        public T Start { get; private set; }
        public T Stop { get; private set; }
    }
}

namespace AC_MiddleTierPublic.Utilities
{
    /// <summary>Front-panel state; long drawing loops stop early while the knob is moving.</summary>
    public static class FrontPanel
    {
        private static volatile bool isKnobMoved;

        public static bool IsKnobMoved
        {
            get { return isKnobMoved; }
            set { isKnobMoved = value; }
        }
    }
}

// Namespaces that src only names in using directives.
namespace AC_MiddleTierPublic.Array
{
    internal static class NamespacePlaceholder { }
}

namespace AC_MiddleTierPublic.Types
{
    internal static class NamespacePlaceholder { }
}

namespace AC_MiddleTierPublic.Config
{
    internal static class NamespacePlaceholder { }
}

namespace AC_MiddleTierPublic.DBStorage
{
    internal static class NamespacePlaceholder { }
}

namespace AC_MiddleTierPublic.Exceptions
{
    internal static class NamespacePlaceholder { }
}
