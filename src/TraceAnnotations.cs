using System;
using System.Diagnostics;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using CenterSpace.NMath.Core;
using AC_MiddleTierPublic;

namespace BelveBex
{
	internal class TraceAnnotations : System.Windows.Forms.UserControl
	{
		#region Private Fields

		private System.ComponentModel.IContainer components;
		/// <summary>
		/// A default trace, so the ClientTrace setter and painting have an object to work with
		/// before any trace is assigned.
		/// </summary>
		private Trace clientTrace = new BasicTrace( MTEnum.TraceEnum.Trace0 );
		private Rectangle lastUpdatedRect = new Rectangle ( 0, 5 , 10, 10 );

		#endregion
		
		#region Properties
		
		public Trace ClientTrace
		{
			get
			{ 
				return this.clientTrace;
			}
			set
			{
				// Unsubscribes from the previous trace so its later annotation changes no longer
				// repaint this control.
				this.clientTrace.AnnotationChanged -= new EventHandler( this.clientTrace_AnnotationChanged );
				this.clientTrace = value;
				// The previously assigned trace is unsubscribed above; RemoveListeners runs on the
				// incoming trace before this control subscribes.
				this.clientTrace.RemoveListeners();

				// Fire this event to cause the annotations to repaint
				this.clientTrace.AnnotationChanged += new EventHandler( this.clientTrace_AnnotationChanged );
				this.Invalidate();
			}
		}

		private void clientTrace_AnnotationChanged( object sender, EventArgs e )
		{
			this.Invalidate();
		}
		
		public bool IsActive
		{
			get
			{
				// Only the CurrentActive state counts as active; every other state draws the plain
				// layout.
				if( this.ClientTrace.TraceState == TraceState.CurrentActive )
					return true;
				else
					return false;
			}
		}
		#endregion
		
		public TraceAnnotations()
		{
			InitializeComponent();
		}
		// This method is to draw an filled triangle shape
		private void DrawTriangle( Graphics g, int yOffset, Color color, Rectangle rect  )
		{
			// A right-pointing triangle: its left edge spans yOffset ± 5 and its tip sits 10
			// pixels to the right. With yOffset 5 the points are (0,0), (10,5) and (0,10).
			Point[] pList = new Point[3];
			pList[0] = new Point( rect.Left, yOffset-5 );
			pList[1] = new Point( rect.Left+10, yOffset );
			pList[2] = new Point( rect.Left, yOffset+5 );
			
			using( Brush brush = new SolidBrush(color) )
			{
				g.FillPolygon( brush, pList ) ;
			}
		}

		#region Annotation Area UI
		public Rectangle  LastUpdatedRect
		{
		   get { return this.lastUpdatedRect; }
		   set { this.lastUpdatedRect = value; }
			
		}

		// This method is to draw the focused shape in the trace Annotation area
		private void DrawFocusedTriangle( Graphics g )
		{
			// Reset on each paint so the layout chain starts again at x 0. The 10-pixel triangle
			// slot is reserved even when no triangle is drawn, so the text doesn't shift when the
			// trace becomes active.
			this.lastUpdatedRect = new Rectangle ( 0, 5 , 10, 10 );
			int yOffset = 5;
			if( this.IsActive )
			{
				this.DrawTriangle( g, yOffset, this.ClientTrace.Color, LastUpdatedRect );
			}	
		}

		private void DrawInverseVideoBox( Graphics g, Color color, Rectangle rect )
		{
			// This Rectangle is for drawing the text of trace Number into this drawing area.
			using( SolidBrush aBrush = new SolidBrush( color ) )
			{
				g.FillRectangle( aBrush, rect );
			}		
		}

		private Rectangle GetTraceNumberRect( Graphics g, string traceNumber )
		{
			SizeF sizef = g.MeasureString( traceNumber, this.Font );
			// Placed 2 pixels right of the previous piece and sized to the measured text; after
			// the triangle slot, whose right edge is 10, the text starts at x 12.
			this.LastUpdatedRect = new Rectangle ( this.LastUpdatedRect.Right + 2, 0, (int)sizef.Width, (int)sizef.Height );
			return this.LastUpdatedRect;
		}
		private void DrawFilledBox( Graphics g, Rectangle rect )
		{
			Color c = this.ClientTrace.Color;
			this.DrawInverseVideoBox( g, c, rect );
		}

		private Rectangle GetTraceInfoRect( Graphics g, string traceType )
		{
			SizeF sizef = g.MeasureString( traceType, this.Font );
			// Uses a 5-pixel gap and 2 extra pixels of width, chained after the trace number's
			// rectangle.
			this.LastUpdatedRect = new Rectangle( this.LastUpdatedRect.Right + 5, 0, (int)sizef.Width+2, (int)sizef.Height );
			return this.LastUpdatedRect;
		}

		private void DrawTraceInfo( Graphics g, int yOffset, Color fontColor, string traceInfo )
		{
			SizeF sizef = g.MeasureString( traceInfo, this.Font );
			Rectangle rect = this.GetTraceInfoRect( g, traceInfo );
			// The info text is drawn in the trace's color.
			using( Brush brush = new SolidBrush(this.clientTrace.Color) )
				g.DrawString( traceInfo, this.Font, brush, new PointF( rect.X , rect.Y ) );
		}

		// This function is to draw the number of trace.
		private void DrawTraceNumber( Graphics g, int yOffset, string traceNumber )
		{			
			Color fontColor = this.ClientTrace.Color;

			SizeF sizef = g.MeasureString( traceNumber, this.Font );
			
			// GetTraceNumberRect stores its result in LastUpdatedRect, so rect and destRect hold
			// the same rectangle.
			Rectangle rect = this.GetTraceNumberRect( g, traceNumber );
			Rectangle destRect = this.LastUpdatedRect;

			if( this.IsActive )
			{
				this.DrawFilledBox( g, destRect );
				fontColor = this.BackColor;
			}

			using( Brush brush = new SolidBrush(fontColor) )
				g.DrawString( traceNumber, this.Font, brush, new PointF( destRect.X, destRect.Y ) );
		}
		// This method is to draw all text string on the rectangular form as needed.
		public void DrawAllTraceInfo(  Graphics g, string traceNum, string info )
		{
			this.DrawFocusedTriangle( g );
			this.DrawTraceNumber( g, 0, traceNum );
			this.DrawTraceInfo( g, 0, this.ForeColor, info );
		}

		private string GetInfoString()
		{	
			string sparameter = this.ClientTrace.SParam.ToString();
			// -- Reflection / Transmission
			string reflectionString = "Refl";

			string graphtype = this.ClientTrace.CurrentGraphType.ToString();
			string refValueString, scale;
			// The unit text is appended after the value's default string form.
			refValueString = this.ClientTrace.ReferenceValue.ToString() + ".0 dBm";
			scale = this.ClientTrace.ScalePerDivision.ToString() + ".0 dB/Div";
			string strOutput;
			// Trace ids whose numeric value is below 9 get three leading spaces; higher ids get
			// none.
			if( (int)this.ClientTrace.TraceId < 9 )
				strOutput = "   "+ sparameter + " " + reflectionString + " "+ graphtype +" "+ refValueString + " " + scale;
			else
				strOutput = "" + sparameter + " " + reflectionString + " "+ graphtype +" "+ refValueString + " " + scale;

			return strOutput;

		}
		
		private string GetTraceNumString()
		{
			return this.ClientTrace.TraceId.ToString();
		}
		#endregion
		
		protected override void OnPaintBackground(PaintEventArgs e)
		{
			// Draws a fixed 100 × 100 outline whatever the control's size.
			Graphics g = e.Graphics;
		  base.OnPaintBackground( e );
			// Drawn after the background fill, which would otherwise cover it.
			using( Pen pen = new Pen(Color.Black) )
				g.DrawRectangle( pen, new Rectangle(0 , 0, 100, 100 ) );
		}
		
		protected override void OnPaint(PaintEventArgs pe)
		{
			Graphics g = pe.Graphics;
			string infoString;

			// If the TraceInfoString is not set, get it from this.GetInfoString
			if( this.ClientTrace.TraceInfoString == null )
			{
				infoString = this.GetInfoString();
			}
			else
			{
				infoString = this.ClientTrace.TraceInfoString.GetTraceInfo();
			}

			string traceNumber = this.GetTraceNumString();
			
			// Draws over the painted background before the base class raises its Paint event.
			this.DrawAllTraceInfo( g, traceNumber, infoString );
			
			base.OnPaint(pe);
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{

					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
	        AutoScaleDimensions = new System.Drawing.SizeF(8.0F, 16.0F);
	        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
	        Font = new System.Drawing.Font( " Bitstream Vera Sans", 9.5f, FontStyle.Regular, GraphicsUnit.Point, ((0)) );
	        Margin = new Padding(3, 4, 3, 4);
	        Name = "TraceAnnotations";
	        Size = new System.Drawing.Size(149, 149);
	        ResumeLayout(false);

		}
		#endregion
	}
}
