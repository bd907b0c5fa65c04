/*
 * Reduces a trace to two values per display slot, a minimum and a maximum, so long sweeps can be
 * drawn at screen resolution. TraceProxy.ValidateAndUpdate asks TracePreProcessor.PreProcessTrace
 * to decimate; when that declines, the proxy exposes the raw series instead, and IsDecimated tells
 * which one TraceData holds. The preprocessor's SlotController splits the sample indexes into
 * contiguous slots and keeps a display list with two entries per slot. Each pass writes the min
 * and max for a range of slots into that list in place. Slots and the display list are rebuilt
 * only when the grid width or data length no longer match the recorded values.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using AC_MiddleTierPublic;
using Microsoft.DirectX.Direct3D;
using DisplayData = System.Collections.Generic.List<float>;

namespace BelveBex
{
    internal class TracePreProcessor
    {
        /// <summary>
        /// Exposed through TraceProxy.SynRoot; nothing in this class locks on it.
        /// </summary>
        public object SynRoot = new object();
        /// <summary>
        /// Owns the slots and the display list; TraceData hands out that list itself, so holders
        /// see later in-place updates.
        /// </summary>
        private readonly SlotController slotControl = new SlotController();
        private int numPoint;

        /// <summary>
        /// Display-list range written by the last pass: StartIndex is twice the first slot updated,
        /// StopIndex the index of that pass's last max value.
        /// </summary>
        private int startIndex;
        private int stopIndex;

        private WaitCallback m_cbDecimation =
            new WaitCallback(HandleDecimation);

          // for debug loop data both directions.
        private int stop=1;
        private int start;
        private int np = 1;
        /// <summary>
        /// Raw stop index of the previous pass; reset to 0 whenever slots are rebuilt.
        /// </summary>
        private int lastStop;

        

        public int StartIndex
        {
            set { startIndex = value; }
            get { return startIndex; }
        }

        public int StopIndex
        {
            set { stopIndex = value; }
            get { return stopIndex; }
        }

        public int NumPoint
        {
            set { numPoint = value; }
            get { return numPoint; }
        }

        

        /// <summary>
        /// The min/max display list, two entries per slot; it is replaced by a new list whenever
        /// slots are rebuilt.
        /// </summary>
        public DisplayData TraceData
        {
            get { return SlotControl.DisplayTraceData; }
        }

        private SlotController SlotControl
        {
            get { return slotControl; }
        }

        /// <summary>
        /// The grid's drawable width in pixels, the basis for the slot count.
        /// </summary>
        private static int GetScreenPoint(Trace hostTrace)
        {
            IRenderingSources rc = hostTrace.RenderingResources;
            int screenPoint = rc.RectCalculator.GetGridDrawRectangle(rc.D3dDevice).Width;
            return screenPoint;
        }

        /// <summary>
        /// Thread-pool form of PreProcessTrace, taking a DecimationStateObjects. When width or data
        /// length differ it rebuilds the slots and processes from 0 to the data's Count; otherwise
        /// it processes the data's own start and stop indexes. Unlike PreProcessTrace, the slot
        /// count here is the grid width itself rather than four times it, and any exception ends
        /// the call without a result.
        /// </summary>
        private static void HandleDecimation(object state)
        {
            try
            {
                DecimationStateObjects stateObjects = (DecimationStateObjects)state;
                if (stateObjects.m_FinalData == null
                    || stateObjects.m_Trace == null
                    || stateObjects.m_TracePreprocessor == null)
                {
                    return;
                }

                
                DisplayData unfilteredData = stateObjects.m_FinalData[stateObjects.m_FinalDataEnum];

                

                int ScreenPoint = GetScreenPoint(stateObjects.m_Trace);
                StartStop rawRange ;
                if (!(stateObjects.m_TracePreprocessor.SlotControl.DisplayPoints == ScreenPoint)
                    | !(stateObjects.m_TracePreprocessor.SlotControl.LogicalPoints == unfilteredData.Count))
                {
                    
                        stateObjects.m_TracePreprocessor.SlotControl.CreateSlots(stateObjects.m_FinalData.NumPoints, ScreenPoint);
                        rawRange = new StartStop(0, stateObjects.m_FinalData.Count);
                  
                }
                else
                {
                    rawRange = new StartStop(stateObjects.m_FinalData.StartIndex, stateObjects.m_FinalData.StopIndex);
                }

                StartStop resultStartStop;
                stateObjects.m_TracePreprocessor.SlotControl.GetDisplayDataPoints(unfilteredData,
                                                                                   rawRange,
                                                                                   out resultStartStop);

                stateObjects.m_TracePreprocessor.StartIndex = resultStartStop.Start;
                stateObjects.m_TracePreprocessor.StopIndex = resultStartStop.Stop;

                stateObjects.m_TracePreprocessor.numPoint = stateObjects.m_TracePreprocessor.SlotControl.DisplayTraceData.Count;

                
            }
            catch (Exception)
            {
                return;
            }
        }

        private static bool CheckFinalData(IFinalData finalData)
        {
            DisplayData imaginaryData = finalData.RealValues;
            bool hasData = false;
            for (int i = 0; i < imaginaryData.Count; i++)
            {
                if (imaginaryData[i] != 0)
                {
                    hasData = true;
                    break;
                }
            }
            return hasData;
        }

        // returns false in case data will not be pre processed.
        public bool PreProcessTrace(Trace hostTrace, IFinalData finalData, MTEnum.FinalDataEnum finalDataEnum)
        {
            // The series is taken by reference from finalData; slots are sized from
            // finalData.NumPoints, while the rebuild check compares against this series' Count.
            DisplayData displayTraceData = finalData[finalDataEnum];
            int ScreenPoint = GetScreenPoint(hostTrace)*4; // 4 points (a whole slot) for 1 pixel
            // A grid of zero or negative width declines decimation, and the caller falls back to
            // the raw series.
            if (ScreenPoint <= 0)
                return false;

            // Decimation goes ahead only when each slot would hold at least four samples, that is,
            // when NumPoints exceeds three times ScreenPoint. Example: a 500-pixel grid gives 2000
            // slots; 6001 points need ceil(3.0005) = 4 per slot and are decimated, while 6000
            // points need 3 and are not.
            int minPointsPerSlot = (int)Math.Ceiling( ((double)(finalData.NumPoints)
                                                        / ScreenPoint));
            if (minPointsPerSlot < 4)
                return false;

            if (finalData.NumPoints < ScreenPoint)
                return false;                                 

            // Slots are rebuilt when the width or the series length differs from what the last
            // CreateSlots recorded; a rebuild also resets the raw range bookkeeping.
            if (!(SlotControl.DisplayPoints == ScreenPoint)
                |
                !(SlotControl.LogicalPoints == displayTraceData.Count))
            {

                SlotControl.CreateSlots(finalData.NumPoints, ScreenPoint);
              
                // for debug loop data both directions.
                np = (finalData.NumPoints) / 15;
                start = 0;                
                stop = start+np-1;
                lastStop = 0;
            }
                // for debug loop data both directions.
                stop = finalData.NumPoints -1;
                
                // The raw range ends at the last point. It starts at the previous stop only when
                // the point count has grown past it; otherwise the whole range from 0 is
                // processed. Example: two passes over 8000 points both use 0 to 7999.
                if (lastStop >= stop)
                    start = 0;
                else
                    start = lastStop;
                lastStop = stop;
                if (lastStop <= 0)
                    lastStop = 0;

            StartStop filteredRange;
            StartStop rawRange = new StartStop(start, stop);
            // Writes min/max pairs for the covered slots into the display list and returns the
            // display-index range written.
            SlotControl.GetDisplayDataPoints(displayTraceData,
                                rawRange, out filteredRange);

            StartIndex = filteredRange.Start;
            StopIndex = filteredRange.Stop;

            // numPoint is the full display list length, two per slot, not the number of entries
            // written in this pass.
            numPoint = SlotControl.DisplayTraceData.Count;
            return true;
        }

        

        /// <summary>
        /// Bundles the arguments HandleDecimation needs into a single state object.
        /// </summary>
        private struct DecimationStateObjects
        {
            public Trace m_Trace;
            public IFinalData m_FinalData;
            public MTEnum.FinalDataEnum m_FinalDataEnum;
            public TracePreProcessor m_TracePreprocessor;

            public DecimationStateObjects(Trace trace, IFinalData finaldata,
                                          MTEnum.FinalDataEnum efinaldataenum, TracePreProcessor tp)
            {
                m_Trace = trace;
                m_FinalData = finaldata;
                m_FinalDataEnum = efinaldataenum;
                m_TracePreprocessor = tp;
            }
        }

        /// <summary>
        /// One run of consecutive raw sample indexes, Start to Stop inclusive, reduced to a single
        /// min/max pair.
        /// </summary>
        private class Slot
        {
            private int slotNumber;
            private StartStop startStop;

            public Slot(int slotNum, StartStop aStartStop)
            {
                SlotNumber = slotNum;
                StartStop = aStartStop;
            }

            public StartStop StartStop
            {
                get { return startStop; }
                set { startStop = value; }
            }

            public int SlotNumber
            {
                get { return slotNumber; }
                set { slotNumber = value; }
            }

            /// <summary>
            /// Bounds are inclusive at both ends.
            /// </summary>
            public bool IsInSlot(int index)
            {
                if (index >= StartStop.Start && index <= StartStop.Stop)
                    return true;
                return false;
            }

            /// <summary>
            /// Throws on a null list or when the slot's stop lies beyond the list; the result is
            /// true whenever it returns normally.
            /// </summary>
            public bool GetMinMax(IList<float> rawTraceData, out float min, out float max)
            {
                if (rawTraceData == null)
                    throw new ArgumentNullException("rawTraceData");
                if (StartStop.Stop >= rawTraceData.Count)
                    throw new ArgumentOutOfRangeException("rawTraceData");

                float origMin;
                float origMax;

                bool returnValue = true;

                // Every sample of the slot is scanned, so a peak or dip inside it sets the maximum
                // or minimum.
                origMax = rawTraceData[StartStop.Start];
                origMin = rawTraceData[StartStop.Start];
                for (int i = StartStop.Start + 1; i <= StartStop.Stop; i++)
                {
                    if (rawTraceData[i] < origMin)
                        origMin = rawTraceData[i];
                    if (rawTraceData[i] > origMax)
                        origMax = rawTraceData[i];
                }

                min = origMin;
                max = origMax;
                return returnValue;
            }

            private static float GetMin(IList<float> rawTraceData, float min, int i)
            {
                const double NumDec = 1.0e13;
                float value = rawTraceData[i];
                // check min value
                long numold = (long)(value * NumDec);
                long numnew = (long)(min * NumDec);
                if (numold < numnew)
                    min = value;
                return min;
            }

            private static float GetMax(IList<float> rawTraceData, float max, int i)
            {
                const double NumDec = 1.0e13;
                float value = rawTraceData[i];
                // check max value
                long numold = (long)(value * NumDec);
                long numnew = (long)(max * NumDec);
                if (numold > numnew)
                    max = value;
                return max;
            }
        }

        /// <summary>
        /// Splits a raw series into slots and keeps the display list, with slot n's min at index 2n
        /// and its max at 2n+1.
        /// </summary>
        private class SlotController
        {
            private readonly List<Slot > SlotCollection = new List<Slot >(100);
            private int displayPoints;
            private DisplayData displayTraceData;
            private int logicalPoints;
            /// <summary>
            /// Slot number of the last stop processed, 0 before the first pass;
            /// GetDisplayDataPoints uses it to choose the first slot of the next pass, and
            /// CreateSlots leaves it unchanged.
            /// </summary>
            private int m_LastStopIndex;

            public DisplayData DisplayTraceData
            {
                get { return displayTraceData; }
            }

            public int DisplayPoints
            {
                get { return displayPoints; }
                set { displayPoints = value; }
            }

            public int LogicalPoints
            {
                get { return logicalPoints; }
                set { logicalPoints = value; }
            }

            /// <summary>
            /// Splits dataPointParam indexes into slots of ceil(dataPointParam /
            /// displayPointsParam) samples, clipping the last slot to the final index. Example: 10
            /// points over 4 display points give 3 per slot and slots 0-2, 3-5, 6-8 and 9-9.
            /// </summary>
            public void CreateSlots(int dataPointParam, int displayPointsParam)
            {
                SlotCollection.Clear();
                int numberPointsPerSlot = (int)Math.Ceiling((double)dataPointParam / displayPointsParam); // Decimation
                int start = 0;
                int stop = start + numberPointsPerSlot - 1;
                int cnt = 0;
                while (true)
                {
                    StartStop tmpStartStop = new StartStop(start, stop);
                   Slot tmpSlot = new Slot(cnt++, tmpStartStop);
                    SlotCollection.Add(tmpSlot);
                    start = stop + 1;
                    stop = start + numberPointsPerSlot - 1;
                    if (start >= dataPointParam)
                        break;
                    if (stop >= dataPointParam)
                        stop = dataPointParam - 1;
                }
                // The display list gets two entries per slot, each set to -50 until a pass writes
                // it; the recorded counts drive the rebuild checks.
                displayTraceData = new List<float>(SlotCollection.Count * 2);
                for (int i = 0; i < (SlotCollection.Count * 2); i++)
                {
                    displayTraceData.Add(-50);
                }
                DisplayPoints = displayPointsParam;
                LogicalPoints = dataPointParam;
            }

            /// <summary>
            /// Maps raw start and stop indexes to the slot numbers containing them and throws when
            /// either lies outside every slot. Slot numbers equal list positions because
            /// CreateSlots numbers slots in order.
            /// </summary>
            public StartStop FindStartStopSlots(int start, int stop)
            {
                bool[] startFound = new bool[2] { false, false };
                bool stopFound = false;

                int startSlot = 0;
                int stopSlot = 0;

                foreach (Slot slot in SlotCollection)
                {
                    if (slot.IsInSlot(start))
                    {
                        startSlot = slot.SlotNumber;
                        startFound[0] = true;
                        break;
                    }
                }

                foreach (Slot slot in SlotCollection)
                {
                    if (slot.IsInSlot(stop))
                    {
                        stopSlot = slot.SlotNumber;
                        stopFound = true;
                    }
                }

                if (!startFound[0])
                    throw new ArgumentOutOfRangeException("Could not find slot");

                if (!stopFound)
                    throw new ArgumentOutOfRangeException("Could not find slot");

                return new StartStop(startSlot, stopSlot);
            }


            /// <summary>
            /// Validates the data, picks the slot range, then writes each slot's min and max into
            /// the display list. Example: slots 2 to 3 write indexes 4 to 7 and return the range 4
            /// to 7.
            /// </summary>
            public void GetDisplayDataPoints(
                           IList<float> rawTraceData,
                            StartStop rawStartStop,
                            out StartStop resultStartStop)
            {
                if (rawTraceData == null)
                    throw new NullReferenceException("rawTraceData equal to null");
                if (rawTraceData.Count <= 0)
                    throw new ArgumentOutOfRangeException("size of rawTraceDataequal to 0");
                
                    // set up the found start stop
                    StartStop foundStartStop = null;
             
                    if (this.m_LastStopIndex == 0)
                    {
                        foundStartStop = FindStartStopSlots(rawStartStop.Start, rawStartStop.Stop);
                    }
                    else 
                    {
                        foundStartStop = FindStartStopSlots(rawStartStop.Start, rawStartStop.Stop);
                        // After the first pass the start slot depends on the previous stop. A
                        // range whose start slot lies after that stop while its stop slot does not
                        // is swapped to run upward; a start at or past the previous stop moves
                        // back to it; any other start becomes slot 0.
                        if (foundStartStop.Start > m_LastStopIndex
                           && foundStartStop.Stop <= m_LastStopIndex)
                        {
                            // we are in wrap around mode
                            int tmpstart = foundStartStop.Start;
                            foundStartStop.Start = foundStartStop.Stop;
                            foundStartStop.Stop = tmpstart;

                        }
                        else if (foundStartStop.Start >= m_LastStopIndex)
                        {
                            foundStartStop.Start = m_LastStopIndex;
                        }
                        else
                        {
                            foundStartStop.Start = 0;
                          
                        }
                        
                    }
                    m_LastStopIndex = foundStartStop.Stop;
                    
                    // The stop slot must be inside the collection; each write below also checks
                    // the display list bound.
                    if (foundStartStop.Stop >= SlotCollection.Count)
                        throw new ArgumentOutOfRangeException("Slot stop greater than SlotCollection size");

                    int startSlotIndex = foundStartStop.Start * 2;
                    int tmpStart = startSlotIndex;

                     for (int slotsCnt = foundStartStop.Start; slotsCnt <= foundStartStop.Stop; slotsCnt++)
                    {
                        Slot slot = SlotCollection[slotsCnt];
                        
                        float max;
                        float min;
                        slot.GetMinMax(rawTraceData, out min, out max);

                        if (startSlotIndex >= DisplayTraceData.Count)
                            throw new ArgumentOutOfRangeException("DisplayTraceData size too mall");
                        DisplayTraceData[startSlotIndex++] = min;
                        if (startSlotIndex >= DisplayTraceData.Count)
                            throw new ArgumentOutOfRangeException("DisplayTraceData size too mall");
                        DisplayTraceData[startSlotIndex++] = max;
                    }


                    int tmpStop = startSlotIndex-1;
                    resultStartStop = new StartStop(tmpStart, tmpStop);
            }
        }

        /// <summary>
        /// Mutable inclusive index pair; GetDisplayDataPoints edits the instance FindStartStopSlots
        /// returns, which is new on every call.
        /// </summary>
        private class StartStop
        {
            private int start;
            private int stop;

            public StartStop(int aStart, int aStop)
            {
                start = aStart;
                stop = aStop;
            }

            public int Start
            {
                get { return start; }
                set { start = value; }
            }

            public int Stop
            {
                get { return stop; }
                set { stop = value; }
            }
        }
    }

    /// <summary>
    /// Gives a renderer one series of final data, either decimated min/max pairs or the raw values,
    /// together with its device, point count and stop index.
    /// </summary>
    internal class TraceProxy
    {
        private readonly MTEnum.FinalDataEnum finalDataEnum;
        /// <summary>
        /// Each proxy owns its preprocessor, so slot state is kept per series.
        /// </summary>
        private readonly TracePreProcessor tp = new TracePreProcessor();
        private Device device;
        private IFinalData finalData;
        /// <summary>
        /// Holds 201 until the first successful update, then the length of TraceData.
        /// </summary>
        private int np = 201;
        private int stopIndex;
        private List<float> traceData;

        public TraceProxy(MTEnum.FinalDataEnum finalDataEnum)
        {
            this.finalDataEnum = finalDataEnum;
        }
        public object SynRoot
        {
            get { return tp.SynRoot; }
        }

        public int StopIndex
        {
            get { return stopIndex; }
            set { stopIndex = value; }
        }
        public int NumberOfPoint
        {
            get { return np; }
            set { np = value; }
        }

        public Device Device
        {
            get { return device; }
            set { device = value; }
        }

        public List<float> TraceData
        {
            get { return traceData; }
            set { traceData = value; }
        }

        public IFinalData FinalData
        {
            get { return finalData; }
            set { finalData = value; }
        }

        /// <summary>
        /// True when TraceData holds min/max pairs from the preprocessor, false when it holds the
        /// raw series.
        /// </summary>
        public bool IsDecimated;

        /// <summary>
        /// Raw-data path. With a drawable grid it stores the device, finalData and the selected
        /// series, along with the series' count and finalData's stop index; with zero or negative
        /// width it returns false and keeps the previous values.
        /// </summary>
        private bool NonDecimatedValidateAndUpdate(Trace hostTrace, IFinalData finalData)
        {
            IRenderingSources rc = hostTrace.RenderingResources;
            Rectangle r = rc.RectCalculator.GetGridDrawRectangle(rc.D3dDevice);
            if (r.Width <= 0)
                return false;

            device = rc.D3dDevice;
            // Need to keep a reference to finalData here.. for AutoScale via Trace
            this.finalData = finalData;

            traceData =  finalData[finalDataEnum]; 
            np = traceData.Count;

            stopIndex = finalData.StopIndex;

           
            return true;
        }

        /// <summary>
        /// Tries decimation first and falls back to the raw path when PreProcessTrace declines.
        /// </summary>
        public bool ValidateAndUpdate(Trace hostTrace, IFinalData finalData)
        {
            IsDecimated = false;
            IsDecimated = tp.PreProcessTrace(hostTrace, finalData, finalDataEnum);

            if (!IsDecimated)
            {
                return NonDecimatedValidateAndUpdate(hostTrace, finalData);
            }

            
            IRenderingSources rc = hostTrace.RenderingResources;
            Rectangle r = rc.RectCalculator.GetGridDrawRectangle(rc.D3dDevice);

            device = rc.D3dDevice;
            // traceData becomes the preprocessor's own list, so later passes update it in place
            // until slots are rebuilt; stopIndex is then an index into that display list, not a
            // raw sample index.
            traceData = tp.TraceData;
            // Need to keep a reference to finalData here.. for AutoScale via Trace
            this.finalData = finalData;
            np = traceData.Count;
            stopIndex = tp.StopIndex;
           
            if (r.Width <= 0)
                return false;

            return true;
        }
    }
}
