/*
 * Trace that draws one rectangular grid. Init gives both draw delegates a no-op default, creates
 * the reference indicator and grid annotations from the shared scaling, then applies the stored
 * graph type. DrawGradicule and Render do nothing until isInitiated is set.
 */
using System.Diagnostics;

namespace BelveBex
{
	internal class SingleRectGraph : InnerTrace
	{
		internal SingleRectGraph(BasicScaling scaling, AC_MiddleTierPublic.MTEnum.GraphTypeEnum graphType, MarkerController markerController)
		{
			currentGraphType = graphType;
			this.Scaling = scaling;
            this.markerController = markerController;
		}

		protected override void Init(Trace hostTrace)
		{
			// Defaults set before SetCurrentGraphType, so Render has delegates to call whatever
			// that method assigns.
			doDrawDataTrace = new DrawDelegateWithParam(DrawNothing);
			doDrawGrids = new DrawDelegateWithParam(DrawNothing);
			RefLevelPositionIndicator = new ReferenceLevelPositionIndicator(this.Scaling);
			Annotation = new GridAnnotations(this.Scaling);
			SetCurrentGraphType(hostTrace, currentGraphType);
		}

		public override void DrawGradicule(Trace hostTrace)
		{
			if (isInitiated)
			{
				DrawRectangularGridWithAnnotation(hostTrace);
			}
		}

        public override void Render(Trace hostTrace)
        {
            if (isInitiated)
            {
                // Grids are drawn before the data trace, so the data appears over the grid.
                doDrawGrids(hostTrace);
                doDrawDataTrace(hostTrace);
            }
        }
        // a place holder , do nothing for current version.
        public override void UpdateBackground(Trace hostTrace)
        {
        }

	}
}
