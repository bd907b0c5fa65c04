/*
 * Exposes a marker's bandwidth or notch readout strings to display code. The abstract base
 * forwards each readout property to BncInfo, and the two subclasses choose the source:
 * BandwidthInfo reads the marker's BandwidthParameters and NotchInfo its NotchParameters, both
 * through their BandwidthReadout member. Nothing is cached, so each property access reads the
 * marker's current values.
 */
namespace BelveBex.Marker
{
    using AC_MiddleTierPublic;

    abstract class BandwidthNotchDisplayInfo
	{
		protected IMarker hostMarker;

		public BandwidthNotchDisplayInfo(IMarker param)
		{
			hostMarker = param;
		}

		/// <summary>
		/// Evaluated again on every readout access, so it follows whichever readout object the
		/// marker holds at that moment.
		/// </summary>
		protected abstract IBandwidthNotchParameterDisplayInfo BncInfo
		{ get; }

		/// <summary>
		/// Whether this readout should be shown; each subclass takes it from the IsBandwidthDisplay
		/// flag of its own parameter set.
		/// </summary>
		public abstract bool IsDisplay
		{ get; }

		#region Readout Data

		public string Bandwidth
		{
			get
			{
				return BncInfo.Bandwidth;
			}
		}

		public string BandwidthWHeading
		{
			get
			{
				return BncInfo.BandwidthWHeading;
			}
		}

		public string CenterPosition
		{
			get
			{
				return BncInfo.CenterPosition;
			}
		}

		public string CenterPositionWHeading		
		{
			get
			{
				return BncInfo.CenterPositionWHeading;
			}
		}

		public string HigherCutOffFreqWHeading
		{
			get
			{
				return BncInfo.HigherCutOffFreqWHeading;
			}
		}

		public string HigherCutOffPosition
		{
			get
			{
				return BncInfo.HigherCutOffPosition;
			}
		}

		public string LossReadout
		{
			get
			{
				return BncInfo.LossReadout;
			}
		}

		public string LossReadoutWHeading
		{
			get
			{
				return BncInfo.LossReadoutWHeading;
			}
		}

		public string LowerCutOffPosition
		{
			get
			{
				return BncInfo.LowerCutOffPosition;
			}
		}

		public string LowerCutOffPositionWHeading
		{
			get
			{
				return BncInfo.LowerCutOffPositionWHeading;
			}
		}

		public string QFactor
		{
			get
			{
				return BncInfo.QFactor;
			}
		}

		public string QFactorWHeading
		{
			get
			{
				return BncInfo.QFactorWHeading;
			}
		}

		public string ShapeFactor
		{
			get
			{
				return BncInfo.ShapeFactor;
			}
		}

		public string ShapeFactorWHeading
		{
			get
			{
				return BncInfo.ShapeFactorWHeading;
			}
		}
		#endregion
	}

	class BandwidthInfo : BandwidthNotchDisplayInfo
	{
		public BandwidthInfo(IMarker param)
			: base(param)
		{
		}

		protected override IBandwidthNotchParameterDisplayInfo BncInfo
		{
			get
			{
				return hostMarker.BandwidthParameters.BandwidthReadout;
			}
		}

		public override bool IsDisplay
		{
			get
			{
				return hostMarker.BandwidthParameters.IsBandwidthDisplay;
			}
		}

	} 

	/// <summary>
	/// Same as BandwidthInfo except that it reads NotchParameters; the notch readout still comes
	/// through a member named BandwidthReadout.
	/// </summary>
	class NotchInfo : BandwidthNotchDisplayInfo
	{
		public NotchInfo(IMarker param)
			: base(param)
		{
		}

		protected override IBandwidthNotchParameterDisplayInfo BncInfo
		{
			get
			{
				return hostMarker.NotchParameters.BandwidthReadout;
			}
		}

		public override bool IsDisplay
		{
			get
			{
				return hostMarker.NotchParameters.IsBandwidthDisplay;
			}
		}
	} 
}
