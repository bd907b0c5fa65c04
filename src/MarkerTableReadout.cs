/*
 * Draws one text row per marker readout as a scrollable table on a Direct3D surface. On each
 * render it rebuilds the row list from the marker table and channel collection, or from
 * placeholder rows when either is missing. It then writes rows starting at the scroll bar's value,
 * 15 pixels apart. Scroll events only move the start index and invalidate. Painting asks the
 * shared render engine to render, and the rows are rebuilt in the render override.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using RC.UICommonSetting;
using RC.D3DControls;
using AC_MiddleTierPublic;
using System.Drawing;

namespace BelveBex
{
    /// <summary>
    /// MarkerTableReadout class.
    /// </summary>
    internal class MarkerTableReadout : DataDisplayControl
    {

        /// <summary>
        /// One table row: the text to write and its color. Marker and statistic rows take their
        /// trace's color.
        /// </summary>
        class MarkerTableItem
        {
            public Color color;
            public string displayString;
        }

        // The private member variable.
        private VScrollBar vbar;
        private D3dlString markerReadoutDisplayString;
        /// <summary>
        /// Presized for 4 * 13 * 64 = 3328 rows.
        /// </summary>
        List<MarkerTableItem> mkrList = new List<MarkerTableItem>(4 * 13 * 64);
        /// <summary>
        /// Index of the first row written, taken from the scroll bar. Rows before it are skipped,
        /// so the table appears scrolled.
        /// </summary>
        private int currentIndex;
        #region Public properities

        private IMarkerTable markerTable;
        private IChannelCollection channelCollection;

        public IChannelCollection ChannelCollection
        {
            get { return channelCollection; }
            set { channelCollection = value; }
        }

        public IMarkerTable MarkerTable
        {
            get { return markerTable; }
            set { markerTable = value;}
        }
        #endregion

        /// <summary>
        /// Constructor. Must pass in the scroll bar object.
        /// </summary>
        /// <param name="vbar"></param>
        internal MarkerTableReadout(VScrollBar vbar)
        {
            // The scroll bar is shared with the host control. This class reads its value and also
            // rewrites its Maximum on every render.
            this.vbar = vbar;        
            vbar.Scroll += new ScrollEventHandler(vbar_Scroll);
            vbar.ValueChanged += new EventHandler(vbar_ValueChanged);
        }

        private void vbar_ValueChanged(object sender, EventArgs e)
        {
            // Catches value changes made in code, while the Scroll handler catches user drags;
            // both set the same start index.
            currentIndex = vbar.Value;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);
            // The designer has no render engine to drive, so rendering is skipped there.
            if (!DesignMode)
                D3DSimpleSurface.VenderingEngine.RenderAll();
        }
        private void vbar_Scroll(object sender, ScrollEventArgs e)
        {            
           currentIndex = e.NewValue;
           Invalidate();
        }

        /// <summary>
        /// Call to render the marker table. 
        /// </summary>
        private void drawMarkerReadouts()
        {
            if (!this.Visible && Util.IsDesignMode)
                return;

            // Rows are rebuilt from scratch on each render; without this they would pile up across
            // frames.
            mkrList.Clear();

            IRenderingSources iRenderingSources = this as IRenderingSources;
            Rectangle markerTableRect = iRenderingSources.RectCalculator.GetMarkerTableRectangle(iRenderingSources.D3dDevice);

            // Created once, on the first render that has a device, then reused.
            if (markerReadoutDisplayString == null)
                markerReadoutDisplayString = new D3dlString(iRenderingSources.D3dDevice);
           
            // Always draw from top.
            int x = markerTableRect.Left;
            int y = markerTableRect.Top;

            // Without both sources, placeholder rows stand in: 1 channel × 12 traces × 13 markers
            // = 156 yellow rows.
            if (markerTable == null || channelCollection == null)
            {
                FillFakeData(mkrList);
            }
            else
            {
                FillMarkerReadoutData(mkrList);
                FillMarkerStatisticData(mkrList);
            }


            int mSize = mkrList.Count;
            // Example: with currentIndex 10 and 30 rows, rows 10 to 29 are written, and row 10
            // sits at the top. If currentIndex is at or past the count, nothing is written.
            for (int i = this.currentIndex; i < mSize; i++)
            {
                string displayString = mkrList[i].displayString;
                markerReadoutDisplayString.Color = mkrList[i].color;
                // The width here is large enough to draw the string in one row.
                // Constant 12 is the point size of "10000000, 19991000.0000"
                markerReadoutDisplayString.Write(displayString, x, y, markerTableRect.Width, 12);
                // Constant IROW = IncrementalRowInMarkerReadoutDisplay
                y += IROW;
            }           

            // Tracks the current row count plus 8; for example, 156 placeholder rows give a
            // maximum of 164.
            vbar.Maximum = mkrList.Count + 8;
        }

        private const int IROW = 15;

        private void FillMarkerReadoutData(List<MarkerTableItem> mkrList)
        {            
            for (MTEnum.ChannelEnum channel = MTEnum.ChannelEnum.Ch1; channel <= MTEnum.ChannelEnum.Ch1; channel++)
            {                
                ITraceCollection traceCollection = channelCollection[channel].TraceCollection;
                IChanMarker chanMarker = markerTable[channel];
                
                for (MTEnum.TraceEnum trace = MTEnum.TraceEnum.Tr1; trace <= MTEnum.TraceEnum.Tr12; trace++)
                {
                    // Fetched for every trace, before the check on whether the trace is shown.
                    IMarkerCollection markerCollection = chanMarker[trace];
                    // Markers of hidden traces are left out even when switched on. The
                    // channel's trace collection holds only the traces shown.
                    if (trace <= channelCollection[channel].LargestTraceNumber)
                    {
                        ITrace traceObj = traceCollection[trace];
                        foreach (IMarker mkr in markerCollection)
                        {
                            // Only switched-on markers add rows, in the order the collection
                            // enumerates them.
                            if (mkr.IsOn)
                            {
                                MarkerTableItem mki = new MarkerTableItem();
                                mki.displayString = mkr.MarkerDisplayInfo.TableReadoutString;
                                mki.color = traceObj.Color;
                                mkrList.Add(mki);
                            }
                        }
                    }
                }
            }
        }

        private void FillFakeData(List<MarkerTableItem> mkrList)
        {
            for (MTEnum.ChannelEnum ch = MTEnum.ChannelEnum.Ch1; ch <= MTEnum.ChannelEnum.Ch1; ch++)
            {
                for (MTEnum.TraceEnum tr = MTEnum.TraceEnum.Tr1; tr <= MTEnum.TraceEnum.Tr12; tr++)
                {
                    for (MTEnum.MarkerEnum mker = MTEnum.MarkerEnum.Mkr1; mker <= MTEnum.MarkerEnum.Mkr13; mker++)
                    {
                        MarkerTableItem mki = new MarkerTableItem();
                        // Gives rows such as "Ch1 Tr1 Mkr1 10000Hz, 40dbM".
                        mki.displayString = String.Format("{0} {1} {2} {3}, {4}", ch, tr, mker.ToString(), "10000Hz", "40dbM");
                        mki.color = Color.Yellow;
                        mkrList.Add(mki);
                    }
                }
            }
        }

        /// <summary>
        /// Fill in the marker statistic data. Use for channel and trace enable.
        /// </summary>
        /// <param name="mkrList"></param>
        private void FillMarkerStatisticData(List<MarkerTableItem> mkrList)
        {           
            // This value is overwritten below; only the count after the heading is used.
            int startIndex = mkrList.Count;

            MarkerTableItem mki = new MarkerTableItem();
            mki.displayString = "***** Statistic *****";
            mki.color = Color.Yellow;
            mkrList.Add(mki);

            // Taken after the heading, so the difference below counts statistic rows only.
            startIndex = mkrList.Count;

            for (MTEnum.ChannelEnum channel = MTEnum.ChannelEnum.Ch1; channel <= MTEnum.ChannelEnum.Ch1; channel++)
            {
                ITraceCollection traceCollection = channelCollection[channel].TraceCollection;
                IChanMarker chanMarker = markerTable[channel];

                for (MTEnum.TraceEnum trace = MTEnum.TraceEnum.Tr1; trace <= MTEnum.TraceEnum.Tr12; trace++)
                {
                    IMarkerCollection markerCollection = chanMarker[trace];
                    // Adds a row only for a shown trace whose statistics display is enabled.
                    if (trace <= channelCollection[channel].LargestTraceNumber && markerCollection.StatisticInfo.IsStatisticDisplay)
                    {
                        ITrace traceObj = traceCollection[trace];
                        mki = new MarkerTableItem();
                        mki.displayString = markerCollection.StatisticInfo.StatisticReadout.TableReadout;
                        mki.color = traceObj.Color;
                        mkrList.Add(mki);
                    }
                }
            }

            int endIndex = mkrList.Count;
            // Example: 5 rows before, heading at index 5, start and end both 6 → index 5 is
            // removed, so the heading never stands alone.
            if (endIndex - startIndex == 0)  // no statistic data
                mkrList.RemoveAt(endIndex - 1); // remove last line
        }

        protected override void d3DSimpleSurface1_OnRender(D3DSimpleSurface source)
        {
            try
            {
                // Hidden or zero-sized controls skip rebuilding and drawing rows.
                if (!Visible)
                    return;

                if (Width == 0 || Height == 0)
                    return;

                if (!DesignMode)
                    drawMarkerReadouts();
            }
            catch (Exception exc)
            {
                // Logs the message, then rethrows with the original stack, so the caller still
                // sees the failure.
                Console.WriteLine(exc.Message);
                throw;
            }
        }
    }
}
