using System;
using System.Collections.Generic;
using NMath = CenterSpace.NMath.Core;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using System.Drawing;
using BelveBex.GraphObjects;
using AC_MiddleTierPublic;
using System.Diagnostics;


namespace BelveBex
{
    #region FrequencyBasedDrawingTrace
    internal class FrequencyBasedDrawingTrace : OrderBasedDrawingTrace
    {
        /// <summary>
        /// Each entry pairs a frequency with its screen X, measured from the grid's left edge, and
        /// its point index. BuildFrequencyList clears and refills it.
        /// </summary>
        protected readonly System.Collections.Generic.List<FreqPointList> xAxisPointList =
            new System.Collections.Generic.List<FreqPointList>( 100001 );
        /// <summary>
        /// Returned by GetClosetScreenX when the table has at most one entry. BuildFrequencyList
        /// resets it to half the grid width plus 80.
        /// </summary>
        protected float singlePointScreenX = 80f;

        public FrequencyBasedDrawingTrace(Scaling scaling, MTEnum.FinalDataEnum dataEnum,
            Color color, bool isOn)
            : base(scaling, dataEnum, color, isOn) 
        {
            this.cursor = new FreqeuencyBasedCursor();
        }

        #region abstract class
        /// <summary>
        /// Maps value space onto Direct3D's -1..1 clip range. For example, with top 10 and bottom
        /// -90 the span is 100 and offsetYPhys is -(-90 + 50) = 40. So -90 moves to -50 and 10 to
        /// 50, and scaling by 2/100 gives -1 and 1. With a width of 600, X is shifted by -300 and
        /// scaled by 2/600, so screen X 0..600 maps to -1..1.
        /// </summary>
        protected override void ConfigD3dDrawingSurface(IRenderingSources rc)
        {
            System.Drawing.Rectangle rect = rc.RectCalculator.GetGridDrawRectangle(rc.D3dDevice);
           
            rc.D3dDevice.RenderState.Lighting = false;
            rc.D3dDevice.RenderState.CullMode = Microsoft.DirectX.Direct3D.Cull.None;

            float top = this.Scaling.TopValue;
            float bottom = this.Scaling.BottomValue;

            // With one point or fewer the width is 1, so setXScaleScreen becomes 2.
            int width = 0;
            if (this.Scaling.NumberOfPoint > 1){
                 width = rect.Width;
            }else 
                 width = 1;

            // All three transforms are reset to identity before being composed, so repeated calls
            // don't pile up offsets.
            rc.D3dDevice.Transform.World = Microsoft.DirectX.Matrix.Identity;
            rc.D3dDevice.Transform.View = Microsoft.DirectX.Matrix.Identity;
            rc.D3dDevice.Transform.Projection = Microsoft.DirectX.Matrix.Identity;

            float setYscalePhys = NMath.NMathFunctions.Abs(top - bottom);

            float offsetYPhys = 0.0f;
            float tempPointYVal = -setYscalePhys / 2.0f;
            offsetYPhys = -(bottom - tempPointYVal);


            float offsetXPhys = 0.0f;

            if (this.NumberOfPoint > 1)
            {
                offsetXPhys = -width / 2.0f;
            }
            else
            {
                offsetXPhys = -1.0f;
            }


            float setXScaleScreen = 2.0f / width;
            float setYScaleScreen = 2.0f / setYscalePhys;

            // Translation is composed before scaling, so vertices are shifted first and then
            // scaled; the zero Z scale flattens depth.
            rc.D3dDevice.Transform.World = Matrix.Multiply(rc.D3dDevice.Transform.World,
                Matrix.Translation(offsetXPhys, offsetYPhys, 0));
            rc.D3dDevice.Transform.World = Matrix.Multiply(rc.D3dDevice.Transform.World,
                Matrix.Scaling(setXScaleScreen, setYScaleScreen, 0.0f));
        }

        /// <summary>
        /// Rewrites only the vertices added since the last frame. For example, with a last stop of
        /// 40 and a new stop of 55, indexes 40..55 are rewritten. If the stop index didn't move
        /// forward (new stop 10), the sweep is treated as restarted and every sample from 0 is
        /// rewritten. Above 20000 points the range always runs to the last sample.
        /// </summary>
        protected override void UpdateVectorBufferSegment(IFinalData finalData, List<float> traceData, bool noData)
        {
            int startIndex;
            bool isRefreshed = false;

            if (this.lastStopindex >= finalData.StopIndex)
            {
                isRefreshed = true;
                startIndex = 0;
            }
            else
                startIndex = this.lastStopindex;

            this.lastStopindex = finalData.StopIndex;
            if (this.NumberOfPoint > 1)
            {
                int updatedBoundary = finalData.StopIndex;
                if (this.NumberOfPoint > 20000 || isRefreshed)
                {
                    updatedBoundary = traceData.Count - 1;
                }

                for (int i = startIndex; i <= updatedBoundary; i++)
                {
                    float Y = 0f;
                    // Without data, each vertex gets a random Y between -49 and 0.
                    if (noData)
                        Y = -this.r.Next(50);
                    else
                    {
                        Y = traceData[i];
                        // NaN samples are drawn at 0, as in the full update.
                        if (float.IsNaN(Y))
                            Y = 0f;
                    }
                    int listIndex = i;

                    // Samples beyond the frequency table are clamped to its last entry, so any
                    // surplus samples all overwrite the final vertex.
                    if (i >= this.xAxisPointList.Count)
                        listIndex = this.xAxisPointList.Count - 1;
                    float X = this.xAxisPointList[listIndex].screenX;
                    this.verts[listIndex].X = X;
                    this.verts[listIndex].Y = Y;
                    this.verts[listIndex].Color = this.TraceColor.ToArgb();
                }
            }
            else
            {
                // With one point or fewer, the vertices come from CreateSinglePointTrace instead
                // of the table.
                this.CreateSinglePointTrace(traceData);
            }
        }

        /// <summary>
        /// Rewrites one vertex per sample at its table X, with NaN drawn as 0 and Z set to 1.
        /// </summary>
        protected override void UpdateVectorBufferFull(List<float> traceData, bool noData)
        {
            float Y = 0f;

            for (int i = 0, j = traceData.Count; i < j; i++)
            {
                if (noData)
                    Y = -this.r.Next(50);
                else
                {
                    Y = traceData[i];
                    if (float.IsNaN(Y))
                        Y = 0f;
                }
                int listIndex = i;
                if (i > this.xAxisPointList.Count - 1)
                    listIndex = this.xAxisPointList.Count - 1;
                float X = this.xAxisPointList[listIndex].screenX;
                this.verts[listIndex].Position = new Microsoft.DirectX.Vector3(X, Y, 1f);
                this.verts[listIndex].Color = this.TraceColor.ToArgb();
            }
        }

        /// <summary>
        /// The first call allocates one vertex per table entry. Later calls keep an empty array as
        /// it is. Otherwise they resize to the table length, or to three vertices for a
        /// single-point trace.
        /// </summary>
        protected override void ConfigVectorBuffer()
        {
            if (this.verts == null)
                this.verts =
                    new Microsoft.DirectX.Direct3D.CustomVertex.PositionColored[this.xAxisPointList.Count];
            else
            {
                int old_Len = this.verts.Length;
                
                // The verts is old. We haven't traces.
                if( old_Len == 0 )
                    return;
                
                int new_Len = this.xAxisPointList.Count;
                
                CustomVertex.PositionColored[] _newVerts;
                if (this.NumberOfPoint > 1)
                {
                    // copy them
                    _newVerts =
                            new Microsoft.DirectX.Direct3D.CustomVertex.PositionColored[new_Len];

                    // The new list size is larger.
                    if (new_Len > old_Len)
                    {
                        // Copy the stuff in the new list then pad the new array
                        Array.Copy(this.verts, _newVerts, old_Len);
                        // Extra slots are filled with copies of the last old vertex rather than
                        // default vertices at the origin, so the strip doesn't draw a line back to
                        // zero before the next update writes them.
                        CustomVertex.PositionColored lastItem = this.verts[old_Len - 1];

                        // Pad the stuff
                        for (int i = old_Len; i < new_Len; i++)
                        {
                            _newVerts[i] = new CustomVertex.PositionColored(
                                lastItem.X, lastItem.Y,
                                lastItem.Z, lastItem.Color
                                );
                        }
                    }
                    else
                    {
                        // The copy size.
                        int copySize = Math.Min(old_Len, new_Len);
                        // Simply copy the old stuff to the new array.
                        Array.Copy(this.verts, _newVerts, copySize);
                    }
                }
                else
                {
                    // Updating the trace shape to single point trace.
                    _newVerts =
                            new Microsoft.DirectX.Direct3D.CustomVertex.PositionColored[3];
                }

                this.verts = _newVerts;
            }
        }

        protected override void DrawVectorBuffer(IRenderingSources rc)
        {
            //---------------------------------------------------------
            // Draw graph lines
            //---------------------------------------------------------
            rc.D3dDevice.VertexFormat = VertexFormats.Diffuse | VertexFormats.Position;

            // A line strip of n vertices has n-1 segments; the single-point shape draws two
            // segments through its three vertices.
            if (this.NumberOfPoint > 1)
            {
                rc.D3dDevice.DrawUserPrimitives(PrimitiveType.LineStrip,
                                                this.verts.Length - 1, this.verts);
            }
            else
            {
                rc.D3dDevice.DrawUserPrimitives(PrimitiveType.LineStrip,
                                                2, this.verts);
            }
        }

        protected override void DrawCursor(Trace hostTrace)
        {
            if (this.isShowCursor)
            {
                try
                {
                    // Exceptions below are written to the trace output and swallowed, so a cursor
                    // failure doesn't stop the frame.
                    if (this.xAxisPointList.Count < 1)
                        return;

                    BelveBex.GraphObjects.TraceCursor.GetFinalTraceData(hostTrace);
                    int index = hostTrace.TraceData.StopIndex;

                    float logicalx;

                    // Fix the dirty data.
                    if (index >= this.xAxisPointList.Count)
                        index = this.xAxisPointList.Count - 1;
                    logicalx = (this.xAxisPointList[index].screenX) + 80;

                    this.cursor.Draw(logicalx, hostTrace);
                }
                catch (NullReferenceException e)
                {
                    System.Diagnostics.Trace.WriteLine(e.StackTrace);
                }
                catch (ArgumentOutOfRangeException e)
                {
                    System.Diagnostics.Trace.WriteLine(e.StackTrace);
                }
                catch (Exception e)
                {
                    System.Diagnostics.Trace.WriteLine(e.StackTrace);
                }
            }
        }

        protected override void DrawRealTrace(Trace hostTrace)
        {
            IRenderingSources rc = hostTrace.RenderingResources;
            IFinalData data = this.GetFinalData(hostTrace);
            lock (data)
            {
                try
                {

                    // The point count is the number of frequency indexes minus one, the same count
                    // BuildFrequencyList uses.
                    this.NumberOfPoint = hostTrace.ChannelController.FrequencyIndexes.Count-1;

                    //--------------------------------------------------------
                    // Update vector buffer
                    //--------------------------------------------------------
                    // Update vector buffer
                    // Note. This if-else-statement and function calls should only call once per
                    //       function call
                    bool isMarkerChanged = false;
                    try
                    {
                        // These three checks can each rebuild the table. A changed count also
                        // resizes the buffer. A size change forces a full vertex rewrite below. An
                        // x-axis change resizes the buffer and clears its flag.
                        if (this.lastNumPoint != this.NumberOfPoint)
                        {
                            if (!this.BuildFrequencyList(hostTrace))
                                return;
                            this.ConfigVectorBuffer();
                        }

                        if (this.isSizeChanged)
                        {
                            if (!this.BuildFrequencyList(hostTrace))
                                return;
                            this.isSizeChanged = false;
                            isMarkerChanged = true;
                        }

                        if (this.isXAxisChanged)
                        {
                            if (!this.BuildFrequencyList(hostTrace))
                                return;
                            this.ConfigVectorBuffer();
                            this.isXAxisChanged = false;
                        }
                    }
                    catch(Exception e)
                    {
                        // As with a false build: nothing is drawn and the flags and lastNumPoint
                        // stay, so the next frame rebuilds again.
                        AC_EventLog.ManagedEventLog.GetInstance().WriteInfoToCajaNueva( "Temperory index out of range in FrequencyBasedDrawing class"+ e.Message);
                        return;
                    }
                    List<float> traceData = data[this.finalDataEnum];
                    this.ConfigD3dDrawingSurface(rc);

                    bool noData = true;
                    if (traceData.Count > 0)
                        noData = false;

                    // lastNumPoint is still the previous frame's value here, so a changed count or
                    // size forces a full rewrite; otherwise only the new segment is written.
                    if (this.lastNumPoint != this.NumberOfPoint || isMarkerChanged)
                        this.UpdateVectorBufferFull(traceData, noData);
                    else
                        this.UpdateVectorBufferSegment(data, traceData, noData);
                }
                catch (ArgumentOutOfRangeException e )
                {
                    System.Diagnostics.Trace.WriteLine(string.Format("#11 {0}" ,  e.Message ));
                    // Setting the flag makes the next frame rebuild the table and buffer. This
                    // frame draws nothing, and lastNumPoint stays unchanged.
                    this.isXAxisChanged = true;
                    return;
                }
                // Recorded only after a successful update, so a failed frame repeats the full path
                // next time.
                this.lastNumPoint = this.NumberOfPoint;

                this.DrawVectorBuffer(rc);

                //--------------------------------------------
                // Draw Cursor
                //--------------------------------------------
                this.DrawCursor(hostTrace);
            }
        }

        /// <summary>
        /// Finds the table pair that brackets logicalX and interpolates linearly. For example, with
        /// (logical 2, screen 100) and (3, 130), 2.5 gives 100 + 0.5 × 30 = 115, which becomes 195
        /// after adding 80. Values above the last entry are clamped to it. A value below the first
        /// entry finds no pair and throws ArgumentOutOfRangeException.
        /// </summary>
        public override float GetClosetScreenX( float logicalX )
        {
            // First is need to process the single point bug.
            if (this.xAxisPointList.Count <=1)
                return this.singlePointScreenX;

            // Chop the logical x if the input logical x is larger than the logicX of last item in the collection.
            if( logicalX > this.xAxisPointList[this.xAxisPointList.Count-1].logicalX )
                logicalX = (int)this.xAxisPointList[this.xAxisPointList.Count-1].logicalX;
			// continue to calculate the closet screen x.
            int left = 0;
            int right = 0;
            bool found = false;
			for( int i = 0, j = this.xAxisPointList.Count-1; i < j; i++)
			{
				left = i;
				right = i+1;
				if(logicalX >= this.xAxisPointList[left].logicalX & logicalX<= this.xAxisPointList[right].logicalX)
				{
					found = true;
					break;
				}
			}

            if (!found)
                throw new ArgumentOutOfRangeException();

			// get logicalX diff. between two element.
			float diffx = this.xAxisPointList[right].logicalX - this.xAxisPointList[left].logicalX;

			// get linear coef.
			float coef = (this.xAxisPointList[right].screenX - this.xAxisPointList[left].screenX)/diffx;

			// get screen x diff between with current logicalX and left	logical x
			float diffLogicx = logicalX - this.xAxisPointList[left].logicalX;

			// get  coef of the diffLogicx.
			float changeTemp = diffLogicx*coef;

			// The closet screen x will be two screen X add the change.
			float closetScreenX = this.xAxisPointList[left].screenX + changeTemp;

			// add up rectangle left bound.
			return ((int)closetScreenX+80);
		}

        /// <summary>
        /// The inverse of GetClosetScreenX, except that no offset of 80 is taken off the input. An
        /// exact screen X match returns its index directly; otherwise the bracketing pair is
        /// interpolated. For example, 115 between (100, 2) and (130, 3) gives 2 + 15/30 = 2.5.
        /// </summary>
        public override float GetClosetLogicalX( int screenX )
        {
            // Chop the screenX if the input screen x is larget than the sreenX  of last item in the collection.
             if( screenX > this.xAxisPointList[this.xAxisPointList.Count-1].screenX )
                screenX = (int)this.xAxisPointList[this.xAxisPointList.Count-1].screenX;
			
            // precisely find
			FreqPointList target = new FreqPointList(0.0,screenX,0f);

            // FindIndex returns -1 when no entry has exactly this screen X.
            int index = this.xAxisPointList.FindIndex( delegate( FreqPointList item ) 
            {
                if( item.screenX == target.screenX )
                    return true;
                else
                    return false;
            });
				
			// perfect match! so simply return
			if (index >= 0)
			{
				return this.xAxisPointList[index].logicalX;
			}

			// search for a interval [right, left] containing input screenX
			int left = 0;
			int right = 0;
			bool found = false;
			for( int i = 0, j = this.xAxisPointList.Count-1; i < j; i++ )
			{
				left = i;
				right = i+1;
				if( screenX >= this.xAxisPointList[left].screenX & screenX<= this.xAxisPointList[right].screenX )
				{
					found = true;
					break;
				}
			}

            if( !found )
                throw new ArgumentOutOfRangeException();

			// find the screenX diff. between two item.
			float diff = this.xAxisPointList[right].screenX - this.xAxisPointList[left].screenX;

			// get the linear coef.
			float logicalXdiff = this.xAxisPointList[right].logicalX - this.xAxisPointList[left].logicalX;

			float coef = logicalXdiff/diff;

			// get screen x diff between with current screen x and left screen x.
			float offsetFromLeft = screenX - this.xAxisPointList[left].screenX;

			// change in log x
			float change = offsetFromLeft*coef;

			// get closest log x = log x [left] + change.
			float closetLogicalX = this.xAxisPointList[left].logicalX + change;

             return closetLogicalX;
        }
        #endregion

        #region member functions

        /// <summary>
        /// Returns false, with the table left as it was, when there is no frequency list or the
        /// frequency span isn't positive. Otherwise each of pointCount indexes maps to (f - fStart)
        /// × width / span. For example, with 1 to 2 GHz on a 500-pixel grid, 1.5 GHz lands at 250.
        /// The logical X is the position in the list.
        /// </summary>
        protected virtual bool BuildFrequencyList( Trace hostTrace )
        {
            System.Collections.Generic.List<double> rawFreqList =
                hostTrace.ChannelController.FrequencyList;
            if (rawFreqList == null)
                return false;
            System.Collections.Generic.List<int> freqIndexList =
                hostTrace.ChannelController.FrequencyIndexes;
            int pointCount = hostTrace.ChannelController.FrequencyIndexes.Count - 1;
            double rang;
            rang = rawFreqList[hostTrace.ChannelController.FrequencyIndexes[pointCount - 1]] -
                rawFreqList[hostTrace.ChannelController.FrequencyIndexes[0]];
            if (rang <= 0.0)
                return false;

            IRenderingSources rc = hostTrace.RenderingResources;
            System.Drawing.Rectangle rect = rc.RectCalculator.GetGridDrawRectangle(rc.D3dDevice);

            this.xAxisPointList.Clear();
          
			// This valus may be able to cache, but this is not in performance consideration
			// If it's slow when we should consider that.
            double swFreqStart = rawFreqList[hostTrace.ChannelController.FrequencyIndexes[0]];
            double freqFactor = rect.Width / rang;
            
            for ( int i = 0; i < pointCount; i++)
            {
                double tempFreqValue = rawFreqList[freqIndexList[i]];
                float screenX = (float)((tempFreqValue - swFreqStart) * freqFactor);
                float logicalX = i;
                this.xAxisPointList.Add( new FreqPointList( tempFreqValue, screenX, logicalX ) );
            }

            // Patching due to the single point bug
            this.singlePointScreenX = (rect.Width / 2) + 80;

            return true;
        }

        #endregion

        #region FreqPointList
        /// <summary>
        /// The constructor truncates both coordinates to whole numbers, so 250.7 is stored as 250;
        /// all interpolation above works on whole pixels.
        /// </summary>
        protected class FreqPointList
		{
			public readonly float logicalX=0.0f;
			public readonly float screenX=0.0f;
			public double frequency;
			public FreqPointList( double f, float sx, float lx )
			{
				this.frequency = f;
				this.screenX = (int)sx;
				this.logicalX = (int)lx;
			}
		}
        #endregion
    }

    #endregion
    #region
    /// <summary>
    /// A memory variant: it draws the host's stored memory data in the host's memory color, or in
    /// black before a host is set.
    /// </summary>
    internal class RectangularFrequencyBasedMemoryTrace : FrequencyBasedDrawingTrace
    {
        public RectangularFrequencyBasedMemoryTrace(Scaling scaling, MTEnum.FinalDataEnum dataEnum,
            Color color, bool isOn)
            : base(scaling, dataEnum, color, isOn) { }

        public override System.Drawing.Color TraceColor
        {
            get
            {
                if (this.HostTrace != null)
                {
                    return this.HostTrace.MemoryTraceColor;
                }
                else return Color.Black;
            }
            set
            {
                base.TraceColor = value;
            }
        }

        public override IFinalData GetFinalData(Trace hostTrace)
        {
            return hostTrace.TraceMemory;
        }
    }
    #endregion
}
