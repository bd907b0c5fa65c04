/*
 * Draws value labels, one per grid division, down the left side of a trace's grid. Labels and
 * their rectangles are cached in AnnotationTable. A change handler sets scaleChanged, or the
 * colour flag is set, and the next Draw rebuilds the table before writing. Label text comes from
 * the trace's reference value, reference position and scale per division. Label height comes from
 * the Scaling given to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

namespace BelveBex
{
    class GridAnnotations : AnnotationObject
    {
        #region Public Constructors
        public GridAnnotations(Scaling scaling)
        {
            // Scaling provides the top value, step, division count and Y lookup used to place the
            // labels.
            Scaling = scaling;
        }
        #endregion Public Constructors

        #region Public Methods

        public override void Draw(Trace hostTrace)
        {
            IRenderingSources rc = hostTrace.RenderingResources;
            // The rectangle is fetched on every draw, but it moves labels only when the table is
            // rebuilt, since labels are right-aligned to its right edge at that time.
            Rectangle rect = rc.RectCalculator.GetLeftAnnotationRectangle(rc.D3dDevice);

            DrawAnnotation(rect, hostTrace, rc);
        }
        #endregion Public Methods

        #region Private Methods

        private void DrawAnnotation(Rectangle rect, Trace hostTrace, IRenderingSources rc)
        {
            // Created on first use from the trace's device and then reused. UpdateAnnotations
            // creates it the same way if it runs first.
            if (annotationString == null)
            {
                annotationString = new D3dlString(rc.D3dDevice);
            }
            // Both flags are cleared after a rebuild even if UpdateAnnotations caught an
            // exception, so later draws reuse the table as it stands.
            if (scaleChanged | IsColorChanged)
            {
                UpdateAnnotationTable(rect, hostTrace, rc);
                scaleChanged = false;
                IsColorChanged = false;
            }

            if (AnnotationTable != null)
            {
                foreach (AnnotationWord t in AnnotationTable)
                {
                    // The colour is set before each Write, so the first label has the current
                    // colour too.
                    annotationString.FontColor = AnnotationColor;
                    annotationString.Write(t.content, t.dim.X, t.dim.Y, t.dim.Width, t.dim.Height);
                }
            }

        }

        private void UpdateAnnotationTable(Rectangle rect, Trace hostTrace, IRenderingSources rc)
        {
            int lastY;
            UpdateAnnotations(rect, hostTrace, rc);
            lastY = AnnotationTable.Count;
            return;
        }

        /// <summary>
        /// These three graph types keep full precision. Every other type has its division values
        /// rounded to 4 decimal places.
        /// </summary>
        private bool IsHighResolutionGraphType(Trace hostTrace)
        {
            switch (hostTrace.CurrentGraphType)
            {
                case AC_MiddleTierPublic.MTEnum.GraphTypeEnum.Group_Delay_Fr: return true;
                case AC_MiddleTierPublic.MTEnum.GraphTypeEnum.PTEMagRpAngFr: return true;
                case AC_MiddleTierPublic.MTEnum.GraphTypeEnum.PTEMagRpPDegFr: return true;
                default: return false;

            }
        }

        /// <summary>
        /// Replaces AnnotationTable with a fresh list, so labels from the previous build are
        /// dropped. Returns the given rectangle unchanged.
        /// </summary>
        private Rectangle UpdateAnnotations(Rectangle rect, Trace hostTrace, IRenderingSources rc)
        {
            if (annotationString == null)
            {
                annotationString = new D3dlString(rc.D3dDevice);
            }
            float bottomY = Scaling.BottomValue;
            float topY = Scaling.TopValue;
            float step = Scaling.ScalePerDiv;
            AnnotationTable = new List<AnnotationWord>(31);
            float nextLevel = Scaling.TopValue;

            try
            {
                double[] newValue = new double[hostTrace.NumberOfDivision + 1];
                // m is the index of the reference division counted from the top. With 10
                // divisions, ReferencePosition 5, reference 0 and 10 per division, newValue runs
                // 50, 40, …, 0, …, -50 from index 0 to 10, and index m is written by both loops.
                int m = hostTrace.NumberOfDivision - hostTrace.ReferencePosition;
                double newRefValue = hostTrace.ReferenceValue;
                // values from the reference division down to the last division
                for (int i = m; i <= hostTrace.NumberOfDivision; ++i)
                {
                    // Rounding happens before the value is stored, and the next step starts from
                    // the rounded value.
                    if (!IsHighResolutionGraphType(hostTrace))
                    {
                        newRefValue = Math.Round(newRefValue, 4);
                    }
                    newValue[i] = newRefValue;
                    newRefValue -= hostTrace.ScalePerDivision;
                }
                // values from the reference division up to the first division
                    newRefValue = hostTrace.ReferenceValue;
                for (int i = m; i >= 0; --i)
                {
                    if (!IsHighResolutionGraphType(hostTrace))
                    {
                        newRefValue = Math.Round(newRefValue, 4);
                    }
                    newValue[i] = newRefValue;
                    newRefValue += hostTrace.ScalePerDivision;
                }
                // The label count follows Scaling.NumberOfDivision, while the values came from the
                // trace's division count.
                for (int i = 0; i <= Scaling.NumberOfDivision; ++i)
                {
                    // A new formatter is built per label.
                    BelveBex.FormatStateController fmt = new BelveBex.FormatStateController();
                    string label = fmt.FormatString(newValue[i]);
                    Size size = annotationString.GetDimension(label);

                    // nextLevel starts at the scaling's top value and drops one ScalePerDiv per
                    // label, so label 0 sits at the top. Subtracting half the text height centres
                    // each label on its line.
                    float labelTop = this.Scaling.LookupYfromDivision(nextLevel);
                    labelTop -= size.Height / 2;

                    if (hostTrace.TraceState == TraceState.NextActive ||
                            hostTrace.TraceState == TraceState.CurrentActive)
                    {
                        // the division at the reference position uses the annotation color
                        if (i == Scaling.NumberOfDivision - Scaling.ReferencePosition)
                        {
                            OldColor = annotationString.FontColor;
                            annotationString.FontColor = this.AnnotationColor;
                        }
                    }

                    Rectangle locRect = new Rectangle(rect.Right - size.Width,
                                                (int)labelTop, size.Width, size.Height);
                    AnnotationTable.Add(new AnnotationWord(label, locRect));
                    nextLevel = nextLevel - this.Scaling.ScalePerDiv;
                }
            }
            catch (Exception exc)
            {
                // Any exception ends the build, leaving only the labels added before it.
                Console.WriteLine(exc.Message);
            }
            return rect;
        }
        /// <summary>
        /// Each change handler only sets scaleChanged, and the rebuild waits for the next Draw.
        /// </summary>
        public override void OnScalePerDivisionChanged()
        {
            scaleChanged = true;
        }
        public override void OnSizeChanged()
        {
            scaleChanged = true;
        }
        public override void OnReferenceLevelChanged()
        {
            scaleChanged = true;
        }
        public override void OnReferencePositionChanged()
        {
            scaleChanged = true;
        }
        #endregion Private Methods

        #region Private Variables
        private CollisionAwareRectangle hitTestRect = new CollisionAwareRectangle();

        /// <summary>
        /// create a space holder to write text.
        /// </summary>
        private D3dlString annotationString;

        /// <summary>
        /// Annotation table have all the word to be written to the screen.
        /// </summary>
        private List<AnnotationWord> AnnotationTable;

        /// <summary>
        /// Set when the annotation table has to be rebuilt.
        /// </summary>
        bool scaleChanged = true;
        #endregion Private Variables
    }
}
