/*
 * Hosts one measurement channel in a Windows Forms control: a top edge with an optional title,
 * left and right edges, a sub-channel area holding trace windows, and a status strip of channel
 * info. On Load it builds a fixed pool of traces. It then deals the traces up to
 * LargestTraceNumber round-robin into the windows of the current layout. Layout and trace-count
 * changes repeat that deal only after Load. Layout, trace-count and maximize/normal requests go
 * through a swappable state object, either a normal or a maximized state. Setters that touch
 * controls marshal onto the UI thread, and clicking any frame part makes the channel active.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using RC.D3DControls;
using AC_MiddleTierPublic;
using AC_MiddleTierPublic.Sweep;
using AC_MiddleTierPublic.Array;
using static AC_MiddleTierPublic.MTEnum;

namespace BelveBex
{
    internal class ChannelControl : UserControl, IChannel, IChannelController
    {
        /// <summary>
        /// The two channel states built in the constructor; channelState starts as the normal one,
        /// and CurrentChannelState exposes it for replacement.
        /// </summary>
        internal IChannelState traceMaxSate;
        internal IChannelState traceNormalState;
        private IChannelState channelState;
        private ApplicationEnum applicationType;
        private IChannelCollection channelCollection;
        private ChannelEnum channelId;
        private ChannelInfoType channelInfo;
        private ChannelSubChannelLayoutEnum channelLayout;
        private object channelSynObject;
        private string channelTitle;
        private string swpTime;
        /// <summary>
        /// False until Load has created and allocated the traces; before then DoChannelLayout and
        /// SetLargetTraceNumber only record their value and do not redeal traces.
        /// </summary>
        private bool formLoaded;
        /// <summary>
        /// Frequency data and indexes are only stored and handed back through their properties
        /// here.
        /// </summary>
        private List<int> frequencyIndexes;
        private List<double> frequencyList;
        private bool isActive;
        private bool isChannelTitleOn;
        private TraceEnum largestTraceNumber;
        private Trace lastActiveTrace;
        private ILogFrequencySweep logSweep;
        /// <summary>
        /// Holds the layout that was in effect before the most recent DoChannelLayout call.
        /// </summary>
        internal ChannelSubChannelLayoutEnum PreviousChannelLayout;
        private SweepParam<double> sweepParameters;
        private SweepTypeEnum sweepType;

        /// <summary>
        /// Traces currently placed in sub-channel windows, emptied and refilled by AllocateTraces;
        /// always drawn from traceRepository.
        /// </summary>
        private readonly ITraceCollection traceCollection = new TraceCollection();
        /// <summary>
        /// Fixed pool of every trace this channel can show, filled once by CreateTraces and indexed
        /// by the integer value of each TraceEnum.
        /// </summary>
        private readonly List<Trace> traceRepository = new List<Trace>();
        private ushort numberOfDivisions = 10;
        private int numPoint = 1202;
        private AC_MiddleTierPublic.MTEnum.SegSweepType segSweepType = AC_MiddleTierPublic.MTEnum.SegSweepType.Frequency;
        private AC_MiddleTierPublic.MTEnum.NIVNAModel m_NIVNAModel = AC_MiddleTierPublic.MTEnum.NIVNAModel.Unknown;

        /// <summary>
        /// Starts in the normal state and wires single clicks on the edges and status strip to
        /// activation. Double clicks on them go to the global display's ChannelMax. Trace creation
        /// waits for Load.
        /// </summary>
        public ChannelControl()
        {
            InitializeComponent();
            Resize += ChannelComponent_Resize;
            Load += ChannelControl_Load;
            traceMaxSate = new TraceMaxState(this);
            traceNormalState = new TraceNormalState(this);
            channelState = traceNormalState;

            statusStrip1.DoubleClick += statusStrip1_DoubleClick;

            //initialize the channel edge
            IsChannelTitleOn = false;
            topEdge1.MouseClick += topEdge1_MouseClick;
            leftEdge1.MouseClick += leftEdge1_MouseClick;
            rightEdge1.MouseClick += rightEdge1_MouseClick;
            topEdge1.DoubleClick += topEdge1_DoubleClick;
            leftEdge1.DoubleClick += leftEdge1_DoubleClick;
            rightEdge1.DoubleClick += rightEdge1_DoubleClick;
            statusStrip1.MouseClick += statusStrip1_MouseClick;
        }

        void statusStrip1_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            this.IsActive = true;
        }

        void subChannelControl_TraceWindowClick(object sender, EventArgs e)
        {
            IsActive = true;
        }

        /// <summary>
        /// Selects the clicked trace without maximizing it, then activates the channel only if it
        /// is not active yet, so activation events are not raised again for a channel that already
        /// is.
        /// </summary>
        void subChannelControl_TraceAnnotationClick(object sender, EventArgs e)
        {
            SetActiveTraceWithoutMax((Trace)sender);
            if (!IsActive)
            {
                IsActive = true;
            }
        }

        /// <summary>
        /// Selects the double-clicked trace first, then runs TraceMax, which searches the
        /// repository for the current active trace.
        /// </summary>
        void subChannelControl_TraceAnnotationDoubleClick(object sender, EventArgs e)
        {
            SetActiveTraceWithoutMax((Trace)sender);
            TraceMax(); 
        }

        void subChannelControl_TraceWindowDoubleClick(object sender, EventArgs e)
        {
            TraceMax();
        }

        private List<Trace> CurrentTraceRepository
        {
            get { return traceRepository; }
        }

        /// <summary>
        /// Windows of the sub-channel area, in the order AllocateTraces fills them by position.
        /// </summary>
        internal List<UserControl> SubChannelCollection
        {
            get { return subChannelControl.SubChannelCollection; }
        }

        #region IChannel Members

        internal IChannelState CurrentChannelState
        {
            get { return channelState; }
            set { channelState = value; }
        }

        public Trace LastActiveTrace
        {
            get { return lastActiveTrace; }
            set { lastActiveTrace = value; }
        }

        public ApplicationEnum ApplicationType
        {
            set
            {
                applicationType = value;
                toolStripStatusLabelApplicationType.Text = applicationType.ToString();
            }
            get { return applicationType; }
        }

        /// <summary>
        /// Gets / Sets the active flag of the channel.
        /// </summary>
        public bool IsActive
        {
            set
            {
                // Runs doActiveChannel on the UI thread and blocks the caller until it finishes,
                // because it recolors controls and raises events.
                if (InvokeRequired)
                {
                    MethodInvoker Syncer = delegate { doActiveChannel(value); };
                    Invoke(Syncer);
                }
                else
                {
                    doActiveChannel(value);
                }
            }
            get { return isActive; }
        }

        public ChannelEnum ChannelId
        {
            set
            {
                channelId = value;
                toolStripStatusLabelChannelId.Text = channelId.ToString();
            }
            get { return channelId; }
        }

        /// <summary>
        /// Gets / Sets a value that represent the trace with the largest trenum id in this channel
        /// </summary>
        public TraceEnum LargestTraceNumber
        {
            // The setter does not store the value here; it hands it to the current state object.
            // The getter reads the field that SetLargetTraceNumber writes.
            set
            {
                // The shared access lock stays held for the whole update, including the blocking
                // Invoke onto the UI thread, so other code taking the same lock waits until the
                // state object has finished.
                lock (RC.D3DControls.Util.AccessLock)
                {
                    if (InvokeRequired)
                    {
                        MethodInvoker Syncer = delegate
                                                   {
                                                       CurrentChannelState.LargestTraceNumber = value;
                                                   };

                        Invoke(Syncer);
                    }
                    else
                    {
                        CurrentChannelState.LargestTraceNumber = value;
                    }
                }
            }
            get { return largestTraceNumber; }
        }

        public int NumPoint
        {
            set
            {
                // ChangeNumPoints always runs on the UI thread; off-thread callers block until it
                // completes.
                if (InvokeRequired)
                {
                    MethodInvoker Syncer = delegate { ChangeNumPoints(value); };

                    Invoke(Syncer);
                }
                else
                {
                    ChangeNumPoints(value);
                }
            }
            get { return numPoint; }
        }

        public ITraceCollection TraceCollection
        {
            get
            {
                // The cast expects the concrete TraceCollection; the first read attaches this
                // channel as its host, and later reads leave the host as it is.
                TraceCollection collection = traceCollection as TraceCollection;
                if (collection.HostChannel == null)
                {
                    collection.HostChannel = this;
                }
                return traceCollection;
            }
        }

        public IChannelCollection ChannelCollection
        {
            set { channelCollection = value; }
            get { return channelCollection; }
        }

        public ChannelInfoType ChannelInfo
        {
            set
            {
                if (InvokeRequired)
                {
                    MethodInvoker Syncer = delegate { ChangeChannelInfo(value); };

                    Invoke(Syncer);
                }
                else
                {
                    ChangeChannelInfo(value);
                }
            }
            get { return channelInfo; }
        }

        public ChannelSubChannelLayoutEnum ChannelLayout
        {
            // Like LargestTraceNumber, the value goes to the current state object on the UI
            // thread; the getter reads the field written by DoChannelLayout.
            set
            {
                if (InvokeRequired)
                {
                    MethodInvoker Syncer = delegate
                                               {
                                                   CurrentChannelState.ChannelLayout = value;
                                               };

                    Invoke(Syncer);
                }
                else
                {
                    CurrentChannelState.ChannelLayout = value;
                }
            }
            get { return channelLayout; }
        }
        public SweepTypeEnum SweepType
        {
            get { return sweepType; }
            set { sweepType = value; }
        }
        public event EventHandler OnActive;

        #endregion

        #region IChannelController Members

        public void SetTraceMax()
        {
            CurrentChannelState.SetTraceMax();
        }

        /// <summary>
        /// Lets the current state handle the maximize request first, then finds the first trace
        /// marked CurrentActive in the repository. If the state is the normal state afterwards it
        /// stops there; otherwise that trace is maximized inside its own trace window.
        /// </summary>
        public void TraceMax()
        {
            CurrentChannelState.TraceMax();
            Trace traceWillForceToMax = null;
            // ToArray iterates a copy, so the repository can change during the loop without
            // breaking enumeration.
            foreach (Trace trace in traceRepository.ToArray())
            {
                if (trace.TraceState == TraceState.CurrentActive)
                {
                    traceWillForceToMax = trace;
                    break;
                }
            }
            // This check reads the state as it stands after the TraceMax call above, so it
            // reflects any switch that call made.
            if(CurrentChannelState is TraceNormalState)
            {
                return;
            }
            traceWillForceToMax.WindowController.SetMaxTrace(traceWillForceToMax);
            return;
        }

        public bool isTraceMax()
        {
            return CurrentChannelState.isTraceMax();
        }

        public void SetTraceNormal()
        {
            CurrentChannelState.SetTraceNormal();
        }

        /// <summary>
        /// Only traces currently in TraceCollection get the new division count; pool traces not
        /// allocated keep their old value, unlike ChangeNumPoints, which updates the whole
        /// repository.
        /// </summary>
        public ushort NumberOfDivisions
        {
            set
            {
                numberOfDivisions = value;
                foreach (Trace trace in this.TraceCollection)
                {
                    trace.NumberOfDivision = value;
                }
            }
            get { return numberOfDivisions; }
        }
        public SegSweepType SegSweepType
        {
            set { segSweepType = value; }
            get { return segSweepType; }
        }
        #endregion

        public object ChannelSynObject
        {
            set { channelSynObject = value; }
            get { return channelSynObject; }
        }

        public List<double> FrequencyList
        {
            set { frequencyList = value; }
            get { return frequencyList; }
        }

        public List<int> FrequencyIndexes
        {
            set { frequencyIndexes = value; }
            get { return frequencyIndexes; }
        }

        public AC_MiddleTierPublic.MTEnum.NIVNAModel NIVNAModel
        {
            get { return m_NIVNAModel; }
            set { m_NIVNAModel = value; }
        }

        /// <summary>
        /// Write-only; passes the flag to each allocated trace and keeps no value of its own.
        /// </summary>
        public bool IsXAxisChanged
        {
            set{
                foreach (Trace trace in this.TraceCollection)
                {
                    trace.OnXAxisChanged(value);
                }
               }
        }
        public ILogFrequencySweep  LogSweep {
            set
            {
                // Subscribing here makes each sweep-range change update SweepParameters and flag
                // the allocated traces for refresh.
                logSweep = value;
                logSweep.Frequency.FrequencySweepEvent += Frequency_FrequencySweepEvent;
            }
            get { return logSweep; }
        }

        #region IChannel Members


        public string ChannelTitle
        {
            get
            {
                return channelTitle;
            }
            set
            {
                channelTitle = value;
                topEdge1.ChannelTitle = value;
            }
        }
        
        public string SwpTime
        {
            get
            {
                return swpTime;
            }
            set
            {
                swpTime = value;
                topEdge1.SwpTime = value;
            }
        }
        

        /// <summary>
        /// Reading returns the stored flag; writing also pushes it to the top edge, whose height
        /// depends on it.
        /// </summary>
        public bool IsChannelTitleOn
        {
            get
            {
                return isChannelTitleOn;
            }
            set
            {
                isChannelTitleOn = value;
                topEdge1.IsChannelTitleOn = value;
                // Reruns the resize handler so the new top-edge height (15 with a title, 5
                // without) takes effect and the sub-channel area is repositioned beneath it; the
                // handler ignores its arguments.
                ChannelComponent_Resize(new object(), null);
            }
        }

        public void OnActiveTraceChanged(Trace trace)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion

       
        public void OnTraceDoubleClicked(Trace trace)
        {
        }

        /// <summary>
        /// Unlike the parameterless TraceMax, this maximizes the given trace directly instead of
        /// searching the repository for the active one.
        /// </summary>
        public void OnTraceAnnotationDoubleClicked(Trace trace)
        {
            TraceMax(trace);
        }

        public bool IsCwMode
        {
            get
            {
                bool isCw = false;
                // Reads through logSweep, so LogSweep must be assigned before this property is
                // read.
                isCw = logSweep.CwMode.IsCwOn;
                return isCw;
            }
        }

        public SweepParam<double>  SweepParameters
        {
            get { return sweepParameters; }
            set
            {
                sweepParameters = value;
            }
        }

        /// <summary>
        /// Double clicks on either side edge ask the global display control to maximize a channel;
        /// the handler is static and passes no channel of its own.
        /// </summary>
        private static void rightEdge1_DoubleClick(object sender, EventArgs e)
        {
            VnaDisplayControl.GetGlobalInstance().ChannelMax();
        }

        private static void leftEdge1_DoubleClick(object sender, EventArgs e)
        {
            VnaDisplayControl.GetGlobalInstance().ChannelMax();
        }


        private void rightEdge1_MouseClick(object sender, MouseEventArgs e)
        {
            IsActive = true;
        }

        private void leftEdge1_MouseClick(object sender, MouseEventArgs e)
        {
            IsActive = true;
        }

        private void topEdge1_MouseClick(object sender, MouseEventArgs e)
        {
            IsActive = true;
        }
        /// <summary>
        /// Casts to the concrete ChannelCollection, so ChannelCollection must be assigned that type
        /// before the channel is first activated.
        /// </summary>
        private void FireChannelActiveEvent()
        {
            ChannelCollection collection = (ChannelCollection)ChannelCollection;
            collection.FireActiveChannelEvent(ChannelId);
        }
        
        private void SetActiveFrame(bool value)
        {
            SetActiveFrameColor(value);
        }
   
        /// <summary>
        /// Active channels get highlight-colored edges and strip with black label text; inactive
        /// ones get gray with white text, keeping the labels readable on either background.
        /// </summary>
        private void SetActiveFrameColor(bool value)
        {

            if (value)
            {
                topEdge1.BackColor = System.Drawing.SystemColors.HighlightText;
                leftEdge1.BackColor = System.Drawing.SystemColors.HighlightText;
                rightEdge1.BackColor = System.Drawing.SystemColors.HighlightText;

                statusStrip1.BackColor = System.Drawing.SystemColors.HighlightText;

                toolStripStatusLabelChannelId.ForeColor = System.Drawing.Color.Black;
                toolStripStatusLabelApplicationType.ForeColor = System.Drawing.Color.Black;
                toolStripStatusLabelStopValue.ForeColor = System.Drawing.Color.Black;
                toolStripStatusLabelAverage.ForeColor = System.Drawing.Color.Black;
                toolStripStatusLabelStartValue.ForeColor = System.Drawing.Color.Black;
                toolStripStatusLabelOperationMode.ForeColor = System.Drawing.Color.Black;
                toolStripStatusLabelIFBw.ForeColor = System.Drawing.Color.Black;
                toolStripStatusLabelCalOnOff.ForeColor = System.Drawing.Color.Black;
            }
            else
            {
                topEdge1.BackColor = System.Drawing.Color.Gray;
                leftEdge1.BackColor = System.Drawing.Color.Gray;
                rightEdge1.BackColor = System.Drawing.Color.Gray;
                statusStrip1.BackColor = System.Drawing.Color.Gray;

                toolStripStatusLabelChannelId.ForeColor = System.Drawing.Color.White;
                toolStripStatusLabelApplicationType.ForeColor = System.Drawing.Color.White;
                toolStripStatusLabelStopValue.ForeColor = System.Drawing.Color.White;
                toolStripStatusLabelAverage.ForeColor = System.Drawing.Color.White;
                toolStripStatusLabelStartValue.ForeColor = System.Drawing.Color.White;
                toolStripStatusLabelOperationMode.ForeColor = System.Drawing.Color.White;
                toolStripStatusLabelIFBw.ForeColor = System.Drawing.Color.White;
                toolStripStatusLabelCalOnOff.ForeColor = System.Drawing.Color.White;
            }
        }

        /// <summary>
        /// Lays out the parts by hand from the current size. For example, with a 694 by 409
        /// control, a 22-pixel strip, the title off and 5-pixel side edges, the sub-channel area
        /// starts below the 5-pixel top edge and is 684 wide and 382 high.
        /// </summary>
        private void ChannelComponent_Resize(object sender, EventArgs e)
        {
            topEdge1.Height = IsChannelTitleOn ? 15 : 5;
            leftEdge1.Location = new Point(Left, Top);
            leftEdge1.Height = Height;
            rightEdge1.Height = Height;
            Point ptInitital = new Point(leftEdge1.Right, topEdge1.Bottom);
            subChannelControl.Location = ptInitital;
            subChannelControl.Height = Height - statusStrip1.Height - topEdge1.Height;
            subChannelControl.Width = Width - leftEdge1.Width - rightEdge1.Width;
        }

        /// <summary>
        /// Redeals the visible traces. For example, if the layout yields 2 windows and
        /// LargestTraceNumber is Trace4, then Trace1 and Trace3 go to window 0 and Trace2 and
        /// Trace4 go to window 1. Each window's first trace is marked NextActive. Finally
        /// LastActiveTrace, or the highest allowed trace if it lies beyond the limit, becomes the
        /// only CurrentActive trace in its window.
        /// </summary>
        private void AllocateTraces()
        {
            try
            {
                ClearTraceBuffers();
                int winNum = LayoutUtil.LayoutToWinNum(ChannelLayout);
                int index = 0;
                for (TraceEnum i = TraceEnum.Trace1; i <= LargestTraceNumber; i++)
                {
                    // Indexes the pool by the enum's integer value, so it relies on CreateTraces
                    // having added the traces in enum order.
                    Trace trace = CurrentTraceRepository[(int)i];
                    trace.TraceState = TraceState.Default;
                    trace.OnWindowSizeChange(ChannelLayout);
                    TraceCollection.Add(trace);
                    SingleSubChannelControl subChannel = SubChannelCollection[index++] as SingleSubChannelControl;
                    subChannel.BeginAddTrace(trace);
                    // A count of 1 means this trace is the first one in that window, so it is
                    // marked as the window's next active trace.
                    if (subChannel.TraceWindow.TraceCollection.Count == 1)
                        trace.TraceState = TraceState.NextActive;
                    // Wraps back to the first window once every window has had a trace, giving the
                    // round-robin spread.
                    if (index >= winNum)
                    {
                        index = 0;// use next trace window
                    }

                }
                foreach (SingleSubChannelControl subChannel in SubChannelCollection)
                {
                    subChannel.EndAddTrace();
                }

                // When the trace count shrank below the last active trace, the highest remaining
                // trace takes its place.
                if (LastActiveTrace.TraceId > LargestTraceNumber)
                {
                    lastActiveTrace = (Trace)TraceCollection[LargestTraceNumber];
                }
                // Clears the states in that trace's window before marking it, so no other trace
                // there stays marked active.
                lastActiveTrace.SubChannel.TraceWindow.ResetAllTracesState(TraceState.Default);
                LastActiveTrace.TraceState = TraceState.CurrentActive;
            }
            catch (Exception e)
            {
                // Logs to the console and rethrows the original exception, so callers still see
                // the failure.
                Console.WriteLine(e.Message);
                throw;
            }
        }

        /// <summary>
        /// Removes the traces from every window and then empties TraceCollection; the repository
        /// itself is untouched, ready for AllocateTraces to redeal.
        /// </summary>
        private void ClearTraceBuffers()
        {
            ClearSubChannelTraces();
            TraceCollection.Clear();
        }

        internal void ClearSubChannelTraces()
        {
            foreach (SingleSubChannelControl subChannel in SubChannelCollection)
            {
                subChannel.RemoveAllTraces();
            }
        }

        /// <summary>
        /// Records the old layout, passes the new one to the sub-channel area, then redeals traces
        /// if Load has already run.
        /// </summary>
        internal void DoChannelLayout(ChannelSubChannelLayoutEnum value)
        {
            PreviousChannelLayout = channelLayout;
            channelLayout = value;
            subChannelControl.ChannelLayout = value;
            if (formLoaded)
            {
                AllocateTraces();
            }

        }

        /// <summary>
        /// Stores the new highest visible trace and redeals traces if Load has already run.
        /// </summary>
        internal void SetLargetTraceNumber(TraceEnum value)
        {
            largestTraceNumber = value;
            if (formLoaded)
            {
                AllocateTraces();
            }
        }

        /// <summary>
        /// Creates the fixed pool of traces: 4 for NIVNA_Ta, 12 for any other model.
        /// </summary>
        private void CreateTraces()
        {
            // nTraceNumber is the highest TraceEnum value created, inclusive: 3 for NIVNA_Ta,
            // otherwise 11, which also covers the Unknown model.
            int nTraceNumber = 11;//by default
            if (NIVNAModel == NIVNAModel.NIVNA_Ta)
            {
                nTraceNumber = 3;
            }
            else if (NIVNAModel == NIVNAModel.NIVNA)
            {
                nTraceNumber = 11;
            }

            for (TraceEnum i = TraceEnum.Trace1; i <= (TraceEnum)nTraceNumber; i++)
            {
                Trace trace = new BasicTrace(i);
                trace.ChannelController = this;
                trace.TraceNumber = i.ToString();
                trace.Color = TraceAttribute.DataTraceColor[(int)i];
                // Every trace routes mouse-down to the annotation-click handler, which selects
                // that trace and activates the channel.
                trace.OnMouseDown += subChannelControl_TraceAnnotationClick;
                CurrentTraceRepository.Add(trace);
            }
            //by default the first trace is active.
            CurrentTraceRepository[0].TraceState = TraceState.CurrentActive;
            // AllocateTraces starts from this trace and falls back from it if it lies above
            // LargestTraceNumber.
            LastActiveTrace = CurrentTraceRepository[0];
        }
        /// <summary>
        /// Scans every allocated trace and keeps the last CurrentActive one it meets, returning
        /// null when no trace is active.
        /// </summary>
        private SingleSubChannelControl GetActiveTraceSubChannel()
        {
            SingleSubChannelControl subChannel = null;
            foreach (Trace trace in TraceCollection)
            {
                if (trace.TraceState == TraceState.CurrentActive)
                {
                    subChannel = trace.SubChannel;
                }
            }
            return subChannel;
        }

        /// <summary>
        /// Skipped in the designer. Otherwise it wires the sub-channel events and then builds and
        /// allocates the traces.
        /// </summary>
        private void ChannelControl_Load(object sender, EventArgs e)
        {
            if (Util.IsDesignMode)
                return;
            subChannelControl.TraceWindowClick += subChannelControl_TraceWindowClick;
            subChannelControl.TraceAnnotationClick += subChannelControl_TraceAnnotationClick;
            subChannelControl.TraceAnnotationDoubleClick += subChannelControl_TraceAnnotationDoubleClick;
            subChannelControl.TraceWindowDoubleClick += subChannelControl_TraceWindowDoubleClick;
            // CreateTraces must come before AllocateTraces, which indexes the repository;
            // formLoaded is set only after this first allocation.
            CreateTraces();
            AllocateTraces();
            formLoaded = true;
        }


        private void channelInfo_OnUpdate(object sender, EventArgs e)
        {
            // OnUpdate may come from another thread, so the refresh is marshalled onto the UI
            // thread and the caller waits for it.
            if (InvokeRequired)
            {
                MethodInvoker Syncer = delegate { UpdateChannelInfo(); };
                Invoke(Syncer);
            }
            else
            {
                UpdateChannelInfo();
            }
        }

        /// <summary>
        /// A null field leaves that label's previous text in place; each label is invalidated
        /// either way so it repaints.
        /// </summary>
        private void UpdateChannelInfo()
        {
            if (channelInfo.ApplicationType != null)
            {
                toolStripStatusLabelApplicationType.Text = channelInfo.ApplicationType;
            }
            toolStripStatusLabelApplicationType.Invalidate();
            if (channelInfo.StopSpan != null)
            {
                toolStripStatusLabelStopValue.Text = channelInfo.StopSpan;
            }
            toolStripStatusLabelStopValue.Invalidate();
            if (channelInfo.AdditionalProcessing != null)
            {
                toolStripStatusLabelAverage.Text = channelInfo.AdditionalProcessing;
            }
            toolStripStatusLabelAverage.Invalidate();
            if (channelInfo.StartCenter != null)
            {
                toolStripStatusLabelStartValue.Text = channelInfo.StartCenter;
            }
            toolStripStatusLabelStartValue.Invalidate();
            if (channelInfo.OperationMode != null)
            {
                toolStripStatusLabelOperationMode.Text = channelInfo.OperationMode;
            }
            toolStripStatusLabelOperationMode.Invalidate();
            if (channelInfo.IfBw != null)
            {
                toolStripStatusLabelIFBw.Text = channelInfo.IfBw;
            }
            toolStripStatusLabelIFBw.Invalidate();
            if (channelInfo.CalOnOff != null)
            {
                toolStripStatusLabelCalOnOff.Text = channelInfo.CalOnOff;
            }
            if (channelInfo.CalOnOffBkgColor != null)
            {
                toolStripStatusLabelCalOnOff.BackColor = ChannelInfo.CalOnOffBkgColor;
            }
            toolStripStatusLabelCalOnOff.Invalidate();
        }

        #region Trace display size manipulation

        /// <summary>
        /// The flag is set before anything else so handlers already see the channel as active.
        /// Activation then notifies the channel collection, raises OnActive and recolors the frame;
        /// deactivation only recolors and raises no events.
        /// </summary>
        private void doActiveChannel(bool value)
        {
            isActive = value;
            if (value) { 
                FireChannelActiveEvent(); 
                OnActive?.Invoke(this, EventArgs.Empty);
                SetActiveFrame(true); 
            }
            else 
                SetActiveFrame(false);
            
        }
        
        /// <summary>
        /// Updates every trace in the pool, including those not currently allocated, so a trace
        /// dealt into a window later already has the current point count.
        /// </summary>
        private void ChangeNumPoints(int value)
        {
            numPoint = value;
            foreach (Trace trace in CurrentTraceRepository)
            {
                trace.NumerOfPoint = value;
            }
        }

        /// <summary>
        /// Shows the new info at once, then listens for its OnUpdate so later changes refresh the
        /// status strip.
        /// </summary>
        private void ChangeChannelInfo(ChannelInfoType value)
        {
            channelInfo = value;
            UpdateChannelInfo();
            channelInfo.OnUpdate += channelInfo_OnUpdate;
        }

        private static void statusStrip1_DoubleClick(object sender, EventArgs e)
        {
            VnaDisplayControl.GetGlobalInstance().ChannelMax();
        }

        #endregion

        #region IChannel Members


        /// <summary>
        /// Both selection methods leave the handling entirely to the current state, which differs
        /// between normal and maximized display.
        /// </summary>
        public void SetActiveTrace(Trace trace)
        {
            CurrentChannelState.SetActiveTrace(trace);
        }

        public void SetActiveTraceWithoutMax(Trace trace)
        {
            CurrentChannelState.SetActiveTraceWithoutMax(trace);
        }

        #endregion

        #region IChannelController Members

        /// <summary>
        /// Lets the current state handle maximizing first, then asks the trace's window controller
        /// to maximize this trace, whichever state results.
        /// </summary>
        public void TraceMax(Trace trace)
        {
            CurrentChannelState.TraceMax();
            trace.WindowController.SetMaxTrace(trace);
        }

        #endregion

        /// <summary>
        /// Creates SweepParameters on the first event, then copies the application name, center,
        /// start and stop. Every allocated trace is then flagged as frequency-changed so it
        /// refreshes.
        /// </summary>
        private void Frequency_FrequencySweepEvent(object sender, SweepRangeEventArgs<double> e)
        {
            if (SweepParameters == null)
            {
                SweepParameters = new SweepParam<double>();
            }
            SweepParameters.AppName = e.AppName;
            SweepParameters.Center = e.Center;
            SweepParameters.Start = e.Start;
            SweepParameters.Stop = e.Stop;

            //important notification in order to refresh
            foreach (Trace trace in TraceCollection)
            {
                trace.IsFrequencyChanged = true;
            }
        }

        private static void topEdge1_DoubleClick(object sender, EventArgs e)
        {
            VnaDisplayControl.GetGlobalInstance().ChannelMax();
        }

        #region Component Designer generated code

        private IContainer components = null;
        private StatusStrip statusStrip1;
        private ToolStripStatusLabel toolStripStatusLabelChannelId;
        private ToolStripStatusLabel toolStripStatusLabelApplicationType;
        private ToolStripStatusLabel toolStripStatusLabelStopValue;
        private ToolStripStatusLabel toolStripStatusLabelAverage;
        private SubChannelControl subChannelControl;
        private ToolStripStatusLabel toolStripStatusLabelStartValue;
        private ToolStripStatusLabel toolStripStatusLabelOperationMode;
        private ToolStripStatusLabel toolStripStatusLabelIFBw;
        private ToolStripStatusLabel toolStripStatusLabelCalOnOff;
        private LeftEdge leftEdge1;
        private RightEdge rightEdge1;
        private TopEdge topEdge1;

        /// <summary>
        /// Disposes the designer container only when called from Dispose, not from a finalizer,
        /// then lets the base class release the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. ChannelComponent_Resize later replaces the sub-channel position and
        /// size and the edge heights set here.
        /// </summary>
        private void InitializeComponent()
        {
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabelChannelId = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabelApplicationType = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabelStartValue = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabelStopValue = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabelIFBw = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabelAverage = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabelOperationMode = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabelCalOnOff = new System.Windows.Forms.ToolStripStatusLabel();
            this.topEdge1 = new TopEdge();
            this.rightEdge1 = new RightEdge();
            this.leftEdge1 = new LeftEdge();
            this.subChannelControl = new SubChannelControl();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabelChannelId,
            this.toolStripStatusLabelApplicationType,
            this.toolStripStatusLabelStartValue,
            this.toolStripStatusLabelStopValue,
            this.toolStripStatusLabelIFBw,
            this.toolStripStatusLabelAverage,
            this.toolStripStatusLabelOperationMode,
            this.toolStripStatusLabelCalOnOff});
            this.statusStrip1.Location = new System.Drawing.Point(0, 387);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(694, 22);
            this.statusStrip1.TabIndex = 0;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // toolStripStatusLabelChannelId
            // 
            this.toolStripStatusLabelChannelId.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.toolStripStatusLabelChannelId.BorderStyle = System.Windows.Forms.Border3DStyle.SunkenInner;
            this.toolStripStatusLabelChannelId.Name = "toolStripStatusLabelChannelId";
            this.toolStripStatusLabelChannelId.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
            this.toolStripStatusLabelChannelId.Size = new System.Drawing.Size(17, 17);
            this.toolStripStatusLabelChannelId.Text = "1";
            // 
            // toolStripStatusLabelApplicationType
            // 
            this.toolStripStatusLabelApplicationType.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.toolStripStatusLabelApplicationType.BorderStyle = System.Windows.Forms.Border3DStyle.SunkenInner;
            this.toolStripStatusLabelApplicationType.Name = "toolStripStatusLabelApplicationType";
            this.toolStripStatusLabelApplicationType.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
            this.toolStripStatusLabelApplicationType.Size = new System.Drawing.Size(34, 17);
            this.toolStripStatusLabelApplicationType.Text = "T/R  ";
            // 
            // toolStripStatusLabelStartValue
            // 
            this.toolStripStatusLabelStartValue.BorderSides = ((System.Windows.Forms.ToolStripStatusLabelBorderSides)(((System.Windows.Forms.ToolStripStatusLabelBorderSides.Left | System.Windows.Forms.ToolStripStatusLabelBorderSides.Top)
                        | System.Windows.Forms.ToolStripStatusLabelBorderSides.Bottom)));
            this.toolStripStatusLabelStartValue.BorderStyle = System.Windows.Forms.Border3DStyle.SunkenInner;
            this.toolStripStatusLabelStartValue.Font = new System.Drawing.Font("Tahoma", 7.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.toolStripStatusLabelStartValue.Name = "toolStripStatusLabelStartValue";
            this.toolStripStatusLabelStartValue.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
            this.toolStripStatusLabelStartValue.Size = new System.Drawing.Size(32, 17);
            this.toolStripStatusLabelStartValue.Text = "1Hz";
            this.toolStripStatusLabelStartValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // toolStripStatusLabelStopValue
            // 
            this.toolStripStatusLabelStopValue.BorderSides = ((System.Windows.Forms.ToolStripStatusLabelBorderSides)(((System.Windows.Forms.ToolStripStatusLabelBorderSides.Top | System.Windows.Forms.ToolStripStatusLabelBorderSides.Right)
                        | System.Windows.Forms.ToolStripStatusLabelBorderSides.Bottom)));
            this.toolStripStatusLabelStopValue.BorderStyle = System.Windows.Forms.Border3DStyle.SunkenInner;
            this.toolStripStatusLabelStopValue.Font = new System.Drawing.Font("Tahoma", 7.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.toolStripStatusLabelStopValue.Name = "toolStripStatusLabelStopValue";
            this.toolStripStatusLabelStopValue.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
            this.toolStripStatusLabelStopValue.Size = new System.Drawing.Size(50, 17);
            this.toolStripStatusLabelStopValue.Text = "1.1GHz";
            this.toolStripStatusLabelStopValue.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // toolStripStatusLabelIFBw
            // 
            this.toolStripStatusLabelIFBw.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.toolStripStatusLabelIFBw.BorderStyle = System.Windows.Forms.Border3DStyle.SunkenInner;
            this.toolStripStatusLabelIFBw.Name = "toolStripStatusLabelIFBw";
            this.toolStripStatusLabelIFBw.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
            this.toolStripStatusLabelIFBw.Size = new System.Drawing.Size(166, 17);
            this.toolStripStatusLabelIFBw.Spring = true;
            this.toolStripStatusLabelIFBw.Text = "IFBW";
            // 
            // toolStripStatusLabelAverage
            // 
            this.toolStripStatusLabelAverage.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.toolStripStatusLabelAverage.BorderStyle = System.Windows.Forms.Border3DStyle.SunkenInner;
            this.toolStripStatusLabelAverage.Name = "toolStripStatusLabelAverage";
            this.toolStripStatusLabelAverage.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
            this.toolStripStatusLabelAverage.Size = new System.Drawing.Size(166, 17);
            this.toolStripStatusLabelAverage.Spring = true;
            this.toolStripStatusLabelAverage.Text = "Avg";
            // 
            // toolStripStatusLabelOperationMode
            // 
            this.toolStripStatusLabelOperationMode.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.toolStripStatusLabelOperationMode.BorderStyle = System.Windows.Forms.Border3DStyle.SunkenInner;
            this.toolStripStatusLabelOperationMode.Name = "toolStripStatusLabelOperationMode";
            this.toolStripStatusLabelOperationMode.Size = new System.Drawing.Size(166, 17);
            this.toolStripStatusLabelOperationMode.Spring = true;
            this.toolStripStatusLabelOperationMode.Text = "Normal";
            this.toolStripStatusLabelOperationMode.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // toolStripStatusLabelCalOnOff
            // 
            this.toolStripStatusLabelCalOnOff.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.toolStripStatusLabelCalOnOff.BorderStyle = System.Windows.Forms.Border3DStyle.SunkenInner;
            this.toolStripStatusLabelCalOnOff.Name = "toolStripStatusLabelCalOnOff";
            this.toolStripStatusLabelCalOnOff.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
            this.toolStripStatusLabelCalOnOff.Size = new System.Drawing.Size(15, 17);
            this.toolStripStatusLabelCalOnOff.Text = "!";
            // 
            // topEdge1
            // 
            this.topEdge1.BackColor = System.Drawing.SystemColors.Control;
            this.topEdge1.ChannelTitle = null;
            this.topEdge1.Dock = System.Windows.Forms.DockStyle.Top;
            this.topEdge1.IsChannelTitleOn = false;
            this.topEdge1.Location = new System.Drawing.Point(5, 0);
            this.topEdge1.Name = "topEdge1";
            this.topEdge1.Size = new System.Drawing.Size(684, 5);
            this.topEdge1.TabIndex = 4;
            this.topEdge1.TabStop = false;
            // 
            // rightEdge1
            // 
            this.rightEdge1.BackColor = System.Drawing.SystemColors.Control;
            this.rightEdge1.ChannelTitle = null;
            this.rightEdge1.Dock = System.Windows.Forms.DockStyle.Right;
            this.rightEdge1.IsChannelTitleOn = false;
            this.rightEdge1.Location = new System.Drawing.Point(689, 0);
            this.rightEdge1.Name = "rightEdge1";
            this.rightEdge1.Size = new System.Drawing.Size(5, 387);
            this.rightEdge1.TabIndex = 3;
            this.rightEdge1.TabStop = false;
            // 
            // leftEdge1
            // 
            this.leftEdge1.BackColor = System.Drawing.SystemColors.Control;
            this.leftEdge1.ChannelTitle = null;
            this.leftEdge1.Dock = System.Windows.Forms.DockStyle.Left;
            this.leftEdge1.IsChannelTitleOn = false;
            this.leftEdge1.Location = new System.Drawing.Point(0, 0);
            this.leftEdge1.Name = "leftEdge1";
            this.leftEdge1.Size = new System.Drawing.Size(5, 387);
            this.leftEdge1.TabIndex = 2;
            this.leftEdge1.TabStop = false;
            // 
            // subChannelControl
            // 
            this.subChannelControl.ChannelLayout = default(ChannelSubChannelLayoutEnum);
            this.subChannelControl.Location = new System.Drawing.Point(169, 4);
            this.subChannelControl.Margin = new System.Windows.Forms.Padding(4);
            this.subChannelControl.Name = "subChannelControl";
            this.subChannelControl.Size = new System.Drawing.Size(690, 382);
            this.subChannelControl.TabIndex = 1;
            // 
            // ChannelControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.topEdge1);
            this.Controls.Add(this.rightEdge1);
            this.Controls.Add(this.leftEdge1);
            this.Controls.Add(this.subChannelControl);
            this.Controls.Add(this.statusStrip1);
            this.DoubleBuffered = true;
            this.Name = "ChannelControl";
            this.Size = new System.Drawing.Size(694, 409);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
