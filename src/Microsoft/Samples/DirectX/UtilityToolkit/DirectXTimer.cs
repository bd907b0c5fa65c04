using System;

/// <summary>
/// Operations one timer routine can be asked to perform. This enum sits in the global namespace,
/// outside the toolkit namespace below.
/// </summary>
public enum DirectXTimer
{
    /// <summary>
    /// Resets the timer.
    /// </summary>
    Reset,

    /// <summary>
    /// Starts the timer.
    /// </summary>
    Start,

    /// <summary>
    /// Stops the timer.
    /// </summary>
    Stop,

    /// <summary>
    /// Advances the timer by 0.1 seconds.
    /// </summary>
    Advance,

    /// <summary>
    /// Get the absolute system time.
    /// </summary>
    GetAbsoluteTime,

    /// <summary>
    /// Gets the current time.
    /// </summary>
    GetApplicationTime,

    /// <summary>
    /// Gets the time that elapsed between 
    /// QueryApplicationTime() calls.
    /// </summary>
    GetElapsedTime,
} // end enum DirectXTimer

namespace Microsoft.Samples.DirectX.UtilityToolkit
{
    #region Callbacks

    /// <summary>
    /// NoFurtherProcessing is passed by ref, so a handler can set it and the caller sees the
    /// change.
    /// </summary>
    public delegate IntPtr WndProcCallback(IntPtr hWnd, NativeMethods.WindowMessage msg, IntPtr wParam,
                        IntPtr lParam, ref bool NoFurtherProcessing);

    public delegate void TimerCallback(uint eventId);
    public delegate void DeviceEventHandler(object sender, DeviceEventArgs e);
    /// <summary>
    /// Both per-frame hooks get total time as a double and elapsed time as a float.
    /// </summary>
    public interface IFrameworkCallback
    {
        void OnFrameMove(Microsoft.DirectX.Direct3D.Device device, double totalTime, float elapsedTime);
        void OnFrameRender(Microsoft.DirectX.Direct3D.Device device, double totalTime, float elapsedTime);
    }
    #endregion

    public enum ControlType
    {
        StaticText = 0,
        Button,
        CheckBox,
        RadioButton,
        ComboBox,
        Slider,
        ListBox,
        EditBox,
        Scrollbar
    }
    /// <summary>
    /// LastState equals 6, the number of states before it, so it can size per-state arrays.
    /// </summary>
    public enum ControlState
    {
        Normal = 0,
        Disabled,
        Hidden,
        Focus,
        MouseOver,
        Pressed,
        LastState
    }

    /// <summary>
    /// IgnoreInput is 0, so an unset MatchType ignores input.
    /// </summary>
    public enum MatchType
    {
        IgnoreInput = 0,
        PreserveInput,
        ClosestToInput,
    }

    public enum ListBoxStyle
    {
        SingleSelection = 0,
        Multiselection,
    }

    /// <summary>
    /// One bit per button, plus Wheel. Combine them with | and test with &amp;. The byte base
    /// leaves room for eight bits.
    /// </summary>
    [FlagsAttribute]
    public enum MouseButtonMask : byte
    {
        None = 0,
        Left = 0x01,
        Middle = 0x02,
        Right = 0x04,
        Wheel = 0x08,
    }
    
    /// <summary>
    /// Pairs one depth-stencil format with one multisample type.
    /// </summary>
    public struct EnumDepthStencilMultisampleConflict
    {
        public Microsoft.DirectX.Direct3D.DepthFormat DepthStencilFormat;
        public Microsoft.DirectX.Direct3D.MultiSampleType MultisampleType;
    }

    /// <summary>
    /// Mutable struct: changing Countdown or IsEnabled on a copy leaves the stored timer unchanged,
    /// so the copy must be written back.
    /// </summary>
    public struct TimerData
    {
        /// <summary>
        /// Callback for this timer.
        /// </summary>
        public TimerCallback callback;

        /// <summary>
        /// The timeout value in seconds.
        /// </summary>
        public float TimeoutInSecs;

        /// <summary>
        /// Countdown value in seconds.  
        /// Timer is disabled if it reachs 0.
        /// </summary>
        public float Countdown;

        /// <summary>
        /// Flag indicating if this timer is enabled.
        /// </summary>
        public bool IsEnabled;
    } // end struct TimerData

    /// <summary>
    /// Value type: setting IsItemVisible or ItemRect on a copy does not update the stored item.
    /// </summary>
    public struct ComboBoxItem
    {
        public string ItemText;
        public object ItemData;
        public System.Drawing.Rectangle ItemRect; // runtime

        public bool IsItemVisible;
    } // end struct ComboBoxItem

    /// <summary>
    /// Value type: setting IsItemSelected on a copy does not update the stored item.
    /// </summary>
    public struct ListBoxItem
    {
        public string ItemText;
        public object ItemData;
        public System.Drawing.Rectangle ItemRect; // runtime

        public bool IsItemSelected;
    } // end struct ListBoxItem

    /// <summary>
    /// Pairs an Element with its control type and element index.
    /// </summary>
    public struct ElementHolder
    {
        public ControlType ControlType;
        public uint ElementIndex;
        public Element Element;
    } // end struct ElementHolder

    /// <summary>
    /// Records the source and creation parameters of a texture, size through resource type.
    /// </summary>
    internal struct CachedTexture
    {
        public string Source;
        public int Width;
        public int Height;
        public int Depth;
        public int MipLevels;
        public Microsoft.DirectX.Direct3D.Usage Usage;
        public Microsoft.DirectX.Direct3D.Format Format;
        public Microsoft.DirectX.Direct3D.Pool Pool;
        public Microsoft.DirectX.Direct3D.ResourceType Type;
    } // end struct CachedTexture

    /// <summary>
    /// Records an effect's source together with the shader flags used.
    /// </summary>
    internal struct CachedEffect
    {
        public string Source;
        public Microsoft.DirectX.Direct3D.ShaderFlags Flags;
    } // end struct CachedEffect

    /// <summary>
    /// Keys take values 0 to 7, and MaxKeys is 8, their count, so it can size a per-key array.
    /// Unknown is 0xFF, outside that range.
    /// </summary>
    public enum CameraKeys : byte
    {
        /// <summary>
        /// Strafe to left
        /// </summary>
        StrafeLeft = 0,

        /// <summary>
        /// Strafe to right
        /// </summary>
        StrafeRight,

        /// <summary>
        /// Move forward
        /// </summary>
        MoveForward,

        /// <summary>
        /// Move backward
        /// </summary>
        MoveBackward,

        /// <summary>
        /// Move Up
        /// </summary>
        MoveUp,

        /// <summary>
        /// Move Down
        /// </summary>
        MoveDown,

        /// <summary>
        /// Reset zoom
        /// </summary>
        Reset,

        /// <summary>
        /// Control down
        /// </summary>
        ControlDown,

        /// <summary>
        /// Maximum number of defined keys
        /// </summary>
        MaxKeys,

        /// <summary>
        /// Unknown key - mokes camera ignore input
        /// </summary>
        Unknown = 0xFF,
    } // end enum CameraKeys
}
