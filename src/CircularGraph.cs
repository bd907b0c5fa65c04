namespace BelveBex
{
	/// <summary>
	/// A Smith, admittance or polar chart: the circular counterpart of SingleRectGraph. Drawing is
	/// skipped until isInitiated is set.
	/// </summary>
	internal class CircularGraph : InnerTrace
	{
		internal CircularGraph(BasicScaling scaling, AC_MiddleTierPublic.MTEnum.GraphTypeEnum graphType, MarkerController markerController)
		{
			currentGraphType = graphType;
			this.Scaling = scaling;
			this.markerController = markerController;
		}

		protected override void Init(Trace hostTrace)
		{
			// The draw delegates start as no-ops; SetCurrentGraphType replaces them.
			doDrawDataTrace = new DrawDelegateWithParam(DrawNothing);
			doDrawGrids = new DrawDelegateWithParam(DrawNothing);
			doDrawBackground = new DrawDelegateWithParam(DrawNothing);
			RefLevelPositionIndicator = new ReferenceLevelPositionIndicator(this.Scaling);
			Annotation = new GridAnnotations(this.Scaling);
			SetCurrentGraphType(hostTrace, currentGraphType);
		}

		public override void Render(Trace hostTrace)
		{
			if (isInitiated)
			{
				doDrawGrids(hostTrace);
				doDrawDataTrace(hostTrace);
			}
		}

		public override void UpdateBackground(Trace hostTrace)
		{
			if (isInitiated)
			{
				doDrawBackground(hostTrace);
			}
		}
	}
}
