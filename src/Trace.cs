/*
 * Keeps one graph object per graph type for a measurement trace, creates each object the first
 * time its type is selected, and sends drawing, mouse input and property changes to the selected
 * object. Dual types draw in two halves: this trace takes the upper half and a hidden SubTrace,
 * which is itself a Trace, shows the lower half. All rectangular objects share one marker
 * controller and all circular ones share another, so marker and indicator settings reach every
 * object. RenderingResources must be assigned first, because that first assignment creates the
 * graph-type collection and the sub trace. Colors, point count, limits, data and gate state are
 * copied to the sub trace whenever they change.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;

using System.Windows.Forms;


using AC_MiddleTierPublic;
using RC.D3DControls;
using BelveBex.LimitLine;

namespace BelveBex
{
    internal abstract class Trace:ITrace,IMouseEventHandler
    {
        Color color = Color.Blue;
        /// <summary>
        /// Set only by the id constructor, so a trace made with the parameterless constructor keeps
        /// the enum's default value.
        /// </summary>
        readonly MTEnum.TraceEnum traceId;
        IChannelController channelController;
        /// <summary>
        /// Shared by every CircularGraph this trace builds; rectMarkerController plays the same
        /// role for the rectangular graphs.
        /// </summary>
        MarkerController cirularMarkerController;

        internal BelveBex.LimitLine.LimitLineController LimitLineController
        {
            get { return limitLineController; }
            set { limitLineController = value; }
        }

        internal MarkerController CirularMarkerController
        {
            get { return cirularMarkerController; }
            set { cirularMarkerController = value; }
        }
        /// <summary>
        /// The object that Render, the cursor and mouse calls and the scale properties act on.
        /// Under a dual type it is the upper-half object.
        /// </summary>
        protected InnerTrace currentGraphObject;
        protected MTEnum.GraphTypeEnum currentGraphType;

        IGCIndicatorCollection gcIndicatorCollection;

        /// <summary>
        /// contain several difference graph object
        /// </summary>
        private Dictionary<MTEnum.GraphTypeEnum, InnerTrace> graphTypeCollection;

        public  int GcReadoutYOffset{ get; set; }
        bool hide;
        IHostWindowController hostWindowController;
        protected AC_MiddleTierPublic.ILimitController limitController;
        /// <summary>
        /// Created with the trace, so it is never null. LimitLineController and DspLimitController
        /// both return this same instance.
        /// </summary>
        protected BelveBex.LimitLine.LimitLineController limitLineController = new BelveBex.LimitLine.LimitLineController();


        IMarkerCollection markerCollection;
        /// <summary>
        /// Default point count. ChangeNumPoint overwrites it and also updates every graph object.
        /// </summary>
        protected int numerOfPoint = 201;

        /// <summary>
        /// The resources exactly as passed to the RenderingResources setter. Graph objects receive
        /// these, and SetWindowSize wraps them.
        /// </summary>
        protected IRenderingSources rawRenderingResources;
        protected MarkerController rectMarkerController;
        /// <summary>
        /// The wrapper built by SetWindowSize, with the coordinate helper for the current window
        /// size. The RenderingResources getter returns it.
        /// </summary>
        protected RenderingSourcesClass renderingResources;

        SParameters sparam;

        /// <summary>
        /// Contains a sub rendering control if this is a duel or dualoverlap trace
        /// </summary>
        SingleSubChannelControl subChannel;

        /// <summary>
        /// sub trace for double dependent trace type
        /// </summary>
        SubTrace subTrace;

        private Color traceColor = Color.Yellow;

        IFinalData traceData;

        TraceInfo traceInfo;

        string traceIdString = "?";
        IFinalData traceMemory;

        MTEnum.ViewTraceEnum traceView;

        TraceWindowSize traceWidowSize;

        /// <summary>
        /// Default means not selected: marker readouts are turned off in that state and on in every
        /// other state.
        /// </summary>
        private TraceState traceState = TraceState.Default;
        private Color mainGraticuleColor = Color.White;
        private Color memoryTraceColor = Color.PaleGreen;
        private Color subGraticuleColor = Color.FromArgb(100,100,100);

        /// <summary>
        /// Indicate update to circul trace marker buffer is pending.
        /// </summary>
        private bool updateCirculTraceMarkerBufferPending;
        MTEnum.TDModeEnum timeDomainMode;
        IFinalData gateData;
        bool isDrawGate;
        bool isTdUsingTimeUnit = true;

        #region constructors



        /// <summary>
        /// Leaves traceId at its default and both marker controllers null. Members that use the
        /// controllers, such as ChangeNumPoint and MarkerCollection, then fail.
        /// </summary>
        internal Trace()
        {
        }


        internal Trace(MTEnum.TraceEnum id)
        {
            // The id is passed to both marker controllers as well as being stored here.
            traceId = id;
            rectMarkerController = new BasicMarkerController(id);
            cirularMarkerController = new CircularTraceMarkerController(id);
        }
        #endregion

        internal IChannelController ChannelController
        {
            get { return channelController; }
            set { channelController = value; }
        }

        /// <summary>
        /// Second name for the same controller that LimitLineController exposes. Setting either one
        /// replaces the instance for both.
        /// </summary>
        internal BelveBex.LimitLine.LimitLineController DspLimitController
        {
            get { return limitLineController; }
            set { limitLineController = value; }
        }

        /// <summary>
        /// Changed only by Hide and Show. Render and the Draw methods skip this trace's own object
        /// while it is set, but still call into the sub trace.
        /// </summary>
        internal bool IsHide
        {
            get { return hide; }
        }

        /// <summary>
        /// Selects an existing graph object without building one. ConfigLowerTrace uses it to give
        /// the sub trace its lower object, and the first RenderingResources assignment uses it to
        /// give the sub trace this trace's object. graphTypeCollection must already exist, because
        /// the indexer assignment below throws on a null collection.
        /// </summary>
        public virtual void SetGraphObjectDirect(InnerTrace graphicObjectInput, MTEnum.GraphTypeEnum graphtype)
        {
            currentGraphObject = graphicObjectInput;

            currentGraphType = graphtype;
            // Setting a type again replaces the object stored under it.
            graphTypeCollection[currentGraphType] = currentGraphObject;
            // The sub trace receives its graph object before its RenderingResources are set, so
            // this check is needed on that first call.
            if (rawRenderingResources != null)
                rawRenderingResources.OnTraceGraphicUpdated(this);
        }

        /// <summary>
        /// The setter only stores the value. The traceInfo handler also sets it and passes it on to
        /// the sub trace.
        /// </summary>
        public MTEnum.TDModeEnum TimeDomainMode
        {
            get { return timeDomainMode; }
            set
            {
                timeDomainMode = value;
            }
        }

        /// <summary>
        /// Each assignment adds the two handlers to the new object and removes none.
        /// OnTraceInfoUpdated reads rawRenderingResources, so RenderingResources must be assigned
        /// before this property.
        /// </summary>
        public TraceInfo TraceInfoString
        {
            get { return traceInfo; }
            set
            {
                traceInfo = value;
                traceInfo.OnUpdate += OnTraceInfoUpdated;
                traceInfo.OnTimeDomainModeChanged += traceInfo_OnTimeDomainModeChanged;
                // Setting TimeDomain again raises both events once, so the labels show the new text
                // and this trace and its sub trace take the new time-domain mode.
                traceInfo.TimeDomain = traceInfo.TimeDomain;
            }
        }

        /// <summary>
        /// The data goes in before the type changes. traceData_DataReady reads currentGraphObject
        /// on every call, so data arriving afterwards reaches the object that was just selected.
        /// </summary>
        public void SetGraphType(MTEnum.GraphTypeEnum graphType, IFinalData traceData)
        {
            TraceData = traceData;
            CurrentGraphType = graphType;
        }


        /// <summary>
        /// For the four dual types the cursor appears only on the lower sub trace and the upper
        /// object's cursor is hidden. Every other type shows the cursor on the current object.
        /// </summary>
        public void ShowCursor()
        {
            if (isDoubleRectTrace())
            {
                this.SubTrace.ShowCursor();
                CurrentGraphObject.HideCursor();
            }
            else
            {
                CurrentGraphObject.ShowCursor();
            }
        }

        /// <summary>
        /// Hides the cursor of the graph and, in the dual types, of the lower sub trace.
        /// </summary>
        public void HideCursor()
        {
            if (isDoubleRectTrace())
                this.SubTrace.HideCursor();
            CurrentGraphObject.HideCursor();
        }
        #region ICoordinator Members

        /// <summary>
        /// Both coordinate conversions use the current graph object, so after a type change they
        /// follow the newly selected object.
        /// </summary>
        public float GetClosetLogicalX(int screenX)
        {
            return CurrentGraphObject.GetClosetLogicalX(screenX);
        }

        public float GetClosetScreenX(float logicalX)
        {
            return CurrentGraphObject.GetClosetScreenX(logicalX);
        }

        #endregion

        #region traceEvent

        #region defined Event

        public event EventHandler ReferenceLevelChanged;

       
        public event EventHandler ReferencePositionChanged;

        public event EventHandler OnMouseDown;

        public event EventHandler AnnotationChanged;

        public event EventHandler OnActive;

        public event EventHandler<FinalDataArgs> OnTraceDataChanged;

        #endregion

        #region fire Event

        /// <summary>
        /// The value goes to listeners inside a ReferenceLevelChangedEvent. An exception from any
        /// handler is caught here and writes a fixed console line, so it never reaches the caller.
        /// With no listeners, nothing happens.
        /// </summary>
        public void FireReferenceLevelChangedEvent( float value)
        {
            if (ReferenceLevelChanged != null)
            {
                var referLevel = new ReferenceLevelChangedEvent();
                referLevel.ReferenceLevel = value;
                try
                {
                    ReferenceLevelChanged(this, referLevel);
                }

                catch (Exception ex) //arg exception
                {
                    Console.WriteLine("out of range");
                }
            }
        }

        /// <summary>
        /// Listeners are told first. The current graph object then takes the new position whether
        /// or not anyone is listening.
        /// </summary>
        public void FireReferencePositionChangedEvent(int value)
        {
            if (ReferencePositionChanged != null)
            {
                var refPos = new ReferencePostionIndicatorChangedEvent();
                refPos.ReferencePostion = value;
                ReferencePositionChanged(this, refPos);
            }
            CurrentGraphObject.ReferencePosition = value;
        }

        /// <summary>
        /// Raises OnMouseDown only when active is true. A false argument does nothing.
        /// </summary>
        public virtual void FireTraceOnFocusEvent(bool active)
        {
            if (active && OnMouseDown != null)
            {
                OnMouseDown(this, new EventArgs());
            }
        }

        public void FireTracInfoUpdateEvent()
        {
            if (AnnotationChanged != null)
            {
                AnnotationChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// OnActive is raised only when this trace is in the CurrentActive state, and the
        /// TraceEvent carries this trace's id. AnnotationChanged is raised in every state.
        /// </summary>
        void FireTraceChangeEvent()
        {
            var traceEvent = new TraceEvent();
            traceEvent.traceId = TraceId;

            if (TraceState == TraceState.CurrentActive)
                FireTraceActiveEvent(traceEvent);
            FireTracInfoUpdateEvent();
        }
        void FireTraceActiveEvent(TraceEvent traceEvent)
        {
            if (OnActive != null)
            {
                OnActive(this, traceEvent);
            }
        }

        #endregion

        #endregion



        /// <summary>
        /// Create graph object for graph type specified
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        InnerTrace BuildGraphicObjects(MTEnum.GraphTypeEnum value)
        {
            // Every case starts from a scaling of 10 per division and offset 0. Some cases replace
            // it with their own scaling. Each new object is added under the requested key, and Add
            // throws on a key that already exists, so CurrentGraphType calls this only after
            // TryGetValue has failed.
            BasicScaling bs =
                new BasicScaling( this, 10f, 0.0f);

            InnerTrace traceObject = null;
            switch (value)
            {

                case MTEnum.GraphTypeEnum.SingleRect:
                    traceObject =
                        new SingleRectGraph(bs,
                                                MTEnum.GraphTypeEnum.SingleRect, rectMarkerController);
                    GraphTypeCollection.Add(MTEnum.GraphTypeEnum.SingleRect, traceObject);
                    break;

                case MTEnum.GraphTypeEnum.Magnitude:

                    traceObject =
                        new SingleRectGraph(bs,
                                                MTEnum.GraphTypeEnum.Magnitude, rectMarkerController);

                    GraphTypeCollection.Add(MTEnum.GraphTypeEnum.Magnitude, traceObject);
                    break;

                //overlap
                case MTEnum.GraphTypeEnum.SingleRectOverlap:

                    traceObject =
                        new SingleRectGraph(bs,
                                                MTEnum.GraphTypeEnum.SingleRectOverlap, rectMarkerController);

                    GraphTypeCollection.Add(MTEnum.GraphTypeEnum.SingleRectOverlap, traceObject);
                    break;

                case MTEnum.GraphTypeEnum.MagnitudeOverlap:
                    // This object is built with the SingleRectOverlap graph type but stored under
                    // MagnitudeOverlap. PhaseOverlap is handled the same way below.
                    traceObject =
                    new SingleRectGraph(bs,
                                            MTEnum.GraphTypeEnum.SingleRectOverlap, rectMarkerController);

                    GraphTypeCollection.Add(MTEnum.GraphTypeEnum.MagnitudeOverlap, traceObject);
                    break;

                case MTEnum.GraphTypeEnum.DelayTimeOverlap:
                        // DelayTimeOverlap and LissajousInterpolated use 1 per division instead of
                        // the default 10.
                        bs =
                            new BasicScaling(this, 1f, 0.0f);
                        traceObject =
                            new SingleRectGraph(bs,
                                                    MTEnum.GraphTypeEnum.DelayTimeOverlap,
                                                    rectMarkerController);
                        GraphTypeCollection.Add(MTEnum.GraphTypeEnum.DelayTimeOverlap, traceObject);
                        break;

                case MTEnum.GraphTypeEnum.LissajousInterpolatedOverlap:

                    // Built with the DelayTimeOverlap graph type and the default scaling of 10,
                    // and stored under LissajousInterpolatedOverlap.
                    traceObject =
                        new SingleRectGraph(bs,
                                                MTEnum.GraphTypeEnum.DelayTimeOverlap, rectMarkerController);

                    GraphTypeCollection.Add(MTEnum.GraphTypeEnum.LissajousInterpolatedOverlap, traceObject);
                    break;

                case MTEnum.GraphTypeEnum.PhaseOverlap:
                    traceObject =
                       new SingleRectGraph(bs,
                                               MTEnum.GraphTypeEnum.SingleRectOverlap, rectMarkerController);

                    GraphTypeCollection.Add(MTEnum.GraphTypeEnum.PhaseOverlap, traceObject);
                    break;

                case MTEnum.GraphTypeEnum.LissajousInterpolated:
                    bs =
                        new BasicScaling( this, 1f, 0.0f);

                    traceObject =
                        new SingleRectGraph(bs,
                                                MTEnum.GraphTypeEnum.LissajousInterpolated,
                                                rectMarkerController);

                    GraphTypeCollection.Add(
                        MTEnum.GraphTypeEnum.LissajousInterpolated, traceObject);

                    break;

                case MTEnum.GraphTypeEnum.Lissajous:

                    traceObject =
                        new SingleRectGraph(bs, MTEnum.GraphTypeEnum.Lissajous,
                                                   rectMarkerController);

                    GraphTypeCollection.Add(MTEnum.GraphTypeEnum.Lissajous, traceObject);
                    break;

                // Marker, Phase, Q and SingleRectInterpolated are all built with the SingleRect
                // graph type. Each one still gets its own object stored under its own key.
                case MTEnum.GraphTypeEnum.Marker:
                    traceObject =
                        new SingleRectGraph(bs,
                                                MTEnum.GraphTypeEnum.SingleRect, rectMarkerController);
                    GraphTypeCollection.Add(MTEnum.GraphTypeEnum.Marker, traceObject);
                    break;

                case MTEnum.GraphTypeEnum.Phase:

                    traceObject =
                        new SingleRectGraph(bs,
                                                MTEnum.GraphTypeEnum.SingleRect, rectMarkerController);

                    GraphTypeCollection.Add(MTEnum.GraphTypeEnum.Phase, traceObject);
                    break;

                case MTEnum.GraphTypeEnum.Q:
                    traceObject =
                        new SingleRectGraph(bs,
                                                MTEnum.GraphTypeEnum.SingleRect, rectMarkerController);

                    GraphTypeCollection.Add(MTEnum.GraphTypeEnum.Q, traceObject);
                    break;

                case MTEnum.GraphTypeEnum.SingleRectInterpolated:

                    traceObject =
                        new SingleRectGraph(bs, MTEnum.GraphTypeEnum.SingleRect,
                                                   rectMarkerController);

                    GraphTypeCollection.Add(MTEnum.GraphTypeEnum.SingleRectInterpolated, traceObject);
                    break;


                //DUAL
                case MTEnum.GraphTypeEnum.DuelMagnitudeDelay:
                    // Upper half: the SingleRect object is reused if it exists and created
                    // otherwise, then stored under the dual key too. Both keys therefore hold one
                    // object, and any change to it shows under either type.
                    InnerTrace traceObjectSingleRect = null;
                    if (!GraphTypeCollection.TryGetValue(MTEnum.GraphTypeEnum.SingleRect, out traceObjectSingleRect))
                    {
                        traceObjectSingleRect = new SingleRectGraph(bs,
                                                MTEnum.GraphTypeEnum.SingleRect, rectMarkerController);
                        GraphTypeCollection.Add(MTEnum.GraphTypeEnum.SingleRect, traceObjectSingleRect);
                    }

                    traceObjectSingleRect = GraphTypeCollection[MTEnum.GraphTypeEnum.SingleRect];

                    graphTypeCollection.Add(
                        MTEnum.GraphTypeEnum.DuelMagnitudeDelay, traceObjectSingleRect);
                    traceObject = traceObjectSingleRect;


                     // Lower half: makes sure a DelayTime object exists for ConfigLowerTrace to
                     // find later. Its scaling is hosted by subTrace rather than this trace. The
                     // variable is reused here, but traceObject already holds the upper object,
                     // and that is what gets returned.
                     MTEnum.GraphTypeEnum subTraceGraphType = MTEnum.GraphTypeEnum.DelayTime;

                    if (!GraphTypeCollection.TryGetValue(subTraceGraphType, out traceObjectSingleRect))
                    {
                        BasicScaling subTraceScaling =
                                            new BasicScaling(subTrace, 45f, 0.0f); // for DelayTime graph
                        traceObjectSingleRect =
                            new SingleRectGraph(subTraceScaling, subTraceGraphType, rectMarkerController);
                        GraphTypeCollection.Add(subTraceGraphType, traceObjectSingleRect);
                    }

                    break;

                // Same pattern as the case above, with the Magnitude object as the upper half and
                // DelayTime as the lower half.
                case MTEnum.GraphTypeEnum.DuelMagnitudeDelayOverlap:
                     InnerTrace traceObjectSingleRect1 = null;
                    if (!GraphTypeCollection.TryGetValue(MTEnum.GraphTypeEnum.Magnitude, out traceObjectSingleRect1))
                    {
                        traceObjectSingleRect1 = new SingleRectGraph(bs,
                                                MTEnum.GraphTypeEnum.Magnitude, rectMarkerController);
                        GraphTypeCollection.Add(MTEnum.GraphTypeEnum.Magnitude, traceObjectSingleRect1);
                    }

                    traceObjectSingleRect1 = GraphTypeCollection[MTEnum.GraphTypeEnum.Magnitude];

                    graphTypeCollection.Add(
                        MTEnum.GraphTypeEnum.DuelMagnitudeDelayOverlap, traceObjectSingleRect1);
                    traceObject = traceObjectSingleRect1;

                     subTraceGraphType = MTEnum.GraphTypeEnum.DelayTime;

                    if (!GraphTypeCollection.TryGetValue(subTraceGraphType, out traceObjectSingleRect1))
                    {
                        BasicScaling subTraceScaling =
                                            new BasicScaling(subTrace, 45f, 0.0f); // for DelayTime graph
                        traceObjectSingleRect1 =
                            new SingleRectGraph(subTraceScaling, subTraceGraphType, rectMarkerController);
                        GraphTypeCollection.Add(subTraceGraphType, traceObjectSingleRect1);
                    }

                    break;


                // The upper half is the SingleRectOverlap object. The lower half is a
                // DelayTimeOverlap object with 10 per division, hosted by subTrace.
                case MTEnum.GraphTypeEnum.DuelOverlapMagnitudeDelay:
                     InnerTrace traceObjectSingleRect2 = null;
                    if (!GraphTypeCollection.TryGetValue(MTEnum.GraphTypeEnum.SingleRectOverlap, out traceObjectSingleRect2))
                    {
                        traceObjectSingleRect2 = new SingleRectGraph(bs,
                                                MTEnum.GraphTypeEnum.SingleRectOverlap, rectMarkerController);
                        GraphTypeCollection.Add(MTEnum.GraphTypeEnum.SingleRectOverlap, traceObjectSingleRect2);
                    }

                    traceObjectSingleRect2 = GraphTypeCollection[MTEnum.GraphTypeEnum.SingleRectOverlap];

                    graphTypeCollection.Add(
                        MTEnum.GraphTypeEnum.DuelOverlapMagnitudeDelay, traceObjectSingleRect2);
                    traceObject = traceObjectSingleRect2;

                     subTraceGraphType = MTEnum.GraphTypeEnum.DelayTimeOverlap;

                    if (!GraphTypeCollection.TryGetValue(subTraceGraphType, out traceObjectSingleRect2))
                    {
                        BasicScaling subTraceScaling =
                                            new BasicScaling(subTrace, 10f, 0.0f); // for DelayTimeOverlap graph
                        traceObjectSingleRect2 =
                            new SingleRectGraph(subTraceScaling, subTraceGraphType, rectMarkerController);
                        GraphTypeCollection.Add(subTraceGraphType, traceObjectSingleRect2);
                    }

                    break;

                // Builds the same pair as DuelOverlapMagnitudeDelay, so the two dual keys and
                // SingleRectOverlap all end up holding one object.
                case MTEnum.GraphTypeEnum.DuelOverlapMagnitudeDelayOverlap:
                     InnerTrace traceObjectSingleRect3 = null;
                    if (!GraphTypeCollection.TryGetValue(MTEnum.GraphTypeEnum.SingleRectOverlap, out traceObjectSingleRect3))
                    {
                        traceObjectSingleRect3 = new SingleRectGraph(bs,
                                                MTEnum.GraphTypeEnum.SingleRectOverlap, rectMarkerController);
                        GraphTypeCollection.Add(MTEnum.GraphTypeEnum.SingleRectOverlap, traceObjectSingleRect3);
                    }

                    traceObjectSingleRect3 = GraphTypeCollection[MTEnum.GraphTypeEnum.SingleRectOverlap];

                    graphTypeCollection.Add(
                        MTEnum.GraphTypeEnum.DuelOverlapMagnitudeDelayOverlap, traceObjectSingleRect3);
                    traceObject = traceObjectSingleRect3;

                     subTraceGraphType = MTEnum.GraphTypeEnum.DelayTimeOverlap;

                    if (!GraphTypeCollection.TryGetValue(subTraceGraphType, out traceObjectSingleRect3))
                    {
                        BasicScaling subTraceScaling =
                                            new BasicScaling(subTrace, 10f, 0.0f); // for DelayTimeOverlap graph
                        traceObjectSingleRect3 =
                            new SingleRectGraph(subTraceScaling, subTraceGraphType, rectMarkerController);
                        GraphTypeCollection.Add(subTraceGraphType, traceObjectSingleRect3);
                    }

                    break;

                case MTEnum.GraphTypeEnum.DelayTime:
                        // DelayTime selected on its own uses 45 per division and this trace as
                        // host. If a dual case already built the DelayTime object, the lookup in
                        // CurrentGraphType finds it, this case is skipped, and the object keeps
                        // its subTrace-hosted scaling until CurrentGraphType gives it back to this
                        // trace.
                        bs =
                            new BasicScaling(this, 45.0f, 0.0f);
                        traceObject =
                            new SingleRectGraph(bs,
                                                    MTEnum.GraphTypeEnum.DelayTime,
                                                    rectMarkerController);
                        GraphTypeCollection.Add(MTEnum.GraphTypeEnum.DelayTime, traceObject);
                        break;
                    


                // The rectangular formats of InnerTrace.SetCurrentGraphType, each with its own grid.
                case MTEnum.GraphTypeEnum.LogMag:
                case MTEnum.GraphTypeEnum.LinMag:
                case MTEnum.GraphTypeEnum.Gd:
                case MTEnum.GraphTypeEnum.SWR:
                case MTEnum.GraphTypeEnum.VSWR:
                case MTEnum.GraphTypeEnum.Real:
                case MTEnum.GraphTypeEnum.Imag:
                case MTEnum.GraphTypeEnum.ReIm:
                case MTEnum.GraphTypeEnum.Time:
                case MTEnum.GraphTypeEnum.LinearPhase:
                case MTEnum.GraphTypeEnum.Unwrapped:
                case MTEnum.GraphTypeEnum.NormalizedReal:
                case MTEnum.GraphTypeEnum.NormalizedImag:
                case MTEnum.GraphTypeEnum.NormalizedPhase:
                    // Each of these formats gets its own SingleRectGraph, built with the requested
                    // type and the default scaling.
                    traceObject = new SingleRectGraph(bs, value, rectMarkerController);
                    GraphTypeCollection.Add(value, traceObject);
                    break;

                //Circul traces
                case MTEnum.GraphTypeEnum.SmithChart:
                case MTEnum.GraphTypeEnum.NormalizedSmithChart:
                case MTEnum.GraphTypeEnum.SmithReal:
                case MTEnum.GraphTypeEnum.SmithImag:
                case MTEnum.GraphTypeEnum.AdmittanceChart:
                case MTEnum.GraphTypeEnum.NormalizedAdmittanceChart:
                case MTEnum.GraphTypeEnum.Susceptance:
                case MTEnum.GraphTypeEnum.Conductance:
                case MTEnum.GraphTypeEnum.PolarLogMag:
                case MTEnum.GraphTypeEnum.PolarPhase:
                case MTEnum.GraphTypeEnum.PolarReal:
                case MTEnum.GraphTypeEnum.PolarImag:
                case MTEnum.GraphTypeEnum.CircularSWR:
                case MTEnum.GraphTypeEnum.CircularSolidCwelR:
                case MTEnum.GraphTypeEnum.CircularTwoSolidCwelRs:
                case MTEnum.GraphTypeEnum.CircularTransparentCwelR:
                case MTEnum.GraphTypeEnum.CircularTwoTransparentCwelRs:
                case MTEnum.GraphTypeEnum.CircularSolidCwelG:
                case MTEnum.GraphTypeEnum.CircularTwoSolidCwelGs:
                case MTEnum.GraphTypeEnum.CircularTransparentCwelG:
                case MTEnum.GraphTypeEnum.CircularTwoTransparentCwelGs:
                case MTEnum.GraphTypeEnum.CircularSolidCwelX:
                case MTEnum.GraphTypeEnum.CircularTwoSolidCwelXs:
                case MTEnum.GraphTypeEnum.CircularTransparentCwelX:
                case MTEnum.GraphTypeEnum.CircularTwoTransparentCwelXs:

                    // Circular formats use the default scaling and the circular marker controller
                    // in place of the rectangular one.
                    GraphTypeCollection.Add(value, new CircularGraph(bs, value, cirularMarkerController));
                    traceObject = GraphTypeCollection[value];

                    break;
            }
            // A type not handled by any case adds nothing and returns null, which CurrentGraphType
            // then stores as the current object.
            return traceObject;
        }


        /// <summary>
        /// Example: a value of 1 puts both marker controllers in single-point mode, while 201 takes
        /// them out of it. The count is then written to every stored object, and each graticule is
        /// flagged to redraw.
        /// </summary>
        protected virtual void ChangeNumPoint(int value)
        {
            numerOfPoint = value;

            if (value < 2)
            {
                rectMarkerController.IsSinglePoint = true;
                cirularMarkerController.IsSinglePoint = true;
            }
            else
            {
                rectMarkerController.IsSinglePoint = false;
                cirularMarkerController.IsSinglePoint = false;
            }

            try
            {
                // An object stored under two keys, such as a dual key and SingleRect, is visited
                // twice. Setting the same value again has no further effect here.
                if ((GraphTypeCollection != null) && (GraphTypeCollection.Count > 0))
                {
                    foreach (var kvp in GraphTypeCollection)
                    {
                        kvp.Value.NumerOfPoint = value;
                        kvp.Value.Graticule.IsNumPointChanged = true;
                    }
                }
                // The sub trace's NumerOfPoint setter runs its own ChangeNumPoint, which updates
                // its own marker flags and collection. The exception handler below drops any
                // failure without reporting it.
                if (this.SubTrace!=null)
                {
                    //sub trace need to update data point too
                    (this.SubTrace as Trace).NumerOfPoint = value;
                }
            }
            catch (Exception ex)
            {
            }
        }


        /// <summary>
        /// Forwards to whichever object is current when the data arrives, not the one that was
        /// current when the handler was attached.
        /// </summary>
        void traceData_DataReady(object sender, TraceDataventArgs e)
        {
            currentGraphObject.traceData_DataReady(sender, e);
        }


        /// <summary>
        /// Replaces the wrapper around the raw resources with one whose coordinate helper covers
        /// the whole host control, its upper half or its lower half. rawRenderingResources must be
        /// set, because its hostControl is read. A size not listed leaves the old wrapper in place.
        /// </summary>
        void SetWindowSize(TraceWindowSize value)
        {
            switch (value)
            {
                case TraceWindowSize.FullSize:
                    renderingResources = new RenderingSourcesClass(new CoordinateHelper(rawRenderingResources.hostControl),
                                                                   rawRenderingResources);
                    break;

                case TraceWindowSize.UpperHalf:
                    renderingResources =
                        new RenderingSourcesClass(
                            new UpperTraceCoordinateHelper(rawRenderingResources.hostControl),
                            rawRenderingResources);

                    break;

                case TraceWindowSize.LowerHalf:
                    renderingResources =
                        new RenderingSourcesClass(
                            new LowerTraceCoordinateHelper(rawRenderingResources.hostControl),
                            rawRenderingResources);
                    break;
            }
        }


        /// <summary>
        /// Setting the size rebuilds the coordinate wrapper and then passes the raw resources to
        /// every graph object again, so each object picks up the new area.
        /// </summary>
        public virtual TraceWindowSize WindowSizeOption
        {
            get { return traceWidowSize; }
            set
            {
                traceWidowSize = value;
                SetWindowSize(value);
                SetGraphicObjectResource(rawRenderingResources);
            }
        }

        /// <summary>
        /// Null until the first RenderingResources assignment calls CreateDefaultGraphicObject.
        /// CurrentGraphType and the loops over this collection need it to exist.
        /// </summary>
        public virtual Dictionary<MTEnum.GraphTypeEnum, InnerTrace> GraphTypeCollection
        {
            get { return graphTypeCollection; }
            set { graphTypeCollection = value; }
        }


        public string TraceNumber
        {
            get { return traceIdString; }
            set { traceIdString = value; }
        }


        /// <summary>
        /// Order of the setter: the cursor is set again for the new state, readouts are turned on
        /// or off, AnnotationChanged and possibly OnActive are raised, and the rendering resources
        /// are told last. Every state other than Default turns the marker readouts on for this
        /// trace's object and the sub trace's object.
        /// </summary>
        public virtual TraceState TraceState
        {
            get { return traceState; }
            set
            {
                traceState = value;
                if (CurrentGraphObject != null)
                {
                    // ShowCursor runs first. Under a dual type it hides the upper cursor and shows
                    // the lower one, and the check below may then hide the lower cursor as well.
                    ShowCursor();

                    // A trace that is not the active one hides its cursor whenever a sub
                    // trace exists.
                    if ((value != TraceState.CurrentActive) && (SubTrace !=null))
                        HideCursor();
                    if (value == TraceState.Default)
                    {
                        CurrentGraphObject.IsShowMarkerReadout = false;
                        if (subTrace != null) subTrace.CurrentGraphObject.IsShowMarkerReadout = false;
                    }
                    else
                    {
                        CurrentGraphObject.IsShowMarkerReadout = true;
                        if (subTrace != null) subTrace.CurrentGraphObject.IsShowMarkerReadout = true;
                    }

                }

                //
                //change from current active trace to another trace
                //
                FireTraceChangeEvent();
                if (RenderingResources != null)
                    RenderingResources.OnTraceGraphicUpdated(this); //must be called at final stage
            }
        }

        /// <summary>
        /// The getter returns the wrapped resources from SetWindowSize, while the setter takes raw
        /// resources. Reading the property back therefore does not return the object that was
        /// assigned.
        /// </summary>
        public virtual IRenderingSources RenderingResources
        {
            get { return renderingResources; }
            set
            {
                // Stored before anything else. CreateDefaultGraphicObject selects SingleRect,
                // which sets WindowSizeOption, which reads rawRenderingResources.hostControl.
                rawRenderingResources = value;


                // The collection is null only on the first assignment. That builds the default
                // SingleRect object and the sub trace, and the sub trace is handed the same graph
                // object that this trace is using. It stays hidden until a dual type shows it.
                if (GraphTypeCollection == null)
                {
                    CreateDefaultGraphicObject();
                    subTrace = new SubTrace(this);
                    subTrace.ChannelController = ChannelController;
                    subTrace.SetGraphObjectDirect(currentGraphObject, currentGraphType);
                    subTrace.Hide();
                }
                try
                {
                    // The sub trace receives the same raw resources and builds its own wrapper and
                    // resources for its objects.
                    SetWindowSize(WindowSizeOption);
                        subTrace.RenderingResources = value; //to create limit controller for sub trace

                    SetGraphicObjectResource(value);//must be called after windowsize... since windowsize width length was used

                    

                }
                catch (Exception ex)
                {
                   // The message is written to the console and the exception is then rethrown, so
                   // a failed assignment still reaches the caller.
                   Console.WriteLine(ex.Message);
                   throw;
                }
            }
        }

        public SParameters SParam
        {
            get { return sparam; }
            set { sparam = value; }
        }


        public InnerTrace CurrentGraphObject
        {
            get { return currentGraphObject; }
        }


        public SingleSubChannelControl SubChannel
        {
            get { return subChannel; }
            set { subChannel = value; }
        }


        /// <summary>
        /// The getter reads the channel controller, or returns 10 when there is none. The setter
        /// writes to the graph object, so reading back does not return the object's own value.
        /// </summary>
        public int NumberOfDivision
        {
            get
            {
                if (channelController != null)
                    return ChannelController.NumberOfDivisions;
                else
                    return 10;
            }

            
            set
            {
                currentGraphObject.NumberOfDivision = value;
                // A hidden sub trace holds a graph object that reports through this trace, so it
                // would raise ReferencePositionChanged with a position that is not this trace's.
                if (this.SubTrace != null && !subTrace.IsHide)
                    this.SubTrace.NumberOfDivision = value;
            }
        }

        #region expose public property of inner object        

        /// <summary>
        /// Unlike FireReferencePositionChangedEvent, setting this raises no
        /// ReferencePositionChanged event.
        /// </summary>
        public int ReferencePosition
		{
            get { return CurrentGraphObject.ReferencePosition;}
            set { CurrentGraphObject.ReferencePosition = value;}
		}

        /// <summary>
        /// Returns 0 while no graph object exists. The setter assumes one exists and raises
        /// AnnotationChanged so the labels show the new value.
        /// </summary>
        public float ReferenceValue
        {
            get
            {
                if (currentGraphObject == null)
                    return 0;
                else
                    return currentGraphObject.ReferenceValue;
                
            }
            set
            {
                currentGraphObject.ReferenceValue= value;
                FireTracInfoUpdateEvent();
            }
        }

        /// <summary>
        /// Returns 10 while no graph object exists. The setter writes only to the current object
        /// and not to the sub trace.
        /// </summary>
        public float ScalePerDivision
        {
            get
            {
                if (currentGraphObject == null)
                    return 10f;
                else
                    return currentGraphObject.ScalePerDivision;
            }
            set
            {
                currentGraphObject.ScalePerDivision = value;                
            }
        }

        /// <summary>
        /// The color is passed to the current object's data trace and to the sub trace, which
        /// passes it on to its own object, and AnnotationChanged is raised.
        /// </summary>
        public virtual Color Color
        {
            get { return traceColor; }
            set
            {
                traceColor = value;
                if (currentGraphObject!=null)
                    currentGraphObject.DataTrace.TraceColor = value;
                if (this.SubTrace!=null)
                    this.SubTrace.Color = value;
                FireTracInfoUpdateEvent();
            }
        }


        
        /// <summary>
        /// Looks up the object for the type, or builds it, then arranges the window layout as
        /// either one full-size trace or two halves. The trace, graticule and memory colors are
        /// read before the switch and written back afterwards, so the newly selected object and the
        /// sub trace take this trace's colors. RenderingResources must have been assigned first,
        /// because the collection lookup below needs the collection to exist.
        /// </summary>
        public virtual MTEnum.GraphTypeEnum CurrentGraphType
        {
            get { return currentGraphType; }
            set
            {
                //dont remove. this will cause the global callberation data messed up
                Color savedMainGraticuleColor = MainGraticuleColor;
                Color savedSubGraticuleColor = SubGraticuleColor;
                Color savedColor = Color;
                Color savedMemoryTraceColor = MemoryTraceColor;
                // The lookup, build, layout and cursor steps run under the shared AccessLock from
                // RC.D3DControls.Util. The colors are written back after the lock is released.
                lock (RC.D3DControls.Util.AccessLock)
                {
                    // Stored before the lookup so that the dual checks and IsRectiLinearTrace see
                    // the new type.
                    currentGraphType = value;

                    //first update the trace displayed on screen
                    if (!GraphTypeCollection.TryGetValue(value, out currentGraphObject))
                    {
                        currentGraphObject = BuildGraphicObjects(value);
                    }

                    // Must come before the ShowCursor check at the end of this block. For the
                    // circular types from CircularSWR onward it sets the pending flag, so no
                    // cursor is shown.
                    CheckRequireUpdateCirculTraceMarkerBuffer(value);

                    //check if it requires subtrace. if it is, setup the subtrace
                    bool singleRect = true;
                   
                    // The two non-overlap dual types put a DelayTime object in the lower half. The
                    // two overlap dual types below use DelayTimeOverlap.
                    if (currentGraphType == MTEnum.GraphTypeEnum.DuelMagnitudeDelay ||
                        currentGraphType == MTEnum.GraphTypeEnum.DuelMagnitudeDelayOverlap)
                    {
                        ConfigUpperTrace();
                        ConfigLowerTrace( MTEnum.GraphTypeEnum.DelayTime);
                        singleRect = false;
                    }
                    if (currentGraphType == MTEnum.GraphTypeEnum.DuelOverlapMagnitudeDelay ||
                        currentGraphType == MTEnum.GraphTypeEnum.DuelOverlapMagnitudeDelayOverlap)
                    {
                        ConfigUpperTrace();
						ConfigLowerTrace(MTEnum.GraphTypeEnum.DelayTimeOverlap); 
                        singleRect = false;
                    }


                    if (singleRect)
                    {
                        //singlerect / marker / overlap / scalar / dcvoltage

                        ShutdownLowerTrace();

                        // Setting the size also passes resources to every object again.
                        WindowSizeOption = TraceWindowSize.FullSize;
                        // Gives the object back to this trace. Example: after DuelMagnitudeDelay,
                        // the DelayTime object's scaling is hosted by subTrace; selecting
                        // DelayTime by itself finds that object and points its scaling back here.
                        currentGraphObject.Scaling.HostTrace = this;
                        // The value is assigned to itself so that the ScalePerDivision setter runs
                        // again with the new host and size in place. The scaling is then marked as
                        // not initialised.
                        currentGraphObject.ScalePerDivision =
                            currentGraphObject.ScalePerDivision;
                        currentGraphObject.Scaling.IsInited = false;


                    }

                    if (RenderingResources != null)
                        RenderingResources.OnTraceGraphicUpdated(this);

                    // New objects get their gate state here, because IsDrawGate updates only the
                    // objects that existed when it was set.
                    UpdateGraphObjectGateTraceState(IsDrawGate);
                    if (!updateCirculTraceMarkerBufferPending)
                        ShowCursor();
                }


                //color
                Color = savedColor;
                //main graticule color
                MainGraticuleColor = savedMainGraticuleColor;
                //sub graticule color
                SubGraticuleColor = savedSubGraticuleColor;
                //memory trace color
                MemoryTraceColor = savedMemoryTraceColor;
 
            }
        }

        /// <summary>
        /// Every write goes through ChangeNumPoint, which a derived trace may override.
        /// </summary>
        public int NumerOfPoint
        {
            get { return numerOfPoint; }
            set { ChangeNumPoint(value); }
        }

        public virtual MTEnum.TraceEnum TraceId
        {
            get { return traceId; }
        }

        /// <summary>
        /// Reflects TraceState alone. The setter ignores its value.
        /// </summary>
        public bool IsActive
        {
            get
            {
                if (TraceState == TraceState.CurrentActive)
                    return true;
                return false;
            }
            set
            {
            }
        }

        /// <summary>
        /// Only the listed circular types set the flag. SmithChart, the admittance charts and the
        /// polar types clear it, like every other type.
        /// </summary>
        void CheckRequireUpdateCirculTraceMarkerBuffer(MTEnum.GraphTypeEnum value)
        {
            switch (value)
            {
                case MTEnum.GraphTypeEnum.CircularSWR:
                case MTEnum.GraphTypeEnum.CircularSolidCwelR:
                case MTEnum.GraphTypeEnum.CircularTwoSolidCwelRs:
                case MTEnum.GraphTypeEnum.CircularTransparentCwelR:
                case MTEnum.GraphTypeEnum.CircularTwoTransparentCwelRs:
                case MTEnum.GraphTypeEnum.CircularSolidCwelG:
                case MTEnum.GraphTypeEnum.CircularTwoSolidCwelGs:
                case MTEnum.GraphTypeEnum.CircularTransparentCwelG:
                case MTEnum.GraphTypeEnum.CircularTwoTransparentCwelGs:
                case MTEnum.GraphTypeEnum.CircularSolidCwelX:
                case MTEnum.GraphTypeEnum.CircularTwoSolidCwelXs:
                case MTEnum.GraphTypeEnum.CircularTransparentCwelX:
                case MTEnum.GraphTypeEnum.CircularTwoTransparentCwelXs:
                    updateCirculTraceMarkerBufferPending = true;
                    break;
                default:
                    updateCirculTraceMarkerBufferPending = false;
                    break;
            }
        }

        /// <summary>
        /// Only hides the sub trace and resizes it to full size. Its objects stay in its collection
        /// and in this trace's collection.
        /// </summary>
        void ShutdownLowerTrace()
        {
            if (subTrace != null)
            {
                subTrace.Hide();
                subTrace.WindowSizeOption = TraceWindowSize.FullSize;
            }
        }

        /// <summary>
        /// Puts this trace in the upper half and returns the current object's scaling to this
        /// trace. ScalePerDivision is assigned to itself so that its setter runs again with the new
        /// layout.
        /// </summary>
        void ConfigUpperTrace()
        {
            WindowSizeOption = TraceWindowSize.UpperHalf;
            currentGraphObject.Scaling.HostTrace = this;
            currentGraphObject.ScalePerDivision =
                currentGraphObject.ScalePerDivision;
            CurrentGraphObject.Scaling.IsInited = false;
        }

        /// <summary>
        /// Reads the lower object by key. The indexer throws if the object is missing, and the dual
        /// cases in BuildGraphicObjects create it. The sub trace takes the lower half, the object,
        /// hosting of the object's scaling, and this trace's limit controller and current gate
        /// data. It is then shown.
        /// </summary>
        void ConfigLowerTrace(MTEnum.GraphTypeEnum traceType)
        {
            if (subTrace != null)
            {
                InnerTrace  delayTimegraphObject = GraphTypeCollection[traceType];
                subTrace.WindowSizeOption = TraceWindowSize.LowerHalf;
                subTrace.SetGraphObjectDirect(delayTimegraphObject, traceType);
                delayTimegraphObject.Scaling.HostTrace = subTrace;
                subTrace.currentGraphObject.ScalePerDivision =
                    subTrace.currentGraphObject.ScalePerDivision;
                delayTimegraphObject.Scaling.IsInited = false;
                subTrace.LimitController = this.limitController;
                // Gate data is copied only here, so changing GateData later does not reach the sub
                // trace until a dual type is selected again.
                subTrace.GateData = this.gateData;
                subTrace.Show(); //if hide before
            }
        }

        #endregion

        /// <summary>
        /// Build all trace graphic resource. including sub traces, if any.
        /// </summary>
        /// <param name="rc"></param>

        void SetGraphicObjectResource(IRenderingSources rc)
        {
            // Goes through enum values 0 up to CircularTwoTransparentCwelXs in numeric order
            // rather than through the dictionary, so only keys in that range are updated. An
            // object stored under two keys is updated twice. A null entry throws, which stops the
            // loop; the message goes to the diagnostics trace and the later objects are not
            // updated.
            uint count = 0;
            try
            {
                if (graphTypeCollection != null)
                {
                    for (uint idx = 0; idx <= (uint)MTEnum.GraphTypeEnum.CircularTwoTransparentCwelXs; idx++)
                    {
                        if (graphTypeCollection.ContainsKey((MTEnum.GraphTypeEnum)idx))
                        {
                            InnerTrace ig = graphTypeCollection[(MTEnum.GraphTypeEnum)idx];
                            if (ig == null)
                                throw new Exception();
                            ig.UpdateResource(this, rc);
                            count++;
                        }
                    }
                }


            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Creates the collection with room for 24 objects and a SingleRect object with 10 per
        /// division. Selecting SingleRect through CurrentGraphType then sets up the full-size
        /// layout, the colors and the cursor.
        /// </summary>
        void CreateDefaultGraphicObject()
        {
            GraphTypeCollection = new Dictionary<MTEnum.GraphTypeEnum, InnerTrace>(24);
            SingleRectGraph dtg =
                new SingleRectGraph(
                    new BasicScaling(this, 10f, 0.0f), MTEnum.GraphTypeEnum.SingleRect, rectMarkerController);
            GraphTypeCollection.Add(MTEnum.GraphTypeEnum.SingleRect, dtg);
            currentGraphObject = GraphTypeCollection[MTEnum.GraphTypeEnum.SingleRect];
            CurrentGraphType = MTEnum.GraphTypeEnum.SingleRect;
        }

        /// <summary>
        /// Update event from host to form
        /// </summary>
        /// <param name="sender">the source</param>
        /// <param name="e">contain the updated information</param>
        void OnTraceInfoUpdated(object sender, EventArgs e)
        {
            // When called from a thread other than the host control's, it runs AnnotationChanged
            // on the control's thread through a blocking Invoke. The original sender and arguments
            // are passed on, not this trace.
            if (rawRenderingResources.hostControl.InvokeRequired)
            {
                MethodInvoker mi = new MethodInvoker(delegate
                                                         {
                                                             if (AnnotationChanged != null)
                                                                 AnnotationChanged(sender, e);
                                                             return;
                                                         });
                rawRenderingResources.hostControl.Invoke(mi);
            }
            else
            {
                if (AnnotationChanged != null)
                    AnnotationChanged(sender, e);
            }
        }

        /// <summary>
        /// Only the current object updates its background. The sub trace is not called.
        /// </summary>
        public void UpdateBackground()
        {
            currentGraphObject.UpdateBackground(this);
        }


        /// <summary>
        /// Holds this trace's lock for the whole draw. The sub trace draws first and checks its own
        /// hidden flag. Limit lines are drawn only for rectangular formats while the limit
        /// controller is showing. Exceptions are written to the console and rethrown.
        /// </summary>
        public virtual void Render()

        {
            lock (this)
            {
                try
                {
                    if (this.SubTrace != null)
                        subTrace.Render();
                    if (!hide)
                    {
                        currentGraphObject.Render(this);
                        if (limitLineController.LimitCollection != null && limitController.IsShowing && IsRectiLinearTrace())
                        {
                            limitLineController.Draw(this);
                        }
                    }
                }

                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                    throw;
                }
            }
        }

        /// <summary>
        /// Example: DuelMagnitudeDelay is in the list and gives true. LogMag falls to the default
        /// and is built as a SingleRectGraph, so it also gives true. SmithChart is built as a
        /// CircularGraph and gives false.
        /// </summary>
        bool IsRectiLinearTrace()
        {
            bool isRectiLinear = false;
            switch (CurrentGraphType)
            {
                case MTEnum.GraphTypeEnum.SingleRect:
                case MTEnum.GraphTypeEnum.DelayTime:
                case MTEnum.GraphTypeEnum.DuelMagnitudeDelay:
                case MTEnum.GraphTypeEnum.LissajousInterpolated:
                case MTEnum.GraphTypeEnum.Lissajous:
                case MTEnum.GraphTypeEnum.Phase:
                case MTEnum.GraphTypeEnum.Marker:
                case MTEnum.GraphTypeEnum.Magnitude:
                case MTEnum.GraphTypeEnum.DuelMagnitudeDelayOverlap:
                case MTEnum.GraphTypeEnum.SingleRectOverlap:
                case MTEnum.GraphTypeEnum.DelayTimeOverlap:
                case MTEnum.GraphTypeEnum.DuelOverlapMagnitudeDelay:
                case MTEnum.GraphTypeEnum.SingleRectInterpolated:
                case MTEnum.GraphTypeEnum.Q:
                case MTEnum.GraphTypeEnum.MagnitudeOverlap:
                case MTEnum.GraphTypeEnum.LissajousInterpolatedOverlap:
                case MTEnum.GraphTypeEnum.PhaseOverlap:
                case MTEnum.GraphTypeEnum.DuelOverlapMagnitudeDelayOverlap:
                    isRectiLinear = true;
                    break;
                // The other formats BuildGraphicObjects draws on a rectangular grid.
                default:
                    isRectiLinear = currentGraphObject is SingleRectGraph;
                    break;
            }
            return isRectiLinear;
        }

        /// <summary>
        /// Every stored object is told about the resize, including the ones not shown at the
        /// moment.
        /// </summary>
        public virtual void OnHostControlResize(object sender, EventArgs e)
        {
            if (GraphTypeCollection.Count > 0)
            {
                foreach (var kvp in GraphTypeCollection)
                {
                    kvp.Value.HosControl_Resize(sender, e);
                }
            }
        }

        // any change to the xAxis base requires the resources to renew

        public virtual void OnXAxisChanged(bool value)
        {
            if (GraphTypeCollection.Count > 0)
            {
                foreach (var kvp in GraphTypeCollection)
                {
                    kvp.Value.OnXAxisChanged(value);
                }
            }
        }

        #region IActiveTrace Members


        /// <summary>
        /// Clears only AnnotationChanged. Handlers on the other events of this trace stay attached.
        /// </summary>
        public void RemoveListeners()
        {
            AnnotationChanged = null; //imprtant for closing channel control
            //dont make this method private
            
        }
        #endregion

        #region ITrace Members

        /// <summary>
        /// Only sets the flag. Nothing is redrawn until the next Render or Draw call.
        /// </summary>
        public void Hide()
        {
            hide = true;
        }

        public void Show()
        {
            hide = false;
        }


        /// <summary>
        /// The arguments must be TimeDomainArgs, or the cast throws. The mode goes to the sub trace
        /// through its property, which just stores it.
        /// </summary>
        void traceInfo_OnTimeDomainModeChanged(object sender, EventArgs e)
        {
           
            timeDomainMode = ((TimeDomainArgs) e).TimeDomainMode;

            if (this.SubTrace!=null)
            {
                Trace subtrace = this.SubTrace as Trace;
                subtrace.TimeDomainMode = this.timeDomainMode;
            }
        }

        /// <summary>
        /// Matches the four types for which CurrentGraphType splits the window into an upper and a
        /// lower half.
        /// </summary>
        bool isDoubleRectTrace()
        {

            switch (CurrentGraphType)
            {
                
                case MTEnum.GraphTypeEnum.DuelMagnitudeDelay:
                case MTEnum.GraphTypeEnum.DuelMagnitudeDelayOverlap:
                case MTEnum.GraphTypeEnum.DuelOverlapMagnitudeDelay:
                case MTEnum.GraphTypeEnum.DuelOverlapMagnitudeDelayOverlap:
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Unlike Render, this trace draws before the sub trace, and the sub trace checks its own
        /// hidden flag.
        /// </summary>
        public virtual void DrawGradicule()
		{
            lock (this)
            {
                if (!IsHide)
                   CurrentGraphObject.DrawGradicule(this);
                if (subTrace != null)
                    subTrace.DrawGradicule();


            }
		}

        /// <summary>
        /// Draw the GC indicator, only for standard trace
        /// </summary>
        public virtual void DrawGcMarkers()
        {
            lock (this)
            {
                if (!IsHide)
                    CurrentGraphObject.DrawGcMarker(this);
                if (subTrace != null)
                    subTrace.DrawGcMarkers();
            }
        }

        /// <summary>
        /// Same order as the other Draw methods. A hidden trace only passes the call on to its sub
        /// trace.
        /// </summary>
        public virtual void DrawBwNotchMarkers()
        {
            lock (this)
            {
                if (!IsHide)
                    CurrentGraphObject.DrawBwNotchMarkers(this);
                if (subTrace != null)
                    subTrace.DrawBwNotchMarkers();
            }
        }

        public IHostWindowController WindowController
        {
            get { return hostWindowController; }
            set { hostWindowController = value; }
        }

        /// <summary>
        /// Write-only. Sets the flag on the graticule of every stored object, shown or not.
        /// </summary>
        public bool IsFrequencyChanged
        {
            set
            {
                foreach (var kvp in GraphTypeCollection)
                {
                    kvp.Value.Graticule.IsFrequencyChanged = value;
                }
            }
        }

        #endregion

        #region IMouseEventHandler Members

        /// <summary>
        /// The sub trace sees the event first unless the current object is circular. Both calls
        /// always run, with no short-circuit, and the result is their OR. Example: the sub trace
        /// returns true and this trace's object returns false, giving true.
        /// </summary>
        public virtual bool OnMouseUpEvent(Point mousePoint)
        {
            bool subTraceHandled = false, handled = false;
            bool isCircuTrace=false;
            if (CurrentGraphObject is CircularGraph)
                isCircuTrace = true;

            if (subTrace != null && !isCircuTrace)
                subTraceHandled = subTrace.OnMouseUpEvent(mousePoint);
            
            handled = CurrentGraphObject.OnMouseUpEvent(this, mousePoint);

            return subTraceHandled||handled;
        }

        /// <summary>
        /// Same routing as OnMouseUpEvent: for rectangular objects the sub trace is asked first,
        /// and either handler can report the move as handled.
        /// </summary>
        public virtual bool OnMouseMoveEvent(Point mousePoint)
        {
            bool subTraceHandled = false, handled = false;
            bool isCircuTrace = false;
            if (CurrentGraphObject is CircularGraph)
                isCircuTrace = true;

            if (subTrace!=null && !isCircuTrace)
                subTraceHandled = subTrace.OnMouseMoveEvent(mousePoint);
            
            handled = CurrentGraphObject.OnMouseMoveEvent(this, mousePoint);

            return subTraceHandled||handled;
        }

        /// <summary>
        /// Same routing as the other mouse handlers. A circular object never passes the click to
        /// the sub trace.
        /// </summary>
        public virtual bool OnMouseDownEvent(Point mousePoint)
        {
            bool subTraceHandled = false, handled = false;
            bool isCircuTrace = false;
            if (CurrentGraphObject is CircularGraph)
                isCircuTrace = true;

            if (subTrace != null && !isCircuTrace)
                subTraceHandled = subTrace.OnMouseDownEvent(mousePoint);
            
            handled = CurrentGraphObject.OnMouseDownEvent(this, mousePoint);

            return subTraceHandled||handled;
        }

        #endregion

        #region ITrace Members


        /// <summary>
        /// The setter casts to SubTrace, so assigning any other ITrace throws. Null is accepted.
        /// </summary>
        public ITrace SubTrace
        {
            get
            {
                return subTrace;
            }
            set
            {
                subTrace = (SubTrace)value;
            }
        }
        #endregion
        /// <summary>
        /// Passes the collection to both shared marker controllers, which requires the id
        /// constructor to have created them.
        /// </summary>
        public IMarkerCollection MarkerCollection
        {
            get { return markerCollection; }
            set
            {
                markerCollection = value;
                rectMarkerController.MarkerCollection = value;
                cirularMarkerController.MarkerCollection = value;
            }
        }

        /// <summary>
        /// value must not be null, because its LimitCollection is read at once. The limit line
        /// controller and the sub trace receive it here, and ConfigLowerTrace sets the sub trace's
        /// controller again.
        /// </summary>
        public virtual AC_MiddleTierPublic.ILimitController LimitController
        {
            get { return limitController; }
            set
            {
                limitController = value;
                limitLineController.LimitCollection = value.LimitCollection;
                if (this.SubTrace != null)
                    this.SubTrace.LimitController = value;
            }
        }


        /// <summary>
        /// Passed to the current object's memory trace and to the sub trace, which passes it on the
        /// same way.
        /// </summary>
        public Color MemoryTraceColor
        {
            get
            {
                return memoryTraceColor;
            }
            set
            {
                memoryTraceColor = value;
                if (CurrentGraphObject != null)
                    CurrentGraphObject.MemoryTrace.TraceColor = value;
                if (this.SubTrace != null)
                    this.SubTrace.MemoryTraceColor = value;
            }
        }

        /// <summary>
        /// The main graticule color also colors the annotation text of the current object.
        /// </summary>
        public Color MainGraticuleColor
        {
            get
            {
                return mainGraticuleColor;
            }
            set
            {
                mainGraticuleColor = value;
                if (CurrentGraphObject != null)
                {
                    CurrentGraphObject.Graticule.MainGraticuleColor = value;
                    CurrentGraphObject.Annotation.AnnotationColor = value;
                }
                if (this.SubTrace !=null)
                    this.SubTrace.MainGraticuleColor = value;
            }
        }


        /// <summary>
        /// Passed to the current object's graticule and then on through the sub trace.
        /// </summary>
        public Color SubGraticuleColor
        {
            get
            {
                return subGraticuleColor;
            }
            set
            {
                subGraticuleColor = value;
                if (CurrentGraphObject != null)
                    CurrentGraphObject.Graticule.SubGraticuleColor = value;
                if (this.SubTrace!=null)
                    this.SubTrace.SubGraticuleColor = value;
            }
        }

        /// <summary>
        /// value must not be null, because the handler is attached to it. The sub trace receives
        /// the same data and attaches its own handler, and OnTraceDataChanged is raised with the
        /// new data.
        /// </summary>
        public IFinalData TraceData
        {
            get
            {
                return traceData;
            }
            set
            {
                if (traceData != null)
                    traceData.DataReady -= traceData_DataReady;
                traceData = value;
                // The DataReady handler moves from the previous data to the new one.
                value.DataReady += traceData_DataReady;
                if (subTrace!=null)
                    subTrace.TraceData = value;
                if (OnTraceDataChanged!=null)
                    OnTraceDataChanged(this,new FinalDataArgs(TraceData));
            }
        }

        /// <summary>
        /// Only stored and copied to the sub trace. No event is attached or raised.
        /// </summary>
        public IFinalData TraceMemory
        {
            get
            {
                return traceMemory;
            }
            set
            {
                traceMemory = value;
                if (subTrace!=null)
                    subTrace.TraceMemory = value;
            }
        }

        
        /// <summary>
        /// Passed to every stored object, including ones not shown. An empty collection only stores
        /// the value.
        /// </summary>
        public MTEnum.ViewTraceEnum TraceView{
            get
            {
                return traceView;
            }
            set
            {
                traceView = value;
                if (GraphTypeCollection.Count > 0)
                {
                    foreach (var kvp in GraphTypeCollection)
                    {
                        kvp.Value.TraceView = value;
                    }
                }}
        }

        public IFinalData GateData
        {
            get
            {
                return gateData;
            }
            set
            {
                gateData = value;
            }
        }

        /// <summary>
        /// The objects and the sub trace's objects are updated before the field changes. Objects
        /// built later read the field in CurrentGraphType.
        /// </summary>
        public bool IsDrawGate
        {
            get { return isDrawGate; }
            set
            {
                UpdateGraphObjectGateTraceState(value);
                if (this.SubTrace != null)
                    (this.SubTrace as Trace).UpdateGraphObjectGateTraceState(value);
                isDrawGate = value;
            }
        }

        /// <summary>
        /// The circular controller is updated together with the rectangular one, so both exist only
        /// if the id constructor ran.
        /// </summary>
        public IGCIndicatorCollection GainComparsionIndicatorCollection
        {
            get
            {
                return gcIndicatorCollection;
            }
            set
            {
                gcIndicatorCollection = value;
                if (rectMarkerController != null)
                {
                    rectMarkerController.GCIndicatorCollection = value;
                    cirularMarkerController.GCIndicatorCollection = value;
                }
            }
        }

        public void OnWindowSizeChange(MTEnum.ChannelSubChannelLayoutEnum layOut)
        {
        }



        /// <summary>
        /// Does nothing unless the limit controller is testing. In a split layout, the upper
        /// collection and, when a sub trace exists, the lower collection must both pass. Example:
        /// upper passes and lower fails, giving Fail. A full-size trace checks only the limit line
        /// controller's collection. The text uses hostTrace's id and color, and y moves down 15
        /// pixels so the next trace writes below it.
        /// </summary>
        public void DrawLimitTestResult(Trace hostTrace, int x, ref int y)
        {

            if (LimitController != null && LimitController.IsTesting)
            {


                string testResult = ("Pass");//None or Pass
                if (WindowSizeOption!=TraceWindowSize.FullSize)
                {
                     bool lowerTracePass=true;//both upper and lower trace must pass
                     if (SubTrace != null) 
                         lowerTracePass=LimitController.LowerTraceLimitCollection.IsTestPass;
                     bool upperTracePass = true;
                     upperTracePass = LimitController.LimitCollection.IsTestPass;
                    if (!(lowerTracePass && upperTracePass))
                        testResult = "Fail";
                   
                }
                else
                {

                    if (!LimitLineController.LimitCollection.IsTestPass)
                        testResult = "Fail";

                }

                IRenderingSources rc = hostTrace.RenderingResources;
                if (limitTestResultString == null)
                {
                    limitTestResultString = new D3dlString(rc.D3dDevice);
                }
                limitTestResultString.Color = Color.Yellow;
                limitTestResultString.Color = hostTrace.Color;
                string result = hostTrace.TraceId + " " + testResult;
                limitTestResultString.Write(result, x, y, 30, 12);
                y = y + 15;


            }
        }
        
        /// <summary>
        /// Created on first use from the device of the first host trace drawn, then reused for
        /// every later call.
        /// </summary>
        D3dlString limitTestResultString;

        /// <summary>
        /// Objects that have no gate trace are skipped. Called for this trace and, through
        /// IsDrawGate, for the sub trace's objects.
        /// </summary>
        internal void UpdateGraphObjectGateTraceState(bool value)
        {
            if (GraphTypeCollection.Count > 0)
            {
                foreach (var kvp in GraphTypeCollection)
                {
                    InnerTrace innerTrace = kvp.Value;
                    if (innerTrace.GateTrace != null) 
                        innerTrace.GateTrace.IsOn = value;
                }
            }
        }
        #region ITrace Members


        public List<double> TimeList
        {
            get;
            set;
        }

        public List<double> DistanceList
        {
            get;
            set;
        }

        /// <summary>
        /// Setting the value, even to the same one, makes every stored object handle an x-axis
        /// change.
        /// </summary>
        public bool IsTdUsingTimeUnit
        {
            get { return isTdUsingTimeUnit; }
            set { isTdUsingTimeUnit = value;
            OnXAxisChanged(true);
            }
        }

        #endregion
    }
}
