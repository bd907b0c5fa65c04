/*
 * Hosts a Direct3D surface that fills the control and draws a list of traces on it, choosing each
 * frame how the gradicule is drawn from the mix of Smith-range and linear graph types. Rendering
 * stays suspended from construction until the Load event runs EndInit, which starts the surface,
 * enables rendering and creates the coordinate helper that traces reach through IRenderingSources.
 * Each frame draws the gradicule, renders inactive traces before active ones, draws their markers,
 * and then stacks the limit test results. Mouse events from the surface are offered to active
 * traces first, and the first trace that reports handling an event ends the dispatch.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using RC.D3DControls;
using System.Diagnostics;
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX;
using AC_MiddleTierPublic;
using Device = Microsoft.DirectX.Direct3D.Device;
using GraphType = AC_MiddleTierPublic.MTEnum.GraphTypeEnum;
using Utilities = AC_MiddleTierPublic.Utilities;

using BelveBex.LimitLine;


namespace BelveBex
{
  internal class DataDisplayControl
  : UserControl, IRenderingSources, IHostWindowController
  {

    #region Fields

    const float spriteSize = 50;

    /// <summary>
    /// Holds the result of the surface's Start call in EndInit; the resize handler reconfigures the
    /// swap chain only while this is true.
    /// </summary>
    private bool isControlLoaded;

    private CoordinateHelper rectCalculator;


    private delegate void doDrawDel();
    /// <summary>
    /// Set by ConfigGradiculeDelegate or SetMaxTrace. It stays null until one of them runs, and
    /// OnRender configures it on the first frame that finds it null.
    /// </summary>
    private DataDisplayControl.doDrawDel DoDrawGradicule;

    //added to support the smith chart;
    private Trace gradiculeTrace = null;
    private string flybyMarkerString;

    private System.ComponentModel.IContainer components = null;
    private D3DSimpleSurface d3DSimpleSurface1;

    #endregion Fields
    

    #region FlybyMarkerString

    public string FlybyMarkerString
    {
      get { return flybyMarkerString; }
      set
      {

        flybyMarkerString = value;

      }
    }

    #endregion FlybyMarkerString

    #region helperFunctions
    /// <summary>
    /// Counts traces whose graph type lies in the inclusive enum range SmithChart through
    /// AdmittanceRealImaginaryInFrequency; types ordered above that range are counted by neither
    /// this property nor NumberOfLinearChart.
    /// </summary>
    private int NumberOfSmithChart
    {
      get
      {
        int count = 0;
        foreach (Trace trace in TraceCollection)
        {
          if (trace.CurrentGraphType >= GraphType.SmithChart
            & trace.CurrentGraphType <= GraphType.AdmittanceRealImaginaryInFrequency)
          {
            count++;
          }
        }
        return count;
      }
    }

    /// <summary>
    /// Counts traces whose graph type is ordered below SmithChart, which this control treats as
    /// linear graphs.
    /// </summary>
    private int NumberOfLinearChart
    {
      get
      {
        int count = 0;
        foreach (Trace trace in TraceCollection)
        {
          if (trace.CurrentGraphType < GraphType.SmithChart)
          {
            count++;
          }
        }
        return count;
      }
    }

    #endregion helperFunctions

    #region TraceCollection
    private List<Trace> traceCollection = new List<Trace>();
    public List<Trace> TraceCollection
    {
      get { return traceCollection; }
    }
    #endregion TraceCollection

    #region IRenderingSources Members

    public System.Windows.Forms.Control hostControl
    {
      get
      {
        return this;
      }
    }
    public Device D3dDevice
    {
      get
      {
        return d3DSimpleSurface1.D3DDevice;
      }
    }

    /// <summary>
    /// Null until EndInit runs on Load, so traces must not use it before the control has loaded.
    /// </summary>
    public CoordinateHelper RectCalculator
    {
      get { return rectCalculator; }
    }

    #endregion IRenderingSources Members

    /// <summary>
    /// Raised when the display surface is clicked.
    /// </summary>
    public event EventHandler DataDisplayMouseClick;

    /// <summary>
    /// Raised when a trace is double clicked.
    /// </summary>
    public event EventHandler DataDisplayMouseDoubleClick;

    /// <summary>
    /// Handlers are attached here, but rendering is held suspended until the Load handler runs
    /// EndInit.
    /// </summary>
    public DataDisplayControl()
    {
      InitializeComponent();
      this.BackColor = Color.Black;

      this.SizeChanged += new EventHandler(DataDisplayControl_SizeChanged);

      this.Move += new EventHandler(DataDisplayControl_Move);
      this.Load += new EventHandler(DataDisplayControl_Load);

      // Replaces the false value that InitializeComponent assigns just before.
      this.d3DSimpleSurface1.SuspendRender = true;//would turn this off on load

      this.d3DSimpleSurface1.OnRender += new DXSurface_RenderHandler(d3DSimpleSurface1_OnRender);

      this.d3DSimpleSurface1.OnSceneUpdateReady += new DXSurface_SceneUpdateHandler(d3DSimpleSurface1_OnSceneUpdateReady);

      this.d3DSimpleSurface1.MouseClick += this.d3DSimpleSurface1_MouseClick;
      this.d3DSimpleSurface1.MouseDoubleClick += this.d3DSimpleSurface1_MouseDoubleClick;
      this.d3DSimpleSurface1.MouseMove += this.d3DSimpleSurface1_MouseMove;
      this.d3DSimpleSurface1.MouseUp += this.d3DSimpleSurface1_MouseUp;
      this.d3DSimpleSurface1.MouseDown += this.d3DSimpleSurface1_MouseDown;
      this.d3DSimpleSurface1.Resize += this.d3DSimpleSurface1_Resize;
      
      
      this.d3DSimpleSurface1.OnBeginRender += new DXSurface_RenderHandler(d3DSimpleSurface1_OnBeginRender);
    }


    /// <summary>
    /// Called through the surface's OnBeginRender event, and asks every trace to refresh its
    /// background.
    /// </summary>
    private void d3DSimpleSurface1_OnBeginRender(D3DSimpleSurface source)
    {
      foreach (Trace trace in traceCollection)
      {
        trace.UpdateBackground();
      }
    }


    /// <summary>
    /// Surface resizes are forwarded to the control's own resize logic, which reconfigures the swap
    /// chain and notifies the traces.
    /// </summary>
    private void d3DSimpleSurface1_Resize(object sender, EventArgs e)
    {
      this.DataDisplayControl_Resize(sender, e);
    }

    /// <summary>
    /// In design mode the surface is never started, so isControlLoaded stays false and the resize
    /// handler never touches the swap chain.
    /// </summary>
    void EndInit()
    {
      if (Util.IsDesignMode) { return; }

      // Replaces the false value that InitializeComponent assigns, before the surface is started.
      d3DSimpleSurface1.PresentIntervalImmediate = true;

      isControlLoaded = d3DSimpleSurface1.Start();

      this.d3DSimpleSurface1.SuspendRender = false;

      // NOTE: Set this BEFORE adding any D3DControlleds
      this.rectCalculator = new CoordinateHelper(this);



    }

    /// <summary>
    /// A zero-sized control is ignored here, as it is in the move, up and double-click handlers and
    /// in OnRender.
    /// </summary>
    private void d3DSimpleSurface1_MouseDown(object sender, MouseEventArgs e)
    {
      if (this.Width == 0 || this.Height == 0)
      {
        return;
      }
      this.Cursor = Cursors.Default;
      NotifyTraceMouseDownEvent();
    }

    private void d3DSimpleSurface1_MouseUp(object sender, MouseEventArgs e)
    {
      if (this.Width == 0 || this.Height == 0)
      {
        return;
      }
      this.Cursor = Cursors.Default;
      NotifyTraceMouseUpEvent();
    }
    
    private void d3DSimpleSurface1_MouseMove(object sender, MouseEventArgs e)
    {
      if (this.Width == 0 || this.Height == 0)
      {
        return;
      }
      this.Cursor = Cursors.Default;
      NotifyTraceMouseMoveEvent();
    }

    /// <summary>
    /// Picks the last trace in the list whose state is CurrentActive. The channel controller is
    /// told, and DataDisplayMouseDoubleClick is raised, only when such a trace exists.
    /// </summary>
    private void d3DSimpleSurface1_MouseDoubleClick(object sender, MouseEventArgs e)
    {
      if (this.Width == 0 || this.Height == 0)
      {
        return;
      }
      this.Cursor = Cursors.Default;
      Trace activeTrace = null;
      TraceState currentTraceState;
      foreach (Trace trace in this.TraceCollection.ToArray())
      {
        currentTraceState = trace.TraceState;
        if (currentTraceState == TraceState.CurrentActive)
        {
          activeTrace = trace;
        }
      }
      if (activeTrace != null)
      {
        activeTrace.ChannelController.OnTraceDoubleClicked(activeTrace);
        if (DataDisplayMouseDoubleClick != null)
        {
          DataDisplayMouseDoubleClick(this, new EventArgs());
        }
      }
    }

    /// <summary>
    /// Raised on every click, with no size check, unlike the other mouse handlers.
    /// </summary>
    private void d3DSimpleSurface1_MouseClick(object sender, MouseEventArgs e)
    {
      if (DataDisplayMouseClick != null)
      {
        DataDisplayMouseClick(this, new EventArgs());
      }
    }

    /// <summary>
    /// Converts the screen cursor position to client coordinates and offers it to active traces,
    /// then to the others. The first handler that returns true ends the dispatch, so an active
    /// trace takes precedence over inactive ones. Exceptions are written to the console and
    /// rethrown.
    /// </summary>
    private void NotifyTraceMouseDownEvent()
    {
      Point p = this.PointToClient(Control.MousePosition);
      try
      {
        foreach (Trace trace in this.TraceCollection.ToArray())
        {
          if (trace.TraceState == TraceState.CurrentActive
            &&trace.OnMouseDownEvent(p))
          {
            return;
          }
        }
        foreach (Trace trace in this.TraceCollection)
        {
          if (trace.TraceState != TraceState.CurrentActive
            && trace.OnMouseDownEvent(p))
          {
            return;
          }
        }
      }
      catch (Exception ex)
      {
        System.Console.WriteLine(ex.Message);
        throw;
      }

    }
    /// <summary>
    /// Uses the same two-pass dispatch as NotifyTraceMouseDownEvent, for mouse up.
    /// </summary>
    private void NotifyTraceMouseUpEvent()
    {
      Point p = this.PointToClient(Control.MousePosition);
      try
      {
        foreach (Trace trace in this.TraceCollection.ToArray())
        {
          if (trace.TraceState == TraceState.CurrentActive
            && trace.OnMouseUpEvent(p))//if mouseup on active trace first, do active trace action first
          {
            return;
          }
        }
        foreach (Trace trace in this.TraceCollection)
        {
          if (trace.TraceState != TraceState.CurrentActive
            && trace.OnMouseUpEvent(p))
          {
            return;
          }
        }
      }
      catch (Exception ex)
      {
        System.Console.WriteLine(ex.Message);
        throw;
      }

    }
    /// <summary>
    /// Uses the same two-pass dispatch as NotifyTraceMouseDownEvent, for mouse move.
    /// </summary>
    private void NotifyTraceMouseMoveEvent()
    {

      Point p = this.PointToClient(Control.MousePosition);
      try
      {
        foreach (Trace trace in this.TraceCollection.ToArray())
        {
          if (trace.TraceState == TraceState.CurrentActive
            && (trace.OnMouseMoveEvent(p)))
          {
            return;
          }
        }
        foreach (Trace trace in this.TraceCollection)
        {
          if (trace.TraceState != TraceState.CurrentActive
            && trace.OnMouseMoveEvent(p))
          {
            return;
          }
        }
      }
      catch (Exception ex)
      {
        System.Console.WriteLine(ex.Message);
        throw;
      }

    }

    private void DataDisplayControl_DragEnter(object sender, DragEventArgs e)
    {
      throw new Exception("The method or operation is not implemented.");
    }


    private void d3DSimpleSurface1_OnSceneUpdateReady(D3DSimpleSurface source, int elapsedTime)
    {

    }

    private void DataDisplayControl_Load(object sender, EventArgs e)
    {
      this.EndInit();
    }
    

    /// <summary>
    /// Per-frame drawing entry point. It draws nothing while the control is hidden or zero-sized,
    /// or when there are no traces.
    /// </summary>
    protected virtual void d3DSimpleSurface1_OnRender(D3DSimpleSurface source)
    {
      try
      {
        if (!this.Visible)
        {
          return;
        }

        if (this.Width == 0 || this.Height == 0 || this.traceCollection.Count == 0)
        {
          return;
        }

        if (DoDrawGradicule == null) { this.ConfigGradiculeDelegate(); }

        //initialization every frame
        GcReadoutYOffset = 0;
        subTraceGcReadoutYOffset = 0;

        // With mixed Smith and linear traces, the gradicule trace is chosen again every frame, so
        // a change of active trace is followed, and the delegate is reset to the mixed-case
        // drawer. With only linear traces, each current or next active trace draws its own
        // gradicule. With only Smith traces, no gradicule is drawn here.
        if (this.NumberOfSmithChart > 0 & this.NumberOfLinearChart > 0)
        {
          this.gradiculeTrace = this.GetGradiculeTrace();
          DoDrawGradicule = new doDrawDel(this.DrawGradiculeWithSmithChart);
          DoDrawGradicule();
        }
        else if (this.NumberOfLinearChart > 0 & this.NumberOfSmithChart == 0)
        {
          DrawNormalGradicule();
        }
        // Inactive traces render first and active ones afterwards, so active traces are drawn
        // last. A moved front-panel knob ends either loop early and skips the remaining renders
        // for this frame.
        foreach (Trace trace in traceCollection)
        {
          if (Utilities.FrontPanel.IsKnobMoved) { break; }
          if (trace.TraceState != TraceState.CurrentActive)
          {
            trace.Render();
          }
          
        }
        foreach (Trace trace in traceCollection)
        {
          if (trace.TraceState == TraceState.CurrentActive)
          { 
            if (Utilities.FrontPanel.IsKnobMoved) { break; }
            trace.Render(); 
          }
          // Gradicule and bandwidth-notch markers are drawn for every trace the loop visits,
          // whether it is active or not.
          trace.DrawGcMarkers();
          trace.DrawBwNotchMarkers();
        }

        // render limit test results.
        DrawAllLimitTestResult();

      }
      catch (Exception ex)
      {
        System.Console.WriteLine(ex.Message);
        throw;
      }
    }


    /// <summary>
    /// Draw limit tes result
    /// </summary>
    private void DrawAllLimitTestResult()
    {
      // Results start 80 pixels left of the marker readout rectangle's right edge and 5 pixels
      // below its top. Each trace advances continueTop by reference, so results stack downward in
      // list order; for example, a top of 20 places the first result at 25.
      Rectangle rec = this.RectCalculator.GetMarkerReadingRectangle(this.D3dDevice);

      int left = rec.Right-80;
      int continueTop = rec.Y;

      continueTop += 5; // a little offset to give some seperation

      foreach (Trace trace in this.TraceCollection)
      {
        trace.DrawLimitTestResult(trace, left, ref continueTop);
      }
    }


    private void DataDisplayControl_Move(object sender, EventArgs e)
    {
    }


    private void DataDisplayControl_SizeChanged(object sender, EventArgs e)
    {
    }
    
    /// <summary>
    /// Does nothing in design mode or at zero size. The swap chain is rebuilt only after the
    /// surface has started; a failure there is logged, and the traces are still told about the
    /// resize.
    /// </summary>
    private void DataDisplayControl_Resize(object sender, EventArgs e)
    {
      if (!Util.IsDesignMode)
      {
        if (this.Width == 0 | this.Height == 0)
        {
          return;
        }

        try
        {
          if (isControlLoaded)
          {
            this.d3DSimpleSurface1.ConfigSwapChain();
          }
        }
        catch (Exception ex)
        {

          Util.LogError("ConfigSwapChain " + ex.Message);
        }

        if (this.Width == 0 || this.Height == 0)
        {
          return;
        }

        foreach (Trace trace in traceCollection)
        {
          trace.OnHostControlResize(sender, e);
        }
      }
    }

    /// <summary>
    /// Both paint overrides are empty, so WinForms paints nothing of its own and the docked
    /// Direct3D surface supplies everything visible.
    /// </summary>
    protected override void OnPaintBackground(PaintEventArgs e)
    {
      // Do nothing
    }

    protected override void OnPaint(PaintEventArgs pe)
    {
      // Do nothing
    }

    /// <summary>
    /// Returns the last linear trace whose IsActive is true, or the first linear trace when none is
    /// active. It needs at least one linear trace, which its callers check beforehand.
    /// </summary>
    private Trace GetGradiculeTrace()
    {
      Trace grTrace = null;
      List<Trace> linearTraces = new List<Trace>(16);
      foreach (Trace trace in this.traceCollection)
      {
        if (trace.CurrentGraphType < GraphType.SmithChart)
        {
          linearTraces.Add(trace);
        }
      }
      foreach (Trace trace in linearTraces)
      {
        if (trace.IsActive)
        {
          grTrace = trace;
        }
      }
      if (grTrace == null)
      {
        grTrace = linearTraces[0];
      }
      return grTrace;
    }

    private void DrawNothing()
    {
    }
    private void DrawGradiculeWithSmithChart()
    {
      this.gradiculeTrace.DrawGradicule();
    }
    /// <summary>
    /// TraceState is tested as bit flags, so any trace carrying the CurrentActive or the NextActive
    /// bit draws its gradicule, in list order.
    /// </summary>
    private void DrawNormalGradicule()
    {
      foreach (Trace trace in this.traceCollection)
      {
        if ((trace.TraceState & TraceState.CurrentActive) == TraceState.CurrentActive
          | (trace.TraceState & TraceState.NextActive) == TraceState.NextActive)
        {
          trace.DrawGradicule();
        }
      }
    }
    /// <summary>
    /// Chooses the drawer from the trace mix: nothing for Smith-only, the chosen linear trace's
    /// gradicule for mixed, and per-trace gradicules for linear-only. When neither kind is counted,
    /// the delegate keeps its previous value.
    /// </summary>
    private void ConfigGradiculeDelegate()
    {
      if (NumberOfSmithChart > 0 & this.NumberOfLinearChart == 0)
      {
        DoDrawGradicule = new doDrawDel(DrawNothing);
        return;
      }
      if (NumberOfSmithChart > 0 & this.NumberOfLinearChart > 0)
      {
        this.gradiculeTrace = this.GetGradiculeTrace();
        DoDrawGradicule = new doDrawDel(DrawGradiculeWithSmithChart);
        return;
      }
      if (NumberOfSmithChart == 0 & this.NumberOfLinearChart > 0)
      {
        DoDrawGradicule = new doDrawDel(DrawNormalGradicule);
        return;
      }
    }


    /// <summary>
    /// Reconfigures the gradicule drawing after the trace graphics changed.
    /// </summary>
    /// <param name="trace"></param>
    public void OnTraceGraphicUpdated(Trace trace)
    {
      this.ConfigGradiculeDelegate();
    }


    /// <summary>
    /// Init gradicule.
    /// </summary>
    public void FinalInit()
    {
      this.ConfigGradiculeDelegate();

    }

    /// <summary>
    /// Wires the trace back to this control as its rendering source and window controller before
    /// listing it. There is no duplicate check, so a trace added twice appears twice in every loop.
    /// </summary>
    internal void AddTrace(Trace trace)
    {
      trace.RenderingResources = this;
      trace.WindowController = this;
      this.TraceCollection.Add(trace);
    }


    /// <summary>
    /// Only empties the list; the removed traces are not changed.
    /// </summary>
    internal void RemoveAllTraces()
    {
      this.TraceCollection.Clear();
    }



    internal void ResetAllTracesState(TraceState state)
    {
      foreach (Trace trace in this.TraceCollection)
      {
        trace.TraceState = state;
      }
    }
    public void OnActiveTraceChanged(Trace trace)
    {
      throw new Exception("The method or operation is not implemented.");
    }

    #region IHostWindowController Members

    private bool isTraceMax = false;
    /// <summary>
    /// Flips isTraceMax on every call, whatever the trace. For a graph type at or above SmithChart
    /// the delegate is set to draw nothing; otherwise the trace becomes the gradicule trace for the
    /// mixed-chart drawer.
    /// </summary>
    public void SetMaxTrace(Trace trace)
    {
      this.isTraceMax = !this.isTraceMax;
      if (trace.CurrentGraphType >= GraphType.SmithChart)
      {
        DoDrawGradicule = new doDrawDel(this.DrawNothing);
      }
      else
      {
        gradiculeTrace = trace;
      }
    }

    int gcReadoutYOffset;
    /// <summary>
    /// Reset to zero every frame,
    /// incremented by Readouts
    /// </summary>
    public int GcReadoutYOffset
    {
      get { return gcReadoutYOffset; }
      set { gcReadoutYOffset = value; }
    }

    int subTraceGcReadoutYOffset;
    /// <summary>
    /// Reset to zero every frame,
    /// incremented by Readouts
    /// </summary>
    public int SubTraceGcReadoutYOffset
    {
      get { return subTraceGcReadoutYOffset; }
      set { subTraceGcReadoutYOffset = value; }
    }


    #endregion

    #region Component Designer generated code

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Designer setup. The surface fills the control and uses software vertex processing, and the
    /// constructor and EndInit later change its SuspendRender and PresentIntervalImmediate values.
    /// </summary>
    private void InitializeComponent()
    {
      RC.D3DControls.Components.Camera camera1 = new RC.D3DControls.Components.Camera();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataDisplayControl));
      this.d3DSimpleSurface1 = new RC.D3DControls.D3DSimpleSurface();
      this.SuspendLayout();
      // 
      // d3DSimpleSurface1
      // 
      camera1.Active = false;
      camera1.AspectRatio = 1.333333F;
      camera1.FarPlane = 1500F;
      camera1.FieldOfView = 0.7853982F;
      camera1.Height = 480F;
      camera1.NearPlane = 1F;
      camera1.Orthogonal = false;
      camera1.Position = ((Microsoft.DirectX.Vector3)(resources.GetObject("camera1.Position")));
      camera1.Target = ((Microsoft.DirectX.Vector3)(resources.GetObject("camera1.Target")));
      camera1.TargetX = 0F;
      camera1.TargetY = 0F;
      camera1.TargetZ = 0F;
      camera1.UpVector = ((Microsoft.DirectX.Vector3)(resources.GetObject("camera1.UpVector")));
      camera1.UseFieldOfView = true;
      camera1.Width = 640F;
      camera1.X = 0F;
      camera1.Y = 3F;
      camera1.Z = -5F;
      this.d3DSimpleSurface1.ActiveCamera = camera1;
      this.d3DSimpleSurface1.BackBufferFormat = Microsoft.DirectX.Direct3D.Format.Unknown;
      this.d3DSimpleSurface1.DepthStencilFormat = Microsoft.DirectX.Direct3D.DepthFormat.Unknown;
      this.d3DSimpleSurface1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.d3DSimpleSurface1.Location = new System.Drawing.Point(0, 0);
      this.d3DSimpleSurface1.MultiSample = Microsoft.DirectX.Direct3D.MultiSampleType.None;
      this.d3DSimpleSurface1.Name = "d3DSimpleSurface1";
      this.d3DSimpleSurface1.OnRenderRaiseEventOnly = false;
      this.d3DSimpleSurface1.PresentIntervalImmediate = false;
      this.d3DSimpleSurface1.SetViewProjTransformsAutomatically = true;
      this.d3DSimpleSurface1.Size = new System.Drawing.Size(150, 150);
      this.d3DSimpleSurface1.SuspendRender = false;
      this.d3DSimpleSurface1.TabIndex = 0;
      this.d3DSimpleSurface1.UseDefaultLighting = true;
      this.d3DSimpleSurface1.VertexProcessingFlag = Microsoft.DirectX.Direct3D.CreateFlags.SoftwareVertexProcessing;
      // 
      // DataDisplayControl
      // 
      this.Controls.Add(this.d3DSimpleSurface1);
      this.Name = "DataDisplayControl";
      this.ResumeLayout(false);

    }

    #endregion

  }
}
