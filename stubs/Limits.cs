// Stand-in for the middle tier's limit test (AC_MiddleTierPublic): a limit controller whose collections
// turn the host's limit segments into the upper and lower limit lines the display draws and test the
// trace data against them each time they are read.

using System.Collections.Generic;
using System.Drawing;

namespace AC_MiddleTierPublic
{
    /// <summary>
    /// A straight limit from (StartIndex, Y1) to (StopIndex, Y2) in data-point / value units. Ceiling
    /// segments make the upper lines (a value above fails), Floor segments the lower lines (below fails).
    /// </summary>
    public class LimitSegment : ILimitSegment
    {
        public LimitSegment(MTEnum.LimitTestType testType, int startIndex, int stopIndex, float y1, float y2)
        {
            TestType = testType;
            StartIndex = startIndex;
            StopIndex = stopIndex;
            Y1 = y1;
            Y2 = y2;
            IsOn = true;
        }

        public MTEnum.LimitTestType TestType { get; private set; }
        public bool IsActive { get; set; }
        public bool IsOn { get; set; }
        public int StartIndex { get; private set; }
        public int StopIndex { get; private set; }
        public float Y1 { get; private set; }
        public float Y2 { get; private set; }
    }

    /// <summary>A failing point: its index, the limit value there and the test it failed.</summary>
    public class LimitFailPoint : ILimitFailPoint, ILimitPoint
    {
        public int Index { get; set; }
        public float ValueY { get; set; }
        public MTEnum.LimitTestType TestType { get; set; }
    }

    /// <summary>
    /// A trace's limits: LimitCollection tests the trace data against segments, and
    /// LowerTraceLimitCollection (the lower half of a split window, which shows the same data on its
    /// own scale) against lowerTraceSegments. Both test the primary slot, the one the display rechecks
    /// for most graph types. The host keeps the lists and may change them at any time.
    /// </summary>
    public class LimitController : ILimitController
    {
        public LimitController(IFinalData data, List<LimitSegment> segments, List<LimitSegment> lowerTraceSegments = null)
        {
            LimitLineColor = Color.Red;
            LimitCollection = new LimitCollection(this, data, segments);
            LowerTraceLimitCollection = new LimitCollection(this, data, lowerTraceSegments ?? new List<LimitSegment>());
        }

        public bool IsShowing { get; set; }
        public bool IsTesting { get; set; }
        public Color LimitLineColor { get; set; }
        public ILimitCollection LimitCollection { get; private set; }
        public ILimitCollection LowerTraceLimitCollection { get; private set; }
    }

    /// <summary>Limit lines and test result of one set of segments, computed when read.</summary>
    public class LimitCollection : ILimitCollection
    {
        private readonly object accessLock = new object();
        private readonly LimitController controller;
        private readonly IFinalData data;
        private readonly List<LimitSegment> segments;

        public LimitCollection(LimitController controller, IFinalData data, List<LimitSegment> segments)
        {
            this.controller = controller;
            this.data = data;
            this.segments = segments;
        }

        public object AccessLock { get { return accessLock; } }
        public bool IsShowing { get { return controller.IsShowing; } }
        public bool IsTesting { get { return controller.IsTesting; } }
        public bool IsTestPass { get { return LimitFailPoints.Count == 0; } }
        public List<List<PointF>> UpperLimitLines { get { return Lines(MTEnum.LimitTestType.Ceiling); } }
        public List<List<PointF>> LowerLimitLines { get { return Lines(MTEnum.LimitTestType.Floor); } }

        /// <summary>
        /// The points of the data that lie beyond a segment that is on: the limit at a point is
        /// interpolated along the segment.
        /// </summary>
        public List<ILimitFailPoint> LimitFailPoints
        {
            get
            {
                List<ILimitFailPoint> fails = new List<ILimitFailPoint>();
                lock (data)
                {
                    List<float> values = data[MTEnum.FinalDataEnum.Primary];
                    foreach (LimitSegment s in segments)
                    {
                        for (int i = s.StartIndex; s.IsOn && i <= s.StopIndex && i < values.Count; i++)
                        {
                            float limit = s.StopIndex == s.StartIndex ? s.Y1
                                : s.Y1 + (s.Y2 - s.Y1) * (i - s.StartIndex) / (s.StopIndex - s.StartIndex);
                            if (s.TestType == MTEnum.LimitTestType.Ceiling ? values[i] > limit : values[i] < limit)
                                fails.Add(new LimitFailPoint { Index = i, ValueY = limit, TestType = s.TestType });
                        }
                    }
                }
                return fails;
            }
        }

        /// <summary>
        /// The segments of one test type that are on, in index order; a segment that starts where the
        /// previous one stopped continues its polyline.
        /// </summary>
        private List<List<PointF>> Lines(MTEnum.LimitTestType testType)
        {
            List<LimitSegment> on = segments.FindAll(s => s.IsOn && s.TestType == testType);
            on.Sort((a, b) => a.StartIndex.CompareTo(b.StartIndex));
            List<List<PointF>> lines = new List<List<PointF>>();
            List<PointF> line = null;
            foreach (LimitSegment s in on)
            {
                if (line == null || line[line.Count - 1].X != s.StartIndex)
                    lines.Add(line = new List<PointF>());
                line.Add(new PointF(s.StartIndex, s.Y1));
                line.Add(new PointF(s.StopIndex, s.Y2));
            }
            return lines;
        }
    }
}
