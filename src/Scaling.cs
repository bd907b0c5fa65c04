/*
 * Abstract vertical scale for a trace. It holds the value per division, the reference value and
 * the reference position (the division counted up from the bottom line), derives the top and
 * bottom values from them, and caches the screen y of each division line. ReferenceValue,
 * ScalePerDivision, ReferencLeveIndicatorPosition and NumberOfDivision call UpdateTopBottomValue
 * when set. That call recomputes top and bottom and rebuilds the division table through
 * Helper.DataPointToScreenPoint, which needs HostTrace to be set first because RenderingResources
 * reads it. ScalePerDiv and ReferencePosition only store their value. Subclasses supply rendering,
 * mouse handling and mapping of amplitude to y.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using CenterSpace.NMath.Core;
using RC.D3DControls;
using Microsoft.DirectX.Direct3D;

namespace BelveBex
{
	internal abstract class Scaling : IWindowEventHandler
	{
		// data
		private float scalePerDiv = 10.0f;
		/// <summary>
		/// Value shown at the reference line.
		/// </summary>
		private float referenceValue = 0;
		/// <summary>
		/// Division line holding the reference value, counted from the bottom line (0).
		/// </summary>
		private int referencePosition = 5;
		private float topValue;
		private float bottomValue = 0;

		// display rel
		private int numberOfPoint = 11;
		/// <summary>
		/// Maps each division level to its screen y; referenceLines holds the same y values by row,
		/// counted from the top.
		/// </summary>
		private Dictionary<float,float> yPositions = new Dictionary<float,float>(31);
		private List<float> referenceLines = new List<float>(31);
        protected Rectangle traceClientRect = new Rectangle();
		protected Trace hostTrace;
		protected bool isInited = false;
        /// <summary>
        /// Last count passed to the NumberOfDivision setter; used for the count when there is no
        /// host trace and to compute the change on the next set.
        /// </summary>
        private int prevNumberOfDivision = 10;

		public Scaling() { }
		public Scaling(float scalePerDiv, float refValue)
		{
			this.scalePerDiv = scalePerDiv;
			this.referenceValue = refValue;
		}

        public abstract void FindAndSetClosetReferencePosition(Trace hostTrace, IRenderingSources rc, int y);

        public abstract float GetYPosition(float amplitude, Rectangle rect);
        public abstract void Render(Trace hostTrace, IRenderingSources rc);

        /// <summary>
        /// Row index counted from the top; an index outside the list prints the exception message
        /// and returns 0.
        /// </summary>
        public float LookupYfromDivision(int index)
        {
            float y = 0.0f;
            try
            {
                y = referenceLines[index];
            }
            catch (Exception e) { Console.WriteLine(e.Message); }
            return y;
        }

        /// <summary>
        /// Levels are keys built by repeated float subtraction, so only an exactly matching level
        /// is found; otherwise y takes the value of the seventh entry the enumeration yields, or
        /// stays 0 if there are six or fewer.
        /// </summary>
        public float LookupYfromDivision(float level)
        {
            float y = 0.0f;
            try
            {
                if (!yPositions.TryGetValue(level, out y))
                {
                    int i = 0;
                    foreach (KeyValuePair<float, float> kp in yPositions)
                    {
                        if (i++ >= 6)
                        {
                            y = kp.Value;
                            break;
                        }
                    }
                }

            }
            catch { throw; }

            return y;
        }

        public abstract bool OnMouseUpEvent(Trace hostTrace, Point mousePoint);
        public abstract bool OnMouseMoveEvent(Trace hostTrace, Point mousePoint);
        public abstract bool OnMouseDownEvent(Trace hostTrace, Point mousePoint);

        /// <summary>
        /// Values outside 0..NumberOfDivision are silently ignored; accepted values recompute the
        /// scale.
        /// </summary>
        public int ReferencLeveIndicatorPosition
        {
            get { return referencePosition; }
            set
            {
                if(value > NumberOfDivision) return;
                if(value < 0) return;
                referencePosition = value;
                UpdateTopBottomValue();
            }
        }

        /// <summary>
        /// Clamps to the trace edges; example: top 50, bottom -50 and height 200 give 2 pixels per
        /// unit, so amplitude 0 maps to Top + 100.
        /// </summary>
        private float GetYPositionInternal(float amplitude)
        {
            Rectangle traceRect = RectCalculator.GetTraceDrawReferenceRectangle();
            if (amplitude >= this.TopValue)
            {
                return traceRect.Top;
            }
            else if (amplitude <= this.BottomValue)
            {
                return traceRect.Bottom;
            }
            else
            {
                double pixelPerDoubleUnit = (double)traceRect.Height / (this.TopValue - this.BottomValue);
                double length = traceRect.Top + NMathFunctions.Abs(this.TopValue - amplitude) * pixelPerDoubleUnit;
                return (float)length;
            }

        }

        /// <summary>
        /// Repeats the base CoordinateHelper steps on the given control; subclass overrides such as
        /// the upper- and lower-half layouts are not applied here.
        /// </summary>
        private Rectangle GetClientRectangle(Control control)
        {
            Point location = new Point(0, 10);
            Size size = new Size(control.ClientSize.Width, control.ClientSize.Height);
            Rectangle rect = new Rectangle(location, size);
            return rect;
        }

        private Rectangle GetTraceDrawReferenceRectangle(Control control)
        {
            Rectangle rect = GetClientRectangle(control);
            rect.X += 40;
            rect.Inflate(-40, 0);
            rect.Width -= 20;
            rect.Height -= 30;
            return rect;
        }

        private Rectangle GetGridDrawRectangle(Control control)
        {
            Rectangle traceRect = GetTraceDrawReferenceRectangle(control);
            Rectangle rect = new Rectangle(new Point(0, 0), traceRect.Size);
            return rect;
        }

        /// <summary>
        /// Stores a rectangle the size of the trace area, placed at the origin.
        /// </summary>
        private void UpdateTraceClientRect(Control hostControl)
        {
            traceClientRect = GetGridDrawRectangle(hostControl);
        }

        protected void UpdateDivisionToYTable(Trace hostTrace, IRenderingSources rc)
        {
            try
            {
                // On first use the table is filled with 32 rows (0..31 inclusive), which is enough
                // for any division count up to 31. Later updates overwrite only rows
                // 0..NumberOfDivision, assuming the table has already been built, and key the level
                // table afresh, so levels of an earlier scale do not stay in it.
                if (referenceLines.Count == 0)
                {
                    referenceLines.Clear();
                    yPositions.Clear();
                    float lv = topValue;
                    for (int i = 0; i <= 31; i++)
                    {
                        // Each row's y is the screen point of the level at x 0; the level then
                        // drops by ScalePerDiv, so top 50 and scale 10 give levels 50, 40, 30 and
                        // so on.
                        PointF p = Helper.DataPointToScreenPoint(hostTrace, rc, 0, lv);
                        yPositions.Add(lv, p.Y);
                        referenceLines.Add(p.Y);
                        lv -= ScalePerDiv;
                    }
                }
                else
                {
                    yPositions.Clear();
                    float lv = topValue;
                    for (int i = 0; i <= NumberOfDivision; i++)
                    {
                        PointF p = Helper.DataPointToScreenPoint(hostTrace, rc, 0, lv);
                        yPositions[lv] = p.Y;
                        referenceLines[i] = p.Y;
                        lv -= ScalePerDiv;
                    }
                }
            }
            catch { throw; }
        }

        /// <summary>
        /// Example: reference 0, scale 10, 10 divisions and position 5 give top 50 and bottom -50.
        /// </summary>
        protected void UpdateTopBottomValue()
        {
            topValue = ReferenceValue + ScalePerDiv * (NumberOfDivision - ReferencLeveIndicatorPosition);
            bottomValue = topValue - ScalePerDiv * NumberOfDivision;
            UpdateDivisionToYTable(hostTrace, RenderingResources);
        }

        /// <summary>
        /// The setter ignores its value; the getter throws NullReferenceException while hostTrace
        /// is null.
        /// </summary>
        public IRenderingSources RenderingResources
        {
            get { return hostTrace.RenderingResources; }
            set { }// do nothing, use hostTrace's resources
        }

        public int NumberOfPoint
        {
            get { return numberOfPoint; }
            set { numberOfPoint = value; }
        }

        public CoordinateHelper RectCalculator
        {
            get { return RenderingResources.RectCalculator; }
        }

        public int NumberOfDivision
        {
            get
            {
                // UpdateTopBottomValue reads this getter, so while HostTrace is set a new count
                // takes effect only if the trace already reports it.
                if (HostTrace != null)
                {
                    return HostTrace.NumberOfDivision;
                }
                else
                {
                    return prevNumberOfDivision;
                }
            }
            // When the division count changes, half of the change in divisions (integer
            // division) is added to or subtracted from the reference position, so the reference
            // value stays and the middle of the grid keeps its value. If the reference sits at
            // position 0 (the bottom line) and divisions are removed, the reference value is
            // moved up instead and the change is raised as an event.
            set
            {
                lock (this)
                {
                    // Example: going from 10 to 6 divisions with position 5 gives diff 2 and
                    // position 3; with position 0 and scale 10 the reference value rises by 20
                    // instead.
                    int diff = 0;
                    int prevValue = prevNumberOfDivision;
                    if (value > prevValue)
                    {
                        diff = (value - prevValue) / 2;
                        // adjust reference position, the reference value stay unchanged to keep the top line the same
                        referencePosition += diff;
                    }
                    else
                    {
                        diff = (prevValue - value) / 2;
                        if (referencePosition == 0)
                        {
                            // the pos stay with the top, we need to
                            // adjust top and bottom value, 
                            // other wise, reference value stay unchanged, 
                            // top and bottom will moved
                            // adjust reference value to keep the top line the same.
                            referenceValue += diff * scalePerDiv;
                            // HostTrace must be non-null on this path.
                            HostTrace.FireReferenceLevelChangedEvent(referenceValue);
                        }
                        else
                        {

                            referencePosition -= diff;
                            if (referencePosition <= 0)
                            {
                                referencePosition = 0;
                            }

                            // Keeps the position at or below the new division count.
                            if (referencePosition > value)
                            {
                                referencePosition = value;
                            }
                        }
                    }
                    prevNumberOfDivision = value;

                    UpdateTopBottomValue();
                }
            }
        }

        /// <summary>
        /// Stores the value without range checks and without recomputing top, bottom or the table.
        /// </summary>
        public int ReferencePosition
        {
            get { return referencePosition; }
            set { referencePosition = value; }
        }

        public float ReferenceValue
        {
            get { return referenceValue; }
            set
            {
                referenceValue = value;
                UpdateTopBottomValue();
            }
        }

        /// <summary>
        /// Unlike ScalePerDiv, this setter recomputes the scale.
        /// </summary>
        public float ScalePerDivision
        {
            get
            {
                return scalePerDiv;
            }
            set
            {
                scalePerDiv = value;
                UpdateTopBottomValue();
            }
        }

        /// <summary>
        /// Integer division: a height of 270 with 10 divisions gives 27; zero divisions throws
        /// DivideByZeroException.
        /// </summary>
        public int PixelsPerDivision
        {
            get
            {
                Rectangle rect = RectCalculator.GetTraceDrawReferenceRectangle();
                int pixelPerDiv = rect.Height / NumberOfDivision;
                return pixelPerDiv;
            }
        }

        public float TopValue
        {
            get
            {
                return topValue;
            }
        }

        public float BottomValue
        {
            get { return bottomValue; }
        }
        public float ScalePerDiv
        {
            get { return scalePerDiv; }
            set { scalePerDiv = value; }
        }

        #region IEventResponder Members

        /// <summary>
        /// Rebuilds the division table and traceClientRect; sender must be a Control or the cast
        /// throws.
        /// </summary>
        public void HosControl_Resize(object sender, System.EventArgs e)
        {
            UpdateDivisionToYTable(hostTrace, RenderingResources);
            UpdateTraceClientRect((Control)sender);
        }

        public bool IsInited
        {
            get
            {
                return isInited;
            }
            set
            {
                isInited = value;
            }
        }
        #endregion

        /// <summary>
        /// A list assigned here is overwritten in place by the next table update once it holds
        /// entries.
        /// </summary>
        public List<float> ReferenceLines
        {
            get { return referenceLines; }
            set { referenceLines = value; }
        }
        public Dictionary<float,float> YPositions
        {
            get { return yPositions; }
            set { yPositions = value; }
        }

        /// <summary>
        /// The rc argument is not used; the update reads the host trace's resources.
        /// </summary>
        public void UpdateResource(IRenderingSources rc)
        {
            UpdateTopBottomValue();
        }

        public Trace HostTrace
        {
            get { return hostTrace; }
            set { hostTrace = value; }
        }

    }
}
