using System.Windows.Forms;

namespace BelveBex
{
    /// <summary>
    /// The left frame edge of a channel.
    /// </summary>
    internal class LeftEdge : Control
    {
        public string ChannelTitle { get; set; }
        public bool IsChannelTitleOn { get; set; }
    }
}
