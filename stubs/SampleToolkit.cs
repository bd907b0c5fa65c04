// Stand-in for the DirectX SDK sample framework (Microsoft.Samples.DirectX.UtilityToolkit): only the three
// types that src/Microsoft/Samples/DirectX/UtilityToolkit/DirectXTimer.cs names but does not define.
// That file uses them only as type names (a delegate parameter, an event-args type, a struct field), so they are empty holders.
using System;

namespace Microsoft.Samples.DirectX.UtilityToolkit
{
    public class NativeMethods
    {
        /// <summary>Window message id (used only as a parameter type of WndProcCallback).</summary>
        public enum WindowMessage : uint
        {
            Null = 0
        }
    }

    public class DeviceEventArgs : EventArgs
    {
        public DeviceEventArgs()
        {
        }

        public DeviceEventArgs(Microsoft.DirectX.Direct3D.Device device)
        {
            Device = device;
        }

        public Microsoft.DirectX.Direct3D.Device Device { get; private set; }
    }

    /// <summary>A UI element description (used only as a field type of ElementHolder).</summary>
    public class Element
    {
    }
}
