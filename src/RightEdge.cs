using System.Windows.Forms;

namespace BelveBex
{
    /// <summary>
    /// The right frame edge of a channel.
    /// </summary>
    internal class RightEdge : Control
    {
        public string ChannelTitle { get; set; }
        public bool IsChannelTitleOn { get; set; }
    }
}
