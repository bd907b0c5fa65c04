/*
 * Draws a trace reduced to one min/max pair per screen column. traceData_DataReady assigns each
 * incoming sample to a column, keeps each column's smallest and largest value, and writes them as
 * a pair into masterTraceData. On the render side, DrawRealTrace sets NumberOfPoint to twice the
 * grid width. It rebuilds verts and masterTraceData when that count or the final data's NumPoints
 * changes, then copies the pairs into verts and draws them as one line strip. The event side and
 * the render side share masterTraceData and verts, guarded by synRoot; the render side reads only
 * the final data's lock and NumPoints, never its samples.
 */
using System;
using System.Collections.Generic;
using CenterSpace.NMath.Core;
using AC_MiddleTierPublic;

using System.Threading;
using System.Drawing;
using VertexType = Microsoft.DirectX.Direct3D.CustomVertex.PositionColored;

namespace BelveBex.GraphObjects
{
    class DeciOrderBasedDrawingTrace : OrderBasedDrawingTrace
    {
        //-------  this is a smaller vertices ----------
        protected VertexType[] verts2;
        /// <summary>
        /// NumPoints of the final data seen at the last rebuild; a change in it forces
        /// ConfigVectorBuffer even when the width stays the same.
        /// </summary>
        private int logNumPoints;

        #region Doubling MinMax Mehod

        /// <summary>
        /// Value range of one screen column. FindMax creates each entry with Max set from its first
        /// sample, so Min still holds its starting value when FindMin first reaches the entry.
        /// </summary>
        internal class MinMax
        {
            public MinMax() { }
            public MinMax(float min, float max) { Min = min; Max = max; }
            
            public float Max = -0.00000001f;
            /// <summary>
            /// Large starting minimum: the first sample FindMin compares below 10000000000 replaces
            /// it.
            /// </summary>
            public float Min = 10000000000;

        }
        #endregion

        /// <summary>
        /// Two slots per column, minimum then maximum. ConfigVectorBuffer resizes it to twice
        /// NumberOfPoint and zero-fills it, traceData_DataReady overwrites the slots of the columns
        /// it received, and UpdateVectorBuffer copies it into verts, each under synRoot.
        /// </summary>
        protected List<float> masterTraceData = new List<float>(201);
        // ---- Dynamic master to feed vert buffer --------------
        protected object synRoot = new object();
        /// <summary>
        /// TraceData Enqueuing 
        /// </summary>
        protected Queue<Dictionary<int, MinMax>> traceQueue = new Queue<Dictionary<int, MinMax>>(512);
        // A dummy list to return in process
        private List<float> tempList = new List<float>(501);

        public DeciOrderBasedDrawingTrace(Scaling scaling, MTEnum.FinalDataEnum dataEnum, Color color, bool isOn)
            :
            base(scaling, dataEnum, color, isOn)
        {

        }

        //------------- override these abstract method to make triangle trace work -------------
        protected override void ConfigD3dDrawingSurface(IRenderingSources rc)
        {
            Rectangle gridRect = rc.RectCalculator.GetGridDrawRectangle(rc.D3dDevice);
            rc.D3dDevice.RenderState.Lighting = false;
            rc.D3dDevice.RenderState.CullMode = Microsoft.DirectX.Direct3D.Cull.None;
            // ----- Setup Scaling Trace Space to fit NMath Function -------------  
            // Can change direc3d world matrix to scale trace data 
            float topValue = this.Scaling.TopValue;
            float bottomValue = this.Scaling.BottomValue;
            int numPoint = 0;
            if (this.Scaling.NumberOfPoint > 1)
            {
                // Vertices are twice NumberOfPoint, so the x span is too: with a 300-pixel grid
                // NumberOfPoint is 600 and numPoint 1200.
                numPoint = NumberOfPoint * 2; //This scaling is for the internal scannerTrace
            }
            else
            {
                numPoint = 1;
            }
            // With view and projection left as identity, the world matrix alone maps trace
            // coordinates into the -1..1 clip square.
            rc.D3dDevice.Transform.World = Microsoft.DirectX.Matrix.Identity;
            rc.D3dDevice.Transform.View = Microsoft.DirectX.Matrix.Identity;
            rc.D3dDevice.Transform.Projection = Microsoft.DirectX.Matrix.Identity;

            float hightValue = NMathFunctions.Abs(topValue - bottomValue);
            float storedHightValue = hightValue;
            float deltaTopValue = 0;
            float deltaBottomValue = -hightValue / 2;
            // deltaTopValue is minus the middle of the scale range, which moves that middle to y
            // 0. Example: bottom -100 and top 0 give height 100 and deltaTopValue 50, so -100
            // becomes -50 and 0 becomes 50, and yScaling 0.02 turns them into -1 and 1.
            deltaTopValue = -(bottomValue - deltaBottomValue);
            float relativeX = 0;
            if (NumberOfPoint > 1)
            {
                // Centres the x range: with numPoint 1200, x 0..1200 becomes -600..600 before
                // xScaling 2/1200 narrows it to -1..1.
                relativeX = -(float)numPoint / 2;
            }
            else
            {
                // Single-point case: relativeX -1 and numPoint 1 give xScaling 2, so x 0, 1 and 2
                // land at -2, 0 and 2.
                relativeX = -1;
            }

            float xScaling = 2.0f / (numPoint);
            float yScaling = 2.0f / (storedHightValue);
            // DirectX multiplies row vectors, so World = Translation × Scaling applies the shift
            // before the scale; swapping the two multiplications would scale the offsets as well.
            // The z scale of 0 flattens every vertex to z 0.
            rc.D3dDevice.Transform.World = Microsoft.DirectX.Matrix.Multiply(rc.D3dDevice.Transform.World, Microsoft.DirectX.Matrix.Translation(relativeX, (deltaTopValue), 0.0f));
            rc.D3dDevice.Transform.World = Microsoft.DirectX.Matrix.Multiply(rc.D3dDevice.Transform.World, Microsoft.DirectX.Matrix.Scaling(xScaling, yScaling, 0.0f));

        }

        /// <summary>
        /// Rebuilds verts and masterTraceData for numPoint columns, two vertices per column. It
        /// holds synRoot so traceData_DataReady cannot write into a list while it is being
        /// replaced. A numPoint of 1 or less gets the three-vertex layout used for a single point,
        /// while masterTraceData still gets numPoint*2 zeros.
        /// </summary>
        protected void ConfigVectorBuffer(int numPoint)
        {
            int numVerts = numPoint * 2;
            try
            {
                lock (synRoot)
                {
                    if (numPoint > 1)
                    {
                        verts = new VertexType[numVerts];
                    }
                    else
                    {
                        verts = new VertexType[3];  //-------One Extra point to make up triangle   
                    }

                    for (int i = 0; i < verts.Length; i++)
                    {
                        // Each vertex starts at x equal to its index and y 0, so a fresh buffer
                        // draws a flat line at 0 until data arrives.
                        verts[i].Position = new Microsoft.DirectX.Vector3(i, 0.0f, 1f);
                        verts[i].Color = this.TraceColor.ToArgb(); ;
                    }
                    // A new zero-filled list replaces the old one, so min/max pairs stored for the
                    // previous size are dropped.
                    masterTraceData = new List<float>(numVerts);
                    for (int i = 0; i < numVerts; i++)
                    {
                        masterTraceData.Add(0);
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }
        /// <summary>
        /// Copies masterTraceData into verts slot for slot, with x set to the index; the index test
        /// stops writing once verts is full. Any exception ends the copy early and leaves the
        /// remaining vertices as they were for this frame.
        /// </summary>
        protected void UpdateVectorBuffer()
        {
            int i = 0;
            try
            {
                lock ( synRoot )
                {
                    foreach (float tb in masterTraceData)
                    {
                        float y = tb;
                        if (i < verts.Length)
                        {
                            verts[i].Position = new Microsoft.DirectX.Vector3(i, y, 1f);
                            verts[i].Color = TraceColor.ToArgb(); ;
                            i++;
                        }
                    }
                }
            }
            catch (InvalidOperationException) { /* Out of synRoot */}
            catch (Exception ) { }
        }

        /// <summary>
        /// Per-frame entry: derives the point count from the grid width, rebuilds buffers on a size
        /// change, sets the transform, copies the latest min/max pairs into verts and draws them.
        /// Example: a 250-pixel grid gives NumberOfPoint 500 and 1000 vertices.
        /// </summary>
        protected override  void DrawRealTrace(Trace hostTrace)
        {
            IRenderingSources rc = hostTrace.RenderingResources;
            Rectangle gridRect = rc.RectCalculator.GetGridDrawRectangle(rc.D3dDevice);
            clientWindowWith = gridRect.Width;
            // A zero or negative width skips the frame before NumberOfPoint or the buffers are
            // touched.
            if (gridRect.Width <= 0) return;

            IFinalData finalData = GetFinalData(hostTrace);
            lock (finalData)
            {
                // Writes through to Scaling.NumberOfPoint, which traceData_DataReady reads to
                // compute its column ratio.
                NumberOfPoint = clientWindowWith * 2;
                
                // LastNumPoint is only updated after this block, so the comparison sees the count
                // from the previous frame.
                if (this.LastNumPoint != this.NumberOfPoint 
                    || this.logNumPoints != finalData.NumPoints)
                {
                    ConfigVectorBuffer(this.NumberOfPoint);
                    this.logNumPoints = finalData.NumPoints;
                }
                // The transform must be set before DrawVectorBuffer, since the vertices hold raw
                // column indices and raw values.
                ConfigD3dDrawingSurface(rc);
                UpdateVectorBuffer();
            }
            LastNumPoint = NumberOfPoint;
            DrawVectorBuffer(rc);
            DrawCursor(hostTrace);
        }

        /// <summary>
        /// verts.Length - 1 is the number of segments a line strip of that many vertices draws; the
        /// single-point layout draws two segments through its three vertices.
        /// </summary>
        protected override void DrawVectorBuffer(IRenderingSources rc)
        {
            rc.D3dDevice.VertexFormat = VertexType.Format;

            if (NumberOfPoint > 1)
            {
                rc.D3dDevice.DrawUserPrimitives(Microsoft.DirectX.Direct3D.PrimitiveType.LineStrip, verts.Length - 1, verts);
            }
            else
            {
                rc.D3dDevice.DrawUserPrimitives(Microsoft.DirectX.Direct3D.PrimitiveType.LineStrip, 2, verts);
            }
        }
        /// <summary>
        /// Runs on the data event. It maps each sample to a column, collects each column's range in
        /// two passes and writes the ranges into masterTraceData. Only the final write holds
        /// synRoot; the dictionary is local to the call.
        /// </summary>
        public override void traceData_DataReady(object sender, TraceDataventArgs e)
        {
            Dictionary<int, MinMax> newDictFromTrace = new Dictionary<int, MinMax>(201);

            float dataCount = Convert.ToSingle(e.TraceData.Count);
            // Columns per sample. Example: NumberOfPoint 600 and 201 samples give 2.985, so
            // samples 0, 1 and 200 go to columns 0, 3 and 597, and columns 1 and 2 get nothing.
            // With NumberOfPoint 100 the ratio is about 0.5, and several samples share a column.
            // An empty sample list leaves both loops unrun.
            float ratio = Convert.ToSingle(this.NumberOfPoint) / dataCount;

            //----------- This code is to identify largest and smallest value for a vertical group ------
            for (int i = 0; i < e.TraceData.Count; i++)
            {
                int columnKey = Convert.ToInt32(ratio * i);  // get a 0 - 500 number for each set of 201 value 
                // FindMax runs over all samples first and creates every column entry; FindMin then
                // finds those entries and lowers their Min.
                FindMax(e, newDictFromTrace, i, columnKey);
            }
            System.Threading.Thread.Sleep(1);
            //----------- This code is to identify largest and smallest value for a vertical group ------
            for (int i = 0; i < e.TraceData.Count; i++)
            {
                int columnKey = Convert.ToInt32(ratio * i);  // get a 0 - 500 number for each set of 201 value 
                FindMin(e, newDictFromTrace, i, columnKey);
            }

            System.Threading.Thread.Sleep(1);
            try
            {
                List<int> sortedKeyList;    
                List<float> sortedDynamicMasterBuff;    
                int dynamicMasterIndex;
                
                //// --------  This step is to clean it up, after we extracted each group individually ------
                //// When displaying, we want a smooth line from end point to end point
                //--------------------------------------------

                lock(synRoot)
                {
                    sortedKeyList = new List<int>(newDictFromTrace.Keys);
                    // Sorting gives the buffer column order. Each key contributes its Min and then
                    // its Max, so position p in the buffer belongs to sortedKeyList[p / 2].
                    sortedKeyList.Sort();
                    sortedDynamicMasterBuff = new List<float>(newDictFromTrace.Count*2);
                    foreach (int k in sortedKeyList)
                    {
                        sortedDynamicMasterBuff.Add(newDictFromTrace[k].Min);
                        sortedDynamicMasterBuff.Add(newDictFromTrace[k].Max);
                    }
                    // Counts the values written; with no data there are none.
                    dynamicMasterIndex = 0;
                    foreach (float v in sortedDynamicMasterBuff)
                    {
                        float value = v;
                        // A column's minimum goes to slot 2*key and its maximum to 2*key+1.
                        int slot = 2 * sortedKeyList[dynamicMasterIndex / 2] + dynamicMasterIndex % 2;
                        // Example: column 3's minimum lands in slot 6 and its maximum in slot 7.
                        // The bound check drops values whose slot lies past a list sized for a
                        // smaller NumberOfPoint. Columns that no sample maps to keep their earlier
                        // values, which are zero after a rebuild.
                        if (slot < masterTraceData.Count)
                        {
                            masterTraceData[slot] = value;
                        }
                        dynamicMasterIndex++;
                    }
                }
            }
            catch(System.IndexOutOfRangeException ex)
            {
                Console.WriteLine(ex.Message);
            }
            catch (CenterSpace.NMath.Core.IndexOutOfRangeException ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Creates the column entry with the sample as its Max, or raises Max when the sample is
        /// larger; sp is the column key and i the sample index.
        /// </summary>
        private void FindMax(TraceDataventArgs e, Dictionary<int, MinMax> dict, int i, int sp)
        {
                   // See if sp(scanned point) is already in th dictioanry
            MinMax minMax;
            if (!dict.TryGetValue(sp, out minMax))
            {
                // if not, we can put the value of the point into the dictionary -- PlaceHolder
                MinMax minMaxPlaceHolder = new MinMax();
                minMaxPlaceHolder.Max = e.TraceData[i];
                dict[sp] = minMaxPlaceHolder;
            }
            else
            {
                minMax = dict[sp];
                if (e.TraceData[i] > minMax.Max)
                {
                    dict[sp].Max = e.TraceData[i];
                }
            }

        }
        /// <summary>
        /// Mirror of FindMax for Min. When it runs after FindMax, its first comparison for an entry
        /// is against the 10000000000 starting Min, so the first sample of the column replaces it.
        /// </summary>
        private void FindMin(TraceDataventArgs e, Dictionary<int, MinMax> dict, int i, int sp)
        {
            // See if sp(scanned point) is already in th dictioanry
            MinMax minMax;
            if (!dict.TryGetValue(sp, out minMax))
            {
                // if not, we can put the value of the point into the dictionary -- PlaceHolder
                MinMax minMaxPlaceHolder = new MinMax();
                minMaxPlaceHolder.Min = e.TraceData[i];
                dict[sp] = minMaxPlaceHolder;
            }
            else
            {
                minMax = dict[sp];
                if (e.TraceData[i] < minMax.Min)
                {
                    dict[sp].Min = e.TraceData[i];
                }
            }
            
        }
    }
}
