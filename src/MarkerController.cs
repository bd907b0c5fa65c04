/*
 * Draws a trace's markers, GC indicators and bandwidth/notch tags with Direct3D, writes their text
 * readouts, and lets the user drag markers with the mouse. Data positions become screen points
 * through a swappable DataPointTranslator, which DrawMarkers chooses from the sweep type. Marker
 * drawing goes through delegates that do nothing until a marker collection is assigned. The
 * per-marker loops set shared fields (edge flags, edge points, host trace, marker color), and the
 * small drawing helpers read them afterwards. Mouse down hit-tests marker triangles and number
 * tags to pick an active marker, which mouse move then drags until mouse up.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using AC_MiddleTierPublic;
using BelveBex.Marker;
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX;
using GraphTypeEnum = AC_MiddleTierPublic.MTEnum.GraphTypeEnum;
using FinalDataEnum = AC_MiddleTierPublic.MTEnum.FinalDataEnum;

namespace BelveBex
{
	/// <summary>
	/// Subclasses can override draw, drawGcMarker, DataPointToScreenPoint, ResetMatrix and
	/// SmithChartVerts. Everything else, including hit-testing and readouts, lives here and works
	/// on shared per-frame fields.
	/// </summary>
	internal abstract class MarkerController : IWindowEventHandler
	{
		/// <summary>
		/// Signature of the swappable drawing steps below. Each takes the trace being drawn so one
		/// controller can serve a trace or a SubTrace.
		/// </summary>
		protected delegate void DrawDelegateWithParam(Trace hosTrace);
		private IGCIndicatorCollection gcMarkerCollection;
		/// <summary>
		/// The marker being dragged. ProcessMouseDown sets it on a hit, OnMouseMoveEvent moves it
		/// while it is set, and OnMouseUpEvent clears it.
		/// </summary>
		private IMarker activeMarker;
		/// <summary>
		/// Points at DoNothing until MarkerCollection is assigned, then at draw. It stays null when
		/// the parameterless or collection-less constructors are used, so a collection must be set
		/// before DrawMarkers runs.
		/// </summary>
		private DrawDelegateWithParam doDraw;
		/// <summary>
		/// Same switching as doDraw: inert until a collection is assigned, then drawMarkerReadouts.
		/// </summary>
		private DrawDelegateWithParam doDrawMarkerReaduts;
		private DrawDelegateWithParam doUpdateMarkerValue;
		private MTEnum.FinalDataEnum finalDataType;

		private bool isSinglePoint;
		private IMarkerCollection markerCollection;
		private D3dlString markerNumberDisplayString;		//to draw the number on the marker
		private D3dlString markerReadoutDisplayString;
		private MarkerSearchRangeController markerSearchRange;
		/// <summary>
		/// Edge flags for the point currently being drawn. Each loop sets them per point, and
		/// DrawMarkerNumber, DrawGcMarkerNumber and the vertex builders read them to pull labels
		/// inward, so they are valid only inside that loop.
		/// </summary>
		private bool isAtLeft;
		private bool isAtRight;	
		/// <summary>
		/// Screen point of the trace's first data point, moved 8 px inward. The draw loops
		/// recompute it and compare each point's X against it. DrawBandWidthNotchMarkers reuses the
		/// last computed value.
		/// </summary>
		private PointF leftEdge;
		/// <summary>
		/// Half-widths of the marker number box, computed once from the rendered width of "10" in
		/// CalculateIdDimention. Zero means not yet measured.
		/// </summary>
		private int offset1;
		private int offset2;
		/// <summary>
		/// Screen point of the trace's last data point, moved 8 px inward. A point whose X is at or
		/// beyond it counts as at the right edge.
		/// </summary>
		private PointF rightEdge;
		/// <summary>
		/// Set by draw before any number box is built. The four-argument UpdateMarkerNumVertices
		/// colors the box from this trace, so it must be set first.
		/// </summary>
		protected Trace markerHostTrace;
		private CircularGcPoints translatedGcPoints = new CircularGcPoints();
		/// <summary>
		/// Hit boxes reused for every marker during mouse handling. One covers the 10x10 triangle
		/// on the bottom pointer strip, the other covers the 16x16 number tag.
		/// </summary>
		private readonly CollisionAwareRectangle hitTestRectIndicator = new CollisionAwareRectangle();
		private readonly CollisionAwareRectangle hitTestRectMkrNum = new CollisionAwareRectangle();
		/// <summary>
		/// Vertex buffers reused on every draw call: three for a triangle, five for a closed
		/// rectangle drawn as a four-segment line strip, and two for the tip line.
		/// </summary>
		private readonly CustomVertex.TransformedColored[] MarkerIndictVertices = new CustomVertex.TransformedColored[3];
		private readonly CustomVertex.TransformedColored[] MarkerNumVertices = new CustomVertex.TransformedColored[5];
		private readonly CustomVertex.TransformedColored[] MarkerTipVertices = new CustomVertex.TransformedColored[2];
		/// <summary>
		/// Holds the three statistic lines that GetStatisticStringValue picks for the current graph
		/// type; DrawStatisticInfo prints them.
		/// </summary>
		private readonly StatInfo statInfo = new StatInfo();
		/// <summary>
		/// Starts index based. DrawMarkers may replace it with a frequency-based translator, and
		/// the IsSinglePoint flag is passed to every replacement.
		/// </summary>
		private DataPointTranslator dpTranslator = new IndexBasedTranlator(false);
		/// <summary>
		/// One controller per marker, in collection order, so it can be indexed alongside the
		/// marker loop. Null means it must be rebuilt from the current collection.
		/// </summary>
		private List<BandWidthNotchController> bandwidthNotchs;
		private bool isShowMarkerIndicator = true;
		private bool isShowMarkerNumber = true;
		private bool isShowMarkerReadouts = true;
		protected Color markerColor = Color.Cyan;
		public IGCIndicatorCollection GCIndicatorCollection
		{
			get
			{
				return gcMarkerCollection;
			}
            set { gcMarkerCollection = value; }
        }
		public CircularGcPoints TranslatedGcPoints
		{
			get
			{
				return translatedGcPoints;
			}
			set
			{
				translatedGcPoints = value;
			}
		}
		/// <summary>
		/// Returns false for graph type values 18 through 29 and true for every other value.
		/// </summary>
		private bool isValidGcGraphType(Trace hostTrace)
		{
			bool b = true;
			GraphTypeEnum g = hostTrace.CurrentGraphType;
			switch(g)
			{
				case (GraphTypeEnum)18:
				case (GraphTypeEnum)19:
				case (GraphTypeEnum)20:
				case (GraphTypeEnum)21:
				case (GraphTypeEnum)22:
				case (GraphTypeEnum)23:
				case (GraphTypeEnum)24:
				case (GraphTypeEnum)25:
				case (GraphTypeEnum)26:
				case (GraphTypeEnum)27:
				case (GraphTypeEnum)28:
				case (GraphTypeEnum)29:
					b = false;
					break;
				default:
					b = true;
					break;
			}
			return b;
		}
		/// <summary>
		/// Computes the trace's edge points, then draws each GC indicator that is on. A SubTrace
		/// draws its own indicator collection. Any other trace draws the controller's collection.
		/// Nothing is drawn while the controller's collection is null, even for a SubTrace.
		/// </summary>
		protected virtual void drawGcMarker(Trace hostTrace)
		{
			if (this.GCIndicatorCollection == null)
			{
				return;
			}
			// The triangle color comes from the indicator collection and is also kept in
			// markerColor, which the number tag code reads later.
			this.markerColor = this.GCIndicatorCollection.GcIndicatorColor;
			Color markerColor = this.markerColor;
			Color traceColor = hostTrace.Color;
			IRenderingSources renderingResources = hostTrace.RenderingResources;
            // Edge thresholds: data point 0 and the last index, each 8 px inside the plot. For
            // example, with screen X 50 and 650 the thresholds are 58 and 642.
            this.leftEdge = this.dpTranslator.DataPointToScreenPoint(hostTrace, renderingResources, 0f, 0f);
            this.leftEdge.X += 8f;
            this.rightEdge = this.dpTranslator.DataPointToScreenPoint(hostTrace, renderingResources, hostTrace.NumerOfPoint - 1, 0f);
			this.rightEdge.X -= 8f;
			
			IGCIndicatorCollection gcIndicators;
			if (hostTrace is SubTrace)
			{
				gcIndicators = hostTrace.GainComparsionIndicatorCollection;
			}
			else
			{
				gcIndicators = this.GCIndicatorCollection;
			}
			foreach (IGCIndicator current in gcIndicators)
			{
				if (current.IsOn)
				{
					float indicatorXPosition = current.IndicatorXPosition;
					float indicatorYValue = current.IndicatorYValue;
                    PointF positionF = this.dpTranslator.DataPointToScreenPoint(hostTrace, renderingResources, indicatorXPosition, indicatorYValue);
					// Both flags are recomputed for every indicator, so they always describe the
					// point passed to DrawGcIndicatorImpl on the next line.
					if (positionF.X <= this.leftEdge.X)
					{
						this.isAtLeft = true;
					}
					else
					{
						this.isAtLeft = false;
					}
					if (positionF.X >= this.rightEdge.X)
					{
						this.isAtRight = true;
					}
					else
					{
						this.isAtRight = false;
					}
					this.DrawGcIndicatorImpl(hostTrace, renderingResources, positionF, current, markerColor, traceColor);
				}
			}
		}
		/// <summary>
		/// Places the label above the point unless its top would cross the reading area's top. With
		/// rect top 20 and point Y 40, labelTop is 40-15-16 = 9, so it goes below. With Y 60,
		/// labelTop is 29, so it goes above.
		/// </summary>
		protected void DrawGcIndicatorImpl(Trace hostTrace, IRenderingSources rc, PointF positionF, IGCIndicator gcIndicator, Color triangleColor, Color stringColor)
		{
			float labelBottom = positionF.Y - 15f;
			float labelTop = labelBottom - 16f;
			Rectangle markerReadingRectangle = rc.RectCalculator.GetMarkerReadingRectangle(rc.D3dDevice);
			if (labelTop < markerReadingRectangle.Top)
			{
				this.DrawIndicatorBelow(rc, positionF, markerReadingRectangle, gcIndicator, triangleColor, stringColor);
			}
			else
			{
				this.DrawIndicatorAbove(rc, positionF, markerReadingRectangle, gcIndicator, triangleColor, stringColor);
			}
		}
		/// <summary>
		/// Builds a downward-pointing triangle whose apex touches the point. The rectangle is
		/// shifted up by its own height, so a 10x10 box at Y 100 gives a base at Y 90, running from
		/// x-5 to x+5, and the apex at (x, 100).
		/// </summary>
		private void DrawInvertedTriangle(Rectangle rect, float x, Microsoft.DirectX.Direct3D.Device device, Color color)
		{
			int height = rect.Height;

			rect.Offset(0, -height);
			this.MarkerIndictVertices[2].Position = new Vector4(x, rect.Bottom, 0f, 1f);
			this.MarkerIndictVertices[2].Color = color.ToArgb();
			this.MarkerIndictVertices[1].Position = new Vector4(x + 5f, rect.Top, 0f, 1f);
			this.MarkerIndictVertices[1].Color = color.ToArgb();
			this.MarkerIndictVertices[0].Position = new Vector4(x - 5f, rect.Top, 0f, 1f);
			this.MarkerIndictVertices[0].Color = color.ToArgb();
			// The vertices already hold screen coordinates, so the format must be set to
			// transformed plus diffuse before drawing.
			device.VertexFormat = VertexFormats.Transformed | VertexFormats.Diffuse;
			device.DrawUserPrimitives(PrimitiveType.TriangleList, 1, this.MarkerIndictVertices);
		}
		/// <summary>
		/// Clamps the point to the reading area's top. It draws an upward triangle from the point
		/// and writes the label in a band 15 to 31 px below it.
		/// </summary>
		private void DrawIndicatorBelow(IRenderingSources rc, PointF positionf, Rectangle gridRect, IGCIndicator gcIndicator, Color triangleColor, Color stringColor)
		{
			if (positionf.Y <= gridRect.Top)
			{
				positionf.Y = gridRect.Top;
			}
			float top = positionf.Y + 15f;
			float bottom = top + 16f;
			Rectangle gdiRectangle = new Rectangle(new Point((int)positionf.X, (int)positionf.Y), new Size(10, 10));
			this.DrawTriangle(gdiRectangle, positionf.X, rc.D3dDevice, triangleColor);
			this.DrawGcMarkerNumber(rc, positionf, gcIndicator.IndicatorLabel, true, top, bottom, stringColor);
		}
		/// <summary>
		/// Clamps the point to the reading area's bottom and draws a downward triangle onto it. The
		/// label is lifted by half the 10 px triangle height, so for Y 100 the text is written at Y
		/// 80 instead of 85.
		/// </summary>
		private void DrawIndicatorAbove(IRenderingSources rc, PointF positionF, Rectangle gridRect, IGCIndicator gcIndicator, Color triangleColor, Color stringColor)
		{
			if (positionF.Y > gridRect.Bottom)
			{
				positionF.Y = gridRect.Bottom;
			}
			float bottom = positionF.Y - 15f;
			float top = bottom - 16f;
			Rectangle gdiRectangle = new Rectangle(new Point((int)positionF.X, (int)positionF.Y), new Size(10, 10));
			this.DrawInvertedTriangle(gdiRectangle, positionF.X, rc.D3dDevice, triangleColor);
			float halfHeight = gdiRectangle.Height / 2;
			this.DrawGcMarkerNumber(rc, positionF, gcIndicator.IndicatorLabel, true, bottom - halfHeight, top - halfHeight, stringColor);
		}
		/// <summary>
		/// Writes each GC indicator's readout line at a third of the trace width from the right.
		/// With Right 900 and Width 600, text starts at X 700. Lines are 15 px apart.
		/// </summary>
		private void drawGcMarkerReadouts(Trace hostTrace)
		{
			IRenderingSources renderingResources = hostTrace.RenderingResources;
			Rectangle traceDrawReferenceRectangle = renderingResources.RectCalculator.GetTraceDrawReferenceRectangle();
			Rectangle markerReadingRectangle = renderingResources.RectCalculator.GetMarkerReadingRectangle(renderingResources.D3dDevice);
			if (this.markerReadoutDisplayString == null)
			{
				this.markerReadoutDisplayString = new D3dlString(renderingResources.D3dDevice);
			}
			int x = traceDrawReferenceRectangle.Right - traceDrawReferenceRectangle.Width / 3;
			// Starts at the reading area's top unless the window controller holds a positive
			// offset. In that case it continues where an earlier call stopped, so readouts from
			// several traces stack without overlap.
			int y = markerReadingRectangle.Y;
			if (hostTrace is SubTrace)
			{
				// A SubTrace keeps its running offset in a separate field on its parent trace's
				// window controller, so the two kinds of trace stack their readouts independently.
				IHostWindowController windowController = ((SubTrace)hostTrace).hostTrace.WindowController;
				if (windowController != null && windowController.SubTraceGcReadoutYOffset > 0)
				{
					y = windowController.SubTraceGcReadoutYOffset;
				}
			}
			else
			{
				if (hostTrace.WindowController != null && hostTrace.WindowController.GcReadoutYOffset > 0)
				{
					y = hostTrace.WindowController.GcReadoutYOffset;
				}
			}
			this.markerReadoutDisplayString.Color = hostTrace.Color;
			
			// The controller's own indicator collection is listed here for a SubTrace too. Only
			// indicators with readouts on and a non-null string produce a line.
			if (this.GCIndicatorCollection != null)
			{
				foreach (IGCIndicator current in this.GCIndicatorCollection)
				{
					if (current.IsReadoutStringOn && current.ReadoutString != null)
					{
						string hstring = current.ReadoutString;
						this.markerReadoutDisplayString.Write(hstring, x, y, markerReadingRectangle.Width, 12);
						y += 15;
					}
				}
			}
            // Stores the next free Y back, even when no line was written, so the next caller
            // starts below these readouts.
            if (hostTrace is SubTrace)
            {
                IHostWindowController windowController = ((SubTrace)hostTrace).hostTrace.WindowController;
                if (windowController != null)
                {
                    windowController.SubTraceGcReadoutYOffset = y;
                    return;
                }
            }
            else
            {
                if (hostTrace.WindowController != null)
                {
                    hostTrace.WindowController.GcReadoutYOffset = y;
                }
            }
		}
		/// <summary>
		/// Writes an indicator label in the given color, centered on the point's X at the band's
		/// Bottom. halfWidth is 0 here, so the box is zero wide and the edge shifts leave X
		/// unchanged. The Top argument is not read.
		/// </summary>
		private void DrawGcMarkerNumber(IRenderingSources rc, PointF positionF, string idString, bool isActive, float Bottom, float Top, Color color)
		{
			if (this.markerNumberDisplayString == null)
			{
				this.markerNumberDisplayString = new D3dlString(rc.D3dDevice);
			}
			// Restores the transformed-plus-diffuse vertex format, matching what the line and
			// triangle drawing expect.
			rc.D3dDevice.VertexFormat = VertexFormats.Transformed | VertexFormats.Diffuse;
			int halfWidth = 0;
			if (this.isAtLeft)
			{
				positionF.X += halfWidth;
			}
			if (this.isAtRight)
			{
				positionF.X -= halfWidth;
			}
			this.markerNumberDisplayString.Color = color;
			this.markerNumberDisplayString.WriteCenter(idString, (int)(positionF.X - halfWidth), (int)Bottom, halfWidth * 2, 8);
		}
		private void DoNothing(Trace hostTrace)
		{
		}

		/// <summary>
		/// Assigning through the property also switches both drawing delegates to the real
		/// implementations.
		/// </summary>
		internal MarkerController(IMarkerCollection markerCollection)
		{
			this.MarkerCollection = markerCollection;
		}
		/// <summary>
		/// Only the three delegates are set, all to DoNothing. DrawMarkers then draws nothing and
		/// returns at the null collection check until a collection is assigned.
		/// </summary>
		internal MarkerController(MTEnum.TraceEnum traceNumber)
		{
			this.doDraw = new DrawDelegateWithParam(this.DoNothing);
			this.doDrawMarkerReaduts = new DrawDelegateWithParam(this.DoNothing);
			this.doUpdateMarkerValue = new DrawDelegateWithParam(this.DoNothing);
		}
		internal MarkerController()
		{ ; }

		/// <summary>
		/// Uses a 7 pt readout font for layout values 3, 9, 20 and 21 and 9 pt for any other value.
		/// A readout string created after this call keeps the size it was created with until the
		/// next size change.
		/// </summary>
		public void OnWindowSizeChange(MTEnum.ChannelSubChannelLayoutEnum layOut)
		{
			if (this.markerReadoutDisplayString != null)
			{
				switch (layOut)
				{
					case (MTEnum.ChannelSubChannelLayoutEnum)3:
					case (MTEnum.ChannelSubChannelLayoutEnum)9:
					case (MTEnum.ChannelSubChannelLayoutEnum)20:
					case (MTEnum.ChannelSubChannelLayoutEnum)21:
						this.markerReadoutDisplayString.SetFontSize(7f);
						return;
				}
				this.markerReadoutDisplayString.SetFontSize(9f);
			}
		}
		/// <summary>
		/// Also forwards the flag to the current translator. DrawMarkers passes it on whenever it
		/// swaps the translator, so the setting survives the swap.
		/// </summary>
		public bool IsSinglePoint
		{
			get
			{
				return this.isSinglePoint;
			}
			set
			{
				this.isSinglePoint = value;
				this.dpTranslator.IsSinglePoint = value;
			}
		}
		/// <summary>
		/// The base property throws on both get and set, so only an override can provide these
		/// vertices.
		/// </summary>
		public virtual CustomVertex.PositionColored[] SmithChartVerts
		{
			get
			{
				throw new Exception("Not a valid operatin");
			}
			set
			{
				throw new Exception("Not a valid operatin");
			}
		}
		public MTEnum.FinalDataEnum FinalDataType
		{
			get
			{
				return this.finalDataType;
			}
			set
			{
				this.finalDataType = value;
			}
		}		
		public IMarkerCollection MarkerCollection
		{
			get
			{
				return this.markerCollection;
			}
			// Assigning a collection, even the same one, clears both caches and switches the draw
			// and readout delegates from DoNothing to the real methods. doUpdateMarkerValue is not
			// touched.
			set
			{
				this.markerCollection = value;
				// The bandwidth/notch list and the search-range controller are rebuilt for the new
				// collection.
				this.bandwidthNotchs = null;
				this.markerSearchRange = null;
				this.doDraw = new DrawDelegateWithParam(this.draw);
				this.doDrawMarkerReaduts = new DrawDelegateWithParam(this.drawMarkerReadouts);
			}
		}		
		public bool IsShowMarkerReadout
		{
			get
			{
				return this.isShowMarkerReadouts;
			}
			set
			{
				this.isShowMarkerReadouts = value;
			}
		}
		public bool IsShowMarkerNumber
		{
			get
			{
				return this.isShowMarkerNumber;
			}
			set
			{
				this.isShowMarkerNumber = value;
			}
		}
		public bool IsShowMarkerIndicator
		{
			get
			{
				return this.isShowMarkerIndicator;
			}
			set
			{
				this.isShowMarkerIndicator = value;
			}
		}
		public List<BandWidthNotchController> BandwidthNotchs
		{
			get
			{
				return this.bandwidthNotchs;
			}
			set
			{
				this.bandwidthNotchs = value;
			}
		}
		/// <summary>
		/// Runs whichever readout routine the delegate holds: nothing before a collection is set,
		/// drawMarkerReadouts after.
		/// </summary>
		public void DrawMarkerReadouts(Trace hostTrace)
		{
			this.doDrawMarkerReaduts(hostTrace);
		}
		/// <summary>
		/// Writes a text column from the reading area's top-left. The flyby line, in yellow, comes
		/// first while the resize cursor shows. Then each drawn marker gets a line, then its
		/// bandwidth and notch blocks, then statistics. Every line advances Y by 15 px.
		/// </summary>
		private void drawMarkerReadouts(Trace hostTrace)
		{
			if (!this.isShowMarkerReadouts)
			{
				return;
			}
			IRenderingSources renderingResources = hostTrace.RenderingResources;
			Rectangle markerReadingRectangle = renderingResources.RectCalculator.GetMarkerReadingRectangle(renderingResources.D3dDevice);
			if (this.markerReadoutDisplayString == null)
			{
				this.markerReadoutDisplayString = new D3dlString(renderingResources.D3dDevice);
			}
			int x = markerReadingRectangle.X;
			int y = markerReadingRectangle.Y;
			this.markerReadoutDisplayString.Color = Color.Yellow;
			string hstring;
			if (renderingResources.hostControl.Cursor == Cursors.SizeWE)
			{
				hstring = renderingResources.FlybyMarkerString;
				this.markerReadoutDisplayString.Write(hstring, x, y, markerReadingRectangle.Width, 12);
				y += 15;
			}
			this.markerReadoutDisplayString.Color = hostTrace.Color;
			int index = 0;
			// The bandwidth list is built lazily here because it is indexed by marker position
			// below.
			if (this.bandwidthNotchs == null)
			{
				this.CreateBandwidthNotchParamCollection();
			}
			foreach (IMarker current in this.MarkerCollection)
			{
				if (current.DrawMkr)
				{
                    if (current.MarkerDisplayInfo != null)
					{
						// With display info, the line is the marker's readout string followed by
						// the graph-type-specific Y readout from GetMarkerYStringValue.
						hstring = current.MarkerDisplayInfo.MarkerReadoutString + " " + this.GetMarkerYStringValue(hostTrace, current);
					}
					else
					{
						hstring = this.GetReadoutStringWithoutDisplayInfo(hostTrace, current);
					}
					this.markerReadoutDisplayString.Write(hstring, x, y, markerReadingRectangle.Width, 12);
					y += 15;
					// SubTraces skip the bandwidth and notch blocks. Each block that is displayed
					// adds seven lines, 105 px.
					if (!(hostTrace is SubTrace))
					{
						BandwidthNotchDisplayInfo bandwidthInf = this.BandwidthNotchs[index].BandwidthInf;
						this.DrawBandwidthNotchInfo(markerReadingRectangle, x, ref y, bandwidthInf);
						BandwidthNotchDisplayInfo notchInf = this.BandwidthNotchs[index].NotchInf;
						this.DrawBandwidthNotchInfo(markerReadingRectangle, x, ref y, notchInf);
					}
				}
				// The index advances for every marker, drawn or not, so it stays aligned with the
				// bandwidth list built from the whole collection.
				index++;
			}
			// The statistic strings are refreshed for the current graph type first, then written
			// as four more lines below the markers.
			if (this.MarkerCollection.StatisticInfo.IsStatisticDisplay)
			{
				this.GetStatisticStringValue(hostTrace);
				this.DrawStatisticInfo(ref markerReadingRectangle, x, ref y);
			}
		}
		/// <summary>
		/// Writes the seven heading lines of one bandwidth or notch result when it is marked for
		/// display. y is passed by reference so the caller's next line follows this block.
		/// </summary>
		private void DrawBandwidthNotchInfo(Rectangle mkRect, int x, ref int y, BandwidthNotchDisplayInfo bwnt)
		{
			if (bwnt.IsDisplay)
			{
				string hstring = bwnt.BandwidthWHeading;
				this.markerReadoutDisplayString.Write(hstring, x, y, mkRect.Width, 12);
				y += 15;
				hstring = bwnt.CenterPositionWHeading;
				this.markerReadoutDisplayString.Write(hstring, x, y, mkRect.Width, 12);
				y += 15;
				hstring = bwnt.LowerCutOffPositionWHeading;
				this.markerReadoutDisplayString.Write(hstring, x, y, mkRect.Width, 12);
				y += 15;
				hstring = bwnt.HigherCutOffFreqWHeading;

				this.markerReadoutDisplayString.Write(hstring, x, y, mkRect.Width, 12);
				y += 15;
				hstring = bwnt.QFactorWHeading;
				this.markerReadoutDisplayString.Write(hstring, x, y, mkRect.Width, 12);
				y += 15;
				hstring = bwnt.LossReadoutWHeading;
				this.markerReadoutDisplayString.Write(hstring, x, y, mkRect.Width, 12);
				y += 15;
				hstring = bwnt.ShapeFactorWHeading;
				this.markerReadoutDisplayString.Write(hstring, x, y, mkRect.Width, 12);
				y += 15;
			}
		}
		/// <summary>
		/// Writes the range line and the three statistic lines, 20 px apart in a 10 px high box. y
		/// is advanced by 80 in total for the caller.
		/// </summary>
		private void DrawStatisticInfo(ref Rectangle mkRect, int x, ref int y)
		{
			string hstring = this.MarkerCollection.StatisticInfo.StatisticReadout.RangeReadout;

			this.markerReadoutDisplayString.Write(hstring, x, y, mkRect.Width, 10);
			y += 20;
			hstring = this.statInfo.MeanReadoutWHeading;
			this.markerReadoutDisplayString.Write(hstring, x, y, mkRect.Width, 10);
			y += 20;
			hstring = this.statInfo.DeviationReadoutWHeading;
			this.markerReadoutDisplayString.Write(hstring, x, y, mkRect.Width, 10);
			y += 20;
			hstring = this.statInfo.PeakToPeakReadoutWHeading;

			this.markerReadoutDisplayString.Write(hstring, x, y, mkRect.Width, 10);
			y += 20;
		}
		/// <summary>
		/// Writes only the flyby string, in yellow at the reading area's top-left, and only while
		/// the host control shows the resize cursor. The return value tells whether anything was
		/// written. y is not advanced, so repeated calls overwrite the same spot.
		/// </summary>
		public bool DrawTooltips(Trace hostTrace)
		{
			bool result = false;
			IRenderingSources renderingResources = hostTrace.RenderingResources;
			if (renderingResources.hostControl.Cursor == Cursors.SizeWE)
			{
				Rectangle markerReadingRectangle = renderingResources.RectCalculator.GetMarkerReadingRectangle(renderingResources.D3dDevice);
				if (this.markerReadoutDisplayString == null)
				{
					this.markerReadoutDisplayString = new D3dlString(renderingResources.D3dDevice);
				}
				this.markerReadoutDisplayString.Color = Color.Yellow;
				int x = markerReadingRectangle.X;
				int y = markerReadingRectangle.Y;
				string hstring = renderingResources.FlybyMarkerString;
				this.markerReadoutDisplayString.Write(hstring, x, y, markerReadingRectangle.Width, 10);

				result = true;
			}
			return result;
		}
		/// <summary>
		/// Picks which final data series a graph type plots. Series 1 is used for graph types 4, 10
		/// and 15 and for GroupDelay. Every other type, including unlisted ones, uses series 0.
		/// </summary>
		private List<float> GetFinalTraceData(Trace hostTrace)
		{
			GraphTypeEnum currentGraphType = hostTrace.CurrentGraphType;
			IFinalData traceData = hostTrace.TraceData;
			List<float> result = null;
			switch (currentGraphType)
			{
				case (GraphTypeEnum)22:
				case (GraphTypeEnum)23:
				case (GraphTypeEnum)24:
				case (GraphTypeEnum)25:
				case (GraphTypeEnum)26:
				case (GraphTypeEnum)27:
				case (GraphTypeEnum)28:
				case (GraphTypeEnum)29:
					result = traceData[(FinalDataEnum)0];
					break;
				case (GraphTypeEnum)18:
				case (GraphTypeEnum)19:
				case (GraphTypeEnum)20:
				case (GraphTypeEnum)21:
					result = traceData[(FinalDataEnum)0];
					break;
				case (GraphTypeEnum)13:
					result = traceData[(FinalDataEnum)0];
					break;
				case (GraphTypeEnum)12:
					result = traceData[(FinalDataEnum)0];
					break;
				case (GraphTypeEnum)4:
					result = traceData[(FinalDataEnum)1];
					break;
				case (GraphTypeEnum)10:
				case (GraphTypeEnum)15:
					result = traceData[(FinalDataEnum)1];
					break;
				case (GraphTypeEnum)7:
					result = traceData[(FinalDataEnum)0];
					break;
				case (GraphTypeEnum)8:
					result = traceData[(FinalDataEnum)0];
					break;
				case (GraphTypeEnum)0:
				case (GraphTypeEnum)16:
					result = traceData[(FinalDataEnum)0];
					break;
				case (GraphTypeEnum)2:
					result = traceData[(FinalDataEnum)0];
					break;
                case GraphTypeEnum.StepResponse:
                    result = traceData[(FinalDataEnum)0];
					break;
				case (GraphTypeEnum)5:
					result = traceData[(FinalDataEnum)0];
					break;
				case (GraphTypeEnum)9:
				case (GraphTypeEnum)14:
					result = traceData[(FinalDataEnum)0];
					break;
				case (GraphTypeEnum)11:
					result = traceData[(FinalDataEnum)0];
					break;
                case GraphTypeEnum.MagnitudePhase:
                    result = traceData[(FinalDataEnum)0];
					break;
                case GraphTypeEnum.GroupDelay:
                    result = traceData[(FinalDataEnum)1];
					break;
				default:
					result = traceData[(FinalDataEnum)0];
					break;
			}
			return result;
		}
		/// <summary>
		/// Picks the marker's Y value to match GetFinalTraceData. The lower value is used for graph
		/// types 4, 10 and 15 and for GroupDelay, the upper value for every other type. This Y
		/// positions the marker on screen and hit-tests it on mouse down.
		/// </summary>
		protected float GetFinalMarkerValue(Trace hostTrace, IMarker marker)
		{
			float result = 0f;
			GraphTypeEnum currentGraphType = hostTrace.CurrentGraphType;
			switch (currentGraphType)
			{
				case (GraphTypeEnum)22:
				case (GraphTypeEnum)23:
				case (GraphTypeEnum)24:
				case (GraphTypeEnum)25:
				case (GraphTypeEnum)26:
				case (GraphTypeEnum)27:
				case (GraphTypeEnum)28:
				case (GraphTypeEnum)29:
					result = marker.UpperMarkerValue;
					break;
				case (GraphTypeEnum)18:
				case (GraphTypeEnum)19:
				case (GraphTypeEnum)20:
				case (GraphTypeEnum)21:
					result = marker.UpperMarkerValue;
					break;
				case (GraphTypeEnum)13:
					result = marker.UpperMarkerValue;
					break;
				case (GraphTypeEnum)12:
					result = marker.UpperMarkerValue;
					break;
				case (GraphTypeEnum)4:
					result = marker.LowerMarkerValue;
					break;
				case (GraphTypeEnum)10:
				case (GraphTypeEnum)15:
					result = marker.LowerMarkerValue;
					break;
				case (GraphTypeEnum)7:
					result = marker.UpperMarkerValue;
					break;
				case (GraphTypeEnum)8:
					result = marker.UpperMarkerValue;
					break;
				case (GraphTypeEnum)0:
				case (GraphTypeEnum)16:
					result = marker.UpperMarkerValue;
					break;
				case (GraphTypeEnum)2:
					result = marker.UpperMarkerValue;
					break;
                case GraphTypeEnum.StepResponse:
					result = marker.UpperMarkerValue;
					break;
				case (GraphTypeEnum)5:
					result = marker.UpperMarkerValue;
					break;
				case (GraphTypeEnum)9:
				case (GraphTypeEnum)14:
					result = marker.UpperMarkerValue;
					break;
				case (GraphTypeEnum)11:
					result = marker.UpperMarkerValue;
					break;
                case GraphTypeEnum.MagnitudePhase:
					result = marker.UpperMarkerValue;
					break;
                case GraphTypeEnum.GroupDelay:
					result = marker.LowerMarkerValue;
					break;
				default:
					result = marker.UpperMarkerValue;
					break;
			}
			return result;
		}
		/// <summary>
		/// The readout line of a marker with no display info: the value is printed with four decimals.
		/// </summary>
		private string GetReadoutStringWithoutDisplayInfo(Trace hostTrace, IMarker marker)
		{
			// For example, marker 2 with a value of 1.23456 gives "2 XXX GHz, 1.2346". The number
			// is MarkerNum as stored, not the plus-one label drawn on the tag.
			return string.Format("{0} {1}, {2:F4}", marker.MarkerNum, "XXX GHz", this.GetFinalMarkerValue(hostTrace, marker));
		}
		/// <summary>
		/// Builds the Y part of a readout line from MarkerDisplayInfo, which must not be null;
		/// drawMarkerReadouts checks this before calling. Types 18 to 29 join the upper and lower
		/// strings with three spaces. Types 1, 4, 10 and 15 show only the lower string. Any other
		/// type shows the upper string.
		/// </summary>
		private string GetMarkerYStringValue(Trace hostTrace, IMarker marker)
		{
			string result = "";
			GraphTypeEnum currentGraphType = hostTrace.CurrentGraphType;
			switch(currentGraphType)
			{
				case (GraphTypeEnum)18:
				case (GraphTypeEnum)19:
				case (GraphTypeEnum)20:
				case (GraphTypeEnum)21:
				case (GraphTypeEnum)22:
				case (GraphTypeEnum)23:
				case (GraphTypeEnum)24:
				case (GraphTypeEnum)25:
				case (GraphTypeEnum)26:
				case (GraphTypeEnum)27:
				case (GraphTypeEnum)28:
				case (GraphTypeEnum)29:
					result = " " + marker.MarkerDisplayInfo.UpperReadoutString + "   " + marker.MarkerDisplayInfo.LowerReadoutString;
					break;
				case (GraphTypeEnum)0:
				case (GraphTypeEnum)2:
				case (GraphTypeEnum)3:
				case (GraphTypeEnum)5:
				case (GraphTypeEnum)6:
				case (GraphTypeEnum)7:
				case (GraphTypeEnum)8:
				case (GraphTypeEnum)9:
				case (GraphTypeEnum)11:
				case (GraphTypeEnum)12:
				case (GraphTypeEnum)13:
				case (GraphTypeEnum)14:
				case (GraphTypeEnum)16:
					result = " " + marker.MarkerDisplayInfo.UpperReadoutString;
					break;
				case (GraphTypeEnum)1:
				case (GraphTypeEnum)4:
				case (GraphTypeEnum)10:
				case (GraphTypeEnum)15:
					result = " " + marker.MarkerDisplayInfo.LowerReadoutString;
					break;
				default:
					result = " " + marker.MarkerDisplayInfo.UpperReadoutString;
					break;
			}
			return result;
		}
		/// <summary>
		/// Fills statInfo with the statistic headings for the current graph type. Types 18 to 29
		/// join upper and lower with three spaces, and types 1, 4 and 10 take the lower ones. Every
		/// other value, listed or not, falls through to the upper ones.
		/// </summary>
		private void GetStatisticStringValue(Trace hostTrace)
		{
			GraphTypeEnum currentGraphType = hostTrace.CurrentGraphType;
			switch(currentGraphType)
			{
				case (GraphTypeEnum)18:
				case (GraphTypeEnum)19:
				case (GraphTypeEnum)20:
				case (GraphTypeEnum)21:
				case (GraphTypeEnum)22:
				case (GraphTypeEnum)23:
				case (GraphTypeEnum)24:
				case (GraphTypeEnum)25:
				case (GraphTypeEnum)26:
				case (GraphTypeEnum)27:
				case (GraphTypeEnum)28:
				case (GraphTypeEnum)29:
					this.statInfo.MeanReadoutWHeading = this.MarkerCollection.StatisticInfo.StatisticReadout.UpperMeanReadoutWHeading + "   " + this.MarkerCollection.StatisticInfo.StatisticReadout.LowerMeanReadoutWHeading;
					this.statInfo.DeviationReadoutWHeading = this.MarkerCollection.StatisticInfo.StatisticReadout.UpperDeviationReadoutWHeading + "   " + this.MarkerCollection.StatisticInfo.StatisticReadout.LowerDeviationReadoutWHeading;
					this.statInfo.PeakToPeakReadoutWHeading = this.MarkerCollection.StatisticInfo.StatisticReadout.UpperPeakToPeakReadoutWHeading + "   " + this.MarkerCollection.StatisticInfo.StatisticReadout.LowerPeakToPeakReadoutWHeading;
					return;
				case (GraphTypeEnum)0:
				case (GraphTypeEnum)2:
				case (GraphTypeEnum)3:
				case (GraphTypeEnum)5:
				case (GraphTypeEnum)6:
				case (GraphTypeEnum)7:
				case (GraphTypeEnum)8:
				case (GraphTypeEnum)9:
				case (GraphTypeEnum)11:
				case (GraphTypeEnum)12:
				case (GraphTypeEnum)13:
					this.statInfo.MeanReadoutWHeading = this.MarkerCollection.StatisticInfo.StatisticReadout.UpperMeanReadoutWHeading;
					this.statInfo.DeviationReadoutWHeading = this.MarkerCollection.StatisticInfo.StatisticReadout.UpperDeviationReadoutWHeading;
					this.statInfo.PeakToPeakReadoutWHeading = this.MarkerCollection.StatisticInfo.StatisticReadout.UpperPeakToPeakReadoutWHeading;
					return;
				case (GraphTypeEnum)1:
				case (GraphTypeEnum)4:
				case (GraphTypeEnum)10:
					this.statInfo.MeanReadoutWHeading = this.MarkerCollection.StatisticInfo.StatisticReadout.LowerMeanReadoutWHeading;
					this.statInfo.DeviationReadoutWHeading = this.MarkerCollection.StatisticInfo.StatisticReadout.LowerDeviationReadoutWHeading;
					this.statInfo.PeakToPeakReadoutWHeading = this.MarkerCollection.StatisticInfo.StatisticReadout.LowerPeakToPeakReadoutWHeading;
					return;
			}
			this.statInfo.MeanReadoutWHeading = this.MarkerCollection.StatisticInfo.StatisticReadout.UpperMeanReadoutWHeading;
			this.statInfo.DeviationReadoutWHeading = this.MarkerCollection.StatisticInfo.StatisticReadout.UpperDeviationReadoutWHeading;
			this.statInfo.PeakToPeakReadoutWHeading = this.MarkerCollection.StatisticInfo.StatisticReadout.UpperPeakToPeakReadoutWHeading;
		}
		/// <summary>
		/// Before drawing, picks the translator for the sweep type. Sweep type 0 moves from
		/// index-based to frequency-based for graph types ordered before CartesianRect. Sweep type
		/// 1 moves back to index-based. Other values keep the current translator.
		/// </summary>
		public void DrawMarkers(Trace hostTrace)
		{
			switch (hostTrace.ChannelController.SegSweepType)
			{
				case (MTEnum.SegSweepType)0:
					if (this.dpTranslator is IndexBasedTranlator && hostTrace.CurrentGraphType < GraphTypeEnum.CartesianRect)
					{
						this.dpTranslator = new FrequencyBasedTranlator(this.IsSinglePoint);
					}
					break;
				case (MTEnum.SegSweepType)1:
					if (this.dpTranslator is FrequencyBasedTranlator)
					{
						this.dpTranslator = new IndexBasedTranlator(this.IsSinglePoint);
					}
					break;
			}
			// Calls the delegate first, so the marker loop sets markerColor, markerHostTrace and
			// the edge points before the search range is drawn.
			this.doDraw(hostTrace);
			if (this.MarkerCollection == null)
			{
				return;
			}
			// The search range controller is created lazily from the current collection. Assigning
			// a new collection clears it so it is rebuilt here.
			if (this.markerSearchRange == null)
			{
				this.markerSearchRange = new MarkerSearchRangeController(this.MarkerCollection.SearchRange);
			}
			this.markerSearchRange.Draw(hostTrace);
		}
		/// <summary>
		/// Indicators are drawn before readouts. Both read the same GC collection, and drawing the
		/// readouts also advances the window controller's running Y offset.
		/// </summary>
		public void DrawGcMarker(Trace hostTrace)
		{
			this.drawGcMarker(hostTrace);
			this.drawGcMarkerReadouts(hostTrace);
		}
		/// <summary>
		/// Sets the shared color, host trace and edge points, then for each drawn marker computes
		/// its screen point and edge flags. It draws the number tag, or the flyby tooltip when
		/// numbers are hidden, and then the bottom triangle.
		/// </summary>
		protected virtual void draw(Trace hostTrace)
		{
			this.markerColor = this.MarkerCollection.MarkerColor;
			this.markerHostTrace = hostTrace;
			Color markerColor = this.markerColor;
			IRenderingSources renderingResources = hostTrace.RenderingResources;
            this.leftEdge = this.dpTranslator.DataPointToScreenPoint(hostTrace, renderingResources, 0f, 0f);
            this.leftEdge.X += 8f;
            this.rightEdge = this.dpTranslator.DataPointToScreenPoint(hostTrace, renderingResources, hostTrace.NumerOfPoint - 1, 0f);
			this.rightEdge.X -= 8f;
			foreach (IMarker current in this.MarkerCollection)
			{
				if (current.DrawMkr)
				{
					// X comes from the marker's data point position and Y from the
					// graph-type-specific value, so the tag sits on the plotted curve.
					float markerDataPointValue = current.MarkerDataPointValue;
					float finalMarkerValue = this.GetFinalMarkerValue(hostTrace, current);
                    PointF positionF = this.dpTranslator.DataPointToScreenPoint(hostTrace, renderingResources, markerDataPointValue, finalMarkerValue);

					if (positionF.X <= this.leftEdge.X)
					{
						this.isAtLeft = true;
					}
					else
					{
						this.isAtLeft = false;
					}
					if (positionF.X >= this.rightEdge.X)
					{
						this.isAtRight = true;
					}
					else
					{
						this.isAtRight = false;
					}
					if (this.IsShowMarkerNumber)
					{
						this.DrawMarkerNumber(hostTrace, renderingResources, positionF, (int)current.MarkerNum, current.IsActive);
					}
					else
					{
						this.DrawTooltips(hostTrace);
					}
					if (this.IsShowMarkerIndicator)
					{
						this.DrawMarkerIndicator(positionF.X, hostTrace, renderingResources, markerColor);
					}
				}
			}
		}
		/// <summary>
		/// Uses the same above-or-below rule as the GC indicators. The displayed id is MarkerNum
		/// plus one, so marker 0 is labelled "1".
		/// </summary>
		protected void DrawMarkerNumber(Trace hostTrace, IRenderingSources rc, PointF positionF, int Id, bool isActive)
		{
			float labelBottom = positionF.Y - 15f;
			float labelTop = labelBottom - 16f;
			Rectangle markerReadingRectangle = rc.RectCalculator.GetMarkerReadingRectangle(rc.D3dDevice);
			if (labelTop < markerReadingRectangle.Top)
			{
				this.DrawMarkerBelow(rc, positionF, markerReadingRectangle , ++Id, isActive);
			}
			else
			{
				this.DrawMarkerAbove(rc, positionF, markerReadingRectangle , ++Id, isActive);
			}
		}
		/// <summary>
		/// Clamps the point to the reading area's bottom. The tag band runs from 31 to 15 px above
		/// the point, for example Y 69 to 85 for a point at Y 100.
		/// </summary>
		private void DrawMarkerAbove(IRenderingSources rc, PointF positionF, Rectangle gridRect, int id, bool isActive)
		{
			if (positionF.Y > gridRect.Bottom)
			{
				positionF.Y = gridRect.Bottom;
			}
			float bottom = positionF.Y - 15f;
			float top = bottom - 16f;
			this.DrawMarkerNumber(rc, positionF, id, isActive, bottom, top);
		}
		/// <summary>
		/// Both offsets come from the width of "10". A width of 14 gives 14/2+3 = 10, so every box
		/// is 20 px wide. The result is at least 3, so this runs only once.
		/// </summary>
		private void CalculateIdDimention(D3dlString str)
		{
			str.GetDimension("1");
			Size dimension = str.GetDimension("10");
			this.offset2 = dimension.Width / 2 + 3;
			this.offset1 = this.offset2;
		}
		/// <summary>
		/// Draws the rectangle outline only for the active marker, always draws the tip line from
		/// the point to the tag, and writes the centered id. Ids of 13 and above are written as
		/// "R".
		/// </summary>
		private void DrawMarkerNumber(IRenderingSources rc, PointF positionF, int id, bool isActive, float Bottom, float Top)
		{
			if (this.markerNumberDisplayString == null)
			{
				this.markerNumberDisplayString = new D3dlString(rc.D3dDevice);
			}
			// The width is measured lazily because it needs a D3dlString created on the device.
			if (this.offset1 == 0)
			{
				this.CalculateIdDimention(this.markerNumberDisplayString);
			}
			string label = id.ToString();
			rc.D3dDevice.VertexFormat = VertexFormats.Transformed | VertexFormats.Diffuse;
			int halfWidth = this.offset1;
			// offset1 and offset2 are equal after measurement, so every id currently gets the same
			// half-width.
			if (id > 9 & id < 13)
			{
				halfWidth = this.offset2;
			}
			if (id >= 13)
			{
				halfWidth = this.offset1;
			}
			// Builds the five-point outline, shifted by the half-width at either plot edge so it
			// stays inside. This overload colors it from markerHostTrace.
			this.UpdateMarkerNumVertices(positionF, Bottom, Top, halfWidth);
			if (isActive)
			{
				rc.D3dDevice.DrawUserPrimitives(PrimitiveType.LineStrip, 4, this.MarkerNumVertices);
			}
			// The tip ends at the tag's near edge: Bottom for a tag above the point, Top below it.
			this.UpdateMarkerTipVertices(positionF, Top, Bottom, Bottom < positionF.Y);

			rc.D3dDevice.DrawUserPrimitives(PrimitiveType.LineStrip, 1, this.MarkerTipVertices);
			if (this.isAtLeft)
			{
				positionF.X += halfWidth;
			}
			if (this.isAtRight)
			{
				positionF.X -= halfWidth;
			}
			if (id >= 13)
			{
				label = "R";
			}
			this.markerNumberDisplayString.Color = this.markerColor;
			// The text sits 12 px above the band's Bottom and lies inside the box either way.
			// Above a point at Y 100 the band is 69 to 85 and the text goes at Y 73. Below it the
			// band is 115 to 131 and the text goes at Y 119.
			this.markerNumberDisplayString.WriteCenter(label, (int)(positionF.X - halfWidth), (int)(Bottom - 12f), halfWidth * 2, 8);
		}
		/// <summary>
		/// Clamps the point to the reading area's top and passes Bottom as the lower band edge, 31
		/// px below the point. That makes Bottom greater than the point's Y, which selects the
		/// below case for the tip.
		/// </summary>
		private void DrawMarkerBelow(IRenderingSources rc, PointF positionf, Rectangle gridRect, int id, bool isActive)
		{
			if (positionf.Y <= gridRect.Top)
			{
				positionf.Y = gridRect.Top;
			}
			float top = positionf.Y + 15f;
			float bottom = top + 16f;
			this.DrawMarkerNumber(rc, positionf, id, isActive, bottom, top);
		}
		/// <summary>
		/// Draws the upward triangle in the bottom reference pointer strip at the marker's X. Mouse
		/// hit-testing uses the same strip.
		/// </summary>
		protected void DrawMarkerIndicator(float xPosition, Trace hostTrace, IRenderingSources rc, Color triangleColor)
		{
			Rectangle bottomRefPointerDrawRectangle = rc.RectCalculator.GetBottomRefPointerDrawRectangle(rc.D3dDevice);
            this.DrawTriangle(bottomRefPointerDrawRectangle, xPosition, rc.D3dDevice, triangleColor);
		}
		/// <summary>
		/// Upward triangle: apex at the rectangle's top at x, base 10 px wide at its bottom.
		/// </summary>
		private void DrawTriangle(Rectangle rect, float x, Microsoft.DirectX.Direct3D.Device device, Color color)
		{
			this.MarkerIndictVertices[0].Position = new Vector4(x, rect.Top, 0f, 1f);
			this.MarkerIndictVertices[0].Color = color.ToArgb();
			this.MarkerIndictVertices[1].Position = new Vector4(x + 5f, rect.Bottom, 0f, 1f);
			this.MarkerIndictVertices[1].Color = color.ToArgb();
			this.MarkerIndictVertices[2].Position = new Vector4(x - 5f, rect.Bottom, 0f, 1f);
			this.MarkerIndictVertices[2].Color = color.ToArgb();
			device.VertexFormat = VertexFormats.Transformed | VertexFormats.Diffuse;
			device.DrawUserPrimitives(PrimitiveType.TriangleList, 1, this.MarkerIndictVertices);
		}
		/// <summary>
		/// Below the point, the tip runs straight down to the tag's Top and fades from marker color
		/// to white. Above it, the tip ends at Bottom and leans 8 px inward at either plot edge,
		/// right at the left edge and left at the right edge. Otherwise it is straight.
		/// </summary>
		private void UpdateMarkerTipVertices(PointF positionF, float Top, float Bottom, bool isAbove)
		{			
			if(!isAbove)
			{
				this.MarkerTipVertices[0].Position = new Vector4(positionF.X, positionF.Y, 0f, 1f);
				this.MarkerTipVertices[0].Color = this.markerColor.ToArgb();
				this.MarkerTipVertices[1].Position = new Vector4(positionF.X, Top, 0f, 1f);
				this.MarkerTipVertices[1].Color = Color.White.ToArgb();
				return;
			}
			if (this.isAtLeft)
			{
				this.MarkerTipVertices[0].Position = new Vector4(positionF.X, positionF.Y, 0f, 1f);
				this.MarkerTipVertices[0].Color = this.markerColor.ToArgb();
				this.MarkerTipVertices[1].Position = new Vector4(positionF.X + 8f, Bottom, 0f, 1f);
				this.MarkerTipVertices[1].Color = this.markerColor.ToArgb();
				return;
			}
			if (this.isAtRight)
			{
				this.MarkerTipVertices[0].Position = new Vector4(positionF.X, positionF.Y, 0f, 1f);
				this.MarkerTipVertices[0].Color = this.markerColor.ToArgb();
				this.MarkerTipVertices[1].Position = new Vector4(positionF.X - 8f, Bottom, 0f, 1f);
				this.MarkerTipVertices[1].Color = this.markerColor.ToArgb();
				return;
			}
			this.MarkerTipVertices[0].Position = new Vector4(positionF.X, positionF.Y, 0f, 1f);
			this.MarkerTipVertices[0].Color = this.markerColor.ToArgb();
			this.MarkerTipVertices[1].Position = new Vector4(positionF.X, Bottom, 0f, 1f);
			this.MarkerTipVertices[1].Color = this.markerColor.ToArgb();
		}
		/// <summary>
		/// Fixed 16 px wide box in the marker color. Only the left edge flag shifts it, by 8 px.
		/// </summary>
		private void UpdateMarkerNumVertices(PointF positionF, float Bottom, float Top)
		{
			if (this.isAtLeft)
			{
				positionF.X += 8f;
			}
			this.MarkerNumVertices[0].Position = new Vector4(positionF.X - 8f, Top, 0f, 1f);
			this.MarkerNumVertices[0].Color = this.markerColor.ToArgb();
			this.MarkerNumVertices[1].Position = new Vector4(positionF.X - 8f, Bottom, 0f, 1f);
			this.MarkerNumVertices[1].Color = this.markerColor.ToArgb();
			this.MarkerNumVertices[2].Position = new Vector4(positionF.X + 8f, Bottom, 0f, 1f);
			this.MarkerNumVertices[2].Color = this.markerColor.ToArgb();
			this.MarkerNumVertices[3].Position = new Vector4(positionF.X + 8f, Top, 0f, 1f);
			this.MarkerNumVertices[3].Color = this.markerColor.ToArgb();
			this.MarkerNumVertices[4].Position = new Vector4(positionF.X - 8f, Top, 0f, 1f);
			this.MarkerNumVertices[4].Color = this.markerColor.ToArgb();
		}
		/// <summary>
		/// Shifts the box by its own half-width away from whichever edge the point is at. It reads
		/// markerHostTrace, which draw sets first.
		/// </summary>
		private void UpdateMarkerNumVertices(PointF positionF, float Bottom, float Top, int offset)
		{
			if (this.isAtLeft)
			{
				positionF.X += offset;
			}
			if (this.isAtRight)
			{
				positionF.X -= offset;
			}
			this.MarkerNumVertices[0].Position = new Vector4(positionF.X - offset, Top, 0f, 1f);
			this.MarkerNumVertices[0].Color = this.markerHostTrace.Color.ToArgb();
			this.MarkerNumVertices[1].Position = new Vector4(positionF.X - offset, Bottom, 0f, 1f);
			this.MarkerNumVertices[1].Color = this.markerHostTrace.Color.ToArgb();
			this.MarkerNumVertices[2].Position = new Vector4(positionF.X + offset, Bottom, 0f, 1f);
			this.MarkerNumVertices[2].Color = this.markerHostTrace.Color.ToArgb();
			this.MarkerNumVertices[3].Position = new Vector4(positionF.X + offset, Top, 0f, 1f);
			this.MarkerNumVertices[3].Color = this.markerHostTrace.Color.ToArgb();
			this.MarkerNumVertices[4].Position = new Vector4(positionF.X - offset, Top, 0f, 1f);
			this.MarkerNumVertices[4].Color = this.markerHostTrace.Color.ToArgb();
		}
		/// <summary>
		/// The base version returns the origin. Drawing and hit-testing in this class go through
		/// dpTranslator instead.
		/// </summary>
		protected virtual PointF DataPointToScreenPoint(Trace hostTrace, IRenderingSources rc, float dataPointPosition, float yValue)
		{
			return default(PointF);
		}
		/// <summary>
		/// Sets the world, view and projection transforms to identity on the shared device.
		/// </summary>
		protected virtual void ResetMatrix(IRenderingSources rc)
		{
			rc.D3dDevice.Transform.World = Matrix.Identity;
			rc.D3dDevice.Transform.View = Matrix.Identity;
			rc.D3dDevice.Transform.Projection = Matrix.Identity;
		}
		/// <summary>
		/// Forwards the event to the search range, then ends any drag by clearing the active
		/// marker. Always reports the event as not handled.
		/// </summary>
		public bool OnMouseUpEvent(Trace hostTrace, Point mousePoint)
		{
			if (this.markerSearchRange != null)
			{
				this.markerSearchRange.OnMouseUpEvent(hostTrace, mousePoint);
			}
			if (this.MarkerCollection != null)
			{
				this.activeMarker = null;
			}
			return false;
		}
		/// <summary>
		/// First moves the active marker, if any, to the data point under the mouse. Then it
		/// hit-tests every drawn marker to show the resize cursor and flyby text. Returns true when
		/// a marker moved or a new hover started.
		/// </summary>
		public bool OnMouseMoveEvent(Trace hostTrace, Point mousePoint)
		{
			if (this.markerSearchRange != null)
			{
				this.markerSearchRange.OnMouseMoveEvent(hostTrace, mousePoint);
			}
			bool result = false;
			if (this.MarkerCollection != null)
			{
				IRenderingSources renderingResources = hostTrace.RenderingResources;
				Rectangle traceDrawReferenceRectangle = renderingResources.RectCalculator.GetTraceDrawReferenceRectangle();
				if (this.activeMarker != null)
				{
					renderingResources.hostControl.Cursor = Cursors.SizeWE;
					// Drag updates only apply while the mouse is inside the trace rectangle, with
					// one extra pixel allowed on the right. Outside it the marker stays where it
					// was, but the resize cursor stays set.
					if (mousePoint.X >= traceDrawReferenceRectangle.Left && mousePoint.X <= traceDrawReferenceRectangle.Right + 1)
					{
						float dataPointValue = this.dpTranslator.ScreenPointToDataPoint(hostTrace, renderingResources, mousePoint.X);
						this.MarkerCollection.UpdateMarkerInfo(this.activeMarker.MarkerNum, dataPointValue);
						result = true;
					}
				}
				Rectangle bottomRefPointerDrawRectangle = renderingResources.RectCalculator.GetBottomRefPointerDrawRectangle(renderingResources.D3dDevice);
				foreach (IMarker current in this.MarkerCollection)
				{
					if (current.DrawMkr)
					{
						float markerDataPointValue = current.MarkerDataPointValue;
						float markerHandlerValue;
						// A SubTrace hit-tests against the lower value and any other trace against
						// the upper value. Mouse down uses GetFinalMarkerValue instead.
						if (hostTrace is SubTrace)
						{
							markerHandlerValue = current.LowerMarkerValue;
						}
						else
						{
							markerHandlerValue = current.UpperMarkerValue;
						}
                        PointF positionF = dpTranslator.DataPointToScreenPoint(hostTrace, renderingResources, markerDataPointValue, markerHandlerValue);
						Rectangle markerReadingRectangle = renderingResources.RectCalculator.GetMarkerReadingRectangle(renderingResources.D3dDevice);
						// The point is clamped into the reading area, and then the tag is flipped
						// below when its top would reach the area's top. This gives a 16x16 hit
						// box where the tag is drawn.
						if ((int)positionF.Y > markerReadingRectangle.Bottom)
						{
							positionF.Y = markerReadingRectangle.Bottom;
						}
						if ((int)positionF.Y < markerReadingRectangle.Top)
						{
							positionF.Y = markerReadingRectangle.Top;
						}
						float labelBottom = positionF.Y - 15f;
						float labelTop = labelBottom - 16f;
						if (labelTop <= markerReadingRectangle.Top)
						{
							labelTop = positionF.Y + 15f;
							labelBottom = labelTop + 16f;
						}
						this.hitTestRectIndicator.SetExtent((int)(positionF.X - 5f), bottomRefPointerDrawRectangle.Top, 10, 10);
						this.hitTestRectMkrNum.SetExtent((int)(positionF.X - 8f), (int)labelTop, 16, 16);
						if (this.hitTestRectIndicator.IsHit(mousePoint) || this.hitTestRectMkrNum.IsHit(mousePoint))
						{
							// The hover text is set only while the cursor is still the default, so
							// only the first hit marker of a move sets the flyby string.
							if (renderingResources.hostControl.Cursor == Cursors.Default)
							{
								renderingResources.hostControl.Cursor = Cursors.SizeWE;

								// Without display info the flyby is the marker's readout line.
								renderingResources.FlybyMarkerString = current.MarkerDisplayInfo != null ? current.MarkerDisplayInfo.TableReadoutString
									: this.GetReadoutStringWithoutDisplayInfo(hostTrace, current);
								result = true;
							}
						}
					}
				}
			}
			return result;
		}
		/// <summary>
		/// The search range sees the event first. Marker picking runs only when a collection is
		/// set, and its result is returned.
		/// </summary>
		public bool OnMouseDownEvent(Trace hostTrace, Point mousePoint)
		{
			if (this.markerSearchRange != null)
			{
				this.markerSearchRange.OnMouseDownEvent(hostTrace, mousePoint);
			}
			return this.MarkerCollection != null && this.ProcessMouseDown(hostTrace, mousePoint);
		}
		/// <summary>
		/// Same layout as the GC indicator version above, but the label comes from a plain string
		/// and half the triangle height is computed in floating point.
		/// </summary>
		private void DrawIndicatorAbove(IRenderingSources rc, PointF positionF, Rectangle gridRect, string tip, Color triangleColor, Color stringColor)
		{
			if (positionF.Y > gridRect.Bottom)
			{
				positionF.Y = gridRect.Bottom;
			}
			float bottom = positionF.Y - 15f;
			float top = bottom - 16f;
			Rectangle gdiRectangle = new Rectangle(new Point((int)positionF.X, (int)positionF.Y), new Size(10, 10));
			this.DrawInvertedTriangle(gdiRectangle, positionF.X, rc.D3dDevice, triangleColor);
			float halfHeight = gdiRectangle.Height / 2f;
			this.DrawGcMarkerNumber(rc, positionF, tip, true, bottom - halfHeight, top - halfHeight, stringColor);
		}
		private void DrawIndicatorBelow(IRenderingSources rc, PointF positionf, Rectangle gridRect, string tip, Color triangleColor, Color stringColor)
		{
			if (positionf.Y <= gridRect.Top)
			{
				positionf.Y = gridRect.Top;
			}
			float top = positionf.Y + 15f;
			float bottom = top + 16f;
			Rectangle gdiRectangle = new Rectangle(new Point((int)positionf.X, (int)positionf.Y), new Size(10, 10));
			this.DrawTriangle(gdiRectangle, positionf.X, rc.D3dDevice, triangleColor);
			this.DrawGcMarkerNumber(rc, positionf, tip, true, top, bottom, stringColor);
		}
		/// <summary>
		/// Uses the same above-or-below rule as DrawGcIndicatorImpl for a bandwidth or notch tip.
		/// </summary>
		protected void DrawBwNotchIndicatorImpl(Trace hostTrace, IRenderingSources rc, PointF positionF, string tip, Color triangleColor, Color stringColor)
		{
			float labelBottom = positionF.Y - 15f;
			float labelTop = labelBottom - 16f;
			Rectangle markerReadingRectangle = rc.RectCalculator.GetMarkerReadingRectangle(rc.D3dDevice);
			if (labelTop < markerReadingRectangle.Top)
			{
				this.DrawIndicatorBelow(rc, positionF, markerReadingRectangle, tip, triangleColor, stringColor);
			}
			else
			{
				this.DrawIndicatorAbove(rc, positionF, markerReadingRectangle, tip, triangleColor, stringColor);
			}
		}
		/// <summary>
		/// Draws a tip triangle and text for each displayed bandwidth/notch element of each marker.
		/// The triangle uses the trace color and the text uses markerColor, the reverse of the GC
		/// indicators. Edge flags compare against the edge points from the last draw pass.
		/// </summary>
		public void DrawBandWidthNotchMarkers(Trace hostTrace)
		{
			if (this.MarkerCollection == null)
			{
				return;
			}
			if (this.bandwidthNotchs == null)
			{
				this.CreateBandwidthNotchParamCollection();
			}
			Color traceColor = hostTrace.Color;
			Color markerColor = this.markerColor;
			IRenderingSources renderingResources = hostTrace.RenderingResources;
			int index = 0;
			using (IEnumerator<IMarker> enumerator = this.MarkerCollection.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					// The bandwidth/notch list is indexed in step with the markers, so it must
					// hold one entry per marker in collection order. It is built from the
					// collection as it was at that moment, and again when a collection is set.
					List<BandWidthNotch> bandWidthNotchElements = this.bandwidthNotchs[index].BandWidthNotchElements;
					foreach (BandWidthNotch bandWidthNotch in bandWidthNotchElements)
					{
						if (bandWidthNotch.IsDisplay)
						{
							PointF dataPoint = bandWidthNotch.GetDataPoint(hostTrace);
							float x = dataPoint.X;
							float yValue = dataPoint.Y;
                            // Each element supplies its own data point, which the current
                            // translator maps to the screen like a marker position.
                            PointF positionF = this.dpTranslator.DataPointToScreenPoint(hostTrace, renderingResources, x, yValue);
							if (positionF.X <= this.leftEdge.X)
							{
								this.isAtLeft = true;
							}
							else
							{
								this.isAtLeft = false;
							}
							if (positionF.X >= this.rightEdge.X)
							{
								this.isAtRight = true;
							}
							else
							{
								this.isAtRight = false;
							}

							this.DrawBwNotchIndicatorImpl(hostTrace, renderingResources, positionF, bandWidthNotch.Tip, traceColor, markerColor);
						}
					}
					// Advanced once per marker so the next marker reads its own entry in the
					// bandwidth list.
					index++;
				}
			}
		}
		/// <summary>
		/// Creates one controller per marker in enumeration order, with room for 12 reserved in
		/// advance. Markers added to the collection later have no entry until a collection is
		/// assigned again.
		/// </summary>
		private void CreateBandwidthNotchParamCollection()
		{
			this.BandwidthNotchs = new List<BandWidthNotchController>(12);
			foreach (IMarker current in this.MarkerCollection)
			{
				this.BandwidthNotchs.Add(new BandWidthNotchController(current));
			}
		}
		/// <summary>
		/// Hit-tests each drawn marker's bottom triangle and number tag in collection order, and
		/// the first hit wins. The hit marker becomes active so mouse move can drag it, its info is
		/// refreshed at its current position, and the trace gets a focus event.
		/// </summary>
		private bool ProcessMouseDown(Trace hostTrace, Point mousePoint)
		{
			IRenderingSources renderingResources = hostTrace.RenderingResources;
			Rectangle bottomRefPointerDrawRectangle = renderingResources.RectCalculator.GetBottomRefPointerDrawRectangle(renderingResources.D3dDevice);
			foreach (IMarker current in this.MarkerCollection)
			{
				if (current.DrawMkr)
				{
					float markerDataPointValue = current.MarkerDataPointValue;
					float finalMarkerValue = this.GetFinalMarkerValue(hostTrace, current);
                    PointF positionF = dpTranslator.DataPointToScreenPoint(hostTrace, renderingResources, markerDataPointValue, finalMarkerValue);
					float labelBottom = positionF.Y - 15f;
					float labelTop = labelBottom - 16f;
					// The flip rule here compares against the grid rectangle, not the reading area
					// used when drawing.
					Rectangle gridDrawRectangle = renderingResources.RectCalculator.GetGridDrawRectangle(renderingResources.D3dDevice);
					if (labelTop <= gridDrawRectangle.Top)
					{
						labelTop = positionF.Y + 15f;
						labelBottom = labelTop + 16f;
					}
					this.hitTestRectIndicator.SetExtent((int)(positionF.X - 5f), bottomRefPointerDrawRectangle.Top, 10, 10);
					this.hitTestRectMkrNum.SetExtent((int)(positionF.X - 8f), (int)labelTop, 16, 16);
					if (this.hitTestRectIndicator.IsHit(mousePoint) || this.hitTestRectMkrNum.IsHit(mousePoint))
					{
						// Passing the marker's own position refreshes its info without moving it
						// before the drag begins.
						this.MarkerCollection.UpdateMarkerInfo(current.MarkerNum, current.MarkerDataPointValue);
						this.activeMarker = current;
						if (hostTrace != null)
						{
							hostTrace.FireTraceOnFocusEvent(true);
						}
						return true;
					}
				}
			}
			return false;
		}
	}
}
