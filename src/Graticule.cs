/*
 * Abstract base for grid renderers that fixes the render, background and data-population contract
 * for a trace. It keeps the main and sub grid colours along with change flags. Setting either
 * colour raises its protected flag, which this class never clears, so derived code can reset it
 * after applying the change. The point-count flag starts as true.
 */
using System.Collections.Generic;
using System.Drawing;
using AC_MiddleTierPublic;

namespace BelveBex
{
	internal abstract class Graticule
	{
		/// <summary>
		/// Defaults to opaque white for the main grid lines and mid grey (100, 100, 100) for the
		/// sub grid lines.
		/// </summary>
		private Color mainGraticuleColor = Color.White;
		private Color subGraticuleColor = Color.FromArgb(100, 100, 100);

		/// <summary>
		/// Volatile, so a write from one thread is seen by reads on another without caching.
		/// </summary>
		private volatile bool isFrequencyChanged = false;
		private bool isSizeChanged = false;
		protected bool IsMainGraticuleColorChanged = false;
		protected bool IsSubGraticuleColorChanged = false;
		private bool isNumPointChanged = true;

	

		public abstract void UpdateBackground(Trace hostTrace);
		public abstract void Render(Trace hostTrace);
		public abstract void PopulateDataPoints(Trace hostTrace, List<float> realData, List<float> imagData, int np);
        public abstract void PopulateDataPoints(Trace hostTrace, List<float> realData, List<float> imagData, int np, TraceProxy proxy);
		public bool IsFrequencyChanged
		{
			get
			{
				return isFrequencyChanged;
			}
			set
			{
				isFrequencyChanged = value;
			}
		}

		/// <summary>
		/// Empty by default; subclasses may override it to recolour sub-grid circles.
		/// </summary>
		protected virtual void UpdateSubGraticulelCircleColor()
		{
        }
		public bool IsSizeChanged
		{
			get
			{
				return isSizeChanged;
			}
			set
			{
				isSizeChanged = value;
			}
		}

		public Color MainGraticuleColor
		{
			get
			{
				return mainGraticuleColor;
			}
			set
			{
				mainGraticuleColor = value;
				this.IsMainGraticuleColorChanged = true;
			}
		}

		public Color SubGraticuleColor
		{
			get
			{
				return subGraticuleColor;
			}
			set
			{
				subGraticuleColor = value;
				this.IsSubGraticuleColorChanged = true;
			}
		}

		public bool IsNumPointChanged
		{
			get
			{
				return isNumPointChanged;
			}
			set
			{
				isNumPointChanged = value;
			}
		}
    }
}
