/*
 * Draws a grid whose vertical lines sit at decade frequency points instead of even spacing. Render
 * maps x from 0 to the last point index, and y from bottom to top, onto clip space. It draws
 * horizontal lines as the base class does, then DrawVertiGradicules, then the inherited border
 * lines. CalculateLineIndex supplies the vertical positions: starting at 100 kHz, it looks up 1×
 * to 10× each of six decades in the channel's frequency list through FindClosestValue and keeps
 * the positions found. When none are found it falls back to evenly spaced lines. FindClosestValue
 * is a binary search over terminator-ended lists that returns the nearest entry.
 */
namespace BelveBex
{
    using CenterSpace.NMath.Core;
    using AC_MiddleTierPublic;
    using Microsoft.DirectX;
    using Microsoft.DirectX.Direct3D;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System;
    using System.Drawing;
    
    internal class LogGradicule : LinearGraticule
    {
        /// <summary>
        /// Lowest decade start for the vertical lines; CalculateLineIndex begins its search here.
        /// </summary>
        const double freq_100KHz = 100000;
        /// <summary>
        /// Marks the end of the valid entries in the lists FindClosestValue searches; it is
        /// compared against both frequency values and stored indexes.
        /// </summary>
        const short TERMINATOR = -1;
       
        /// <summary>
        /// Positions of the vertical lines along x, given as positions in the frequency index list;
        /// CalculateLineIndex replaces this list and the decade helpers append to it.
        /// </summary>
        private List<float> xArray;

        private int xLogBase = 10;
        
        internal LogGradicule(Scaling scaling) 
            : base( scaling )
        {  
        }

        [Category("LogGradicule")]
            [Description("The base for log. views in x direction. If < 2 then a linear view is displayed")]
            public int XLogBase
            {
                get { return this.xLogBase; }
                set { this.xLogBase = value; }
            }
   
        public override void Render(Trace hostTrace)
        {
            IRenderingSources rc = hostTrace.RenderingResources;

            Rectangle r = rc.RectCalculator.GetGridDrawRectangle(rc.D3dDevice);
                if (r.Width <= 0)
                    return;

            r = rc.RectCalculator.GetGridDrawRectangle(rc.D3dDevice);
            rc.D3dDevice.RenderState.Lighting = false;
            rc.D3dDevice.RenderState.CullMode = Cull.None;

            float top = this.Scaling.TopValue;
            float bottom = this.Scaling.BottomValue;
            // X here spans 0 to the last point index, not 0 to the point count as in the base
            // class, so vertical line positions are point positions in that range.
            int lastPointIndex = hostTrace.NumerOfPoint - 1;

            // Start with an Identity Matrix
            rc.D3dDevice.Transform.World = Matrix.Identity;
            rc.D3dDevice.Transform.View = Matrix.Identity;
            rc.D3dDevice.Transform.Projection = Matrix.Identity;

            float scaleRangeY = NMathFunctions.Abs(top - bottom);
            float translationY = 0;
            float middleRange = (-scaleRangeY / 2);
            translationY = -(bottom - middleRange);
            float translationX = 0;
            // Example: 201 points give lastPointIndex 200, a shift of -100 and scaleX 0.01, so
            // point 0 lands on -1 and point 200 on 1.
            translationX = -(float)lastPointIndex / 2;
            float scaleX = (2.0f / lastPointIndex);
            float scaleY = (2.0f / scaleRangeY);

            // Translate everything for the Y axis
            rc.D3dDevice.Transform.World =
                Matrix.Multiply(rc.D3dDevice.Transform.World,
                                 Matrix.Translation(translationX, translationY, 0.0f));
            rc.D3dDevice.Transform.World =
                Matrix.Multiply(rc.D3dDevice.Transform.World,
                                 Matrix.Scaling(scaleX, scaleY, 0.0f));

            // Draw horizontal lines 
            int numlines = this.Scaling.NumberOfDivision +1;
            // Horizontal lines follow the base class: the first one division below TopValue, then
            // one ScalePerDiv lower per line.
            float y_top = this.Scaling.TopValue - this.Scaling.ScalePerDiv;
            float y_step = this.Scaling.ScalePerDiv; 
            
            CustomVertex.PositionColored[] v =
                new CustomVertex.PositionColored[(numlines * 2) + 2];
            
            // Setup the X part of the vertex 
            int color = SubGraticuleColor.ToArgb(); 

            int i;
            for (i = 0; i < numlines * 2; i += 2)
            {
                v[i].Position =
                    new Vector3(0.0f, y_top, 1.0f);
                v[i].Color = color;
                v[i + 1].Position =
                    new Vector3(lastPointIndex, y_top, 1.0f);
                v[i + 1].Color = color;
                y_top -= y_step;
            }
            rc.D3dDevice.VertexFormat = CustomVertex.PositionColored.Format;
            rc.D3dDevice.DrawUserPrimitives(PrimitiveType.LineList, numlines, v);

            // Vertical lines are drawn before the borders, since the border helpers switch the
            // viewport to one-pixel strips.
            DrawVertiGradicules(rc, top, bottom, color,hostTrace);
            DrawRightandBottomLines(rc);
          
           
                DrawTopLine(rc);
        }

        /// <summary>
        /// Draws one full-height vertical line per entry in xArray, the first in the main colour
        /// and the rest in gridLineColor; nothing is drawn when no positions exist.
        /// </summary>
        private void DrawVertiGradicules(IRenderingSources rc, float top, float bottom, int gridLineColor, Trace hosTrace)
        {
            // After positions are rebuilt for a changed frequency or point count, both flags are
            // cleared.
            if (xArray == null | IsFrequencyChanged | IsNumPointChanged )
            {
                xArray = CalculateLineIndex(hosTrace);
                IsFrequencyChanged = false;
                IsNumPointChanged = false;
            }
            // The positions are then rebuilt from the trace on every call, so they follow the
            // current frequency lists.
            xArray = CalculateLineIndex(hosTrace);
            if (xArray.Count == 0)
                return;

            int numVertLines = xArray.Count;
            CustomVertex.PositionColored[] tmpVertexes =
                new CustomVertex.PositionColored[(numVertLines * 2) + 1]; 
            int tmpIndex = 0;
            for (int i = 0; i < numVertLines * 2; i += 2)
            {
                float x_right = xArray[tmpIndex];
                tmpVertexes[i].Position =
                    new Vector3(x_right, top, 1.0f);
                tmpVertexes[i].Color = gridLineColor;
                tmpVertexes[i + 1].Position =
                    new Vector3(x_right, bottom, 1.0f);
                tmpVertexes[i + 1].Color = gridLineColor;

                if (i == 0)
                {
                    tmpVertexes[i].Color =  MainGraticuleColor.ToArgb();
                    tmpVertexes[i + 1].Color = MainGraticuleColor.ToArgb();
                }
                tmpIndex++;
            }
            rc.D3dDevice.VertexFormat = CustomVertex.PositionColored.Format;
            rc.D3dDevice.DrawUserPrimitives(PrimitiveType.LineList, numVertLines, tmpVertexes);
        }

        
        private static int GetNumberPoint(Trace hosTrace)
        {
            return hosTrace.NumerOfPoint;
        }
        
        /// <summary>
        /// Builds the vertical line positions: 0 first, then one position per decade frequency
        /// found. Results are positions in FrequencyIndexes rather than stored frequency indexes,
        /// because FindClosestValue runs in index mode.
        /// </summary>
        private List<float> CalculateLineIndex(Trace hostTrace)
        {
            List<double> freqList =  hostTrace.ChannelController.FrequencyList;
            List<int> indexList = hostTrace.ChannelController.FrequencyIndexes;
            xArray = new List<float>();
            xArray.Add(0);

            double startFreq = freq_100KHz;
            // Each call searches one decade and multiplies startFreq by 10 through ref, so the six
            // calls start at 100 kHz, 1 MHz, 10 MHz, 100 MHz, 1 GHz and 10 GHz.
            for (int i = 0; i <= 5; i += 1) //6 decades times 10 pts/decade
            {
                GenerateDecadeLines(ref startFreq, freqList, indexList);
            }

             // Only the leading 0 is present when no decade frequency fell inside the accepted
             // range, and evenly spaced lines are used instead.
             if (xArray.Count < 2)
             {
                 GenerateLinearSweepGridLines(indexList);
             }

            return xArray;
        }

        /// <summary>
        /// Replaces the positions with 0 plus NumberOfXDivision evenly spaced lines. The spacing is
        /// an integer division before conversion: an index list of 203 entries gives 201 points,
        /// and over 10 divisions a spacing of 20, so lines fall at 0, 20, ..., 200.
        /// </summary>
        private void GenerateLinearSweepGridLines(List<int> indexList)
        {
            xArray.Clear();
            xArray.Add(0);
            int numPoints = indexList.Count - 2;
            float logicalSpacing = Convert.ToSingle(numPoints / Baseline.NumberOfXDivision);

            float nextline = logicalSpacing;
            for (int j = 0; j < Baseline.NumberOfXDivision; j++)
            {
                xArray.Add(nextline);
                nextline += logicalSpacing;
            }
        }

        /// <summary>
        /// Searches one decade for 1× to 10× its start frequency and appends each match's position.
        /// The target is updated after each search, so pass i searches (i-1)× start, and the value
        /// set on the last pass is never searched. Example: a 100 kHz start searches 100 kHz, 200
        /// kHz, ..., 1 MHz, then the start becomes 1 MHz.
        /// </summary>
        private void GenerateDecadeLines(ref double targetStartFrequency, List<double> freqList, List<int> indexList)
        {
            // write vertical line for ("start frequency")*10^9 decade so start frequency of 100kHz step's 9 makes 1GHz 
            double targetFreq = targetStartFrequency;
            for (int i = 2; i <= 11; i++)
            {
                int foundIndex=0;
                try
                {
                    foundIndex = FindClosestValue(targetFreq, false, true, freqList, indexList);
                }
                catch (Exception)
                {
                    foundIndex = 0;
                }
                // Position 0, positions from Count - 2 upward and any lookup that threw are not
                // added; 0 is already the first entry.
                if (foundIndex > 0 & foundIndex < indexList.Count - 2)
                    xArray.Add( Convert.ToSingle(foundIndex));
                targetFreq = targetStartFrequency * i;
               
            }
            targetStartFrequency = targetStartFrequency * 10;
        }


        /// <summary>
        /// Finds the entry nearest proposedVal by binary search. The searched values must be
        /// ascending and followed by a TERMINATOR entry. With cw_mode, dataList itself is searched
        /// and an index into it is returned; otherwise indexList maps positions to dataList
        /// indexes, and the values at those indexes are searched.
        /// </summary>
        public static int FindClosestValue(double proposedVal, bool cw_mode, bool freqIndexMode,
            List<double> dataList,
            List<int> indexList)
        {
            int foundIndex=0;
            int foundPosition=0;
            int start = 0;
            int iStop;
            int offs = start;
            int stop=start;

            if (cw_mode)
            {
                    // The scan for the terminator starts at index 1 and stops only on it; iStop
                    // becomes the last value before it.
                    bool notFound = true;
                    while (dataList[++stop] != TERMINATOR); // go to last element
                    iStop = stop-1;

                    int iStart = offs;
                    while (iStart <= iStop)
                    {
                        if(proposedVal < dataList[( (iStart + iStop)/2)])
                            iStop = (( (iStart + iStop)/2)) - 1;

                        else if(proposedVal > dataList[( (iStart + iStop)/2)] ) 
                            iStart = ( (iStart + iStop)/2) + 1;

                        else
                        {
                            notFound=false;
                            foundIndex = ((iStart + iStop)/2);
                            break;
                        }
                    }
                    // With no exact match the loop leaves iStart one past iStop, bracketing
                    // proposedVal. Out-of-range ends are clamped and the nearer neighbour wins,
                    // with ties going to iStart.
                    if (notFound)
                    {
                        if (iStop < offs)
                            iStop=offs;
                        if (iStart > stop-1)
                            iStart=stop-1;

                        foundIndex=(dataList[(iStart)] - proposedVal) <= (proposedVal - dataList[(iStop)])
                                                ?iStart
                                                :iStop;
                    }

                 return foundIndex - offs;
            }
            else // error  freqIndexMode
            {
                bool notFound=true;
                // Index mode returns 0 when the list's last entry is not the terminator, or when
                // the scan for the first terminator leaves the list.
                if (indexList[indexList.Count-1]!=TERMINATOR)
                    return 0;

                try
                {
                    while (indexList[++stop] != TERMINATOR); // go to last element
                }
                catch (System.ArgumentOutOfRangeException)
                {
                    return 0;
                }
                catch (System.IndexOutOfRangeException)
                {
                    return 0;
                }
                catch (CenterSpace.NMath.Core.IndexOutOfRangeException)
                {
                    return 0;  
                }
                iStop = stop-1;

                int iStart = offs;
                // Same search as above, comparing the frequency stored at each position's index.
                // Example: 100k, 200k and 400k at positions 0 to 2 with a target of 250k end with
                // iStart 2 and iStop 1; 400k is 150k away and 200k only 50k, so position 1 wins.
                while (iStart <= iStop)
                {
                    if(proposedVal < dataList[indexList[((iStart + iStop)/2)] + offs ])
                        iStop = ((iStart + iStop)/2) - 1;

                    else if(proposedVal > dataList[indexList[((iStart + iStop)/2)] + offs ] ) 
                        iStart = ((iStart + iStop)/2) + 1;

                    else
                    {
                        notFound=false;
                       foundIndex = indexList[(iStart + iStop)/2];
                       foundPosition = ((iStart + iStop)/2) - offs;
                        break;
                    }
                }

                if (notFound)
                {
                    if (iStop < offs)
                        iStop=offs;
                    if (iStart > stop-1)
                        iStart=stop-1;

                    if( dataList[indexList[iStart] + offs] - proposedVal
                                                <= proposedVal - dataList[indexList[iStop] + offs] ) 
                    {
                        foundIndex = indexList[iStart];
                        foundPosition = iStart - offs;
                    }
                    else 
                    {
                        foundIndex = indexList[iStop];
                        foundPosition = iStop - offs;
                    }
                }

               // if freqIndex mode then here we will use the index that to the first found
               // freq to the tolerance defined during calibration.
               // otherwise well have to find the closest freq index off all the indexes in the list
               // that have the same frequency as the one found.
            
            // foundIndex is the stored frequency index; the walk below runs over positions in
            // indexList, starting at foundPosition.
            double foundval = dataList[foundIndex];
            // decrement the position until the dataList elements are different from foundval
            int tmpIndex = foundPosition;
            // The walk moves back over earlier positions holding the same frequency, so foundIndex
            // becomes the stored index at the first position of a run of equal values;
            // foundPosition itself is not moved.
            if (tmpIndex > 0)
            {
                
                while (dataList[indexList[tmpIndex-1]] == foundval)
                {
                   tmpIndex-=1;
                   if (tmpIndex==0)
                       break;
                }
            }
            if (foundPosition != tmpIndex )
            {
                foundIndex = indexList[tmpIndex];
            }
             // CalculateLineIndex uses this mode and gets the position from the binary search;
             // otherwise the stored dataList index is returned.
             if (freqIndexMode)
                    return foundPosition;
            return foundIndex;
            }
        }
    }
}
