using System;
using System.Diagnostics;
using Microsoft.DirectX.Direct3D;
using AC_CommonUtilities;
using AC_MiddleTierPublic;

namespace BelveBex
{
	internal class CircularTraceDrawingClass : TraceDrawingClass
	{
		/// <summary>
		/// Stays null until the first DrawCircularTrace call creates it through
		/// GetTraceImplementObject.
		/// </summary>
		protected CircularGraticule traceImplement=null;

		private bool isOn = true;

		public CircularTraceDrawingClass( Scaling scaling, MTEnum.FinalDataEnum dataEnum,
			System.Drawing.Color color, bool isOn)
			: base()
		{
			this.finalDataEnum = dataEnum;
			this.Scaling = scaling;
			// IsOn is set through the property, so the draw delegate is chosen here in the
			// constructor.
			this.IsOn = isOn;
			this.TraceColor = color;
		}

		public override CustomVertex.PositionColored[] SmithChartVerts
		{
			get { return traceImplement.CircularChartVerts ;}
		}

        public override bool IsOn
        {
            get
            {
                return this.isOn;
            }
            set
            {
                // Draw calls whichever delegate is stored here, so switching off makes every later
                // Draw call DrawNothing until switched on again.
                if (value)
                    this.doDrawTrace = new TraceDrawingClass.DrawDelegateWithParam(this.DrawTrace);
                else
                    this.doDrawTrace = new TraceDrawingClass.DrawDelegateWithParam(this.DrawNothing);
                this.isOn = value;
            }
        }

        protected void DrawCircularTrace(Trace hostTrace)
        {
            IRenderingSources rc = hostTrace.RenderingResources;
            this.GetTraceImplementObject(hostTrace, rc);
            this.traceImplement.TraceColor = TraceColor;

            IFinalData data = this.GetFinalData( hostTrace );

            // clonning
            if (this.traceProxy == null)
                this.traceProxy = new TraceProxy(this.finalDataEnum);

            // Starts true so that, if ValidateAndUpdate throws ArgumentOutOfRangeException,
            // drawing goes on with whatever data the proxy already holds.
            bool isNotNothing = true;
            // The data's lock is held only while the proxy updates, not while rendering.
            lock( data )
            {
                // validating and updating proxy trace
                try
                {
                    isNotNothing = this.traceProxy.ValidateAndUpdate(hostTrace, data);
                }
                catch(ArgumentOutOfRangeException e )
                {
                    string.Format( "Temperory out of range exception - {0}" , e.Message );
                }
            }

            // no trace data
            if (!isNotNothing)
                return;

            // The proxy can report data yet still have no final data, for example before its first
            // successful copy.
            if( this.traceProxy.FinalData == null )
                return;

            CustomVertex.PositionColored[] verts = this.SmithChartVerts;

            //-------------------------------------------
            // drawing trace data
            //-------------------------------------------
            lock (this.traceProxy.FinalData)
            {
                // Update vector buffer
                this.traceImplement.TraceColor = TraceColor;
                // The count passed is the real series' count, and it is used for both the real and
                // imaginary series.
                this.traceImplement.PopulateDataPoints(hostTrace,
                    this.traceProxy.FinalData[MTEnum.FinalDataEnum.RealData],
                    this.traceProxy.FinalData[MTEnum.FinalDataEnum.ImagData],
                    this.traceProxy.FinalData[MTEnum.FinalDataEnum.RealData].Count
                    ,this.traceProxy);
                this.traceImplement.Render(hostTrace);
            }
            
            //---------------------------------------------
            // drawing cursor
            //---------------------------------------------
            if (this.cursor == null)
                this.cursor = new BelveBex.GraphObjects.TraceCursor();

            this.cursor.Draw(hostTrace);
        }

        /// <summary>
        /// Creates the implementation only once, with the device and color current at that moment;
        /// later calls keep the existing object.
        /// </summary>
        protected virtual void GetTraceImplementObject(Trace hosTrace, IRenderingSources rc)
		{
			if( this.traceImplement == null )
				this.traceImplement = new CircularTraceImplement( rc.D3dDevice,false, TraceColor );
		}

		public override IFinalData GetFinalData(Trace hostTrace)
		{
			return hostTrace.TraceData;
		}

		protected virtual void DrawTrace(Trace hostTrace)
		{
			// When the host has no trace data, DrawFakeTrace runs, and it is empty here, so
			// nothing is drawn.
			IFinalData TraceData = this.GetFinalData( hostTrace );
			if( TraceData != null )
				this.DrawRealTrace( hostTrace );
			else
				this.DrawFakeTrace( hostTrace, hostTrace.RenderingResources );
		}

		protected virtual void DrawFakeTrace(Trace hostTrace, IRenderingSources rc)
		{
		}

		protected virtual void DrawRealTrace(Trace hostTrace)
		{
			this.DrawCircularTrace(hostTrace);
		}

		public override void Draw( Trace hostTrace )
		{
			this.HostTrace = hostTrace;
			this.doDrawTrace( hostTrace );
		}

		/// <summary>
		/// For circular traces the cursor is drawn at the end of DrawCircularTrace instead.
		/// </summary>
		protected override void DrawCursor(Trace hostTrace)
		{
			// Not needed to implemenet it here because of display circular tracess.
		}

		public override float GetClosetScreenX(float logicalX)
		{
			// Both conversions return a fixed 1 for circular traces.
			return 1f;
		}
		public override float GetClosetLogicalX(int screenX)
		{
			return 1f;
		}
		public override void traceData_DataReady(object sender,
			TraceDataventArgs e)
		{
		}
	}
}
