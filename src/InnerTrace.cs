/*
 * Holds the graphic objects of one host trace (scaling, annotation, graticule, reference-level
 * indicator, marker controller and the data, memory and gate drawing traces) and routes resize,
 * axis, mouse and property changes to them. Subclasses supply Init, UpdateBackground and Render;
 * the first UpdateResource call runs Init once, and until then the guarded draw methods return
 * without drawing. SetCurrentGraphType rebuilds the objects for a polar, Smith, admittance or
 * rectangular graph and points the doDraw delegates at the matching drawing methods. On every
 * rectangular draw, DrawLinearTrace swaps the graticule between linear and log and replaces the
 * data and memory drawing classes to follow the segment sweep type and time domain mode.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Security.Permissions;
using BelveBex.GraphObjects;
using BelveBex.GraphObjects.Markers;
using AC_MiddleTierPublic;
using AC_MiddleTierPublic.DBStorage;
using RC.D3DControls;

namespace BelveBex
{
    /// <summary>
    /// The purpose of this class is to hide the difference of implementations for non-memeory and two-memory traces.
    /// </summary>
    internal abstract class InnerTrace : IWindowEventHandler
    {
        /// <summary>
        /// Shared signature of the drawing steps; the Create*GraphicObject methods assign
        /// DrawCircluarGrids, DrawCircularTrace, DrawLinearTrace or DrawNothing to the delegates
        /// below, so a caller can run the current graph type's drawing without knowing which type
        /// it is.
        /// </summary>
        protected delegate void DrawDelegateWithParam(Trace hosTrace);
        #region Private variables

        private AnnotationObject annotation = null;
        private Scaling scaling = null;
        private ReferenceLevelPositionIndicator referenceLevelPositionIndicator = null;
        private Graticule grids = null;
        /// <summary>
        /// Set both by the CurrentGraphType property and by SetCurrentGraphType; only the latter
        /// rebuilds the drawing objects.
        /// </summary>
        protected MTEnum.GraphTypeEnum currentGraphType;
        protected MarkerController markerController = null;
        /// <summary>
        /// These stay null until SetCurrentGraphType has run. Only the Smith chart branch assigns
        /// doDrawBackground; the other branches leave whatever value it already held.
        /// </summary>
        protected DrawDelegateWithParam doDrawDataTrace = null;
        protected DrawDelegateWithParam doDrawGrids = null;
        protected DrawDelegateWithParam doDrawBackground = null;
        private TraceDrawingClass dataTrace = null;
        private TraceDrawingClass memoryTrace = null;
        private TraceDrawingClass gateTrace = null;
        protected List<IRenderingSources> RenderingSourcesCollection = new List<IRenderingSources>(3);
        /// <summary>
        /// Becomes true after UpdateResource has called Init; DrawGradicule, DrawGcMarker and
        /// DrawBwNotchMarkers do nothing while it is false.
        /// </summary>
        protected bool isInitiated = false;
        /// <summary>
        /// Holds the last value set through TraceView; the Create*GraphicObject methods apply
        /// hostTrace.TraceView directly and do not update this field.
        /// </summary>
        private MTEnum.ViewTraceEnum view = MTEnum.ViewTraceEnum.DataOnly;
        /// <summary>
        /// Mirror the IsOn flags chosen by SetTraceView; viewData is passed as the visibility when
        /// DrawLinearTrace builds a replacement data trace, so the new object keeps the current
        /// view.
        /// </summary>
        private bool viewMemory = false;
        private bool viewData = true;
        /// <summary>
        /// Starts as Order, matching the OrderBasedDrawingTrace built by
        /// CreateRectanglarGraphicObject. DrawLinearTrace compares the host's segment sweep type
        /// with it, so the data and memory classes are rebuilt once per change of sweep type rather
        /// than on every draw.
        /// </summary>
        private MTEnum.SegSweepType currentSegmentType = MTEnum.SegSweepType.Order;
        /// <summary>
        /// When true and the host window is full size, DrawLinearTrace builds a fresh
        /// OrderBasedDrawingTrace and clears the flag; SwitchDecimationOnOff also resets it to
        /// false.
        /// </summary>
        private bool isDecimated = false;
        /// <summary>
        /// The FinalDataEnum last given to CreateRectanglarGraphicObject; DrawLinearTrace reuses it
        /// when it replaces data or memory drawing classes, so they keep the data kind chosen for
        /// the graph type.
        /// </summary>
        private MTEnum.FinalDataEnum dataEnumCache;
        #endregion

        /// <summary>
        /// Initialize special attributes of a trace.
        /// </summary>
        /// <param name="hostTrace"></param>
        protected abstract void Init(Trace hostTrace);
        /// <summary>
        /// Subclass-specific background update and full render of the host trace.
        /// </summary>
        public abstract void UpdateBackground(Trace hostTrace);
        public abstract void Render(Trace hostTrace);

        public MarkerController MarkerController
        {
            get { return markerController; }
            set { markerController = value; }
        }

        public TraceDrawingClass MemoryTrace
        {
            get { return memoryTrace; }
            set { memoryTrace = value; }
        }

        public TraceDrawingClass GateTrace
        {
            get { return gateTrace; }
            set { gateTrace = value; }
        }
        public AnnotationObject Annotation
        {
            get { return annotation; }
            set { annotation = value; }
        }

        public TraceDrawingClass DataTrace
        {
            get { return dataTrace; }
            set { dataTrace = value; }
        }

        public Scaling Scaling
        {
            get { return scaling; }
            set { scaling = value; }
        }

        public ReferenceLevelPositionIndicator RefLevelPositionIndicator
        {
            get { return referenceLevelPositionIndicator; }
            set { referenceLevelPositionIndicator = value; }
        }

        public Graticule Graticule
        {
            get { return grids; }
            set { grids = value; }
        }

        /// <summary>
        /// The setter silently ignores the value when no marker controller is assigned, but the
        /// getter reads through MarkerController and so needs one to exist.
        /// </summary>
        public bool IsShowMarkerReadout
        {
            get
            {
                return this.MarkerController.IsShowMarkerReadout;
            }

            set
            {
                if (this.MarkerController != null)
                {
                    this.MarkerController.IsShowMarkerReadout = value;
                }
            }
        }
        #region Common implementations for both memory and non-memeory traces.

        /// <summary>
        /// The scaling is cast to BasicScaling and used without a null check, and Annotation is
        /// called unconditionally, so both must be assigned before a resize arrives. The graticule
        /// and each drawing trace that exists are then marked as size-changed; absent ones are
        /// skipped.
        /// </summary>
        public void HosControl_Resize(object sender,System.EventArgs e)
        {
            BasicScaling scl = this.Scaling as BasicScaling;
            scl.HosControl_Resize(sender,e);
            Annotation.OnSizeChanged();
            if (this.Graticule != null)
            {
                this.Graticule.IsSizeChanged = true;
            }
            if (DataTrace != null)
            {
                DataTrace.IsSizeChanged = true;
            }
            if (MemoryTrace != null)
            {
                MemoryTrace.IsSizeChanged = true;
            }
            if (GateTrace != null)
            {
                GateTrace.IsSizeChanged = true;
            }
        }

        /// <summary>
        /// Passes the flag through unchanged, so false also clears it on each trace that exists;
        /// the graticule is not informed.
        /// </summary>
        public void OnXAxisChanged(bool value)
        {
            if (DataTrace != null)
            {
                DataTrace.IsXAxisChanged = value;
            }
            if (MemoryTrace != null)
            {
                MemoryTrace.IsXAxisChanged = value;
            }
            if (GateTrace != null)
            {
                GateTrace.IsXAxisChanged = value;
            }
        }

        /// <summary>
        /// Lazy initialisation: the first call runs Init and sets isInitiated before the scaling
        /// sees the rendering sources, and later calls only forward rc to the scaling.
        /// </summary>
        public void UpdateResource(Trace hostTrace, IRenderingSources rc)
        {
            if (isInitiated == false)
            {
                Init(hostTrace);
                isInitiated = true;
            }
            
            scaling.UpdateResource(rc);
        }

        /// <summary>
        /// The setter only stores the type; SetCurrentGraphType is the path that rebuilds
        /// graticule, traces and draw delegates.
        /// </summary>
        public MTEnum.GraphTypeEnum CurrentGraphType
        {
            get { return currentGraphType; }
            set
            {
                currentGraphType = value;
            }
        }   

        /// <summary>
        /// After the division count changes, the annotation is refreshed and the host trace raises
        /// its reference-position event with the position read back from Scaling after the change.
        /// </summary>
        public int NumberOfDivision
        {
            get { return this.Scaling.NumberOfDivision; }
            set
            {
                this.Scaling.NumberOfDivision = value;

                this.Annotation.OnReferencePositionChanged();
                this.Scaling.HostTrace.FireReferencePositionChangedEvent(this.Scaling.ReferencePosition);
            }
        }

        /// <summary>
        /// Writes through BasicScaling.ReferencLeveIndicatorPosition rather than
        /// Scaling.ReferencePosition, and, unlike NumberOfDivision, raises no host event; only the
        /// annotation is refreshed.
        /// </summary>
        public int ReferencePosition
        {
            get { return this.Scaling.ReferencePosition; }
            set
            {
                BasicScaling sca = this.Scaling as BasicScaling;
                sca.ReferencLeveIndicatorPosition = value;

                Annotation.OnReferencePositionChanged();
            }
        }

        public float ReferenceValue
        {
            get { return this.Scaling.ReferenceValue; }
            set
            {
                this.Scaling.ReferenceValue = value;
                Annotation.OnReferenceLevelChanged();
            }
        }

        public float ScalePerDivision
        {
            get { return this.Scaling.ScalePerDivision; }
            set
            {
                this.Scaling.ScalePerDivision = value;
                Annotation.OnScalePerDivisionChanged();
            }
        }

        /// <summary>
        /// Plain pass-through to Scaling; no annotation or trace is notified.
        /// </summary>
        public int NumerOfPoint
        {
            get { return this.Scaling.NumberOfPoint; }
            set { this.Scaling.NumberOfPoint = value;}
        }

        /// <summary>
        /// SetTraceView is applied before the value is stored. If no data trace exists yet,
        /// SetTraceView changes nothing but the value is still recorded here.
        /// </summary>
        public MTEnum.ViewTraceEnum TraceView
        {
            get { return view; }
            set
            {
                SetTraceView(value);
                view = value;
            }
        }

        /// <summary>
        /// The scaling always sees the release first and its result is ignored; true is returned
        /// only when the marker controller reports that it handled the event.
        /// </summary>
        public bool OnMouseUpEvent(Trace hostTrace, System.Drawing.Point mousePoint)
        {
            this.Scaling.OnMouseUpEvent(hostTrace, mousePoint);
            if (this.markerController != null)
            {
                if (this.markerController.OnMouseUpEvent(hostTrace, mousePoint))
                {
                    return true;                
                }
            }

            return false;
        }

        /// <summary>
        /// Same routing as mouse-up: scaling first with its result ignored, then the marker
        /// controller decides the return value.
        /// </summary>
        public bool OnMouseMoveEvent(Trace hostTrace, System.Drawing.Point mousePoint)
        {
            this.Scaling.OnMouseMoveEvent(hostTrace, mousePoint);
            if (this.markerController != null)
            {
                if (this.markerController.OnMouseMoveEvent(hostTrace, mousePoint))
                {
                    return true;                
                }
            }

            return false;
        }

        /// <summary>
        /// Here the scaling's result takes priority: if it handles the press, the marker controller
        /// is never called. Otherwise the marker controller's result is returned, or false when
        /// there is none.
        /// </summary>
        public bool OnMouseDownEvent(Trace hostTrace, System.Drawing.Point mousePoint)
        {
            bool result = this.Scaling.OnMouseDownEvent(hostTrace, mousePoint);
            if (result )
            {
                return result;
            }

            if (this.markerController != null)
            {
                return this.markerController.OnMouseDownEvent(hostTrace, mousePoint);                
            }

            return false;
        }

        /// <summary>
        /// Both conversions delegate to the current data trace, so a graph type must have been set
        /// up first.
        /// </summary>
        public float GetClosetLogicalX(int screenX)
        {
            return this.DataTrace.GetClosetLogicalX(screenX);
        }

        public float GetClosetScreenX(float logicalX)
        {
            return this.DataTrace.GetClosetScreenX(logicalX);
        }

        /// <summary>
        /// Write-only; ignored when no gate trace exists.
        /// </summary>
        public bool IsDrawGate
        {
            set { if (this.GateTrace != null)this.GateTrace.IsOn = value; }
        }


        #endregion




        /// <summary>
        /// Maps each view to data and memory visibility. DataMinusMemory shows the same as DataOnly
        /// here, with data on and memory off, and the reference-level indicator is hidden only for
        /// None. A value not listed changes nothing. Once DataTrace exists, MemoryTrace and
        /// RefLevelPositionIndicator must also be assigned.
        /// </summary>
        private void SetTraceView(MTEnum.ViewTraceEnum value)
        {
            if(this.DataTrace == null)return;
            
            switch (value)
            {
                case MTEnum.ViewTraceEnum.DataOnly:
                    DataTrace.IsOn = true;
                    MemoryTrace.IsOn = false;
                    viewData = true;
                    viewMemory = false;

                    RefLevelPositionIndicator.IsOn = true;
                    break;

                case MTEnum.ViewTraceEnum.DataPlusMemory:
                    DataTrace.IsOn = true;
                    MemoryTrace.IsOn = true;
                    viewData = true;
                    viewMemory = true;

                    RefLevelPositionIndicator.IsOn = true;
                    break;

                case MTEnum.ViewTraceEnum.DataMinusMemory:
                    DataTrace.IsOn = true;
                    MemoryTrace.IsOn = false;
                    viewData = true;
                    viewMemory = false;

                    RefLevelPositionIndicator.IsOn = true;
                    break;

                case MTEnum.ViewTraceEnum.MemoryOnly:
                    DataTrace.IsOn = false;
                    MemoryTrace.IsOn = true;
                    viewData = false;
                    viewMemory = true;

                    RefLevelPositionIndicator.IsOn = true;
                    break;

                case MTEnum.ViewTraceEnum.None:
                    DataTrace.IsOn = false;
                    MemoryTrace.IsOn = false;
                    viewData = false;
                    viewMemory = false;

                    RefLevelPositionIndicator.IsOn = false;
                    break;
            }
        }

        /// <summary>
        /// True only for a frequency sweep that is not in CW mode and whose time domain mode is
        /// lowpass impulse or lowpass step. For example, a frequency sweep in Lowpass_Step gives
        /// true, the same sweep in Bandpass gives false, and any other sweep type gives false.
        /// </summary>
        private bool UseLogGraticule(Trace hostTrace)
        {
            bool result = false;
            if (hostTrace.ChannelController.SweepType == MTEnum.SweepTypeEnum.Frequency)
            {
                if (hostTrace.ChannelController.IsCwMode)
                {
                    result = false;
                    return result;
                }
                switch (hostTrace.TimeDomainMode)
                {
                    case MTEnum.TDModeEnum.Lowpass_Impulse:
                    case MTEnum.TDModeEnum.Lowpass_Step:
                        result = true;// To provide symetric read out.
                        break;
                    case MTEnum.TDModeEnum.Bandpass:
                        result = false;
                        break;
                    case MTEnum.TDModeEnum.FrequencyBased:
                        result = false;
                        break;
                    default:break;

                }
            }
            return result;
        }

        /// <summary>
        /// Replaces the graticule only when it is exactly the wrong class, comparing with GetType,
        /// so any other graticule type is left alone. A new graticule is flagged
        /// IsFrequencyChanged. DrawLinearTrace ignores the return value and relies on the Graticule
        /// property.
        /// </summary>
        private Graticule ConfigGraticule(Trace hostTrace)
        {
            if (this.UseLogGraticule(hostTrace))
            {//switch to log graticule.
                if (this.Graticule.GetType() == typeof(LinearGraticule))
                {
                    this.Graticule = new LogGradicule(this.Scaling);
                    this.Graticule.IsFrequencyChanged = true;
                }
            }
            else
            {// use linear graticule
                if (this.Graticule.GetType() == typeof(LogGradicule))
                {
                    this.Graticule = new LinearGraticule(this.Scaling);
                    this.Graticule.IsFrequencyChanged = true;
                }
            }

            return this.Graticule;
        }

        /// <summary>
        /// Per-draw rectangular path: reconcile the graticule, draw the reference indicator, swap
        /// the drawing classes if the sweep or mode changed, then draw data, memory and gate. The
        /// gate trace is built only by CreateRectanglarGraphicObject, so this method expects that
        /// setup.
        /// </summary>
        protected void DrawLinearTrace(Trace hostTrace)
        {


            this.ConfigGraticule(hostTrace);

            this.RefLevelPositionIndicator.Draw(hostTrace);

            switch (hostTrace.ChannelController.SegSweepType)
            {
                case MTEnum.SegSweepType.Frequency:
                    {


                        // On the first draw after a switch from order to frequency segment sweep,
                        // the data trace becomes frequency-based. The memory trace is replaced
                        // only when it is an OrderBasedDrawingTrace.
                        if (currentSegmentType == MTEnum.SegSweepType.Order)
                        {
                            DataTrace = new FrequencyBasedDrawingTrace(this.Scaling, this.dataEnumCache, hostTrace.Color, this.viewData);
                            currentSegmentType = MTEnum.SegSweepType.Frequency;

                            this.DataTrace.ShowCursor();

                            // The memory trace's visibility and the host's memory colour are
                            // captured so the replacement keeps them.
                            bool isMemTraceOn = this.MemoryTrace.IsOn;
                            Color memColor = hostTrace.MemoryTraceColor;

                            if (MemoryTrace is OrderBasedDrawingTrace)
                            {
                                MemoryTrace = new RectangularFrequencyBasedMemoryTrace(this.Scaling, this.dataEnumCache, memColor, isMemTraceOn);
                            }

                        }


                        // In frequency-based time domain mode, the data trace must be the time
                        // domain frequency-based class, and in any other mode the plain
                        // frequency-based one. The type checks keep an existing instance instead
                        // of building a new one on every draw.
                        if (hostTrace.TimeDomainMode == MTEnum.TDModeEnum.FrequencyBased)
                        {
                            if (this.DataTrace is FrequencyBasedTimeDomainDrawingTrace)
                            {//Don't switch.
                                
                            }
                            else
                            {//Switch to this class.
                                DataTrace = new FrequencyBasedTimeDomainDrawingTrace(this.Scaling, this.dataEnumCache, hostTrace.Color, this.viewData);
                                currentSegmentType = MTEnum.SegSweepType.Frequency;

                                this.DataTrace.ShowCursor();

                                bool isMemTraceOn = this.MemoryTrace.IsOn;
                                Color memColor = hostTrace.MemoryTraceColor;
                            }
                        }
                        else if (this.DataTrace is FrequencyBasedTimeDomainDrawingTrace)
                        {
                            // Reached when the mode has left FrequencyBased while the time-domain
                            // class is still installed, so the plain frequency-based class is
                            // restored.
                            DataTrace = new FrequencyBasedDrawingTrace(this.Scaling, this.dataEnumCache, hostTrace.Color, this.viewData);
                            this.DataTrace.ShowCursor();
                        }
                    }
                    break;
                case MTEnum.SegSweepType.Order:
                    {
                        // Mirror of the frequency case: on the first draw after returning to order
                        // sweep, the data trace becomes order-based. The memory trace is replaced
                        // only when it is a FrequencyBasedDrawingTrace.
                        if (currentSegmentType == MTEnum.SegSweepType.Frequency)
                        {
                            DataTrace = new OrderBasedDrawingTrace(this.Scaling, this.dataEnumCache, hostTrace.Color, this.viewData);
                            currentSegmentType = MTEnum.SegSweepType.Order;

                            this.DataTrace.ShowCursor();

                            bool isMemTraceOn = this.MemoryTrace.IsOn;
                            Color memColor = hostTrace.MemoryTraceColor;

                            if (MemoryTrace is FrequencyBasedDrawingTrace)
                            {
                                MemoryTrace = new RectangularMemoryTrace(this.Scaling, this.dataEnumCache, memColor, isMemTraceOn);
                            }
                        }


                        // In a full-size window, a decimated state forces a fresh order-based data
                        // trace and clears the flag. In other window sizes the listed graph types
                        // go through SwitchDecimationOnOff, and the remaining types leave the flag
                        // as it is.
                        if (hostTrace.WindowSizeOption == TraceWindowSize.FullSize)
                        {
                            if (this.isDecimated)
                            {
                                DataTrace = new OrderBasedDrawingTrace(this.Scaling, this.dataEnumCache, hostTrace.Color, this.viewData);
                                this.DataTrace.ShowCursor();
                                isDecimated = false;
                            }
                        }
                        else
                        {
                            switch (hostTrace.CurrentGraphType)
                            {
                                case MTEnum.GraphTypeEnum.SWR:
                                case MTEnum.GraphTypeEnum.VSWR:
                                case MTEnum.GraphTypeEnum.Imag:
                                case MTEnum.GraphTypeEnum.Real:
                                case MTEnum.GraphTypeEnum.NormalizedReal:
                                case MTEnum.GraphTypeEnum.NormalizedImag:
                                case MTEnum.GraphTypeEnum.Time:
                                case MTEnum.GraphTypeEnum.Gd:
                                case MTEnum.GraphTypeEnum.ReIm:
                                    SwitchDecimationOnOff(hostTrace);
                                    break;
                            }
                        }
                    }
                    break;
            }

            // Data, memory and gate are drawn in that order, and each must be non-null at this
            // point.
            DataTrace.Draw(hostTrace);
            MemoryTrace.Draw(hostTrace);
            GateTrace.Draw(hostTrace);

        }

        /// <summary>
        /// Clears the decimation flag whatever the host trace is.
        /// </summary>
        private void SwitchDecimationOnOff(Trace hostTrace)
        {
            isDecimated = false;
        }

        /// <summary>
        /// Draw path for polar, Smith and admittance types. It draws no gate and no reference
        /// indicator, and after the two traces it draws the markers itself. While the data trace is
        /// off, the marker controller keeps the vertices it was last given.
        /// </summary>
        protected void DrawCircularTrace(Trace hostTrace)
        {
            DataTrace.Draw(hostTrace);
            MemoryTrace.Draw(hostTrace);
            // The markers sit on the data trace's vertices, which exist once it has drawn.
            if (DataTrace.IsOn)
                this.markerController.SmithChartVerts = DataTrace.SmithChartVerts;
            this.DrawMarkers(hostTrace);
        }

        protected void DrawRectangularGridWithAnnotation(Trace hostTrace)
        {
            // The non-short-circuit | still evaluates all three checks. If any object is null the
            // whole step is skipped, markers included. Otherwise the markers are drawn last, after
            // annotation, indicator and graticule.
            if (this.Annotation == null | this.RefLevelPositionIndicator == null | this.Graticule == null)
            {
                return;
            }
            this.Annotation.Draw(hostTrace);
            this.RefLevelPositionIndicator.Draw(hostTrace);
            this.Graticule.Render(hostTrace);
            this.DrawMarkers(hostTrace);
        }

        /// <summary>
        /// Used as doDrawGrids for the circular graph types, where the graticule is drawn
        /// separately from the traces.
        /// </summary>
        protected void DrawCircluarGrids(Trace hostTrace)
        {
            this.Graticule.Render(hostTrace);
        }

        /// <summary>
        /// Used as doDrawBackground only by the Smith chart setup.
        /// </summary>
        protected void DrawCircularBackground(Trace hostTrace)
        {
            this.Graticule.UpdateBackground(hostTrace);
        }

        /// <summary>
        /// Resets the viewport to the host control's full client rectangle before drawing, so
        /// readouts and markers use the whole control whatever viewport an earlier step left set.
        /// Readouts are drawn before markers, and a marker controller must be assigned.
        /// </summary>
        private void DrawMarkers(Trace hostTrace)
        {
            IRenderingSources rc = hostTrace.RenderingResources;
            Util.SetViewPort(rc.D3dDevice, rc.hostControl.ClientRectangle);

            this.markerController.DrawMarkerReadouts(hostTrace);
            this.markerController.DrawMarkers(hostTrace);
        }

        /// <summary>
        /// Cursor visibility is changed on the data trace only; the memory and gate traces are not
        /// affected.
        /// </summary>
        public void HideCursor()
        {
            this.DataTrace.HideCursor();
        }

        public void ShowCursor()
        {
            this.DataTrace.ShowCursor();
        }
        
        /// <summary>
        /// Assigned to doDrawGrids for rectangular graphs, whose grid is drawn by
        /// DrawRectangularGridWithAnnotation through DrawGradicule.
        /// </summary>
        protected void DrawNothing(Trace hostTrace)
        { }

        /// <summary>
        /// Stores the type and rebuilds every drawing object for it. The polar, Smith and
        /// admittance families always use LogMag and do not touch dataEnumCache, the marker
        /// controller's data type or the gate trace. For example, Gd leads to
        /// CreateRectanglarGraphicObject with Unwrapped, so dataEnumCache becomes Unwrapped and
        /// later swaps in DrawLinearTrace use Unwrapped too.
        /// </summary>
        protected void SetCurrentGraphType(Trace hostTrace,MTEnum.GraphTypeEnum value)
        {       
            this.currentGraphType = value;
            switch (value)
            {
                case MTEnum.GraphTypeEnum.PolarPhase:
                case MTEnum.GraphTypeEnum.PolarImag:
                case MTEnum.GraphTypeEnum.PolarLogMag:
                case MTEnum.GraphTypeEnum.PolarReal:
                    this.CreatePolarGraphicObject(hostTrace,MTEnum.FinalDataEnum.LogMag);
                    break;

                case MTEnum.GraphTypeEnum.SmithChart:
                case MTEnum.GraphTypeEnum.NormalizedSmithChart:
                case MTEnum.GraphTypeEnum.SmithReal:
                case MTEnum.GraphTypeEnum.SmithImag:
                    this.CreateSmithGraphicObject(hostTrace, MTEnum.FinalDataEnum.LogMag);
                    break;

                case MTEnum.GraphTypeEnum.AdmittanceChart:
                case MTEnum.GraphTypeEnum.Susceptance:
                case MTEnum.GraphTypeEnum.Conductance:
                case MTEnum.GraphTypeEnum.NormalizedAdmittanceChart:
                    this.CreateAdmittanceGraphicObject(hostTrace, MTEnum.FinalDataEnum.LogMag);
                    break;

                case MTEnum.GraphTypeEnum.LinearPhase :
                    CreateRectanglarGraphicObject(hostTrace,MTEnum.FinalDataEnum.LogMag);
                    break;

                case MTEnum.GraphTypeEnum.Unwrapped:
                    CreateRectanglarGraphicObject(hostTrace, MTEnum.FinalDataEnum.LogMag);
                    break;

                // Group delay, delay time (the lower half of the dual types), Re/Im and SWR build
                // their drawing classes with Unwrapped data; the other rectangular types use LogMag.
                case MTEnum.GraphTypeEnum.DelayTime:
                case MTEnum.GraphTypeEnum.DelayTimeOverlap:
                case MTEnum.GraphTypeEnum.Gd:
                    this.CreateRectanglarGraphicObject(hostTrace, MTEnum.FinalDataEnum.Unwrapped);
                    break;

                case MTEnum.GraphTypeEnum.ReIm:
                    this.CreateRectanglarGraphicObject(hostTrace, MTEnum.FinalDataEnum.Unwrapped);
                    break;

                case MTEnum.GraphTypeEnum.Time:
                    CreateRectanglarGraphicObject(hostTrace,MTEnum.FinalDataEnum.LogMag);
                    break;

                case MTEnum.GraphTypeEnum.Phase:
                    this.CreateRectanglarGraphicObject(hostTrace,MTEnum.FinalDataEnum.LogMag);
                    break;

                case MTEnum.GraphTypeEnum.VSWR:
                    this.CreateRectanglarGraphicObject(hostTrace,MTEnum.FinalDataEnum.LogMag);
                    break;

                case MTEnum.GraphTypeEnum.LogMag:
                    this.CreateRectanglarGraphicObject(hostTrace, MTEnum.FinalDataEnum.LogMag);
                    break;

                case MTEnum.GraphTypeEnum.Imag:
                    this.CreateRectanglarGraphicObject(hostTrace,MTEnum.FinalDataEnum.LogMag);
                    break;

                case MTEnum.GraphTypeEnum.Real:
                    this.CreateRectanglarGraphicObject(hostTrace,MTEnum.FinalDataEnum.LogMag);
                    break;

                case MTEnum.GraphTypeEnum.NormalizedImag:
                    this.CreateRectanglarGraphicObject(hostTrace, MTEnum.FinalDataEnum.LogMag);
                    break;

                case MTEnum.GraphTypeEnum.NormalizedPhase:
                    this.CreateRectanglarGraphicObject(hostTrace, MTEnum.FinalDataEnum.LogMag);
                    break;

                case MTEnum.GraphTypeEnum.NormalizedReal:
                    this.CreateRectanglarGraphicObject(hostTrace, MTEnum.FinalDataEnum.LogMag);
                    break;

                case MTEnum.GraphTypeEnum.SWR:
                    this.CreateRectanglarGraphicObject(hostTrace, MTEnum.FinalDataEnum.Unwrapped);
                    break;

                // Any type not listed above gets a rectangular graph with LogMag data.
                default:
                   this.CreateRectanglarGraphicObject(hostTrace, MTEnum.FinalDataEnum.LogMag);
                   break;
            }
           
        }

        /// <summary>
        /// Draws nothing until UpdateResource has initialised the trace; subclasses may override.
        /// </summary>
        public virtual void DrawGradicule(Trace hostTrace)
        {
            if (this.isInitiated == false)
                return;

            DrawRectangularGridWithAnnotation(hostTrace);            
           
        }

        /// <summary>
        /// Both marker draws need the marker controller and are skipped until initialisation.
        /// </summary>
        public virtual void DrawGcMarker(Trace hostTrace)
        {
            if (this.isInitiated==false)
                return;

            this.markerController.DrawGcMarker(hostTrace);
        }

        public virtual void DrawBwNotchMarkers(Trace hostTrace)
        {
            if (this.isInitiated == false)
                return;

            this.markerController.DrawBandWidthNotchMarkers(hostTrace);
            
        }

        /// <summary>
        /// The memory colour comes from TraceAttribute indexed by the trace id, whereas
        /// DrawLinearTrace uses hostTrace.MemoryTraceColor. The memory trace starts hidden, and
        /// SetTraceView then applies the host's view. doDrawBackground and GateTrace are not set
        /// here.
        /// </summary>
        private void CreatePolarGraphicObject(Trace hostTrace,MTEnum.FinalDataEnum dataEnum)
        {
            this.Graticule = new PolarGraticule(hostTrace.RenderingResources.D3dDevice, false, hostTrace.Color);
            DataTrace = new PolarTraceDrawingClass(Scaling, dataEnum, hostTrace.Color,true);
            this.doDrawGrids = new DrawDelegateWithParam(this.DrawCircluarGrids);
            this.doDrawDataTrace = new DrawDelegateWithParam(this.DrawCircularTrace);
            Color memColor = TraceAttribute.MemoryTraceColor[(int)hostTrace.TraceId];
            MemoryTrace = new PolarMemoryTraceDrawingClass(Scaling, dataEnum, memColor, false);            

            this.SetTraceView(hostTrace.TraceView);

        }

        /// <summary>
        /// Same pattern as the polar setup. In addition, this setup installs DrawCircularBackground
        /// as the background delegate.
        /// </summary>
        private void CreateSmithGraphicObject(Trace hostTrace, MTEnum.FinalDataEnum dataEnum)
        {
            this.Graticule = new SmithGraticule(hostTrace.RenderingResources.D3dDevice,false,hostTrace.Color);
            DataTrace = new CircularTraceDrawingClass(Scaling, dataEnum, hostTrace.Color,true);
            this.doDrawGrids = new DrawDelegateWithParam(this.DrawCircluarGrids);
            this.doDrawDataTrace = new DrawDelegateWithParam(this.DrawCircularTrace);
            this.doDrawBackground = new DrawDelegateWithParam(this.DrawCircularBackground);
            Color memColor = TraceAttribute.MemoryTraceColor[(int)hostTrace.TraceId];
            MemoryTrace = new CircularMemoryTrace(Scaling, dataEnum, memColor, false);
            

            this.SetTraceView(hostTrace.TraceView);
        }

        /// <summary>
        /// Builds the same SmithGraticule class, but with the second argument true where the Smith
        /// setup passes false, and uses admittance drawing classes for data and memory.
        /// </summary>
        private void CreateAdmittanceGraphicObject(Trace hostTrace, MTEnum.FinalDataEnum dataEnum)
        {
            this.Graticule = new SmithGraticule(hostTrace.RenderingResources.D3dDevice, true,hostTrace.Color);
            DataTrace = new AdmittanceTraceDrawingClass(Scaling, dataEnum, hostTrace.Color,true);
            this.doDrawGrids = new DrawDelegateWithParam(this.DrawCircluarGrids);
            this.doDrawDataTrace = new DrawDelegateWithParam(this.DrawCircularTrace);
            Color memColor = TraceAttribute.MemoryTraceColor[(int)hostTrace.TraceId];
            MemoryTrace = new AdmittanceMemoryTrace(Scaling, dataEnum, memColor, false);            

            this.SetTraceView(hostTrace.TraceView);
        }

        /// <summary>
        /// Caches the data kind for DrawLinearTrace and passes it to the marker controller, which
        /// must be assigned. It starts from a LinearGraticule, which ConfigGraticule may swap for a
        /// log one on the first draw. The gate trace uses the memory colour and is built after
        /// SetTraceView, which does not touch it, so it stays off until IsDrawGate turns it on.
        /// </summary>
        private void CreateRectanglarGraphicObject(Trace hostTrace, MTEnum.FinalDataEnum dataEnum)
        {
            this.dataEnumCache = dataEnum;
            this.markerController.FinalDataType = dataEnum;
            this.Graticule = new LinearGraticule(this.Scaling);
            DataTrace = new OrderBasedDrawingTrace(this.Scaling, dataEnum, hostTrace.Color, true);
            this.DataTrace.ShowCursor();
            this.doDrawGrids = new DrawDelegateWithParam(this.DrawNothing);
            this.doDrawDataTrace = new DrawDelegateWithParam(this.DrawLinearTrace);
            Color memColor = TraceAttribute.MemoryTraceColor[(int)hostTrace.TraceId];
            MemoryTrace = new RectangularMemoryTrace(Scaling, dataEnum, memColor, false);
            this.MemoryTrace.HideCursor();
            this.SetTraceView(hostTrace.TraceView);


            this.GateTrace = new GatingTrace(Scaling, dataEnum, memColor, false);
            GateTrace.HideCursor();
            this.GateTrace.IsOn = false;
        }

        #region Communicate with Middle tier.
        /// <summary>
        /// New trace data reaches the data trace only; the memory and gate traces are not notified
        /// here.
        /// </summary>
        public void traceData_DataReady(object sender, TraceDataventArgs e)
        {
            DataTrace.traceData_DataReady(sender, e);
        }

        /// <summary>
        /// Marker points are handed to the data trace, which must exist.
        /// </summary>
        public void UpateMarkerPoints(List<System.Drawing.PointF> markerPoints)
        {
            DataTrace.UpateMarkerPoints(markerPoints);
        }
        #endregion
    }


}
