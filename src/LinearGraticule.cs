/*
 * Draws a rectangular grid with Direct3D: horizontal lines stepped down from the Scaling's top
 * value by its per-division step, and evenly spaced vertical lines across the point range. Render
 * builds a world transform that maps x from 0 to the point count, and y from bottom to top, onto
 * the -1..1 clip range. It draws both line sets as line lists, then calls DrawRightandBottomLines
 * and DrawTopLine for the border. Those helpers shrink the viewport to a one-pixel strip and draw
 * a full clip-space square into it, which shows as a single edge; both share the five-vertex
 * buffer vects. Render leaves the top-edge viewport and identity transforms set on the device.
 */
namespace BelveBex
{
    using CenterSpace.NMath.Core;
    using Microsoft.DirectX;
    using Microsoft.DirectX.Direct3D;
    using System;
    using System.Drawing;

    internal class LinearGraticule :  Graticule 
    {
          /// <summary>
          /// Supplies every vertical value Render uses (top, bottom, division count, step per
          /// division) and the point count, all read fresh on each call.
          /// </summary>
          private Scaling scaling;
          internal Scaling Scaling
          {
               get
               {
                     return this.scaling;
               }
               set
               {
                     this.scaling = value;
               }
          }
      
          public LinearGraticule(Scaling scaling)
          {
              this.Scaling = scaling;
          }
    
          /// <summary>
          /// Draws the right and bottom grid edges, each into a one-pixel viewport strip taken from
          /// the grid outside rectangle rather than the draw rectangle Render uses.
          /// </summary>
          protected void DrawRightandBottomLines(IRenderingSources rc)
          {
               Rectangle r_Grid = rc.RectCalculator.GetGridOutsideRectangle(rc.D3dDevice);
                Microsoft.DirectX.Direct3D.Viewport v = new Microsoft.DirectX.Direct3D.Viewport();
                       // The strip is one pixel wide and the full grid height, with its left edge
                       // at a fixed 80 plus the grid width, so whatever is drawn in it appears as
                       // a vertical line.
                       v.X = 80 + r_Grid.Width;
                       v.Y = r_Grid.Top;
                       v.Width = 1;
                       v.Height = r_Grid.Height;
                       v.MinZ = 0.0f; 
                       v.MaxZ = 1.0f;                
                       rc.D3dDevice.Viewport = v;  
              
               // Identity transforms make vertex coordinates clip-space coordinates, so the -1..1
               // square below fills the whole viewport.
               rc.D3dDevice.Transform.View = Matrix.Identity;
               rc.D3dDevice.Transform.Projection = Matrix.Identity;
               rc.D3dDevice.Transform.World = Matrix.Identity;
               
               const float max = 1.0f;
               // Five vertices trace a closed square, the fifth repeating the first so the
               // four-segment line strip ends where it began; squeezed into a one-pixel strip, the
               // square collapses to one line.
               vects[0] = new CustomVertex.PositionColored(-max, max, 0.0f, MainGraticuleColor.ToArgb());
               vects[1] = new CustomVertex.PositionColored(-max, -max, 0.0f, MainGraticuleColor.ToArgb());
               vects[2] = new CustomVertex.PositionColored(max, -max, 0.0f, MainGraticuleColor.ToArgb());
               vects[3] = new CustomVertex.PositionColored(max, max, 0.0f, MainGraticuleColor.ToArgb());
               vects[4] = new CustomVertex.PositionColored(-max, max, 0.0f, MainGraticuleColor.ToArgb());
               rc.D3dDevice.VertexFormat = CustomVertex.PositionColored.Format;
               rc.D3dDevice.DrawUserPrimitives(PrimitiveType.LineStrip, 4, vects);

               // Second strip: grid width wide and one pixel high at the grid's bottom edge,
               // starting at x 80; the vertex buffer and transforms from the right edge are reused
               // unchanged.
               v = new Microsoft.DirectX.Direct3D.Viewport();
             
                v.X = 80;
                v.Y =  r_Grid.Top + r_Grid.Height;
                v.Width = r_Grid.Width;
                v.Height = 1; 
                v.MinZ = 0.0f; 
                v.MaxZ = 1.0f; 
                rc.D3dDevice.Viewport = v;  
              
               rc.D3dDevice.DrawUserPrimitives(PrimitiveType.LineStrip, 4, vects);              
          }

        #region PopulateDataPoints Method

        public override void PopulateDataPoints(Trace hostTrace, System.Collections.Generic.List<float> realData, System.Collections.Generic.List<float> imagData, int np)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion

         #region Render Method
         public override void Render(Trace hostTrace)
         {
             IRenderingSources rc = hostTrace.RenderingResources;
             
             // A grid of zero or negative width returns before any device state is changed.
             Rectangle r_Grid = rc.RectCalculator.GetGridDrawRectangle(rc.D3dDevice);
             
             if (r_Grid.Width <= 0)
                    return;

             
             r_Grid = rc.RectCalculator.GetGridDrawRectangle(rc.D3dDevice);
             rc.D3dDevice.RenderState.Lighting = false;
             rc.D3dDevice.RenderState.CullMode = Cull.None;
             
             float top = this.Scaling.TopValue; 
             float bottom = this.Scaling.BottomValue;
             int x_range = this.Scaling.NumberOfPoint;
             
             // Start with an Identity Matrix
             rc.D3dDevice.Transform.World = Matrix.Identity;
             rc.D3dDevice.Transform.View = Matrix.Identity;
             rc.D3dDevice.Transform.Projection  = Matrix.Identity;
             
             // Y maps bottom..top onto -1..1: the translation moves the range's midpoint to zero
             // and scaleY stretches half the span to 1. Example: top 0 and bottom -100 give a span
             // of 100, translationY 50 and scaleY 0.02, so 0 lands on 1 and -100 on -1.
             float scaleRangeY = NMathFunctions.Abs( top - bottom);
             float translationY = 0;
             float middleRange = (-scaleRangeY / 2);
             translationY = -(bottom - middleRange);
             float translationX = 0;
             // The x translation centres the point range. For example, with 200 points the shift
             // is -100 and scaleX is 0.01.
             translationX = -(float)x_range / 2;
             float scaleX = (2.0f / x_range);
             float scaleY = (2.0f / scaleRangeY);
             
             // Translate everything for the Y axis
             rc.D3dDevice.Transform.World = 
                 Matrix.Multiply(rc.D3dDevice.Transform.World ,
                                  Matrix.Translation( translationX, translationY, 0.0f));
             
             // Multiplying the translation first and the scaling second applies them to vertices
             // in that order, so the shift is in data units before scaling; the zero z scale
             // flattens every vertex to depth 0.
             rc.D3dDevice.Transform.World = 
                 Matrix.Multiply(rc.D3dDevice.Transform.World ,  
                                  Matrix.Scaling( scaleX, scaleY, 0.0f));
                                 
             
             // Draw horizontal lines 
             int numlines = this.Scaling.NumberOfDivision + 1;
             // The first horizontal line sits one division below TopValue and each following line
             // one division lower; the top edge itself is drawn by DrawTopLine.
             float y_top = this.Scaling.TopValue - this.Scaling.ScalePerDiv;
             float y_step = this.Scaling.ScalePerDiv;
              int i;
                         
             // Only the first numlines*2 vertices are filled and drawn.
             CustomVertex.PositionColored[] v = 
                 new CustomVertex.PositionColored[(numlines * 2) + 2 ];
               // Setup the X part of the vertex 
             int color = SubGraticuleColor.ToArgb();
             for (i = 0; i < numlines*2; i+=2)
             {
                   v[i].Position =
                       new Vector3(0.0f , y_top, 1.0f);
                   v[i].Color = color;
                   v[i+1].Position = 
                       new Vector3(x_range, y_top, 1.0f);
                   v[i+1].Color = color;
                   y_top -= y_step;         
             }

            rc.D3dDevice.VertexFormat = CustomVertex.PositionColored.Format;
            // LineList consumes two vertices per line, so numlines lines use exactly the pairs
            // filled above.
            rc.D3dDevice.DrawUserPrimitives(PrimitiveType.LineList, numlines, v);
            // Vertical lines sit at every x_step from 0 to x_range inclusive, hence one more line
            // than divisions. Example: 200 points and 10 divisions give lines at 0, 20, ..., 200.
            int numVertLines = Baseline.NumberOfXDivision +1; // has to be + 1 here
            float x_right = 0;
            float x_step = (float)x_range / Baseline.NumberOfXDivision;
            // Draw vertical lines 
            v = new CustomVertex.PositionColored[(numVertLines * 2)+1];
            for (i = 0; i < numVertLines*2; i+=2)
            {
                v[i].Position = 
                    new Vector3( x_right, top, 1.0f);
                v[i].Color = color;
              
                v[i+1].Position = 
                    new Vector3(  x_right, bottom, 1.0f);
                v[i+1].Color = color;
            
                // The leftmost vertical line, at x 0, is drawn in the main colour instead of the
                // sub colour.
                if (i == 0)
                {
                    v[i].Color = MainGraticuleColor.ToArgb();
                    v[i+1].Color = MainGraticuleColor.ToArgb();
                }
                x_right += x_step; 
            }
            
             rc.D3dDevice.VertexFormat = CustomVertex.PositionColored.Format;
             rc.D3dDevice.DrawUserPrimitives(PrimitiveType.LineList, numVertLines, v);

                // The border calls come last because they replace the viewport and transforms this
                // method set up.
                DrawRightandBottomLines(rc);
                DrawTopLine(rc);
         }
         #endregion

        
        /// <summary>
        /// Draws the grid's top edge like the other edges: a one-pixel-high viewport strip at the
        /// top of the grid outside rectangle, starting at x 80, with the shared square drawn into
        /// it.
        /// </summary>
        protected void DrawTopLine(IRenderingSources rc)
        {
            Rectangle r_Grid = rc.RectCalculator.GetGridOutsideRectangle(rc.D3dDevice);
            Microsoft.DirectX.Direct3D.Viewport v = new Microsoft.DirectX.Direct3D.Viewport();
            v.X = 80;
            v.Y =  r_Grid.Top;
            v.Width = r_Grid.Width;
            v.Height = 1; 
                       v.MinZ = 0.0f; 
                       v.MaxZ = 1.0f; 
                       rc.D3dDevice.Viewport = v;  

            rc.D3dDevice.Transform.View = Matrix.Identity;
            rc.D3dDevice.Transform.Projection = Matrix.Identity;
            rc.D3dDevice.Transform.World = Matrix.Identity;

            const float max = 1.0f;
            vects[0] = new CustomVertex.PositionColored(-max, max, 0.0f, MainGraticuleColor.ToArgb());
            vects[1] = new CustomVertex.PositionColored(-max, -max, 0.0f, MainGraticuleColor.ToArgb());
            vects[2] = new CustomVertex.PositionColored(max, -max, 0.0f, MainGraticuleColor.ToArgb());
            vects[3] = new CustomVertex.PositionColored(max, max, 0.0f, MainGraticuleColor.ToArgb());
            vects[4] = new CustomVertex.PositionColored(-max, max, 0.0f, MainGraticuleColor.ToArgb());
            rc.D3dDevice.VertexFormat = CustomVertex.PositionColored.Format;
            rc.D3dDevice.DrawUserPrimitives(PrimitiveType.LineStrip, 4, vects);
        }

        public override void UpdateBackground(Trace hostTrace)
        {
        }

        public override void PopulateDataPoints(Trace hostTrace, System.Collections.Generic.List<float> realData, System.Collections.Generic.List<float> imagData, int np, TraceProxy proxy)
        {
            throw new Exception("The method or operation is not implemented.");
        }

         /// <summary>
         /// Shared five-vertex buffer for the border squares; each border method rewrites all five
         /// vertices before drawing.
         /// </summary>
         CustomVertex.PositionColored[] vects = new CustomVertex.PositionColored[5];



    }
}
