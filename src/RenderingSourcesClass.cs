/*
 * Wraps another IRenderingSources and passes the device, trace-update events and the flyby marker
 * string through to it, but supplies its own CoordinateHelper as RectCalculator. A trace can then
 * share a device while using its own layout. hostControl reads and writes the helper's control.
 */
using System.Windows.Forms;
using Microsoft.DirectX.Direct3D;

namespace BelveBex
{
	internal class RenderingSourcesClass : IRenderingSources
	{
		private CoordinateHelper helper;
		private IRenderingSources rc;
		/// <summary>
		/// Reuses the wrapped source's helper object, so HostControl changes made through either
		/// wrapper affect both.
		/// </summary>
		internal RenderingSourcesClass(IRenderingSources rc)
		{
			this.rc = rc;
			this.helper = rc.RectCalculator;
		}
		internal RenderingSourcesClass(CoordinateHelper newHelper, IRenderingSources rc)
		{
			this.rc = rc;
			this.helper = newHelper;
		}
		#region IRenderingSources interface implementation
		public Control hostControl
		{
			get
			{
				return helper.HostControl;
			}
			set
			{
				helper.HostControl = value;
			}
		}
		public Device D3dDevice
		{
			get
			{
				return rc.D3dDevice;
			}
		}

		public CoordinateHelper RectCalculator
		{
			get{ return helper; }
		}
		#endregion

		#region IEventResponder Members

		public void OnTraceGraphicUpdated(Trace trace)
		{
			rc.OnTraceGraphicUpdated(trace);
		}

		/// <summary>
		/// Replaces the wrapped source and points the helper at the new source's control.
		/// </summary>
		public void UpdateResource(IRenderingSources rc)
		{
			this.rc = rc;
			helper.HostControl = rc.hostControl;
		}

    	#endregion

        public string FlybyMarkerString
        {
            get
            {
                return rc.FlybyMarkerString;
            }
            set
            {
                rc.FlybyMarkerString = value;
            }
        }
	}
}
