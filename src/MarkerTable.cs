/*
 * Hosts the marker readout beside a right-docked scroll bar and passes on the marker table and
 * channel collection set on it. The readout draws placeholder rows until both are set.
 */
using System;
using System.Windows.Forms;
using RC.D3DControls;
using RC.UICommonSetting;
using AC_MiddleTierPublic;

namespace BelveBex
{
    public partial class MarkerTable : UserControl
    {
        IChannelCollection channelCollection;
        IMarkerTable markerTable;

        public IMarkerTable MkrTable
        {
            get { return markerTable; }
            set { markerTable = value; dataDisplayControl1.MarkerTable = value;}
        }

        public IChannelCollection ChannelCollection
        {
            get { return channelCollection; }
            set { channelCollection = value; dataDisplayControl1.ChannelCollection = value; }
        }


        /// <summary>
        /// Constructor.
        /// </summary>
        public MarkerTable()
        {
            InitializeComponent();
            this.Load += new EventHandler(MarkerTable_Load);
        }

        private void MarkerTable_Load(object sender, EventArgs e)
        {
            // Range at load is 0 to 3327; the readout later resets Maximum on each render.
            vScrollBar1.Maximum = 13 * 4 * 64 - 1;           
            vScrollBar1.Minimum = 0;           
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Lets the left-docked readout fill the width that the scroll bar leaves free.
            dataDisplayControl1.Width = this.Width - vScrollBar1.Width;
        }
    }
}
