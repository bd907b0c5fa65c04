/*
 * Shows up to sixteen trace annotation rows stacked vertically in one control and turns clicks on
 * them into events or channel calls. All rows are created in the constructor; NumberOfTraces
 * changes only the control's height, so rows past the chosen count fall outside its bounds. A
 * click raises TraceAnnotationClick with the row's trace as sender, and a double click goes
 * straight to that trace's ChannelController.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using AC_MiddleTierPublic;

namespace BelveBex
{
    public class TraceInfoController : UserControl
    {
        private int numberOfTraces = 1;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// InitializeComponent runs first so that the rows take the 544-pixel width; the action is
        /// assigned last, so the NumberOfTraces setter would fail if it were called before that
        /// assignment.
        /// </summary>
        public TraceInfoController()
        {
            InitializeComponent();
            InitTraceLabels();
            this.ChangeNumberOfTraceAction = new System.Action<int>(setNumberOfTrace);

            this.Click += new EventHandler(TraceInfoController_Click);


        }

        void TraceInfoController_Click(object sender, EventArgs e)
        {
            if (TraceControllerClick != null)
                TraceControllerClick(sender, e);

        }


		/// <summary>
		/// Gets or sets the number of traces.
		/// </summary>
		public int NumberOfTraces
		{
			get { return numberOfTraces; }
			set
			{
				// Accepts 0 to 16; any other value throws before the action runs.
				if (value > 16 || value < 0)
				{
					throw new ArgumentOutOfRangeException("value should be between 1 to 16");
				}

				ChangeNumberOfTraceAction(value);
			}
		}

        void setNumberOfTrace(int n)
        {


            if (n > 16 || n < 0)
            {
                throw new ArgumentOutOfRangeException("value should be between 1 to 16");
            }
            numberOfTraces = n;


            // Sets the height to the first row's height times n; for example, rows 15 tall and n=4
            // give 60. Controls[0] must be a TraceAnnotations, and the constructor adds no other
            // kind of child.
            this.Height = (this.Controls[0] as TraceAnnotations).Height * n;

        }


        private System.Action<int> ChangeNumberOfTraceAction;

        #region local events
        /// <summary>
        /// Occurs when [trace annotation double click].
        /// </summary>
        public event EventHandler TraceAnnotationDoubleClick;
        /// <summary>
        /// Occurs when [trace annotation click].
        /// </summary>
        public event EventHandler TraceAnnotationClick;

        public event EventHandler TraceControllerClick;
        #endregion

        #region Initialization
        private void InitTraceLabels()
        {


            int offset=0;
			// Each row sits directly below the previous one. Its color comes from
			// TraceAttribute.DataTraceColor[i], which replaces the Cyan set above, so that array
			// needs at least 16 entries.
			for (int i = 0; i < 16; i++)
			{
				TraceAnnotations ta = new TraceAnnotations();
				ta.ForeColor = Color.Cyan;
				ta.Location = new Point(15, offset);
				ta.Name = "TraceInfo" + i.ToString();
				ta.Size = new Size(this.Width, 15);
				ta.TabIndex = 0;
                ta.Click += new EventHandler(TraceAnnotation_Click);
				
                ta.DoubleClick += new EventHandler(TraceAnnotation_DoubleClick);
				ta.ForeColor = TraceAttribute.DataTraceColor[i];
				this.Controls.Add(ta);
                offset+=ta.Height;
			}
		}

        #endregion

        void TraceAnnotation_Click(object sender, EventArgs e)
        {
            FireTraceAnnotationClickEvent(sender, e);
        }

  

        #region subroutines

        internal TraceAnnotations FindActiveAnnotations()
        {




            // There is no break, so the last row in the CurrentActive state wins, and the result
            // is null if none is; every child must be a TraceAnnotations.
            TraceAnnotations activeTraceAnno=null;
            foreach (TraceAnnotations c in this.Controls)
            {
                if (c.ClientTrace.TraceState == TraceState.CurrentActive)
                {
                    activeTraceAnno = c;
                }
            }

            return activeTraceAnno;
        }

        private void FireTraceAnnotationClickEvent(object sender, EventArgs e)
        {
            if (TraceAnnotationClick != null)
            {
                TraceAnnotations anno = (TraceAnnotations)sender;
                // The sender passed on is the row's trace, not the annotation control.
                TraceAnnotationClick(anno.ClientTrace, e);
            }
        }
        void TraceAnnotation_DoubleClick(object sender, EventArgs e)
        {

            TraceAnnotations anno = sender as TraceAnnotations;
            Trace trace = anno.ClientTrace;
                    // Calls the channel controller directly instead of raising
                    // TraceAnnotationDoubleClick.
                    trace.ChannelController.OnTraceAnnotationDoubleClicked(trace);



        }

        private void FireTraceAnnotationDoubleClickEvent(object sender, EventArgs e)
        {
            if (TraceAnnotationDoubleClick != null)
            {
                TraceAnnotations anno = (TraceAnnotations)sender;
                TraceAnnotationDoubleClick(anno.ClientTrace, e);
            }
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // TracesControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ControlText;
            this.Name = "TracesControl";
            this.Size = new System.Drawing.Size(544, 299);
            this.ResumeLayout(false);
        }

        #endregion
 
    }
}
