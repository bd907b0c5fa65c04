// Stand-in for RC.D3DControls (the Direct3D host control library) and RC.UICommonSetting:
// D3DSimpleSurface is a plain UserControl owning a stand-in Device (which draws nothing and records the frame);
// the shared VenderingEngine raises each started surface's frame events, from RenderAll() and from a 50 ms
// Windows Forms timer; Camera holds the designer settings;
// Util holds the shared lock, the design-mode test, error logging and SetViewPort.
// Written from how src/ calls these types.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using RC.D3DControls.Components;

namespace RC.D3DControls
{
    public delegate void DXSurface_RenderHandler(D3DSimpleSurface source);

    public delegate void DXSurface_SceneUpdateHandler(D3DSimpleSurface source, int elapsedTime);

    public static class Util
    {
        private static readonly object accessLock = new object();

        /// <summary>Lock shared by the host code and the render engine (RenderAll holds it while it renders).</summary>
        public static object AccessLock { get { return accessLock; } }

        /// <summary>True only inside a forms designer; false at run time.</summary>
        public static bool IsDesignMode
        {
            get { return LicenseManager.UsageMode == LicenseUsageMode.Designtime; }
        }

        public static void LogError(string message)
        {
            Console.Error.WriteLine(message);
        }

        /// <summary>Sets device.Viewport to rect, depth range 0..1.</summary>
        public static void SetViewPort(Device device, Rectangle rect)
        {
            Viewport v = new Viewport();
            v.X = rect.X;
            v.Y = rect.Y;
            v.Width = rect.Width;
            v.Height = rect.Height;
            v.MinZ = 0f;
            v.MaxZ = 1f;
            device.Viewport = v;
        }
    }

    /// <summary>
    /// Renders every started surface. RenderAll() runs one frame on each surface that is started, not suspended
    /// and not disposed; a Windows Forms timer (started by the first D3DSimpleSurface.Start()) calls it every
    /// 50 ms so a running program keeps drawing.
    /// </summary>
    public class VenderingEngine
    {
        private readonly List<D3DSimpleSurface> surfaces = new List<D3DSimpleSurface>();
        private System.Windows.Forms.Timer timer;

        [ThreadStatic]
        private static bool rendering;

        public void RenderAll()
        {
            // A paint raised while a frame is being drawn must not start another frame on the same thread.
            if (rendering)
                return;
            bool locked = false;
            rendering = true;
            try
            {
                // A bounded wait: a thread that holds the lock while it invokes onto this thread must not deadlock;
                // the frame is skipped instead.
                Monitor.TryEnter(Util.AccessLock, 100, ref locked);
                if (!locked)
                    return;
                D3DSimpleSurface[] started;
                lock (surfaces) { started = surfaces.ToArray(); }
                foreach (D3DSimpleSurface surface in started)
                {
                    if (!surface.SuspendRender && !surface.IsDisposed)
                        surface.RenderFrame();
                }
            }
            finally
            {
                if (locked)
                    Monitor.Exit(Util.AccessLock);
                rendering = false;
            }
        }

        internal void Register(D3DSimpleSurface surface)
        {
            lock (surfaces)
            {
                if (!surfaces.Contains(surface))
                    surfaces.Add(surface);
            }
            if (timer == null)
            {
                timer = new System.Windows.Forms.Timer();
                timer.Tick += Timer_Tick;
            }
            timer.Interval = 50;
            timer.Enabled = true;
        }

        internal void Unregister(D3DSimpleSurface surface)
        {
            int left;
            lock (surfaces)
            {
                surfaces.Remove(surface);
                left = surfaces.Count;
            }
            if (left == 0 && timer != null)
                timer.Enabled = false;
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            try
            {
                RenderAll();
            }
            catch (Exception ex)
            {
                Util.LogError("RenderAll: " + ex.Message);
            }
        }
    }

    /// <summary>
    /// The Direct3D host control. Start() creates its Device (viewport = client size) and registers it with the
    /// engine. Each frame: device.ClearRecord(), viewport reset to the client area, OnSceneUpdateReady,
    /// OnBeginRender, OnRender, with the device current (Device.Current) while they run.
    /// </summary>
    public class D3DSimpleSurface : UserControl
    {
        private static readonly VenderingEngine engine = new VenderingEngine();
        private Device device;
        private readonly Stopwatch frameClock = new Stopwatch();

        public D3DSimpleSurface()
        {
            BackBufferFormat = Format.Unknown;
            DepthStencilFormat = DepthFormat.Unknown;
            MultiSample = MultiSampleType.None;
            SetViewProjTransformsAutomatically = true;
            UseDefaultLighting = true;
            VertexProcessingFlag = CreateFlags.SoftwareVertexProcessing;
        }

        public static VenderingEngine VenderingEngine { get { return engine; } }

        public event DXSurface_RenderHandler OnBeginRender;
        public event DXSurface_RenderHandler OnRender;
        public event DXSurface_SceneUpdateHandler OnSceneUpdateReady;

        /// <summary>Null until Start().</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Device D3DDevice { get { return device; } }

        public bool SuspendRender { get; set; }
        public bool PresentIntervalImmediate { get; set; }
        public Camera ActiveCamera { get; set; }
        public Format BackBufferFormat { get; set; }
        public DepthFormat DepthStencilFormat { get; set; }
        public MultiSampleType MultiSample { get; set; }
        public bool OnRenderRaiseEventOnly { get; set; }
        public bool SetViewProjTransformsAutomatically { get; set; }
        public bool UseDefaultLighting { get; set; }
        public CreateFlags VertexProcessingFlag { get; set; }

        public bool Start()
        {
            if (device == null || device.Disposed)
                device = new Device();
            SetViewportToClient();
            device.RenderState.Lighting = UseDefaultLighting;
            frameClock.Restart();
            engine.Register(this);
            return true;
        }

        /// <summary>Called after a resize: the viewport follows the new client size.</summary>
        public void ConfigSwapChain()
        {
            if (device != null)
                SetViewportToClient();
        }

        /// <summary>One frame (the engine calls this; it does not check SuspendRender).</summary>
        internal void RenderFrame()
        {
            if (device == null || device.Disposed)
                return;
            device.ClearRecord();
            SetViewportToClient();

            int elapsed = (int)frameClock.ElapsedMilliseconds;
            frameClock.Restart();
            Device.Current = device;
            try
            {
                DXSurface_SceneUpdateHandler update = OnSceneUpdateReady;
                if (update != null)
                    update(this, elapsed);

                DXSurface_RenderHandler begin = OnBeginRender;
                if (begin != null)
                    begin(this);

                DXSurface_RenderHandler render = OnRender;
                if (render != null)
                    render(this);
            }
            finally
            {
                Device.Current = null;
            }
        }

        private void SetViewportToClient()
        {
            Size size = ClientSize;
            Util.SetViewPort(device, new Rectangle(0, 0, size.Width, size.Height));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                engine.Unregister(this);
                if (device != null)
                    device.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}

namespace RC.D3DControls.Components
{
    /// <summary>
    /// Camera settings as the designer writes them. X/Y/Z are the Position components and TargetX/Y/Z the
    /// Target components. The surface uses none of them: every draw sets its own transforms.
    /// </summary>
    public class Camera : Component
    {
        private Vector3 position;
        private Vector3 target;

        public bool Active { get; set; }
        public float AspectRatio { get; set; }
        public float FarPlane { get; set; }
        public float FieldOfView { get; set; }
        public float Height { get; set; }
        public float NearPlane { get; set; }
        public bool Orthogonal { get; set; }
        public Vector3 UpVector { get; set; }
        public bool UseFieldOfView { get; set; }
        public float Width { get; set; }

        public Vector3 Position { get { return position; } set { position = value; } }
        public Vector3 Target { get { return target; } set { target = value; } }

        public float X { get { return position.X; } set { position.X = value; } }
        public float Y { get { return position.Y; } set { position.Y = value; } }
        public float Z { get { return position.Z; } set { position.Z = value; } }

        public float TargetX { get { return target.X; } set { target.X = value; } }
        public float TargetY { get { return target.Y; } set { target.Y = value; } }
        public float TargetZ { get { return target.Z; } set { target.Z = value; } }
    }
}

namespace RC.UICommonSetting
{
    // src/ only names this namespace in using lines; C# needs a type in it for those to compile.
    internal static class NamespaceMarker
    {
    }
}
