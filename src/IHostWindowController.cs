/*
 * Four internal interfaces split what a host window offers. IHostWindowController gives traces the
 * cursor, control, Direct3D device, rectangle helper and readout offsets. IRenderingSources
 * repeats part of that set for rendering, so one class can implement both. The two mouse
 * interfaces differ only in whether the trace is passed in.
 */
using System;
using System.Drawing;

using Microsoft.DirectX.Direct3D;
using System.Windows.Forms;

namespace BelveBex
{
    // to abstract Trace for IChannelController
    internal interface IHostWindowController
    {
        void OnTraceGraphicUpdated(Trace trace); 
        void OnActiveTraceChanged(Trace trace);
        void SetMaxTrace(Trace trace);
        Cursor Cursor { get; set; }
        Control hostControl { get; }
        Device D3dDevice { get; }
        CoordinateHelper RectCalculator { get; }
        /// <summary>
        /// Vertical pixel offset for the readout; the next line holds a separate one for
        /// sub-traces.
        /// </summary>
        Int32 GcReadoutYOffset { get; set; }
        Int32 SubTraceGcReadoutYOffset { get; set; }
    }

    
    // for IRenderingContext
    internal interface IRenderingSources
    {
        Control hostControl { get; }
        Device D3dDevice { get; }
        CoordinateHelper RectCalculator { get; }
        void OnTraceGraphicUpdated(Trace trace);
        String FlybyMarkerString { get; set; }
    }

    // for IWindowMouseHandler
    internal interface IMouseEventHandler
    {
        bool OnMouseUpEvent(Point mousePoint);
        bool OnMouseMoveEvent(Point mousePoint);
        bool OnMouseDownEvent(Point mousePoint);
    }

    // for IStateMouse
    internal interface IWindowEventHandler
    {
        /// <summary>
        /// Same three events as IMouseEventHandler, plus the trace that hosts the event.
        /// </summary>
        bool OnMouseUpEvent(Trace hostTrace, Point mousePoint);
        bool OnMouseMoveEvent(Trace hostTrace, Point mousePoint);
        bool OnMouseDownEvent(Trace hostTrace, Point mousePoint);
    }


}
