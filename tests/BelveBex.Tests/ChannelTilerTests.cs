using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using AC_MiddleTierPublic;
using Xunit;

namespace BelveBex.Tests
{
    public class ChannelTilerTests
    {
        private static void WithTiler(System.Action<ChannelTiler> test)
        {
            Ui.Run(() =>
            {
                var panel = new Panel();
                using (Form form = Ui.Show(panel))
                {
                    var tiler = new ChannelTiler(MTEnum.RENROTIXModel.NA_ONLY);
                    tiler.CreateChannels<UserControl>(panel);
                    test(tiler);
                }
            });
        }

        [Fact]
        public void GridLayoutFillsCellsRowByRowAndHidesTheRest()
        {
            WithTiler(tiler =>
            {
                tiler.Tile(MTEnum.ChannelSubChannelLayoutEnum.FIFTEEN);
                var controls = tiler.UserControlCollection;
                Assert.Equal(new Rectangle(0, 0, 266, 200), controls[0].Bounds);
                Assert.Equal(new Rectangle(266, 0, 266, 200), controls[1].Bounds);
                Assert.Equal(new Rectangle(532, 400, 266, 200), controls[8].Bounds);
                Assert.Equal(9, controls.Count(c => c.Visible));

                tiler.Tile(MTEnum.ChannelSubChannelLayoutEnum.TWO);
                Assert.Equal(new Rectangle(400, 0, 400, 600), controls[1].Bounds);
                Assert.Equal(2, controls.Count(c => c.Visible));
            });
        }

        [Fact]
        public void SixLeftBigPutsTwoChannelsOverOneFullWidthChannel()
        {
            WithTiler(tiler =>
            {
                tiler.Tile(MTEnum.ChannelSubChannelLayoutEnum.SIX_LEFT_BIG);
                var controls = tiler.UserControlCollection;
                Assert.Equal(new Rectangle(0, 0, 400, 300), controls[0].Bounds);
                Assert.Equal(new Rectangle(400, 0, 400, 300), controls[1].Bounds);
                Assert.Equal(new Rectangle(0, 300, 800, 300), controls[2].Bounds);
                Assert.Equal(3, controls.Count(c => c.Visible));
            });
        }
    }
}
