using System;
using System.Drawing;
using System.Collections.Generic;
using CenterSpace.NMath.Core;
using AC_MiddleTierPublic;

using VertexType = Microsoft.DirectX.Direct3D.CustomVertex.PositionColored;


namespace BelveBex
{
    /// <summary>
    /// base class contain any data related to drawing trace
    /// </summary>
    internal abstract class TraceDrawingClass
    {
        // all fields accessible to children
        protected TraceProxy traceProxy = null;    // ideal injection target, default behavior, none null object
        /// <summary>
        /// Cursor is created by concrete constructors; the base leaves it null until then.
        /// </summary>
        protected BelveBex.GraphObjects.TraceCursor cursor = null;
        protected MTEnum.FinalDataEnum finalDataEnum;
        protected bool isShowCursor = false;
        /// <summary>
        /// Point count used for the previous frame; a mismatch with NumberOfPoint makes a subclass
        /// reallocate and fully refill its vertex buffer.
        /// </summary>
        protected int lastNumPoint;
        /// <summary>
        /// Stop index seen on the previous segment update; segment updates restart from zero
        /// whenever the new stop index is not past it.
        /// </summary>
        protected int lastStopindex = 0;
        protected bool isSizeChanged = true;
        //---- still used by older implementation just for consistency ----------------
        protected bool isXAxisChanged = true;
        protected int clientWindowWith = 201;

        //---- still used by older implementation just for consistency ----------------
        public bool IsXAxisChanged
        {
            // Reads and writes take the instance lock so a flag set on the data thread is seen
            // whole by the render thread.
            get { lock (this) { return isXAxisChanged; } }
            set { lock (this) { isXAxisChanged = value; } }
        }
        /// <summary>
        /// Only subclasses that draw a Smith chart override this; any other access throws.
        /// </summary>
        public virtual VertexType[] SmithChartVerts
        {
            get
            {
                throw new Exception("Not valid operation in this level");
            }
        }
        public abstract bool IsOn { get; set; }

        //---------------------------------------------------------------------------------------------------------------

        // fields used by children
        private Scaling scaling;
        //-------- use Vertex instead of Vector2, since we will do U/V mapping later on -----------
        protected VertexType[] verts;

        //----------------------------------------------------------------------------------------

        private Trace hostTrace = null;  // cirular reference, have to live with it unless wants to draw this point to death.
        //---------------------------------------------------------------------------------------------------
        public int NumberOfPoint { get { return scaling.NumberOfPoint; } set { scaling.NumberOfPoint = value; } }   // tell the NMathFunction how many point to dram
        /// <summary>
        /// Set on every Draw call so TraceColor can follow the owning trace's colour.
        /// </summary>
        internal Trace HostTrace { get { return hostTrace; } set { hostTrace = value; } }
        /// <summary>
        /// Either use the trace color or marker color
        /// </summary>
        public virtual Color TraceColor
        {
            get
            {
                if (HostTrace != null)
                    return HostTrace.Color;
                else
                    return Color.Black;
            }
            // Setter ignores the value; colour always comes from HostTrace, or black when no host
            // is set.
            set { }
        }
        
        public Scaling Scaling { get { return scaling; } set { scaling = value; } }
        public Microsoft.DirectX.MatrixStack MatrixStack { get{return matrixStack;} set{matrixStack = value;} }
        public int LastNumPoint { get { return lastNumPoint; } set { lastNumPoint = value; } }
        /// <summary>
        /// Only the setter locks; the getter reads the field without the lock.
        /// </summary>
        public bool IsSizeChanged { get { return isSizeChanged; } set { lock(this) { isSizeChanged = value; } } }

        protected TraceDrawingClass(){}
       
       //-----Used to store Setup/Workspace value---------------
        private Microsoft.DirectX.MatrixStack matrixStack = new Microsoft.DirectX.MatrixStack();
       
        private Color traceColor = Color.Blue;

        #region Abstract Class

        public void HideCursor()
        {
            isShowCursor = false;
            
        }
        public void ShowCursor()
        {
            isShowCursor = true;
            
        }
        /// <summary>
        /// All concrete must call this method to get data.
        /// </summary>
        public abstract IFinalData GetFinalData(Trace hostTrace);
        /// <summary>
        /// Concrete classes route this through doDrawTrace so an off trace costs one empty call.
        /// </summary>
        public abstract void Draw(Trace hostTrace);
        
        protected abstract void DrawCursor(Trace hostTrace);
        /// <summary>
        /// Maps a logical x position to screen x; some subclasses return 0 for every input.
        /// </summary>
        public abstract float GetClosetScreenX(float logicalX);
        public abstract float GetClosetLogicalX(int screenX);
        public virtual void UpateMarkerPoints(List<PointF> markerPoints) { }
        protected virtual void ConfigD3dDrawingSurface(IRenderingSources rc) { }  // Vector2
        protected virtual void DrawVectorBuffer(IRenderingSources rc) { }         // Vector2
        /// <summary>
        /// Full refill: used after the point count changes and the vertex buffer has been
        /// reallocated.
        /// </summary>
        protected virtual void UpdateVectorBufferFull(List<float> traceData, bool noData) { }
        /// <summary>
        /// Partial refill: used when the point count is unchanged, touching only newly scanned
        /// points.
        /// </summary>
        protected virtual void UpdateVectorBufferSegment(IFinalData finalData, List<float> traceData, bool noData) {}
        protected virtual void ConfigVectorBuffer() { }   // Vector2

        #endregion

        #region Abstract Class
        /// <summary>
        /// Don't draw Nothing - To make it states pattern
        /// </summary>
        /// <param name="hostTrace"></param>
        protected void DrawNothing(Trace hostTrace) { }

        #endregion

        #region Delegate to realise states pattern

        protected delegate void DrawDelegateWithParam(Trace hosTrace);
        /// <summary>
        /// Switched between a real drawing method and DrawNothing by IsOn; must be set before Draw
        /// is called.
        /// </summary>
        protected DrawDelegateWithParam doDrawTrace;
        #endregion

        #region EventHandler

        /// <summary>
        /// Handler for new trace data; may run on a thread other than the renderer.
        /// </summary>
        public abstract void traceData_DataReady(object sender, TraceDataventArgs e);

        #endregion
    }

   
}
