/*
 * Base for the marker indicators that each locate one bandwidth or notch point on a trace. A
 * subclass supplies GetX, the data-point position, and the parameter set it reads that position
 * from. GetDataPoint then pairs that x with a y looked up in the trace's final data, choosing
 * which final data list to read by the trace's current graph type. Tip is a display label that
 * subclasses overwrite after this constructor sets "C".
 */
namespace BelveBex.Marker
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using AC_MiddleTierPublic;

    abstract class BandWidthNotch
    {
        public BandWidthNotch(IMarker param)
        {
            parentMarker = param;
            Tip = "C";
        }

        public abstract IBandwidthNotchParameters BandwidthNotchParameters
        { get; }

        public abstract bool IsDisplay
        { get; }

        /// <summary>
        /// Marker this indicator belongs to; subclasses read their bandwidth or notch parameters
        /// from it.
        /// </summary>
        protected readonly IMarker parentMarker;

        private string tip;

        public string Tip
        {
            get { return tip; }
            set { tip = value; }
        }

        /// <summary>
        /// Picks the final data list that marker values come from: MaterialPhase, Smith,
        /// PolarMagPhase and ReIm read FinalData2, and every other graph type, including those
        /// reaching the default case, reads FinalData1.
        /// </summary>
        protected static List<float> GetFinalTraceData(Trace hostTrace)
        {
            MTEnum.GraphTypeEnum graph = hostTrace.CurrentGraphType;
            IFinalData traceData = hostTrace.TraceData;
            List<float> result = null;

            switch (graph)
            {
                case MTEnum.GraphTypeEnum.S11LogMg:
                case MTEnum.GraphTypeEnum.S22LogMg:
                case MTEnum.GraphTypeEnum.S33LogMg:
                case MTEnum.GraphTypeEnum.S44LogMg:
                case MTEnum.GraphTypeEnum.S55LogMg:
                case MTEnum.GraphTypeEnum.S66LogMg:
                case MTEnum.GraphTypeEnum.S77LogMg:
                case MTEnum.GraphTypeEnum.S88LogMg:
                    result = traceData[MTEnum.FinalDataEnum.FinalData1];
                    break;
                case MTEnum.GraphTypeEnum.S21LogMg:
                case MTEnum.GraphTypeEnum.S12LogMg:
                case MTEnum.GraphTypeEnum.S31LogMg:
                case MTEnum.GraphTypeEnum.S13LogMg:
                    result = traceData[MTEnum.FinalDataEnum.FinalData1];
                    break;
                case MTEnum.GraphTypeEnum.IFBWLogMg:
                    result = traceData[MTEnum.FinalDataEnum.FinalData1];
                    break;
                case MTEnum.GraphTypeEnum.S11PhaseR:
                    result = traceData[MTEnum.FinalDataEnum.FinalData1];
                    break;
                case MTEnum.GraphTypeEnum.MaterialPhase:
                    result = traceData[MTEnum.FinalDataEnum.FinalData2];
                    break;
                case MTEnum.GraphTypeEnum.Smith:
                case MTEnum.GraphTypeEnum.PolarMagPhase:
                    result = traceData[MTEnum.FinalDataEnum.FinalData2];
                    break;
                case MTEnum.GraphTypeEnum.S21DelayPhaseMg:
                    result = traceData[MTEnum.FinalDataEnum.FinalData1];
                    break;
                case MTEnum.GraphTypeEnum.S22PhaseR:
                    result = traceData[MTEnum.FinalDataEnum.FinalData1];
                    break;
                case MTEnum.GraphTypeEnum.LinMag:
                case MTEnum.GraphTypeEnum.LogMag:
                    result = traceData[MTEnum.FinalDataEnum.FinalData1];
                    break;
                case MTEnum.GraphTypeEnum.NoiseAmplitude:
                    result = traceData[MTEnum.FinalDataEnum.FinalData1];
                    break;
                case MTEnum.GraphTypeEnum.NoisePower:
                    result = traceData[MTEnum.FinalDataEnum.FinalData1];
                    break;
                case MTEnum.GraphTypeEnum.MaterialPermeabilityImag:
                    result = traceData[MTEnum.FinalDataEnum.FinalData1];
                    break;
                case MTEnum.GraphTypeEnum.MaterialCalcatedEpsF1:
                case MTEnum.GraphTypeEnum.MaterialPermeabilityReal:
                    result = traceData[MTEnum.FinalDataEnum.FinalData1];
                    break;
                case MTEnum.GraphTypeEnum.PlainImpR:
                    result = traceData[MTEnum.FinalDataEnum.FinalData1];
                    break;
                case MTEnum.GraphTypeEnum.PlainImpX:
                    result = traceData[MTEnum.FinalDataEnum.FinalData1];
                    break;
                case MTEnum.GraphTypeEnum.ReIm:
                    result = traceData[MTEnum.FinalDataEnum.FinalData2];
                    break;
                default:
                    result = traceData[MTEnum.FinalDataEnum.FinalData1];
                    break;
            }
            return result;
        }

        /// <summary>
        /// Truncates the float index toward zero, so 3.7 reads element 3; unlike GetYValue it has
        /// no bounds check, so an index at or past the end of the list makes the list indexer
        /// throw.
        /// </summary>
        protected static float GetFinalMarkerValue(Trace hostTrace, float index)
        {
            List<float> tracedata = GetFinalTraceData(hostTrace);
            float result = tracedata[(int)index];
            return result;
        }

        /// <summary>
        /// Position of this indicator along the trace as a data-point value, which GetYValue
        /// truncates to an index.
        /// </summary>
        protected abstract float GetX();

        /// <summary>
        /// Returns 0 when x is at or past the end of the list instead of indexing; for a 5-element
        /// list, x = 4.5 passes the check and reads element 4, while x = 5 gives 0.
        /// </summary>
        protected virtual float GetYValue(Trace hostTrace, float x)
        {
            float result = 0;
            List<float> tracedata = GetFinalTraceData(hostTrace);
            try
            {
                if (x < tracedata.Count)
                {
                    result = tracedata[(int)x];
                }
                else
                {
                    result = 0;
                }
            }
            catch (IndexOutOfRangeException)
            {

                throw;
            }

            return result;
        }

        /// <summary>
        /// Computes x first because the y lookup needs it; the resulting point keeps the raw float
        /// x, not the truncated index used to read y.
        /// </summary>
        public PointF GetDataPoint(Trace hostTrace)
        {
            float x = GetX();
            float y = GetYValue(hostTrace, x);
            PointF result = new PointF(x, y);
            return result;
        }
    }
}
