using System.Drawing;
using System.Windows.Forms;

namespace BelveBex
{
    /// <summary>
    /// The top frame edge of a channel; with the title on it shows the channel title on the left
    /// and the sweep time on the right.
    /// </summary>
    internal class TopEdge : Control
    {
        private string channelTitle;
        private string swpTime;
        private bool isChannelTitleOn;

        public TopEdge()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
        }

        public string ChannelTitle
        {
            get { return channelTitle; }
            set { channelTitle = value; Invalidate(); }
        }

        public string SwpTime
        {
            get { return swpTime; }
            set { swpTime = value; Invalidate(); }
        }

        public bool IsChannelTitleOn
        {
            get { return isChannelTitleOn; }
            set { isChannelTitleOn = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (!isChannelTitleOn)
                return;
            TextRenderer.DrawText(e.Graphics, channelTitle, Font, ClientRectangle, ForeColor,
                TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
            TextRenderer.DrawText(e.Graphics, swpTime, Font, ClientRectangle, ForeColor,
                TextFormatFlags.Right | TextFormatFlags.VerticalCenter);
        }
    }
}
