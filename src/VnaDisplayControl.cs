using System.Drawing;
using System.Windows.Forms;
using AC_MiddleTierPublic;

namespace BelveBex
{
    /// <summary>
    /// The display a host puts on its form: the channels, tiled by the channel layout. The last one
    /// created is the global instance that the channels report to.
    /// </summary>
    public class VnaDisplayControl : UserControl, IVanSystemController
    {
        private static VnaDisplayControl globalInstance;

        private readonly Panel channelPanel = new Panel();
        private readonly ChannelTiler channelTiler = new ChannelTiler(MTEnum.RENROTIXModel.NA_ONLY);
        private readonly ChannelCollection channelCollection;
        private MTEnum.ChannelSubChannelLayoutEnum channelLayout = MTEnum.ChannelSubChannelLayoutEnum.ONE;
        private bool isChannelMax = false;

        public VnaDisplayControl()
        {
            globalInstance = this;
            channelPanel.Dock = DockStyle.Fill;
            channelPanel.BackColor = Color.Black;
            Controls.Add(channelPanel);

            channelTiler.CreateChannels<ChannelControl>(channelPanel);
            channelCollection = new ChannelCollection(channelTiler.UserControlCollection);
            MTEnum.ChannelEnum id = MTEnum.ChannelEnum.Ch1;
            foreach (ChannelControl channel in channelTiler.UserControlCollection)
            {
                channel.ChannelCollection = channelCollection;
                channel.ChannelId = id++;
            }
            channelPanel.Resize += (s, e) => Tile();
        }

        internal static VnaDisplayControl GetGlobalInstance()
        {
            return globalInstance;
        }

        public IChannelCollection ChannelCollection
        {
            get { return channelCollection; }
        }

        public MTEnum.ChannelSubChannelLayoutEnum ChannelLayout
        {
            get { return channelLayout; }
            set
            {
                channelLayout = value;
                Tile();
            }
        }

        public bool IsChannelMax
        {
            get { return isChannelMax; }
        }

        /// <summary>
        /// Toggles between the active channel filling the display and the normal layout.
        /// </summary>
        public void ChannelMax()
        {
            isChannelMax = !isChannelMax;
            if (isChannelMax)
                channelTiler.ChannelFormater.ChannelMax();
            else
                channelTiler.ChannelFormater.ChannelNormal();
            Tile();
        }

        /// <summary>
        /// A maximised channel is put into every cell of the grid, so it is tiled one by one to fill
        /// the display.
        /// </summary>
        private void Tile()
        {
            channelTiler.Tile(isChannelMax ? MTEnum.ChannelSubChannelLayoutEnum.ONE : channelLayout);
        }

        /// <summary>
        /// While a channel is maximised, the newly active one takes its place.
        /// </summary>
        public void OnActiveChannelChanged(IChannel channel)
        {
            if (isChannelMax)
                Tile();
        }

        public Color BackgroundColor
        {
            get { return channelPanel.BackColor; }
            set { channelPanel.BackColor = value; }
        }
    }
}
