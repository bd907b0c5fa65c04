/*
 * Checks that the six-left-big layout tiles a panel's channel controls as two side by side on top
 * and one spanning the full width below, with exactly three left visible.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using AC_MiddleTierPublic;
using Xunit;

namespace BelveBex.Tests
{
    public class ChannelTilerTests
    {
        [Fact]
        public void SixLeftBigPutsTwoChannelsOverOneFullWidthChannel()
        {
            Ui.Run(() =>
            {
                var panel = new Panel();
                using (Form form = Ui.Show(panel))
                {
                    var tiler = new ChannelTiler(MTEnum.RENROTIXModel.NA_ONLY);
                    tiler.CreateChannels<UserControl>(panel);
                    tiler.Tile(MTEnum.ChannelSubChannelLayoutEnum.SIX_LEFT_BIG);
                    var controls = tiler.UserControlCollection;
                    // The expected bounds imply an 800 by 600 panel: two 400-pixel halves of
                    // height 300 on top, and the third control across the whole width from y 300.
                    Assert.Equal(new Rectangle(0, 0, 400, 300), controls[0].Bounds);
                    Assert.Equal(new Rectangle(400, 0, 400, 300), controls[1].Bounds);
                    Assert.Equal(new Rectangle(0, 300, 800, 300), controls[2].Bounds);
                    Assert.Equal(3, controls.Count(c => c.Visible));
                }
            });
        }
    }
}
