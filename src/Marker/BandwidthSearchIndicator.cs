/*
 * Concrete indicators for the bandwidth and notch search points of a marker. Bandwidth classes
 * read positions from the marker's BandwidthParameters and notch classes from its NotchParameters.
 * Each subclass returns the centre, lower cut-off or higher cut-off position from GetX and sets
 * its Tip: uppercase C, L, H for bandwidth and lowercase c, l, h for notch. The classes ending in
 * T keep those tips but ignore the marker's data, always report as displayed and return fixed
 * positions and values.
 */
namespace BelveBex.Marker
{
    using AC_MiddleTierPublic;

    abstract class BandwidthSearchIndicator : BandWidthNotch
    {
        public BandwidthSearchIndicator(IMarker param)
            : base(param)
        { }

        /// <summary>
        /// Read from the marker on each access rather than stored, so later changes to the marker's
        /// bandwidth parameters are picked up.
        /// </summary>
        public override IBandwidthNotchParameters BandwidthNotchParameters
        {
            get
            {
                return parentMarker.BandwidthParameters;
            }
        }

        public override bool IsDisplay
        {
            get { return BandwidthNotchParameters.IsBandwidthDisplay; }
        }

        /// <summary>
        /// Defaults to the centre position; the cut-off subclasses override it.
        /// </summary>
        protected override float GetX()
        {
            return BandwidthNotchParameters.CenterDataPointValue;
        }
    }

    /// <summary>
    /// Tip is set again to "C" here, the same value the base constructor gives.
    /// </summary>
    class BandwidthCenterDataPoint : BandwidthSearchIndicator
    {
        public BandwidthCenterDataPoint(IMarker param)
            : base(param)
        {
            Tip = "C";
        }

        /// <summary>
        /// Returns the same value as the base class, so this override does not change behaviour.
        /// </summary>
        protected override float GetX()
        {
            return BandwidthNotchParameters.CenterDataPointValue;
        }
    }

    class BandwidthLowerCutOffFreqDataPoint : BandwidthSearchIndicator
    {
        public BandwidthLowerCutOffFreqDataPoint(IMarker param)
            : base(param)
        {
            Tip = "L";
        }

        protected override float GetX()
        {
            return BandwidthNotchParameters.LowerCutOffPositionPointValue;
        }
    }

    class BandwidthHigherCutOffFreqDataPoint : BandwidthSearchIndicator
    {
        public BandwidthHigherCutOffFreqDataPoint(IMarker param)
            : base(param)
        {
            Tip = "H";
        }

        protected override float GetX()
        {
            return BandwidthNotchParameters.HigherCutOffPositionPointValue;
        }
    }

    /// <summary>
    /// Fixed point at x 10, y 10, independent of the trace passed in.
    /// </summary>
    class CenterPointDataPointT : BandwidthCenterDataPoint
    {
        public CenterPointDataPointT(IMarker param)
            : base(param)
        { }

        public override bool IsDisplay
        {
            get { return true; }
        }

        protected override float GetYValue(Trace hostTrace, float x)
        {
            return 10;
        }

        protected override float GetX()
        {
            return 10;
        }
    }

    /// <summary>
    /// Fixed point at x 5, y 5, to the left of the fixed centre point.
    /// </summary>
    class LowerCutOffFreqDataPointT : BandwidthLowerCutOffFreqDataPoint
    {
        public LowerCutOffFreqDataPointT(IMarker param)
            : base(param)
        { }

        public override bool IsDisplay
        {
            get { return true; }
        }

        protected override float GetYValue(Trace hostTrace, float x)
        {
            return 5;
        }

        protected override float GetX()
        {
            return 5;
        }
    }

    /// <summary>
    /// Fixed point at x 15, y 5, mirroring the lower cut-off point around x 10.
    /// </summary>
    class HigherCutOffFreqDataPointT : BandwidthHigherCutOffFreqDataPoint
    {
        public HigherCutOffFreqDataPointT(IMarker param)
            : base(param)
        { }

        public override bool IsDisplay
        {
            get { return true; }
        }

        protected override float GetYValue(Trace hostTrace, float x)
        {
            return 5;
        }

        protected override float GetX()
        {
            return 15;
        }
    }


    /// <summary>
    /// Base for the notch indicators; each concrete notch subclass below supplies its own GetX.
    /// </summary>
    class NotchIndicator : BandWidthNotch
    {
        public NotchIndicator(IMarker param)
            : base(param)
        { }

        public override IBandwidthNotchParameters BandwidthNotchParameters
        {
            get
            {
                return parentMarker.NotchParameters;
            }
        }

        /// <summary>
        /// Reads the flag straight from the marker's NotchParameters, the same object
        /// BandwidthNotchParameters returns.
        /// </summary>
        public override bool IsDisplay
        {
            get { return parentMarker.NotchParameters.IsBandwidthDisplay; }
        }

        protected override float GetX()
        {
            throw new System.Exception("The method or operation is not implemented.");
        }
    }
    class NotchCenterDataPoint : NotchIndicator
    {
        public NotchCenterDataPoint(IMarker param)
            : base(param)
        {
            Tip = "c";
        }

        protected override float GetX()
        {
            return BandwidthNotchParameters.CenterDataPointValue;
        }
    }
    class NotchLowerCutOffFreqDataPoint : NotchIndicator
    {
        public NotchLowerCutOffFreqDataPoint(IMarker param)
            : base(param)
        {
            Tip = "l";
        }

        protected override float GetX()
        {
            return BandwidthNotchParameters.LowerCutOffPositionPointValue;
        }
    }
    class NotchHigherCutOffFreqDataPoint : NotchIndicator
    {
        public NotchHigherCutOffFreqDataPoint(IMarker param)
            : base(param)
        {
            Tip = "h";
        }

        protected override float GetX()
        {
            return BandwidthNotchParameters.HigherCutOffPositionPointValue;
        }
    }
}
