/*
 * Draws a trace's limit lines and the data points that fail its limit test, mapping data to screen
 * coordinates through a translator that matches the channel's segment sweep type. Draw is the
 * entry point. It swaps the translator when the sweep type changes. While holding the limit
 * collection's lock and then the trace data's lock, it draws the upper and lower polylines when
 * they are showing and the fail markers when a test has failed. Both drawing blocks take the two
 * locks in that same order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using AC_MiddleTierPublic;
using BelveBex.GraphObjects;
using System.Drawing;
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX;

namespace BelveBex.LimitLine
{
  internal class LimitLineController
  {
    #region Fields
    bool isSinglePoint;
    ILimitCollection limitCollection = null;
    /// <summary>
    /// Starts index-based; Draw replaces it whenever the channel's sweep type calls for the other
    /// kind.
    /// </summary>
    DataPointTranslator dpTranslator = new IndexBasedTranlator(false);
    #endregion Fields

    #region Properties

    public ILimitCollection LimitCollection
    {
      get { return limitCollection; }
      set { limitCollection = value; }
    }

    /// <summary>
    /// Passed to the current translator immediately; translators created later in Draw receive it
    /// through their constructor.
    /// </summary>
    public bool IsSinglePoint
    {
      get { return isSinglePoint; }
      set
      {
        isSinglePoint = value;
        dpTranslator.IsSinglePoint = value;
      }
    }

    #endregion Properties

    #region Methods

    public void Draw(Trace hostTrace)
    {
      // A new translator is created only on a mismatch, so one instance is reused across frames
      // while the sweep type stays the same. Other sweep types keep the current translator.
      switch (hostTrace.ChannelController.SegSweepType)
      {
        //FrequencyBased
        case MTEnum.SegSweepType.FrequencyBased:
          if (dpTranslator is IndexBasedTranlator)
          {
            dpTranslator = new FrequencyBasedTranlator(IsSinglePoint);
          }
          break;
        //IndexBased
        case MTEnum.SegSweepType.IndexBased:
          if (dpTranslator is FrequencyBasedTranlator)
          {
            dpTranslator = new IndexBasedTranlator(IsSinglePoint);
          }
          break;
        default:
          break;
      }


      if (LimitCollection.IsShowing)
      {
        object accessLock = LimitCollection.AccessLock;
        Monitor.Enter(accessLock);
        try
        {
          IFinalData TraceData = hostTrace.TraceData;
          Monitor.Enter(TraceData);
          try
          {
            //Draw upper limit lines
            if (limitCollection.UpperLimitLines != null)
            {
              DrawLimitLine(hostTrace, limitCollection.UpperLimitLines);
            }
            //Draw lower limit lines
            if (limitCollection.LowerLimitLines != null)
            {
              DrawLimitLine(hostTrace, limitCollection.LowerLimitLines);
            }
          }
          finally
          {
            Monitor.Exit(TraceData);
          }
        }
        finally
        {
          Monitor.Exit(accessLock);
        }
      }

      // Fail markers are drawn only while testing and after the test has not passed, regardless of
      // whether the lines are showing.
      if (LimitCollection.IsTesting & !LimitCollection.IsTestPass)
      {
        object accessLock = LimitCollection.AccessLock;
        Monitor.Enter(accessLock);
        try
        {
          IFinalData TraceData = hostTrace.TraceData;
          Monitor.Enter(TraceData);
          try
          {
            DrawFailLimitPoints(hostTrace, limitCollection.LimitFailPoints);
          }
          finally
          {
            Monitor.Exit(TraceData);
          }
        }
        finally
        {
          Monitor.Exit(accessLock);
        }
      }
    }

    /// <summary>
    /// One Line object draws every polyline in the list. A single-point polyline is projected but
    /// not drawn, because at least two vertices are needed. An exception in one polyline is written
    /// to the console, and the next polyline is still drawn.
    /// </summary>
    public void DrawLimitLine(Trace hostTrace, List<List<PointF>> limitLines)
    {
      IRenderingSources dc = hostTrace.RenderingResources;
      using (Line line = new Line(dc.D3dDevice))
      {
        foreach (List<PointF> limitLine in limitLines)
        {
          try
          {
            if (limitLine.Count > 0)
            {
              Vector2[] vs = new Vector2[1];
              try
              {
                vs = new Vector2[limitLine.Count];
              }
              catch (Exception ex)
              {
                Console.WriteLine(ex.Message);
              }
              int i = 0;

              float bottom = hostTrace.CurrentGraphObject.Scaling.BottomValue;
              float top = hostTrace.CurrentGraphObject.Scaling.TopValue;


              // Y values outside the current scale are clamped to the nearest edge before
              // projection, while X passes unchanged; for example, with bottom -80 and top 0, a
              // point at 10 is drawn at 0 and one at -95 at -80.
              foreach (PointF pointf in limitLine)
              {
                PointF sp = new PointF();
                try
                {
                  //for draw the Hi/Lo Line with adjusted range.
                  if (pointf.Y >= bottom & pointf.Y <= top)
                  {
                    sp = dpTranslator.DataPointToScreenPoint(hostTrace, dc, pointf.X, pointf.Y);
                  }
                  else //out of the scale range
                  {
                    if (pointf.Y < bottom)
                    {
                      sp = dpTranslator.DataPointToScreenPoint(hostTrace, dc, pointf.X, bottom);
                    }
                    if (pointf.Y > top)
                    {
                      sp = dpTranslator.DataPointToScreenPoint(hostTrace, dc, pointf.X, top);
                    }
                  }

                }
                catch (Exception ex)
                {
                  Console.WriteLine(ex.Message);
                }
                // If projection threw, this vertex is still added, at (0,0).
                vs[i] = new Vector2(sp.X, sp.Y);
                i++;
              }
              dc.RectCalculator.ResetLimitLineDrawRectangle(dc.D3dDevice);
              line.Width = 1;
              if (vs.Length > 1)
              {
                line.Begin();
                try
                {
                  line.Draw(vs, hostTrace.LimitController.LimitLineColor);
                }
                catch (Exception ex)
                {
                  Console.WriteLine(ex.Message);
                }
                line.End();
              }
            }
          }
          catch (Exception ex)
          {
            Console.WriteLine(ex.Message);
          }
        }
      }
    }
    public void DrawFailLimitPoints(Trace hostTrace, List<ILimitFailPoint> limitFailPoints)
    {
      IRenderingSources dc = hostTrace.RenderingResources;
      try
      {
        DrawMultipleFailPoints(hostTrace, limitFailPoints, dc);
      }
      catch
      {

        throw;
      }
    }
    /// <summary>
    /// Each reported fail point is checked again against the current final trace data. A Ceiling
    /// test fails when the value exceeds the limit and any other type fails when the value is below
    /// it, so a ceiling of -10 with a value of -8 fails. Indexes past the last data point are
    /// skipped, and the marker sits at the measured value, not at the limit.
    /// </summary>
    void DrawMultipleFailPoints(Trace hostTrace, List<ILimitFailPoint> limitFailPoints, IRenderingSources rc)
    {
      foreach (ILimitFailPoint limitFailPoint in limitFailPoints)
      {
        ILimitPoint limitPoint = limitFailPoint as ILimitPoint;
        if (limitPoint.Index <= hostTrace.TraceData.NumPoints - 1)
        {
          float value = TraceCursor.GetFinalTraceData(hostTrace)[limitPoint.Index];

          float limitValue = limitPoint.ValueY;

          PointF targetPoint = new PointF(limitPoint.Index, value);

          bool isFailPoint = false;

          if (limitPoint.TestType == MTEnum.LimitTestType.Ceiling)
          {
            if (value > limitValue)
            {
              isFailPoint = true;
            }
          }
          else
          {
            if (value < limitValue)
            {
              isFailPoint = true;
            }
          }

          if (isFailPoint) //a fail point
          {
            targetPoint = DrawSingleLimitFailPoint(hostTrace, rc, targetPoint, 4);
          }
        }
      }
    }
    
    /// <summary>
    /// Index based
    /// </summary>
    PointF DrawSingleLimitFailPoint(Trace hostTrace, IRenderingSources rc, PointF point, int pointSize)
    {
      int count = hostTrace.TraceData.NumPoints;


      try
      {
        using (Line line = new Line(rc.D3dDevice))
        {
          // Five vertices one pixel apart, from sp.X-2 to sp.X+2, drawn pointSize wide in the
          // limit line color, make a small solid mark centred on the point.
          Vector2[] vec = new Vector2[5];
          PointF sp = dpTranslator.DataPointToScreenPoint(hostTrace, rc, point.X, point.Y);
          vec[0] = new Vector2(sp.X - 2, sp.Y);
          vec[1] = new Vector2(sp.X - 1, sp.Y);
          vec[2] = new Vector2(sp.X, sp.Y);
          vec[3] = new Vector2(sp.X + 1, sp.Y);
          vec[4] = new Vector2(sp.X + 2, sp.Y);

          line.Width = pointSize;
          rc.RectCalculator.ResetLimitLineDrawRectangle(rc.D3dDevice);

          line.Begin();
          line.Draw(vec, hostTrace.LimitController.LimitLineColor);
          line.End();
        }
      }
      catch
      {
        throw;
      }

      // Returns the data point it was given, unchanged.
      return point;
    }

    #endregion Methods

  }
}
