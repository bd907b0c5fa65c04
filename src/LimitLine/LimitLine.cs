/*
 * Draws one limit segment as a straight red line between its start and stop points, each mapped to
 * screen coordinates through Helper. The line is 3 pixels wide for the active segment and 1
 * otherwise, and nothing is drawn while the segment is off.
 */
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using System.Drawing;
using System.Diagnostics;
using AC_MiddleTierPublic;

namespace BelveBex.LimitLine
{
  internal class LimitLine
  {
    private Vector2[] vecs = new Vector2[2];
    public LimitLine()
    {
    }
    public void Draw(Trace hostTrace, ILimitSegment segment)
    {
      IRenderingSources dc = hostTrace.RenderingResources;
      PointF sp1 = Helper.DataPointToScreenPoint(hostTrace, dc, segment.StartIndex, segment.Y1);
      PointF sp2 = Helper.DataPointToScreenPoint(hostTrace, dc, segment.StopIndex, segment.Y2);
      dc.RectCalculator.ResetLimitLineDrawRectangle(dc.D3dDevice);
      if (segment.IsOn)
      {
        using (Line line = new Line(dc.D3dDevice))
        {
          vecs[0] = new Vector2(sp1.X, sp1.Y);
          vecs[1] = new Vector2(sp2.X, sp2.Y);
          line.Width = 1;
          if (segment.IsActive)
          {
            line.Width = 3;
          }
          line.Begin();
          line.Draw(vecs, Color.Red);
          line.End();
        }
      }
    }
  }
}
