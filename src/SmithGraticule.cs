/*
 * Draws a Smith chart using CircularGraticule's geometry. Each Render updates vertex colors when
 * flagged and configures the device. Under the chart's world scale it draws the resistance and
 * reactance circles, the boundary and the horizontal axis. It then resets the world transform and
 * draws the three annotation contexts. These are created and built on first use and rebuilt only
 * when IsSizeChanged is set. A private helper prepares directional lights and an off-screen render
 * target.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using CenterSpace.NMath.Core;
using RC.D3DControls;
using AC_MiddleTierPublic;
using AC_MiddleTierPublic.Config;
using static AC_MiddleTierPublic.MTEnum;
using AC_MiddleTierPublic.Utilities;
using AC_MiddleTierPublic.Types;
using AC_MiddleTierPublic.Exceptions;
using Matrix = Microsoft.DirectX.Matrix;

namespace BelveBex
{
    internal class SmithGraticule : CircularGraticule
    {
        private Texture renderTexture;
        private Surface renderSurface;
        private RenderToSurface rts;

        public SmithGraticule()
        { }

        public SmithGraticule(Device device, bool isAdmittance, Color traceColor)
            :base(device, isAdmittance, traceColor)
        { }

        public override void Render(Trace hostTrace)
        {
            IRenderingSources rc = hostTrace.RenderingResources;
            if (IsSubGraticuleColorChanged == true)
            {
                UpdateSubGraticulelCircleColor();
            }
            if (IsMainGraticuleColorChanged == true)
            {
                UpdateMainGraticulelCircleColor();
            }
            ConfigD3dDevice(rc);
            // Sets the same world scale as ConfigD3dDevice, using the aspectRatio it just stored:
            // 0.8, multiplied by the aspect ratio on tall controls, with x negated for admittance.
            if (IsAdmittance)
            {
                if (aspectRatio < 1)
                {
                    rc.D3dDevice.Transform.World = Matrix.Scaling(-aspectRatio * 0.8f, aspectRatio * 0.8f, 1);
                }
                else
                {
                    rc.D3dDevice.Transform.World = Matrix.Scaling(-0.8f, 0.8f, 1);
                }
            }
            else
            {
                if (aspectRatio < 1)
                {
                    rc.D3dDevice.Transform.World = Matrix.Scaling(aspectRatio * 0.8f, aspectRatio * 0.8f, 1);
                }
                else
                {
                    rc.D3dDevice.Transform.World = Matrix.Scaling(0.8f, 0.8f, 1);
                }
            }

            DrawInnerCircles(rc);
            DrawOuterCircue(rc);
            // Two line-strip segments over the three horizontalLine vertices.
            rc.D3dDevice.DrawUserPrimitives(PrimitiveType.LineStrip, 2, this.horizontalLine);
            // Returns to unit scale so the annotation contexts that follow are not shrunk or
            // mirrored by the chart transform.
            rc.D3dDevice.Transform.World = Matrix.Scaling(1, 1, 1);

            // Each context is created and built only on the first render, from the point lists the
            // base constructor filled.
            if (capContext == null)
            {
                capContext = new CapacitiveGracticuleContext();
                capContext.BuildAnnotation(hostTrace, rc, IsAdmittance, capactiveCircleAnnotationPoints);
            }
            if (reaContext == null)
            {
                reaContext = new ReactiveGracticuleContext();
                reaContext.BuildAnnotation(hostTrace, rc, IsAdmittance, reactiveCircleAnnotationPoints);
            }
            if (resContext == null)
            {
                resContext = new ResistiveGracticuleContext();
                resContext.BuildAnnotation(hostTrace, rc, IsAdmittance, resistiveCircleAnnotationPoints);
            }
            // After a resize all three contexts are rebuilt from the same points, and clearing the
            // flag limits this to once per change.
            if (IsSizeChanged == true)
            {
                capContext.BuildAnnotation(hostTrace, rc, IsAdmittance, capactiveCircleAnnotationPoints);
                reaContext.BuildAnnotation(hostTrace, rc, IsAdmittance, reactiveCircleAnnotationPoints);
                resContext.BuildAnnotation(hostTrace, rc, IsAdmittance, resistiveCircleAnnotationPoints);
                IsSizeChanged = false;
            }
            capContext.Draw(hostTrace, rc);
            reaContext.Draw(hostTrace, rc);
            resContext.Draw(hostTrace, rc);
        }

        /// <summary>
        /// Enables up to two white directional lights, only when directional lights are supported
        /// and as many as MaxActiveLights allows. Then creates a render-to-surface helper with a
        /// 16-bit depth buffer and a render-target texture of rect's size, keeping its level-0
        /// surface.
        /// </summary>
        private void CreateBackgroundSurface(Device device, Rectangle rect)
        {
            uint idx;
            Caps caps = device.DeviceCaps;
            if (caps.VertexProcessingCaps.SupportsDirectionalLights)
            {
                idx = (uint)device.DeviceCaps.MaxActiveLights;
                if (idx > 0)
                {
                    device.Lights[0].Type = LightType.Directional;
                    device.Lights[0].Diffuse = System.Drawing.Color.White;
                    device.Lights[0].Direction = new Vector3(0, -1, -1);
                    device.Lights[0].Update();
                    device.Lights[0].Enabled = true;
                }
                if (idx > 1)
                {
                    device.Lights[1].Type = LightType.Directional;
                    device.Lights[1].Diffuse = System.Drawing.Color.White;
                    device.Lights[1].Direction = new Vector3(0, -1, 1);
                    device.Lights[1].Update();
                    device.Lights[1].Enabled = true;
                }
            }

            rts = new RenderToSurface(device, rect.Width, rect.Height, Format.X8R8G8B8, true, DepthFormat.D16);
            renderTexture = new Texture(device, rect.Width, rect.Height, 1, Usage.RenderTarget, Format.X8R8G8B8, Pool.Default);
            renderSurface = renderTexture.GetSurfaceLevel(0);
        }

        public override void UpdateBackground(Trace hostTrace)
        {}
    }
}
