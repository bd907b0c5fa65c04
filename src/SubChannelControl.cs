/*
 * Holds the settings of one trace and hosts several sub-channel controls in a WinForms control
 * that arranges them by a layout enum. TraceInfo stores eight string settings and raises OnUpdate
 * on every set. Setting TimeDomain also maps "TBP" or "TLP" to a time-domain mode and raises
 * OnTimeDomainModeChanged first. SubChannelControl builds its docked panel and has the tiler
 * create the sub-controls in it. It then wires each sub-control's click and double-click events to
 * relay them outward and numbers the sub-controls from zero. Resizing the control or changing
 * ChannelLayout re-tiles them, while LayoutUtil and ChannelHelper map each layout to a window
 * count or a row and column pair.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace BelveBex
    {
    /// <summary>
    /// Class: For convenient mapping of layout to rows and columns. 
    /// For example LayoutEnum = SixByTwo will map to row = 6 and col = 2. 
    ///                                             
    /// </summary>
    /// 
    internal static class LayoutUtil
        {
        /// <summary>
        /// Delta is to adjust the number of channels to display in window after considering active/inactive channel
        /// For example NominalLayout = OneByTwo, but if both channel are inactive then Pna just shows 
        /// only one channel. In this case the layout needs to be changed to OneByOne.
        /// This affects all layout except For layout OneByOne and FrequencyResponse.
        /// Basically Pna just moves the trace into the next window by adjusting total window number by Delta.
        /// </summary>
        /// <param name="layout"></param>
        /// <returns></returns>
        public static int LayoutToWinNum(AC_MiddleTierPublic.MTEnum.ChannelSubChannelLayoutEnum layout)
            {
            // Each listed layout maps to a fixed integer, and several layouts share a result. For
            // example one_by_three, three_by_one and the five single-trace layouts
            // (FrequencyResponse through NoTraceDisplay) all return 3, two_by_two returns 4 and
            // three_by_three returns 12.
            switch (layout)
                {
                case AC_MiddleTierPublic.MTEnum.ChannelSubChannelLayoutEnum.one_by_one:
                    return 1;
                case AC_MiddleTierPublic.MTEnum.ChannelSubChannelLayoutEnum.one_by_two:
                    return 2;
                case AC_MiddleTierPublic.MTEnum.ChannelSubChannelLayoutEnum.two_by_one:
                    return 2;
                case AC_MiddleTierPublic.MTEnum.ChannelSubChannelLayoutEnum.one_by_three:
                    return 3;
                case AC_MiddleTierPublic.MTEnum.ChannelSubChannelLayoutEnum.three_by_one:
                    return 3;
                case AC_MiddleTierPublic.MTEnum.ChannelSubChannelLayoutEnum.FrequencyResponse:
                    return 3;
                case AC_MiddleTierPublic.MTEnum.ChannelSubChannelLayoutEnum.JustAfrequencyTavbleTrace:
                    return 3;
                case AC_MiddleTierPublic.MTEnum.ChannelSubChannelLayoutEnum.JustAPolarTrace:
                    return 3;
                case AC_MiddleTierPublic.MTEnum.ChannelSubChannelLayoutEnum.JustASmithTrace:
                    return 3;
                case AC_MiddleTierPublic.MTEnum.ChannelSubChannelLayoutEnum.NoTraceDisplay:
                    return 3;
                case AC_MiddleTierPublic.MTEnum.ChannelSubChannelLayoutEnum.one_by_four:
                    return 4;
                case AC_MiddleTierPublic.MTEnum.ChannelSubChannelLayoutEnum.four_by_one:
                    return 4;
                case AC_MiddleTierPublic.MTEnum.ChannelSubChannelLayoutEnum.two_by_two:
                    return 4;
                case AC_MiddleTierPublic.MTEnum.ChannelSubChannelLayoutEnum.OneColonTwoHorizontal:
                    return 6;
                case AC_MiddleTierPublic.MTEnum.ChannelSubChannelLayoutEnum.OneColonTwoVertical:
                    return 6;
                case AC_MiddleTierPublic.MTEnum.ChannelSubChannelLayoutEnum.TwoColonOneHorizontal:
                    return 8;
                case AC_MiddleTierPublic.MTEnum.ChannelSubChannelLayoutEnum.TwoColonOneVertical:
                    return 8;
                case AC_MiddleTierPublic.MTEnum.ChannelSubChannelLayoutEnum.one_by_five:
                    return 9;
                case AC_MiddleTierPublic.MTEnum.ChannelSubChannelLayoutEnum.two_by_three:
                    return 10;
                case AC_MiddleTierPublic.MTEnum.ChannelSubChannelLayoutEnum.three_by_two:
                    return 10;
                case AC_MiddleTierPublic.MTEnum.ChannelSubChannelLayoutEnum.three_by_three:
                    return 12;
                case AC_MiddleTierPublic.MTEnum.ChannelSubChannelLayoutEnum.four_by_two:
                    return 12;
                case AC_MiddleTierPublic.MTEnum.ChannelSubChannelLayoutEnum.five_by_two:
                    return 16;
                // Any layout value with no case here, such as an integer cast to the enum, throws
                // a plain Exception rather than returning a fallback count, so callers must pass
                // only the listed values or catch it.
                default:
                    throw new Exception("Enum value not found");
                }
            }
        }

    /// <summary>
    /// Declared without an access modifier, so it is internal, and handlers outside this assembly
    /// can only treat the argument as EventArgs.
    /// </summary>
    class TimeDomainArgs : EventArgs
        {
        /// <summary>
        /// Set by TraceInfo from the TimeDomain string just before the event is raised.
        /// </summary>
        public AC_MiddleTierPublic.MTEnum.TDModeEnum TimeDomainMode;
        }

    /// <summary>
    /// Class: Contains all the properties and info about the trace.
    /// 
    /// </summary>
    public class TraceInfo
        {
        /// <summary>
        /// All of these backing fields are null until their property is first set, except
        /// traceView, which starts as "Data", and timeDomain, which starts empty.
        /// </summary>
        private string sparam;
        private string reflection;
        private string graphType;
        private string refLevel;
        private string refPosition;
        private string scaleDivision;
        private string traceView = "Data";
        private string timeDomain ="";


        // Update Event is fired whenever a event is changed (see below).
        public event EventHandler OnUpdate;

        /// <summary>
        /// Raised only by the TimeDomain setter, and always before OnUpdate for the same
        /// assignment.
        /// </summary>
        public event EventHandler OnTimeDomainModeChanged;

        /// <summary>
        /// The null check is needed because invoking an event with no subscribers would throw
        /// NullReferenceException. Handlers run synchronously inside the property setter that
        /// called this.
        /// </summary>
        private void FireUpdateEvent()
            {
            if (OnUpdate != null)
            {
                OnUpdate(this, new EventArgs());
            }
            }

        /// <summary>
        /// Builds a new TimeDomainArgs per call only when someone is subscribed, so the mode
        /// reaches handlers in the event argument rather than through a property read.
        /// </summary>
        private void FireTimeDomainUpdateEvent(AC_MiddleTierPublic.MTEnum.TDModeEnum td)
            {
            if (OnTimeDomainModeChanged != null)
            {
                TimeDomainArgs tdA = new TimeDomainArgs();
                tdA.TimeDomainMode = td;
            OnTimeDomainModeChanged(this, tdA);
            }
        }

        /// <summary>
        /// Each setter stores the value and then raises OnUpdate every time, even when the new
        /// value equals the old one, so repeated identical assignments notify repeatedly.
        /// </summary>
        public string Sparam
            {
            get { return sparam; }
            set { sparam = value; FireUpdateEvent(); }
            }
        public string Reflection
            {
            get { return reflection; }
            set { reflection = value; FireUpdateEvent(); }
            }
        public string GraphType
            {
            get { return graphType; }
            set { graphType = value; FireUpdateEvent(); }
            }
        public string RefLevel
            {
            get { return refLevel; }
            set { refLevel = value; FireUpdateEvent(); }
            }
        public string RefPosition
            {
            get { return refPosition; }
            set { refPosition = value; FireUpdateEvent();}
            }
        public string ScaleDivision
            {
            get { return scaleDivision; }
            set { scaleDivision = value; FireUpdateEvent();}
            }
        public string TraceView
            {
            get { return traceView; }
            set { traceView = value; FireUpdateEvent(); }
            }

        //TD only changes
        public string TimeDomain
            {
            get { return timeDomain; }
            set 
                { 
                // The raw string is stored as given; the mode computed below affects only the
                // event argument, not what the getter returns.
                timeDomain = value;
                AC_MiddleTierPublic.MTEnum.TDModeEnum tdMode;

                // The comparison is case-sensitive and exact, so "TBP" gives Bandpass and "TLP"
                // gives LowPass. Anything else, including "tbp", the empty string or null, falls
                // to default and gives Nothing.
                switch (timeDomain)
                    {
                    case "TBP":
                    tdMode = AC_MiddleTierPublic.MTEnum.TDModeEnum.Bandpass;
                    break;
                    case "TLP":
                    tdMode = AC_MiddleTierPublic.MTEnum.TDModeEnum.LowPass;
                    break;
                    default:
                    tdMode = AC_MiddleTierPublic.MTEnum.TDModeEnum.Nothing;
                    break;
                    }

                // The time-domain event fires before the general update, so OnUpdate handlers run
                // after time-domain handlers have already seen the new mode.
                FireTimeDomainUpdateEvent(tdMode);
                FireUpdateEvent();
                }
            }

        /// <summary>
        /// Joins eight values with single spaces in a fixed order in which ScaleDivision comes
        /// before RefPosition. Null fields concatenate as empty strings, so a fresh instance yields
        /// seven spaces followed by "Data".
        /// </summary>
        public string GetTraceInfo()
            {
            string s = Sparam + " " + Reflection + " " + GraphType + " " + RefLevel + " " +
                ScaleDivision + " " + RefPosition + " " + TimeDomain+ " "+ TraceView;

            return s;
            }
        }


    /// <summary>
    /// Carries which trace an event refers to through a public field rather than a property.
    /// </summary>
    public class TraceEvent : EventArgs
        {
        public AC_MiddleTierPublic.MTEnum.TraceEnum traceId;
        }

    /// <summary>
    /// Carries a reference level as a float through a public field.
    /// </summary>
    public class ReferenceLevelChangedEvent : EventArgs
        {
        public float ReferenceLevel;
        }

    /// <summary>
    /// Carries a reference position as an int through the public field ReferencePostion.
    /// </summary>
    public class ReferencePostionIndicatorChangedEvent:EventArgs
        {
        public int ReferencePostion;
        }

    /// <summary>
    /// Class: Container user-control for a channel. A channel itself
    /// can contain many traces (sub-channels).  
    /// </summary>
    public class SubChannelControl : UserControl
        {
        // Event Channel has been selected in the panel.
        public event EventHandler TraceWindowClick;
        // Event Channel mouse double click
        public event EventHandler TraceWindowDoubleClick;
        /// <summary>
        /// Like the window events, the two annotation events are raised with the originating
        /// sub-control as sender, not this control.
        /// </summary>
        public event EventHandler TraceAnnotationClick;
        public event EventHandler TraceAnnotationDoubleClick;

        /// <summary>
        /// Starts at the enum's default value. Because the ChannelLayout setter returns early on an
        /// equal value, assigning that default first does not tile.
        /// </summary>
        private AC_MiddleTierPublic.MTEnum.ChannelSubChannelLayoutEnum channelLayout;

        /// <summary>
        /// InitializeComponent never assigns this, so Dispose only reaches base.Dispose unless
        /// other code fills it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel panel1;

        /// <summary>
        /// Created by the field initializer, so it exists before the constructor body calls
        /// InitializeMe. It owns the list exposed as SubChannelCollection.
        /// </summary>
        private ChannelTiler channelTiler = new ChannelTiler();
        
        /// <summary>
        /// All sub-channel controls in this channel user control
        /// </summary>
        public List<UserControl> SubChannelCollection
            {
            // Returns the tiler's UserControlCollection, so this control and the tiler work on the
            // same set of sub-controls.
            get { return channelTiler.UserControlCollection; }
            }

        /// <summary>
        /// Constructor
        /// </summary>
        public SubChannelControl()
            {
            try
                {
                // InitializeComponent must run first because InitializeMe hands panel1 to the
                // tiler, and panel1 is null until InitializeComponent creates it.
                this.InitializeComponent();
                this.InitializeMe();
                }
            catch (Exception ex)
                {
                throw ex;
                }
            }

        /// <summary>
        // 1) Tiling Layout
        /// </summary>
        private void InitializeMe()
            {
            try
                {
                // The tiler creates the SingleSubChannelControl instances inside panel1. The loop
                // below then finds them in SubChannelCollection.
                channelTiler.CreateChannels<SingleSubChannelControl>(this.panel1);

                // The Resize subscription re-tiles with the current ChannelLayout whenever the
                // control's size changes.
                base.Resize += new System.EventHandler(this.Channel_Resize);
                int id = 0;

                // The foreach casts every element to SingleSubChannelControl, so any other
                // UserControl type in the collection would throw InvalidCastException here.
                foreach (SingleSubChannelControl subControl in SubChannelCollection)
                    {
                    subControl.TraceWindowClick += new EventHandler(this.subControl_TraceWindowClick);
                    subControl.TraceAnnotationClick += new EventHandler(this.subControl_TraceAnnotationClick);
                    subControl.TraceAnnotationDoubleClick +=new EventHandler(this.subControl_TraceAnnotationDoubleClick);
                    subControl.TraceWindowDoubleClick += new EventHandler(this.subControl_TraceWindowDoubleClick);
                    // Ids follow collection order starting at 0, so the third sub-control gets
                    // SubChannelId 2.
                    subControl.SubChannelId = id;

                    id++;
                    }
                }
            catch (Exception ex)
                {
                throw ex;
                }
            }

        /// <summary>
        /// Tiles the sub-channels according to the given layout.
        /// </summary>
        /// <param name="layOut"></param>
        private void Tile(AC_MiddleTierPublic.MTEnum.ChannelSubChannelLayoutEnum layOut)
            {
            // All tiling goes through here, both from the ChannelLayout setter and from resizing.
            channelTiler.Tile(layOut);
            }

        /// <summary>
        /// Resizing re-tiles even when the layout has not changed, unlike the ChannelLayout setter,
        /// because the tiles must follow the new size.
        /// </summary>
        private void Channel_Resize(Object sender, EventArgs e)
            {
            Tile(this.ChannelLayout);
            }

        /// <summary>
        /// Property: Represent the trace layout. 
        /// Valid layouts are described with respect to rows and colums of the user-control.
        ///  For exampe lets say I define a user-control with (3 rows and 2 columns),
        /// so it can have a max. of 6 sub-windows. Valid layout 
        /// 1) 1 row and 4 columns  (1 x 4)
        /// 2)  2 row and 2 columns (2 x 2)
        /// 3) 3 row and 1 column   (3 x 1)
        /// </summary>
        public AC_MiddleTierPublic.MTEnum.ChannelSubChannelLayoutEnum ChannelLayout
            {
            get { return channelLayout; }
            set
                {
                // Skips re-tiling when the layout is unchanged. Size changes are instead handled
                // by Channel_Resize.
                if (channelLayout == value)
                {
                    return;
                }

                channelLayout = value;

                Tile(value);
                }
            }


        /// <summary>
        /// Event Double clicked on the trace window.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void subControl_TraceWindowDoubleClick(object sender, EventArgs e)
            {
            // The sender passed on is the sub-control that was double-clicked, so subscribers can
            // tell which sub-channel was hit, for example through its SubChannelId.
            FireTraceWindowDoubleClickEvent(sender, e);
            }

        private void FireTraceWindowDoubleClickEvent(object sender, EventArgs e)
            {
            if (this.TraceWindowDoubleClick != null)
                {
                this.TraceWindowDoubleClick(sender, e);
                }
            }

        private void subControl_TraceAnnotationClick(object sender, EventArgs e)
            {
            TraceAnnotationClickEvent(sender, e);
            }

        // Fire Channel Click event
        private void TraceAnnotationClickEvent(object sender, EventArgs e)
            {
            // Checked for null because raising an event with no subscribers would throw.
            if (this.TraceAnnotationClick != null)
                {
                this.TraceAnnotationClick(sender, e);
                }
            }

        private void subControl_TraceAnnotationDoubleClick(object sender, EventArgs e)
            {
            FireTraceAnnotationDoubleClickEvent(sender, e);
            }

        private void FireTraceAnnotationDoubleClickEvent(object sender, EventArgs e)
            {
            if (this.TraceAnnotationDoubleClick != null)
                {
                this.TraceAnnotationDoubleClick(sender, e);
                }
            }

        /// <summary>
        /// Unlike the other relays, the click is forwarded inline without a separate Fire method,
        /// again passing the sub-control as sender.
        /// </summary>
        private void subControl_TraceWindowClick(object sender, EventArgs e)
            {
            if (this.TraceWindowClick != null)
                {
                this.TraceWindowClick(sender, e);
                }
            }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
            {
            // Only managed components are released when disposing is true. base.Dispose still runs
            // in both cases so the UserControl cleans up its own handles and child controls.
            if (disposing && (components != null))
                {
                components.Dispose();
                }
            base.Dispose(disposing);
            }

        /// <summary>
        /// panel1 is docked to fill the control, so it follows every resize, and the sizes set here
        /// are only initial values at 653 by 434.
        /// </summary>
        private void InitializeComponent()
            {
            this.panel1 = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(653, 434);
            this.panel1.TabIndex = 0;
            // 
            // Channel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Name = "Channel";
            this.Size = new System.Drawing.Size(653, 434);
            this.ResumeLayout(false);
            }


        //###########################################################################################
        #region Private class ChannelHelper

        /// <summary>
        /// Row and Columns 
        /// </summary>
        private class ChannelHelper
            {
            /// <summary>
            /// Maps each layout to a grid size. For example two_by_three maps to 5 rows by 2
            /// columns, giving TotalItems 10, the same value LayoutToWinNum returns for that
            /// layout.
            /// </summary>
            private Dictionary<AC_MiddleTierPublic.MTEnum.ChannelSubChannelLayoutEnum, RowColClass> layoutList =
                new Dictionary<AC_MiddleTierPublic.MTEnum.ChannelSubChannelLayoutEnum, RowColClass>();

            /// <summary>
            /// Dictionary.Add throws on a duplicate key, so each layout may appear only once in
            /// this list.
            /// </summary>
            public ChannelHelper()
                {
                layoutList.Add(AC_MiddleTierPublic.MTEnum.ChannelSubChannelLayoutEnum.one_by_one, new RowColClass(1, 1));
                layoutList.Add(AC_MiddleTierPublic.MTEnum.ChannelSubChannelLayoutEnum.one_by_two, new RowColClass(1, 2));
                layoutList.Add(AC_MiddleTierPublic.MTEnum.ChannelSubChannelLayoutEnum.two_by_one, new RowColClass(2, 1));
                layoutList.Add(AC_MiddleTierPublic.MTEnum.ChannelSubChannelLayoutEnum.one_by_three, new RowColClass(1, 3));
                layoutList.Add(AC_MiddleTierPublic.MTEnum.ChannelSubChannelLayoutEnum.three_by_one, new RowColClass(3, 1));
                layoutList.Add(AC_MiddleTierPublic.MTEnum.ChannelSubChannelLayoutEnum.FrequencyResponse, new RowColClass(1, 1));
                layoutList.Add(AC_MiddleTierPublic.MTEnum.ChannelSubChannelLayoutEnum.JustAfrequencyTavbleTrace, new RowColClass(1, 1));
                layoutList.Add(AC_MiddleTierPublic.MTEnum.ChannelSubChannelLayoutEnum.JustAPolarTrace, new RowColClass(1, 1));
                layoutList.Add(AC_MiddleTierPublic.MTEnum.ChannelSubChannelLayoutEnum.JustASmithTrace, new RowColClass(1, 1));
                layoutList.Add(AC_MiddleTierPublic.MTEnum.ChannelSubChannelLayoutEnum.NoTraceDisplay, new RowColClass(1, 1));
                layoutList.Add(AC_MiddleTierPublic.MTEnum.ChannelSubChannelLayoutEnum.one_by_four, new RowColClass(1, 4));
                layoutList.Add(AC_MiddleTierPublic.MTEnum.ChannelSubChannelLayoutEnum.four_by_one, new RowColClass(4, 1));
                layoutList.Add(AC_MiddleTierPublic.MTEnum.ChannelSubChannelLayoutEnum.two_by_two, new RowColClass(2, 2));
                layoutList.Add(AC_MiddleTierPublic.MTEnum.ChannelSubChannelLayoutEnum.OneColonTwoHorizontal, new RowColClass(2, 3));
                layoutList.Add(AC_MiddleTierPublic.MTEnum.ChannelSubChannelLayoutEnum.OneColonTwoVertical, new RowColClass(3, 2));
                layoutList.Add(AC_MiddleTierPublic.MTEnum.ChannelSubChannelLayoutEnum.TwoColonOneHorizontal, new RowColClass(2, 4));
                layoutList.Add(AC_MiddleTierPublic.MTEnum.ChannelSubChannelLayoutEnum.TwoColonOneVertical, new RowColClass(4, 2));
                layoutList.Add(AC_MiddleTierPublic.MTEnum.ChannelSubChannelLayoutEnum.one_by_five, new RowColClass(3, 3));
                layoutList.Add(AC_MiddleTierPublic.MTEnum.ChannelSubChannelLayoutEnum.two_by_three, new RowColClass(5, 2));
                layoutList.Add(AC_MiddleTierPublic.MTEnum.ChannelSubChannelLayoutEnum.three_by_two, new RowColClass(2, 5));
                layoutList.Add(AC_MiddleTierPublic.MTEnum.ChannelSubChannelLayoutEnum.three_by_three, new RowColClass(4, 3));
                layoutList.Add(AC_MiddleTierPublic.MTEnum.ChannelSubChannelLayoutEnum.four_by_two, new RowColClass(3, 4));
                layoutList.Add(AC_MiddleTierPublic.MTEnum.ChannelSubChannelLayoutEnum.five_by_two, new RowColClass(4, 4));
                }

            /// <summary>
            /// The indexer throws KeyNotFoundException for a layout that was not added in the
            /// constructor. Every call for the same layout returns the same shared RowColClass
            /// instance.
            /// </summary>
            public RowColClass GetRowCol(AC_MiddleTierPublic.MTEnum.ChannelSubChannelLayoutEnum layOut)
                {
                return layoutList[layOut];
                }
            }
        #endregion 
        }
    /// <summary>
    /// Class : Provides row and col information to ChannelHelper.
    /// </summary>
    public class RowColClass
        {
        private int row;

        public int Row
            {
            get { return row; }
            set { row = value; }
            }

        private int col;

        public int Col
            {
            get { return col; }
            set { col = value; }
            }

        private int totalItems;

        public int TotalItems
            {
            get { return totalItems;}
            set { totalItems = value;}
            }

        /// <summary>
        /// TotalItems is computed once here as Row times Col, so RowColClass(4, 3) gives 12. Later
        /// changes to Row or Col through their setters do not update it.
        /// </summary>
        public RowColClass(int row, int col)
            {
            this.Row = row;
            this.Col = col;
            this.TotalItems = this.Row * this.Col;
            }
        }

    /// <summary>
    /// Generic trace tilter
    /// Note: This class does not contain any domain-specific info
    /// so it can be used in any other application by other teams.
    /// </summary>
    public class ChannelTilerBase
        {
        /// <summary>
        /// A Collection of all user-controls that are under tiling control.
        /// This reference is generic (any type), because this class is
        /// to used for any sort of controls under tiling, so it has no 
        /// idea what T type are tiled.
        /// </summary>
        private List<UserControl> userControls = new List<UserControl>();
        /// <summary>
        /// Returns the private list itself, so anything a caller adds or removes changes the set of
        /// controls under tiling.
        /// </summary>
        public List<UserControl> UserControlCollection
            {
            get { return userControls; }
            }

        /// <summary>
        /// A second list of controls, protected so derived tilers can use it. Nothing in the code
        /// shown here reads or writes it.
        /// </summary>
        protected List<UserControl> lastUserControls = new List<UserControl>();

        /// <summary>
        /// Total number of user-controls in the display.
        /// </summary>
        private int numberOfChannel = 17;
        /// <summary>
        /// The count can be set freely, with no check against the number of controls actually in
        /// UserControlCollection.
        /// </summary>
        public int NumberOfChannel
            {
            get { return numberOfChannel; }
            set { numberOfChannel = value; }
            }

        /// <summary>
        /// Host panel where the user-controls will be placed.
        /// </summary>
        private Panel hostPanel;
        /// <summary>
        /// Null until assigned. Setting it only stores the reference and does not move any control
        /// into the panel.
        /// </summary>
        public Panel HostPanel
            {
            get { return hostPanel; }
            set { hostPanel = value; }
            }
        }

    }
