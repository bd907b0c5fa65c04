using System;
using NMath = CenterSpace.NMath.Core;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using System.Drawing;

using AC_MiddleTierPublic;
using BelveBex.GraphObjects;
using CenterSpace.NMath.Core;

namespace BelveBex
{
	internal class RectangularMemoryTrace : OrderBasedDrawingTrace
	{
		public RectangularMemoryTrace( Scaling scaling,MTEnum.FinalDataEnum dataEnum,
			Color color, bool isOn )
			: base(scaling, dataEnum, color, isOn) { }

		public override System.Drawing.Color TraceColor
		{
			get
			{
				if( this.HostTrace != null  )
				{
					return this.HostTrace.MemoryTraceColor;
				}
				else return Color.Black;
			}
			// The value is stored in the base, but the getter above never reads it back.
			set
			{
				base.TraceColor = value;
			}
		}

		public override IFinalData GetFinalData(Trace hostTrace)
		{
			return hostTrace.TraceMemory;
		}
		
    }
}
