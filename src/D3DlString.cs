/*
 * Measures and draws text on a Direct3D device using a GDI font and a Direct3D font built from it,
 * in one color set per instance. SetFontSize replaces both fonts together. SetFontSize, Write and
 * WriteCenter lock on the instance, so a size change cannot swap the font during a draw;
 * GetDimension does not take the lock. Disposal through IDisposable releases both fonts once.
 */
using System;
using System.Drawing;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace BelveBex
{
	/// <summary>
	/// A wrapper of the D3D text Functions
	/// </summary>
	public class D3dlString : IDisposable
	{
		#region private members
		private System.Drawing.Font winFont;
		private Microsoft.DirectX.Direct3D.Font d3dFont;
		private Microsoft.DirectX.Direct3D.Device d3dDevice;
		/// <summary>
		/// Color and FontColor both read and write this field.
		/// </summary>
		private System.Drawing.Color color = System.Drawing.Color.White;
        	/// <summary>
        	/// Pixels WriteCenter moves its rectangle to the right before drawing.
        	/// </summary>
        	private int xOffset = 1;
		/// <summary>
		/// Lets Dispose run its release steps only on the first call.
		/// </summary>
		private bool isDisposed = false;
		#endregion

		#region members properties
		public System.Drawing.Color Color
		{
			get
			{
				return color;
			}
			set
			{
				color = value;
			}
		}
		#endregion

		#region public methods
		//	public methods implementation
		public D3dlString(Microsoft.DirectX.Direct3D.Device d3dDevice) 
		{
			// 9 points is also the largest size SetFontSize accepts.
			winFont = new System.Drawing.Font("Bitstream Vera Sans", 9.0f);
			this.d3dDevice = d3dDevice;
			d3dFont = new Microsoft.DirectX.Direct3D.Font(d3dDevice, winFont);
		}
		public D3dlString(Microsoft.DirectX.Direct3D.Device d3dDevice, System.Drawing.Color color) 
		{
			winFont = new System.Drawing.Font("Bitstream Vera Sans", 9.0f);
			this.color = color;
			this.d3dDevice = d3dDevice;

			d3dFont = new Microsoft.DirectX.Direct3D.Font(d3dDevice, winFont);
		}
		public void SetFontSize(float points) 
		{
			lock(this)
			{
                // Sizes outside 1 to 9 points are ignored. The replaced fonts are disposed here.
                if (points >= 1.0f & points <= 9.0f)
				{
                    d3dFont.Dispose();
                    winFont.Dispose();
                    // The GDI font must be created first, because the Direct3D font on the next
                    // line is built from it.
                    winFont = new System.Drawing.Font("Bitstream Vera Sans", points);
					d3dFont = new Microsoft.DirectX.Direct3D.Font(d3dDevice, winFont);
				}
			}
		}

		public System.Drawing.Size GetDimension(string displayString) 
		{
			Rectangle calculatedRect = new Rectangle();
			// CalcRect only measures the text without drawing it; the width and height come back
			// in calculatedRect. No WordBreak: the rectangle has no width to wrap against.
			d3dFont.DrawText(null, displayString, ref calculatedRect, DrawTextFormat.Top|DrawTextFormat.Left|DrawTextFormat.NoClip|DrawTextFormat.CalcRect, color);
			return calculatedRect.Size;
		}
		
		/// <summary>
		/// Left-aligned and vertically centered in the rectangle; with NoClip the text may extend
		/// past it.
		/// </summary>
		public void Write(string displayString, int x, int y, int width, int height) 
		{
			lock(this)
			{
				Rectangle clipRect = new Rectangle(x, y, width, height);
				d3dFont.DrawText(null, displayString, clipRect, DrawTextFormat.VerticalCenter|DrawTextFormat.NoClip|DrawTextFormat.Left,  color);
			}
		}
		/// <summary>
		/// Example: (10,0,100,20) becomes (11,0,100,20), then the text is centered horizontally and
		/// vertically in it.
		/// </summary>
		public void WriteCenter(string displayString, int x, int y, int width, int height) 
		{
			lock(this)
			{
				Rectangle clipRect = new Rectangle(x, y, width, height);
                clipRect.Offset(xOffset, 0);
				d3dFont.DrawText(null, displayString, clipRect, DrawTextFormat.VerticalCenter|DrawTextFormat.NoClip|DrawTextFormat.Center,  color);
			}
		}

		public System.Drawing.Color FontColor
		{
			get { return color; }
			set { color = value; }
		}

		#endregion

		#region IDisposable Members

		/// <summary>
		/// Reachable only through an IDisposable reference; afterwards both fonts are null, so
		/// Write, WriteCenter, GetDimension or SetFontSize would throw NullReferenceException.
		/// </summary>
		void IDisposable.Dispose()
		{
			if(!isDisposed)
			{
				isDisposed = true;
				d3dFont.Dispose();
				d3dFont = null;
				winFont.Dispose();
				winFont = null;
			}
		}

		#endregion
	}

}
