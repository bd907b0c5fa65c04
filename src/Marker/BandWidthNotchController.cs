/*
 * Creates and owns the six indicator points of one marker, in list order bandwidth lower, centre
 * and higher followed by notch lower, centre and higher, together with the bandwidth and notch
 * readout objects built on the same marker.
 */
namespace BelveBex.Marker
{
    using System.Collections.Generic;
    using AC_MiddleTierPublic;

    class BandWidthNotchController
	{
		/// <summary>
		/// Created once in the constructor; the property exposes this same list, so callers can
		/// change its contents.
		/// </summary>
		readonly List<BandWidthNotch> bwn;

		public List<BandWidthNotch> BandWidthNotchElements
		{ get { return bwn; } }

		private BandwidthInfo bandwidthInf;

		public BandwidthInfo BandwidthInf
		{
			get { return bandwidthInf; }
			set { bandwidthInf = value; }
		}
		private NotchInfo notchInf;

		public NotchInfo NotchInf
		{
			get { return notchInf; }
			set { notchInf = value; }
		}


		public BandWidthNotchController(IMarker hostMarker)
		{
			bwn = new List<BandWidthNotch>();
			BandWidthNotchElements.Add(new BandwidthLowerCutOffFreqDataPoint(hostMarker));
			BandWidthNotchElements.Add(new BandwidthCenterDataPoint(hostMarker));
			BandWidthNotchElements.Add(new BandwidthHigherCutOffFreqDataPoint(hostMarker));

			BandWidthNotchElements.Add(new NotchLowerCutOffFreqDataPoint(hostMarker));
			BandWidthNotchElements.Add(new NotchCenterDataPoint(hostMarker));
			BandWidthNotchElements.Add(new NotchHigherCutOffFreqDataPoint(hostMarker));

			bandwidthInf = new BandwidthInfo(hostMarker);
			notchInf = new NotchInfo(hostMarker);
		}
	}
}
