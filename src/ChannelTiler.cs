/*
 * Lays out a panel's child controls as grids of channels, taking each grid's row and column counts
 * from a table keyed by layout value. ChannelTiler creates the controls and passes each Tile
 * request to a formatter. Each formatter first hides the controls recorded in lastUserControls,
 * then splits the HostPanel client area by integer division and calls RePositionChannels. That
 * method walks the cells row by row, takes controls from UserControlCollection in order through a
 * shared ref index, and records each placed control. Four layouts are built from two grids placed
 * side by side or stacked; every other layout uses the replaceable ChannelFormater. CreateChannels
 * must run before Tile or AddChannels, since both rely on HostPanel and the created controls.
 */
using System;
using System.Collections.Generic;
using AC_MiddleTierPublic;

namespace BelveBex
{
    /// <summary>
    /// Formatting Channel
    /// </summary>
    public class ChannelTiler : ChannelTilerBase
    {
        #region utilities
        /// <summary>
        /// Formatter that Tile uses for every layout except the four SIX_*_BIG ones; it starts as a
        /// StandardFormat and can be replaced through ChannelFormater.
        /// </summary>
        private ChannelFormator channelFormater;

        public ChannelFormator ChannelFormater
        {
            get { return channelFormater; }
            set { channelFormater = value; }
        }

        /// <summary>
        /// Lookup from layout value to a grid's Row and Col counts, filled once in the constructor.
        /// Tile sends the four SIX_*_BIG layouts to dedicated formatters that look up only ONE, TWO
        /// and THREE, so the (1,1) entries for those layouts are not read by the formatters in this
        /// class.
        /// </summary>
        class ChannelHelper
        {
            Dictionary<MTEnum.ChannelSubChannelLayoutEnum, RowColClass> layoutList = new Dictionary<MTEnum.ChannelSubChannelLayoutEnum, RowColClass>();
            public ChannelHelper()
            {
                layoutList.Add(MTEnum.ChannelSubChannelLayoutEnum.ONE, new RowColClass(1, 1));
                layoutList.Add(MTEnum.ChannelSubChannelLayoutEnum.TWO, new RowColClass(1, 2));
                layoutList.Add(MTEnum.ChannelSubChannelLayoutEnum.THREE, new RowColClass(2, 1));
                layoutList.Add(MTEnum.ChannelSubChannelLayoutEnum.FOUR, new RowColClass(1, 3));
                layoutList.Add(MTEnum.ChannelSubChannelLayoutEnum.FIVE, new RowColClass(3, 1));
                layoutList.Add(MTEnum.ChannelSubChannelLayoutEnum.SIX_LEFT_BIG, new RowColClass(1, 1));
                layoutList.Add(MTEnum.ChannelSubChannelLayoutEnum.SIX_RIGHT_BIG, new RowColClass(1, 1));
                layoutList.Add(MTEnum.ChannelSubChannelLayoutEnum.SIX_TOP_BIG, new RowColClass(1, 1));
                layoutList.Add(MTEnum.ChannelSubChannelLayoutEnum.SIX_BOTTOM_BIG, new RowColClass(1, 1));
                layoutList.Add(MTEnum.ChannelSubChannelLayoutEnum.SIX_LEFT_2BY4_RIGHT, new RowColClass(1, 4));
                layoutList.Add(MTEnum.ChannelSubChannelLayoutEnum.SIX_RIGHT_4BY2_LEFT, new RowColClass(4, 1));
                layoutList.Add(MTEnum.ChannelSubChannelLayoutEnum.EIGHT, new RowColClass(2, 2));
                layoutList.Add(MTEnum.ChannelSubChannelLayoutEnum.NINE, new RowColClass(2, 3));
                layoutList.Add(MTEnum.ChannelSubChannelLayoutEnum.ELEVEN, new RowColClass(3, 2));
                layoutList.Add(MTEnum.ChannelSubChannelLayoutEnum.THIRTEEN, new RowColClass(2, 4));
                layoutList.Add(MTEnum.ChannelSubChannelLayoutEnum.FOURTEEN, new RowColClass(4, 2));
                layoutList.Add(MTEnum.ChannelSubChannelLayoutEnum.FIFTEEN, new RowColClass(3, 3));
                layoutList.Add(MTEnum.ChannelSubChannelLayoutEnum.SIXTEEN, new RowColClass(5, 2));
                layoutList.Add(MTEnum.ChannelSubChannelLayoutEnum.SEVENTEEN, new RowColClass(2, 5));
                layoutList.Add(MTEnum.ChannelSubChannelLayoutEnum.EIGHTEEN, new RowColClass(4, 3));
                layoutList.Add(MTEnum.ChannelSubChannelLayoutEnum.NINETEEN, new RowColClass(3, 4));
                layoutList.Add(MTEnum.ChannelSubChannelLayoutEnum.TWENTY, new RowColClass(4, 4));
            }
            /// <summary>
            /// A layout with no entry makes the Dictionary indexer throw KeyNotFoundException; in
            /// Tile that exception is caught and printed after HideChannels has already hidden the
            /// previous controls.
            /// </summary>
            public RowColClass GetRowCol(MTEnum.ChannelSubChannelLayoutEnum layOut)
            {
                return layoutList[layOut];
            }
        }

        /// <summary>
        /// Base for the placement strategies. Each instance holds a delegate that the four-argument
        /// RePositionChannels overload goes through, so ChannelMax and ChannelNormal change how
        /// later four-argument calls place controls, while direct calls to the six-argument
        /// overload always place one control per cell.
        /// </summary>
        public abstract class ChannelFormator : IDisposable
        {
            /// <summary>
            /// Points at the normal placement until ChannelMax or ChannelNormal swaps it.
            /// </summary>
            RePositionChannelDelegate RePositionChannelDel;

            protected ChannelTiler channelTiler;

            public ChannelFormator(ChannelTiler channelTiler)
            {
                this.channelTiler = channelTiler;
                RePositionChannelDel = new RePositionChannelDelegate(RePositionChannelDelegateBody);
            }

            /// <summary>
            /// Hides every visible control recorded by earlier placements; this method does not
            /// clear lastUserControls, and already hidden controls are skipped.
            /// </summary>
            protected void HideChannels()
            {
                foreach (System.Windows.Forms.Control uc in channelTiler.lastUserControls)
                {
                    if (uc.Visible)
                    {
                        uc.Hide();
                    }
                }
            }


            public abstract void FormatChannels(MTEnum.ChannelSubChannelLayoutEnum layOut);

            /// <summary>
            /// Frees nothing; it only suppresses finalization, so the using blocks in Tile end
            /// without releasing any resource.
            /// </summary>
            public void Dispose()
            {
                GC.SuppressFinalize(this);
            }

            /// <summary>
            /// Goes through the current delegate with zero offsets, so it is the overload
            /// ChannelMax affects; index is passed by ref so a following call continues with the
            /// next unused control.
            /// </summary>
            protected void RePositionChannels(RowColClass rowCol, int cx, int cy, ref int index)
            {
                RePositionChannelDel(rowCol, cx, 0, cy, 0, ref index);
            }
            /// <summary>
            /// Places controls row by row, left to right: the cell at (row, col) gets
            /// UserControlCollection[index] at (cx*col + xOffset, cy*row + yOffset) with size cx by
            /// cy. Example: cx=400, cy=300, offsets 0, Row=Col=2, index 0: controls 0 to 3 land at
            /// (0,0), (400,0), (0,300), (400,300), and index ends at 4.
            /// </summary>
            protected void RePositionChannels(RowColClass rowCol, int cx, int xOffset, int cy, int yOffset, ref int index)
            {
                try
                {
                    int totalCount = rowCol.TotalItems;
                    for (int row = 0; row < rowCol.Row; row++)
                    {
                        for (int col = 0; col < rowCol.Col; col++)
                        {
                            int xStart = cx * col;
                            int yStart = cy * row;

                            // index is not checked against the collection size; if the grid has
                            // more cells than there are created controls, this lookup throws, and
                            // the exception is printed and rethrown.
                            System.Windows.Forms.UserControl uc = channelTiler.UserControlCollection[index];
                            uc.SetBounds(xStart + xOffset, yStart + yOffset, cx, cy);
                            if (!uc.Visible) uc.Show();

                            // Recording the control lets the next HideChannels hide it before a
                            // new layout is drawn.
                            channelTiler.lastUserControls.Add(uc);
                            index++;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                    throw;
                }


            }


            #region Max Normal Display
            /// <summary>
            /// change the channel displaying method to max for active channel
            /// </summary>
            public void ChannelMax()
            {
                // Affects only later four-argument RePositionChannels calls on this formatter
                // instance.
                RePositionChannelDel = new RePositionChannelDelegate(RePositionChannelMaxDelegateBody);
            }
            /// <summary>
            /// change the channel displaying menthod back to normal
            /// </summary>
            public void ChannelNormal()
            {
                // Restores one-control-per-cell placement, the same as the constructor's default.
                RePositionChannelDel = new RePositionChannelDelegate(RePositionChannelNormalDelegateBody);

            }

            /// <summary>
            /// Returns the first ChannelControl whose IsActive is true; if none is active, it
            /// returns the last control visited, and it returns null only for an empty collection.
            /// Every control must be a ChannelControl, or the cast throws InvalidCastException.
            /// </summary>
            System.Windows.Forms.UserControl GetActiveChannel()
            {
                ChannelControl ctrl = null;

                foreach (System.Windows.Forms.UserControl uc in channelTiler.UserControlCollection)
                {
                    ctrl = (ChannelControl)uc;
                    if (ctrl.IsActive)
                        break;
                }
                return ctrl;
            }

            /// <summary>
            /// Gives every cell of the grid to the same active control. Its bounds are set once per
            /// cell, so they end as those of the last cell, and the control is added to
            /// lastUserControls once per cell. index still advances by Row*Col, so a following call
            /// starts after those cells. A null active control makes SetBounds throw, which is
            /// printed and rethrown.
            /// </summary>
            protected void RePositionMaxChannel(RowColClass rowCol, int cx, int xOffset, int cy, int yOffset, ref int index)
            {


                try
                {
                    System.Windows.Forms.UserControl active = GetActiveChannel();
                    int totalCount = rowCol.TotalItems;
                    for (int row = 0; row < rowCol.Row; row++)
                    {
                        for (int col = 0; col < rowCol.Col; col++)
                        {
                            int xStart = cx * col;
                            int yStart = cy * row;

                            System.Windows.Forms.UserControl uc = active;
                            uc.SetBounds(xStart + xOffset, yStart + yOffset, cx, cy);
                            if (!uc.Visible) uc.Show();

                            channelTiler.lastUserControls.Add(uc);
                            index++;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                    throw;
                }


            }

            #endregion

            #region delegate definitions

            /// <summary>
            /// Default delegate target; forwards unchanged to the one-per-cell placement.
            /// </summary>
            private void RePositionChannelDelegateBody(RowColClass rowCol, int cx, int xOffset, int cy, int yOffset, ref int index)
            {
                RePositionChannels(rowCol, cx, xOffset, cy, yOffset, ref index);
            }

            private void RePositionChannelMaxDelegateBody(RowColClass rowCol, int cx, int xOffset, int cy, int yOffset, ref int index)
            {
                RePositionMaxChannel(rowCol, cx, xOffset, cy, yOffset, ref index);
            }

            private void RePositionChannelNormalDelegateBody(RowColClass rowCol, int cx, int xOffset, int cy, int yOffset, ref int index)
            {
                RePositionChannels(rowCol, cx, xOffset, cy, yOffset, ref index);
            }

            #endregion






        }

        #region one
        /// <summary>
        /// Single-grid formatter for every layout that Tile does not handle as a special case.
        /// </summary>
        class StandardFormat : ChannelFormator
        {
            public StandardFormat(ChannelTiler channelTiler)
                : base(channelTiler)
            {


            }


            /// <summary>
            /// Splits the client area evenly by integer division, so leftover pixels stay unused at
            /// the right and bottom. Example: a 1000 by 600 area with Col=3 and Row=2 gives 333 by
            /// 300 cells and leaves a 1-pixel strip. index starts at 0, so placement always begins
            /// with the first created control.
            /// </summary>
            public override void FormatChannels(MTEnum.ChannelSubChannelLayoutEnum layOut)
            {
                HideChannels();

                RowColClass rowCol = channelTiler.channelHelper.GetRowCol(layOut);

                int cx, cy;
                cx = channelTiler.HostPanel.ClientRectangle.Width / rowCol.Col;
                cy = channelTiler.HostPanel.ClientRectangle.Height / rowCol.Row;
                int index = 0;
                RePositionChannels(rowCol, cx, cy, ref index);
            }
        }
        #endregion

        #region
        /// <summary>
        /// SIX_LEFT_BIG layout: TWO's grid is squeezed into the top half, each row Height/Row/2
        /// tall, and a single full-width cell fills the lower half.
        /// </summary>
        class R2C2C1Formator : ChannelFormator
        {
            public R2C2C1Formator(ChannelTiler channelTiler)
                : base(channelTiler)
            {


            }

            /// <summary>
            /// Example with an 800 by 600 area: ONE yields cx=800 and cy=300 and is placed with
            /// yOffset=300, so the last control gets (0,300) at 800x300. index carries on from the
            /// first grid. Only the first call goes through the delegate.
            /// </summary>
            public override void FormatChannels(MTEnum.ChannelSubChannelLayoutEnum layOut)
            {
                HideChannels();

                int index = 0;
                RowColClass rowCol = channelTiler.channelHelper.GetRowCol(MTEnum.ChannelSubChannelLayoutEnum.TWO);
                int cx = channelTiler.HostPanel.ClientRectangle.Width / rowCol.Col;
                int cy = (channelTiler.HostPanel.ClientRectangle.Height / rowCol.Row) / 2;

                RePositionChannels(rowCol, cx, cy, ref index);

                rowCol = channelTiler.channelHelper.GetRowCol(MTEnum.ChannelSubChannelLayoutEnum.ONE);
                cx = channelTiler.HostPanel.ClientRectangle.Width / rowCol.Col;
                cy = (channelTiler.HostPanel.ClientRectangle.Height / rowCol.Row) / 2;
                RePositionChannels(rowCol, cx, 0, cy, cy, ref index);

            }
        }
        #endregion


        #region
        /// <summary>
        /// SIX_RIGHT_BIG layout: one full-width cell in the top half, then TWO's grid below it.
        /// </summary>
        class R2C1C2Formator : ChannelFormator
        {


            public R2C1C2Formator(ChannelTiler channelTiler)
                : base(channelTiler)
            {


            }

            /// <summary>
            /// Example with 800 by 600: the first control gets (0,0) at 800x300. For the second
            /// grid, cy is recomputed as Height/Row/2 and also used as yOffset, so that grid starts
            /// at 300 only when TWO's Row is 1. Both calls use the six-argument overload, so
            /// ChannelMax does not affect this layout.
            /// </summary>
            public override void FormatChannels(MTEnum.ChannelSubChannelLayoutEnum layOut)
            {
                HideChannels();

                int index = 0;
                RowColClass rowCol = channelTiler.channelHelper.GetRowCol(MTEnum.ChannelSubChannelLayoutEnum.ONE);
                int cx = channelTiler.HostPanel.ClientRectangle.Width / rowCol.Col;
                int cy = (channelTiler.HostPanel.ClientRectangle.Height / rowCol.Row) / 2;

                RePositionChannels(rowCol, cx, 0, cy, 0, ref index);

                rowCol = channelTiler.channelHelper.GetRowCol(MTEnum.ChannelSubChannelLayoutEnum.TWO);
                cx = channelTiler.HostPanel.ClientRectangle.Width / rowCol.Col;
                cy = (channelTiler.HostPanel.ClientRectangle.Height / rowCol.Row) / 2;
                RePositionChannels(rowCol, cx, 0, cy, cy, ref index);

            }
        }
        #endregion

        #region
        /// <summary>
        /// SIX_TOP_BIG layout: THREE's grid fills the left half, each column Width/Col/2 wide, and
        /// one full-height cell fills the right half.
        /// </summary>
        class C2R2R1Formator : ChannelFormator
        {


            public C2R2R1Formator(ChannelTiler channelTiler)
                : base(channelTiler)
            {


            }

            /// <summary>
            /// Example with 800 by 600: ONE gives cx=400 and cy=600 with xOffset=400, so the last
            /// control gets (400,0) at 400x600. xOffset reuses the recomputed cx, which equals the
            /// left block's width only when THREE's Col is 1.
            /// </summary>
            public override void FormatChannels(MTEnum.ChannelSubChannelLayoutEnum layOut)
            {
                HideChannels();

                int index = 0;
                RowColClass rowCol = channelTiler.channelHelper.GetRowCol(MTEnum.ChannelSubChannelLayoutEnum.THREE);
                int cx = channelTiler.HostPanel.ClientRectangle.Width / rowCol.Col / 2;
                int cy = channelTiler.HostPanel.ClientRectangle.Height / rowCol.Row;

                RePositionChannels(rowCol, cx, 0, cy, 0, ref index);

                rowCol = channelTiler.channelHelper.GetRowCol(MTEnum.ChannelSubChannelLayoutEnum.ONE);
                cx = channelTiler.HostPanel.ClientRectangle.Width / rowCol.Col / 2;
                cy = channelTiler.HostPanel.ClientRectangle.Height / rowCol.Row;
                RePositionChannels(rowCol, cx, cx, cy, 0, ref index);

            }
        }
        #endregion

        #region
        /// <summary>
        /// SIX_BOTTOM_BIG layout: one full-height cell in the left half, then THREE's grid on the
        /// right, starting at an xOffset equal to its own cell width.
        /// </summary>
        class C2R1R2Formator : ChannelFormator
        {


            public C2R1R2Formator(ChannelTiler channelTiler)
                : base(channelTiler)
            {


            }

            /// <summary>
            /// Example with 800 by 600: control 0 gets (0,0) at 400x600, and controls from index 1
            /// onward fill THREE's grid.
            /// </summary>
            public override void FormatChannels(MTEnum.ChannelSubChannelLayoutEnum layOut)
            {
                HideChannels();

                int index = 0;
                RowColClass rowCol = channelTiler.channelHelper.GetRowCol(MTEnum.ChannelSubChannelLayoutEnum.ONE);
                int cx = channelTiler.HostPanel.ClientRectangle.Width / rowCol.Col / 2;
                int cy = channelTiler.HostPanel.ClientRectangle.Height / rowCol.Row;

                RePositionChannels(rowCol, cx, 0, cy, 0, ref index);

                rowCol = channelTiler.channelHelper.GetRowCol(MTEnum.ChannelSubChannelLayoutEnum.THREE);
                cx = channelTiler.HostPanel.ClientRectangle.Width / rowCol.Col / 2;
                cy = channelTiler.HostPanel.ClientRectangle.Height / rowCol.Row;
                RePositionChannels(rowCol, cx, cx, cy, 0, ref index);

            }
        }
        #endregion






        #endregion


        /// <summary>
        /// Shared by every formatter through channelTiler.channelHelper.
        /// </summary>
        ChannelHelper channelHelper = new ChannelHelper();

        /// <summary>
        /// Set by the first constructor; the parameterless constructor keeps NA_ONLY.
        /// </summary>
        private MTEnum.RENROTIXModel m_renroTixModel = MTEnum.RENROTIXModel.NA_ONLY;
        #region constructor
        public ChannelTiler(MTEnum.RENROTIXModel renroTixModel)
        {
            m_renroTixModel = renroTixModel;
            channelFormater = new StandardFormat(this);
        }
        public ChannelTiler()
        {
            channelFormater = new StandardFormat(this);
        }
        #endregion

        #region create channels
        /// <summary>
        /// Reads NumberOfChannel, so that value must be set first. Creates that many hidden
        /// controls, named ChannelControl1 up to ChannelControlN, and adds them in the same order
        /// to UserControlCollection and to the panel's Controls. The formatters fill cells in that
        /// order. A count of zero or less creates nothing but still sets HostPanel.
        /// </summary>
        public void CreateChannels<T>(System.Windows.Forms.Panel hostPanel)
            where T : System.Windows.Forms.UserControl, new()
        {


            HostPanel = hostPanel;

            for (int i = 1; i <= NumberOfChannel; i++)
            {
                T uc = new T();
                // The initial location and size are overwritten by SetBounds when the controls are
                // tiled.
                uc.Location = new System.Drawing.Point(53, 61);
                uc.Name = "ChannelControl" + i.ToString();
                uc.Size = new System.Drawing.Size(40, 35);
                uc.TabIndex = 0;

                if (uc.Visible) uc.Hide();

                UserControlCollection.Add(uc);
                HostPanel.Controls.Add(uc);

            };

        }


        #endregion

        /// <summary>
        /// The four SIX_*_BIG layouts each get a fresh formatter disposed by using, so their
        /// delegate is always the normal one and a ChannelMax call on ChannelFormater has no effect
        /// on them. Every other layout goes to the ChannelFormater field, reached through this.
        /// because the case blocks declare locals with the same name.
        /// </summary>
        public void Tile(MTEnum.ChannelSubChannelLayoutEnum layOut)
        {

            try
            {


                switch (layOut)
                {
                    case MTEnum.ChannelSubChannelLayoutEnum.SIX_LEFT_BIG://1R2C2C1 a three channel layout
                        using (ChannelFormator channelFormater = new R2C2C1Formator(this))
                        {
                            channelFormater.FormatChannels(layOut);
                        }

                        break;
                    case MTEnum.ChannelSubChannelLayoutEnum.SIX_RIGHT_BIG: //1R2C1C2 a three channel layout
                        using (ChannelFormator channelFormater = new R2C1C2Formator(this))
                        {
                            channelFormater.FormatChannels(layOut);
                        }

                        break;
                    case MTEnum.ChannelSubChannelLayoutEnum.SIX_TOP_BIG://2R2C1R a three channel layout
                        using (ChannelFormator channelFormater = new C2R2R1Formator(this))
                        {
                            channelFormater.FormatChannels(layOut);
                        }

                        break;
                    case MTEnum.ChannelSubChannelLayoutEnum.SIX_BOTTOM_BIG: //2R1C2R a three channel layout
                        using (ChannelFormator channelFormater = new C2R1R2Formator(this))
                        {
                            channelFormater.FormatChannels(layOut);
                        }

                        break;
                    default:
                        this.channelFormater.FormatChannels(layOut);
                        break;
                }

            }
            catch (Exception ex)
            {
                // The exception is printed and not rethrown, so a failed layout leaves hidden
                // whatever HideChannels already hid and leaves the rest of the placement undone.
                Console.WriteLine(ex.Message);
            }

        }




        #region add channels
        /// <summary>
        /// Appends controls and raises NumberOfChannel, with a total of at most 17. Example:
        /// NumberOfChannel=4 and channelRequested=3 give NextChannelNo=5 and newLimit=8, so
        /// ChannelControl5 to ChannelControl7 are created and NumberOfChannel becomes 7. HostPanel
        /// must already be set by CreateChannels, and the new controls stay hidden until the next
        /// Tile.
        /// </summary>
        public void AddChannels<T>(int channelRequested)
            where T : System.Windows.Forms.UserControl, new()
        {
            if (NumberOfChannel + channelRequested > 17) throw new Exception("Exceed limit of number of channel");

            int NextChannelNo = NumberOfChannel + 1;
            int newLimit = NextChannelNo + channelRequested;

            for (int i = NextChannelNo; i < newLimit; i++)
            {
                T uc = new T();
                uc.Location = new System.Drawing.Point(53, 61);
                uc.Name = "ChannelControl" + i.ToString();
                uc.Size = new System.Drawing.Size(40, 35);
                uc.TabIndex = 0;

                if (uc.Visible) uc.Hide();

                UserControlCollection.Add(uc);
                HostPanel.Controls.Add(uc);
            }

            // Equals NumberOfChannel + channelRequested; a negative request creates no control but
            // still lowers the count, so 4 and -2 give 2.
            NumberOfChannel = newLimit - 1;


        }
        #endregion


    }
}
