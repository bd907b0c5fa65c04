/*
 * Places and draws the numeric labels of a chart grid over a Direct3D view. Each context projects
 * data-space anchor points to window pixels through the shared DataPointToScreenPoint, sizes each
 * label with a D3dlString, and offsets the rectangle so the text sits beside its anchor.
 * BuildAnnotation fills AnnotationTable by index, and Draw later writes every table entry in the
 * trace's main graticule colour, so Build must run before Draw for the labels to hold real
 * positions. The capacitive, reactive and resistive contexts label five or six grid values, and
 * the polar context labels eight angles. The admittance flag both mirrors the projection and
 * selects a different set of offsets.
 */
using System.Collections.Generic;
using System.Drawing;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using RC.D3DControls;

namespace BelveBex {
	/// <summary>
	/// Shared state and projection logic for the label contexts; subclasses decide which strings go
	/// at which anchor and how each rectangle is offset.
	/// </summary>
	abstract class GracticuleContext {
		/// <summary>
		/// Created lazily by whichever of Build or Draw runs first on a device, then reused for
		/// measuring and writing every label.
		/// </summary>
		protected D3dlString annotationString;

		/// <summary>
		/// Build methods overwrite entries by index, so the list must already hold at least as many
		/// entries as labels written; Draw writes every entry in it.
		/// </summary>
		public List<AnnotationWord> AnnotationTable = new List<AnnotationWord>(8);

		/// <summary>
		/// Pre-fills five blank entries (null content, empty rectangle) so that index assignment in
		/// the five-label Build methods cannot go out of range.
		/// </summary>
		public GracticuleContext() {
			for (int i = 0; i < 5; i++) {
				AnnotationTable.Add(new AnnotationWord());
			}
		}

		public abstract void BuildAnnotation(Trace hostTrace, IRenderingSources rc, bool isAdmittance, List<PointF> annotationPoints);
		public abstract void Draw(Trace hostTrace, IRenderingSources rc);

		/// <summary>
		/// Clears all three transforms so the next projection setup starts from identity rather
		/// than whatever another renderer left on the device.
		/// </summary>
		protected virtual void ResetMatrix(IRenderingSources rc) {
			rc.D3dDevice.Transform.World = Microsoft.DirectX.Matrix.Identity;
			rc.D3dDevice.Transform.View = Microsoft.DirectX.Matrix.Identity;
			rc.D3dDevice.Transform.Projection = Microsoft.DirectX.Matrix.Identity;
		}

		/// <summary>
		/// Maps one data point to window pixels by rebuilding the same camera used for the chart
		/// and calling Vector3.Project. It leaves the device with this projection, view, world and
		/// render state set after it returns.
		/// </summary>
		protected PointF DataPointToScreenPoint(Trace hostTrace, IRenderingSources rc, float dataPointPosition, float yValue, bool isAdmittance) {
			float aspectRatio = 0;

			// reset matrix;
			ResetMatrix(rc);
			Util.SetViewPort(rc.D3dDevice, rc.hostControl.ClientRectangle);
			Device device;
			Vector3 vertex;
			PointF pt;
			Rectangle rect = rc.hostControl.ClientRectangle;

			// Width over height of the host control; for example, 800x400 gives 2 and 400x800
			// gives 0.5.
			aspectRatio = (float)rect.Width / rc.hostControl.ClientRectangle.Height;

			// 45 degree vertical field of view with near and far planes at 0.1 and 100, matching
			// the chart's 3D view so projected labels line up with drawn grid lines.
			rc.D3dDevice.Transform.Projection = Matrix.PerspectiveFovLH(Geometry.DegreeToRadian(45.0f), aspectRatio, 0.1f, 100.0f);
			rc.D3dDevice.RenderState.ZBufferEnable = true;
			rc.D3dDevice.RenderState.Lighting = false;
			rc.D3dDevice.RenderState.CullMode = Cull.None;
			rc.D3dDevice.RenderState.PointSize = 2.0f;
			// Camera sits five units back on the negative Z axis looking at the origin with Y up.
			rc.D3dDevice.Transform.View = Matrix.LookAtLH(new Vector3(0.0f, 0.0f, -5.0f), new Vector3(), new Vector3(0, 1, 0));

			// Scales the chart to 0.8 of the view, and for tall windows (aspect below 1) scales
			// further by the aspect ratio so it fits the narrower width; for example, 400x800
			// gives 0.5 * 0.8 = 0.4. Admittance negates the X scale, so a point at x = 1 lands
			// left of centre.
			if (isAdmittance) {
				if (aspectRatio < 1) {
					rc.D3dDevice.Transform.World = Matrix.Scaling(-aspectRatio * 0.8f, aspectRatio * 0.8f, 1);
				} else {
					rc.D3dDevice.Transform.World = Matrix.Scaling(-0.8f, 0.8f, 1);
				}
			} else {
				if (aspectRatio < 1) {
					rc.D3dDevice.Transform.World = Matrix.Scaling(aspectRatio * 0.8f, aspectRatio * 0.8f, 1);
				} else {
					rc.D3dDevice.Transform.World = Matrix.Scaling(0.8f, 0.8f, 1);
				}
			}

			device = rc.D3dDevice;
			vertex = new Microsoft.DirectX.Vector3(dataPointPosition, yValue, 0.0f);
			// Project applies world, view and projection and then the viewport, giving pixel
			// coordinates with Y growing downward, which is why later offsets subtract height to
			// move text up.
			vertex.Project(device.Viewport, device.Transform.Projection, device.Transform.View, device.Transform.World);
			pt = new PointF(vertex.X, vertex.Y);

			return pt;
		}
	}

	/// <summary>
	/// Labels five negative grid values; annotationPoints must hold at least five points in this
	/// fixed order.
	/// </summary>
	class CapacitiveGracticuleContext : GracticuleContext {
		public override void BuildAnnotation(Trace hostTrace, IRenderingSources rc, bool isAdmittance, List<PointF> annotationPoints) {
			if (isAdmittance) {
				BuildAmittanceAnnotation(hostTrace, rc, isAdmittance, annotationPoints);
			} else {
				BuildImpedanceAnnotation(hostTrace, rc, isAdmittance, annotationPoints);
			}
		}

		/// <summary>
		/// Writes table entries 0 to 4 from annotationPoints 0 to 4; each rectangle starts at the
		/// projected point and takes the measured text size, with per-label shifts.
		/// </summary>
		private void BuildAmittanceAnnotation(Trace hostTrace, IRenderingSources rc, bool isAdmittance, List<PointF> annotationPoints) {
			if (annotationString == null) {
				annotationString = new D3dlString(rc.D3dDevice);
			}

			PointF pt, screenPt;
			string strLiteral;
			Size dim = new Size();
			Rectangle rect = new Rectangle();

			// An annotationPoints list shorter than five makes these index reads throw before the
			// table is fully updated.
			pt = annotationPoints[0];
			screenPt = DataPointToScreenPoint(hostTrace, rc, pt.X, pt.Y, isAdmittance);
			strLiteral = "-.2";
			dim = annotationString.GetDimension(strLiteral);
			rect = new Rectangle((int)screenPt.X, (int)screenPt.Y, dim.Width, dim.Height);
			AnnotationTable[0] = new AnnotationWord(strLiteral, rect);

			pt = annotationPoints[1];
			screenPt = DataPointToScreenPoint(hostTrace, rc, pt.X, pt.Y, isAdmittance);
			strLiteral = "-.5";
			dim = annotationString.GetDimension(strLiteral);
			rect = new Rectangle((int)screenPt.X, (int)screenPt.Y, dim.Width, dim.Height);
			AnnotationTable[1] = new AnnotationWord(strLiteral, rect);

			pt = annotationPoints[2];
			screenPt = DataPointToScreenPoint(hostTrace, rc, pt.X, pt.Y, isAdmittance);
			strLiteral = "-1";
			dim = annotationString.GetDimension(strLiteral);
			rect = new Rectangle((int)screenPt.X, (int)screenPt.Y, dim.Width, dim.Height);
			AnnotationTable[2] = new AnnotationWord(strLiteral, rect);

			pt = annotationPoints[3];
			screenPt = DataPointToScreenPoint(hostTrace, rc, pt.X, pt.Y, isAdmittance);
			strLiteral = "-2";
			dim = annotationString.GetDimension(strLiteral);
			// The top edge is pushed down by half the label's measured width, so "-2" sits below
			// its anchor.
			rect = new Rectangle((int)screenPt.X, (int)screenPt.Y + dim.Width / 2, dim.Width, dim.Height);
			AnnotationTable[3] = new AnnotationWord(strLiteral, rect);

			pt = annotationPoints[4];
			screenPt = DataPointToScreenPoint(hostTrace, rc, pt.X, pt.Y, isAdmittance);
			strLiteral = "-5";
			dim = annotationString.GetDimension(strLiteral);
			// Ends the text at the anchor and centres it vertically; for a 20x12 label at (100,
			// 50), this gives the rectangle (80, 44, 20, 12).
			rect = new Rectangle((int)screenPt.X - dim.Width, (int)screenPt.Y - dim.Height / 2, dim.Width, dim.Height);
			AnnotationTable[4] = new AnnotationWord(strLiteral, rect);
		}

		/// <summary>
		/// Same five labels as the admittance case, but with offsets suited to the unmirrored
		/// projection, so most labels sit to the left of their anchors.
		/// </summary>
		private void BuildImpedanceAnnotation(Trace hostTrace, IRenderingSources rc, bool isAdmittance, List<PointF> annotationPoints) {
			if (annotationString == null) {
				annotationString = new D3dlString(rc.D3dDevice);
			}

			PointF pt, screenPt;
			string strLiteral;
			Size dim = new Size();
			Rectangle rect = new Rectangle();

			pt = annotationPoints[0];
			screenPt = DataPointToScreenPoint(hostTrace, rc, pt.X, pt.Y, isAdmittance);
			strLiteral = "-.2";
			dim = annotationString.GetDimension(strLiteral);
			// Subtracting the width makes the text end at the anchor instead of starting there.
			rect = new Rectangle((int)screenPt.X - dim.Width, (int)screenPt.Y, dim.Width, dim.Height);
			AnnotationTable[0] = new AnnotationWord(strLiteral, rect);

			pt = annotationPoints[1];
			screenPt = DataPointToScreenPoint(hostTrace, rc, pt.X, pt.Y, isAdmittance);
			strLiteral = "-.5";
			dim = annotationString.GetDimension(strLiteral);
			rect = new Rectangle((int)screenPt.X - dim.Width, (int)screenPt.Y, dim.Width, dim.Height);
			AnnotationTable[1] = new AnnotationWord(strLiteral, rect);

			pt = annotationPoints[2];
			screenPt = DataPointToScreenPoint(hostTrace, rc, pt.X, pt.Y, isAdmittance);
			strLiteral = "-1";
			dim = annotationString.GetDimension(strLiteral);
			// Shifted down by half its height as well as left, so "-1" clears the grid line
			// through its anchor.
			rect = new Rectangle((int)screenPt.X - dim.Width, (int)screenPt.Y + dim.Height / 2, dim.Width, dim.Height);
			AnnotationTable[2] = new AnnotationWord(strLiteral, rect);

			pt = annotationPoints[3];
			screenPt = DataPointToScreenPoint(hostTrace, rc, pt.X, pt.Y, isAdmittance);
			strLiteral = "-2";
			dim = annotationString.GetDimension(strLiteral);
			rect = new Rectangle((int)screenPt.X, (int)screenPt.Y, dim.Width, dim.Height);
			AnnotationTable[3] = new AnnotationWord(strLiteral, rect);

			pt = annotationPoints[4];
			screenPt = DataPointToScreenPoint(hostTrace, rc, pt.X, pt.Y, isAdmittance);
			strLiteral = "-5";
			dim = annotationString.GetDimension(strLiteral);
			rect = new Rectangle((int)screenPt.X, (int)screenPt.Y, dim.Width, dim.Height);
			AnnotationTable[4] = new AnnotationWord(strLiteral, rect);
		}

		/// <summary>
		/// Writes every table entry at its stored rectangle in the trace's main graticule colour;
		/// before any Build call, the entries are blank defaults.
		/// </summary>
		public override void Draw(Trace hostTrace, IRenderingSources rc) {
			if (annotationString == null) {
				annotationString = new D3dlString(rc.D3dDevice);
			}
			annotationString.Color = hostTrace.MainGraticuleColor;
			foreach (AnnotationWord ann in AnnotationTable) {
				annotationString.Write(ann.content, ann.dim.X, ann.dim.Y, ann.dim.Width, ann.dim.Height);
			}
		}
	}


	/// <summary>
	/// Labels five positive grid values; like the capacitive context, it needs at least five anchor
	/// points.
	/// </summary>
	class ReactiveGracticuleContext : GracticuleContext {
		public override void BuildAnnotation(Trace hostTrace, IRenderingSources rc, bool isAdmittance, List<PointF> annotationPoints) {
			if (isAdmittance) {
				BuildAmittanceAnnotation(hostTrace, rc, isAdmittance, annotationPoints);
			} else {
				BuildImpedanceAnnotation(hostTrace, rc, isAdmittance, annotationPoints);
			}
		}

		/// <summary>
		/// Most labels here are lifted above their anchors by subtracting the full or half text
		/// height.
		/// </summary>
		private void BuildAmittanceAnnotation(Trace hostTrace, IRenderingSources rc, bool isAdmittance, List<PointF> annotationPoints) {
			if (annotationString == null) {
				annotationString = new D3dlString(rc.D3dDevice);
			}

			PointF pt, screenPt;
			string strLiteral;
			Size dim = new Size();
			Rectangle rect = new Rectangle();

			pt = annotationPoints[0];
			screenPt = DataPointToScreenPoint(hostTrace, rc, pt.X, pt.Y, isAdmittance);
			strLiteral = ".2";
			dim = annotationString.GetDimension(strLiteral);
			// Half-height lift centres ".2" vertically on its anchor; with a height of 12, the top
			// moves up by 6.
			rect = new Rectangle((int)screenPt.X, (int)screenPt.Y - dim.Height / 2, dim.Width, dim.Height);
			AnnotationTable[0] = new AnnotationWord(strLiteral, rect);

			pt = annotationPoints[1];
			screenPt = DataPointToScreenPoint(hostTrace, rc, pt.X, pt.Y, isAdmittance);
			strLiteral = ".5";
			dim = annotationString.GetDimension(strLiteral);
			rect = new Rectangle((int)screenPt.X, (int)screenPt.Y - dim.Height, dim.Width, dim.Height);
			AnnotationTable[1] = new AnnotationWord(strLiteral, rect);

			pt = annotationPoints[2];
			screenPt = DataPointToScreenPoint(hostTrace, rc, pt.X, pt.Y, isAdmittance);
			strLiteral = "1";
			dim = annotationString.GetDimension(strLiteral);
			rect = new Rectangle((int)screenPt.X - dim.Width, (int)screenPt.Y - dim.Height, dim.Width, dim.Height);
			AnnotationTable[2] = new AnnotationWord(strLiteral, rect);

			pt = annotationPoints[3];
			screenPt = DataPointToScreenPoint(hostTrace, rc, pt.X, pt.Y, isAdmittance);
			strLiteral = "2";
			dim = annotationString.GetDimension(strLiteral);
			rect = new Rectangle((int)screenPt.X, (int)screenPt.Y - dim.Height, dim.Width, dim.Height);
			AnnotationTable[3] = new AnnotationWord(strLiteral, rect);

			pt = annotationPoints[4];
			screenPt = DataPointToScreenPoint(hostTrace, rc, pt.X, pt.Y, isAdmittance);
			strLiteral = "5";
			dim = annotationString.GetDimension(strLiteral);
			rect = new Rectangle((int)screenPt.X - dim.Width, (int)screenPt.Y - dim.Height / 2, dim.Width, dim.Height);
			AnnotationTable[4] = new AnnotationWord(strLiteral, rect);
		}

		/// <summary>
		/// Mirrors the admittance layout horizontally for the first three labels by ending them at
		/// the anchor.
		/// </summary>
		private void BuildImpedanceAnnotation(Trace hostTrace, IRenderingSources rc, bool isAdmittance, List<PointF> annotationPoints) {
			if (annotationString == null) {
				annotationString = new D3dlString(rc.D3dDevice);
			}

			PointF pt, screenPt;
			string strLiteral;
			Size dim = new Size();
			Rectangle rect = new Rectangle();

			pt = annotationPoints[0];
			screenPt = DataPointToScreenPoint(hostTrace, rc, pt.X, pt.Y, isAdmittance);
			strLiteral = ".2";
			dim = annotationString.GetDimension(strLiteral);
			rect = new Rectangle((int)screenPt.X - dim.Width, (int)screenPt.Y - dim.Height / 2, dim.Width, dim.Height);
			AnnotationTable[0] = new AnnotationWord(strLiteral, rect);

			pt = annotationPoints[1];
			screenPt = DataPointToScreenPoint(hostTrace, rc, pt.X, pt.Y, isAdmittance);
			strLiteral = ".5";
			dim = annotationString.GetDimension(strLiteral);
			// Integer arithmetic: multiplying before dividing keeps precision, so a height of 14
			// lifts the text by 28 / 3 = 9 pixels.
			rect = new Rectangle((int)screenPt.X - dim.Width, (int)screenPt.Y - 2 * dim.Height / 3, dim.Width, dim.Height);
			AnnotationTable[1] = new AnnotationWord(strLiteral, rect);

			pt = annotationPoints[2];
			screenPt = DataPointToScreenPoint(hostTrace, rc, pt.X, pt.Y, isAdmittance);
			strLiteral = "1";
			dim = annotationString.GetDimension(strLiteral);
			rect = new Rectangle((int)screenPt.X - dim.Width, (int)screenPt.Y - dim.Height, dim.Width, dim.Height);
			AnnotationTable[2] = new AnnotationWord(strLiteral, rect);

			pt = annotationPoints[3];
			screenPt = DataPointToScreenPoint(hostTrace, rc, pt.X, pt.Y, isAdmittance);
			strLiteral = "2";
			dim = annotationString.GetDimension(strLiteral);
			rect = new Rectangle((int)screenPt.X, (int)screenPt.Y - dim.Height, dim.Width, dim.Height);
			AnnotationTable[3] = new AnnotationWord(strLiteral, rect);

			pt = annotationPoints[4];
			screenPt = DataPointToScreenPoint(hostTrace, rc, pt.X, pt.Y, isAdmittance);
			strLiteral = "5";
			dim = annotationString.GetDimension(strLiteral);
			rect = new Rectangle((int)screenPt.X, (int)screenPt.Y - dim.Height / 2, dim.Width, dim.Height);
			AnnotationTable[4] = new AnnotationWord(strLiteral, rect);
		}

		public override void Draw(Trace hostTrace, IRenderingSources rc) {
			if (annotationString == null) {
				annotationString = new D3dlString(rc.D3dDevice);
			}

			annotationString.Color = hostTrace.MainGraticuleColor;
			foreach (AnnotationWord ann in AnnotationTable) {
				annotationString.Write(ann.content, ann.dim.X, ann.dim.Y, ann.dim.Width, ann.dim.Height);
			}
		}
	}

	/// <summary>
	/// Labels five values plus a "0" at a sixth anchor, so annotationPoints must hold at least six
	/// points.
	/// </summary>
	class ResistiveGracticuleContext : GracticuleContext {
		/// <summary>
		/// Runs after the base constructor's five blanks, so the table holds eleven entries; Build
		/// writes indices 0 to 5 and Draw writes all of them.
		/// </summary>
		public ResistiveGracticuleContext() {
			for (int i = 0; i < 6; i++) {
				AnnotationTable.Add(new AnnotationWord());
			}
		}

		/// <summary>
		/// Uses one layout for both modes; isAdmittance still reaches DataPointToScreenPoint and so
		/// still mirrors the projected X.
		/// </summary>
		public override void BuildAnnotation(Trace hostTrace, IRenderingSources rc, bool isAdmittance, List<PointF> annotationPoints) {
			BuildImpedanceAnnotation(hostTrace, rc, isAdmittance, annotationPoints);
		}

		/// <summary>
		/// Labels 0 to 4 share one offset, half a text width to the right of the anchor; only the
		/// "0" label is placed differently.
		/// </summary>
		private void BuildImpedanceAnnotation(Trace hostTrace, IRenderingSources rc, bool isAdmittance, List<PointF> annotationPoints) {
			if (annotationString == null) {
				annotationString = new D3dlString(rc.D3dDevice);
			}

			PointF pt, screenPt;
			string strLiteral;
			Size dim = new Size();
			Rectangle rect = new Rectangle();

			pt = annotationPoints[0];
			screenPt = DataPointToScreenPoint(hostTrace, rc, pt.X, pt.Y, isAdmittance);
			strLiteral = ".2";
			dim = annotationString.GetDimension(strLiteral);
			// Starting half a width right of the anchor leaves a small gap between the point and
			// the text.
			rect = new Rectangle((int)screenPt.X + dim.Width / 2, (int)screenPt.Y, dim.Width, dim.Height);
			AnnotationTable[0] = new AnnotationWord(strLiteral, rect);

			pt = annotationPoints[1];
			screenPt = DataPointToScreenPoint(hostTrace, rc, pt.X, pt.Y, isAdmittance);
			strLiteral = ".5";
			dim = annotationString.GetDimension(strLiteral);
			rect = new Rectangle((int)screenPt.X + dim.Width / 2, (int)screenPt.Y, dim.Width, dim.Height);
			AnnotationTable[1] = new AnnotationWord(strLiteral, rect);

			pt = annotationPoints[2];
			screenPt = DataPointToScreenPoint(hostTrace, rc, pt.X, pt.Y, isAdmittance);
			strLiteral = "1";
			dim = annotationString.GetDimension(strLiteral);
			rect = new Rectangle((int)screenPt.X + dim.Width / 2, (int)screenPt.Y, dim.Width, dim.Height);
			AnnotationTable[2] = new AnnotationWord(strLiteral, rect);

			pt = annotationPoints[3];
			screenPt = DataPointToScreenPoint(hostTrace, rc, pt.X, pt.Y, isAdmittance);
			strLiteral = "2";
			dim = annotationString.GetDimension(strLiteral);
			rect = new Rectangle((int)screenPt.X + dim.Width / 2, (int)screenPt.Y, dim.Width, dim.Height);
			AnnotationTable[3] = new AnnotationWord(strLiteral, rect);

			pt = annotationPoints[4];
			screenPt = DataPointToScreenPoint(hostTrace, rc, pt.X, pt.Y, isAdmittance);
			strLiteral = "5";
			dim = annotationString.GetDimension(strLiteral);
			rect = new Rectangle((int)screenPt.X + dim.Width / 2, (int)screenPt.Y, dim.Width, dim.Height);
			AnnotationTable[4] = new AnnotationWord(strLiteral, rect);

			pt = annotationPoints[5];
			screenPt = DataPointToScreenPoint(hostTrace, rc, pt.X, pt.Y, isAdmittance);
			strLiteral = "0";
			dim = annotationString.GetDimension(strLiteral);
			// Placed left of its anchor and centred vertically, opposite to the other five.
			rect = new Rectangle((int)screenPt.X - dim.Width, (int)screenPt.Y - dim.Height / 2, dim.Width, dim.Height);
			AnnotationTable[5] = new AnnotationWord(strLiteral, rect);
		}

		public override void Draw(Trace hostTrace, IRenderingSources rc) {
			if (annotationString == null) {
				annotationString = new D3dlString(rc.D3dDevice);
			}

			annotationString.Color = hostTrace.MainGraticuleColor;
			foreach (AnnotationWord ann in AnnotationTable) {
				annotationString.Write(ann.content, ann.dim.X, ann.dim.Y, ann.dim.Width, ann.dim.Height);
			}
		}
	}

	/// <summary>
	/// Labels eight angles in degrees; annotationPoints must hold at least eight anchors in the
	/// order 90, 45, 0, -45, -90, -135, 180, 135.
	/// </summary>
	class PolarGracticuleContext : GracticuleContext {
		/// <summary>
		/// Appends eight blanks after the base constructor's five, giving thirteen entries; Build
		/// writes indices 0 to 7.
		/// </summary>
		public PolarGracticuleContext() {
			for (int i = 0; i < 8; i++) {
				AnnotationTable.Add(new AnnotationWord());
			}
		}

		public override void BuildAnnotation(Trace hostTrace, IRenderingSources rc, bool isAdmittance, List<PointF> annotationPoints) {
			BuildPolarAnnotation(hostTrace, rc, isAdmittance, annotationPoints);
		}

		/// <summary>
		/// Each offset pushes the text outward from its anchor in the direction of that angle:
		/// above for 90, right for 0 and 45, below for -90, and left for 180 and 135.
		/// </summary>
		private void BuildPolarAnnotation(Trace hostTrace, IRenderingSources rc, bool isAdmittance, List<PointF> annotationPoints) {
			if (annotationString == null) {
				annotationString = new D3dlString(rc.D3dDevice);
			}

			PointF pt, screenPt;
			string strLiteral;
			Size dim = new Size();
			Rectangle rect = new Rectangle();

			pt = annotationPoints[0];
			screenPt = DataPointToScreenPoint(hostTrace, rc, pt.X, pt.Y, isAdmittance);
			strLiteral = "90";
			dim = annotationString.GetDimension(strLiteral);
			// Centred horizontally and lifted by its full height so "90" sits above its anchor.
			rect = new Rectangle((int)screenPt.X - dim.Width / 2, (int)screenPt.Y - dim.Height, dim.Width, dim.Height);
			AnnotationTable[0] = new AnnotationWord(strLiteral, rect);

			pt = annotationPoints[1];
			screenPt = DataPointToScreenPoint(hostTrace, rc, pt.X, pt.Y, isAdmittance);
			strLiteral = "45";
			dim = annotationString.GetDimension(strLiteral);
			rect = new Rectangle((int)screenPt.X + dim.Width / 2, (int)screenPt.Y - dim.Height / 2, dim.Width, dim.Height);
			AnnotationTable[1] = new AnnotationWord(strLiteral, rect);

			pt = annotationPoints[2];
			screenPt = DataPointToScreenPoint(hostTrace, rc, pt.X, pt.Y, isAdmittance);
			strLiteral = "0";
			dim = annotationString.GetDimension(strLiteral);
			rect = new Rectangle((int)screenPt.X + dim.Width / 2, (int)screenPt.Y - dim.Height / 2, dim.Width, dim.Height);
			AnnotationTable[2] = new AnnotationWord(strLiteral, rect);

			pt = annotationPoints[3];
			screenPt = DataPointToScreenPoint(hostTrace, rc, pt.X, pt.Y, isAdmittance);
			strLiteral = "-45";
			dim = annotationString.GetDimension(strLiteral);
			rect = new Rectangle((int)screenPt.X, (int)screenPt.Y, dim.Width, dim.Height);
			AnnotationTable[3] = new AnnotationWord(strLiteral, rect);

			pt = annotationPoints[4];
			screenPt = DataPointToScreenPoint(hostTrace, rc, pt.X, pt.Y, isAdmittance);
			strLiteral = "-90";
			dim = annotationString.GetDimension(strLiteral);
			rect = new Rectangle((int)screenPt.X - dim.Width / 2, (int)screenPt.Y, dim.Width, dim.Height);
			AnnotationTable[4] = new AnnotationWord(strLiteral, rect);

			pt = annotationPoints[5];
			screenPt = DataPointToScreenPoint(hostTrace, rc, pt.X, pt.Y, isAdmittance);
			strLiteral = "-135";
			dim = annotationString.GetDimension(strLiteral);
			rect = new Rectangle((int)screenPt.X - dim.Width, (int)screenPt.Y, dim.Width, dim.Height);
			AnnotationTable[5] = new AnnotationWord(strLiteral, rect);

			pt = annotationPoints[6];
			screenPt = DataPointToScreenPoint(hostTrace, rc, pt.X, pt.Y, isAdmittance);
			strLiteral = "180";
			dim = annotationString.GetDimension(strLiteral);
			rect = new Rectangle((int)screenPt.X - dim.Width, (int)screenPt.Y - dim.Height / 2, dim.Width, dim.Height);
			AnnotationTable[6] = new AnnotationWord(strLiteral, rect);

			pt = annotationPoints[7];
			screenPt = DataPointToScreenPoint(hostTrace, rc, pt.X, pt.Y, isAdmittance);
			strLiteral = "135";
			dim = annotationString.GetDimension(strLiteral);
			rect = new Rectangle((int)screenPt.X - dim.Width, (int)screenPt.Y - dim.Height / 2, dim.Width, dim.Height);
			AnnotationTable[7] = new AnnotationWord(strLiteral, rect);
		}

		/// <summary>
		/// Same drawing loop as the other contexts, so every table entry is written.
		/// </summary>
		public override void Draw(Trace hostTrace, IRenderingSources rc) {
			if (annotationString == null) {
				annotationString = new D3dlString(rc.D3dDevice);
			}

			annotationString.Color = hostTrace.MainGraticuleColor;
			foreach (AnnotationWord ann in AnnotationTable) {
				annotationString.Write(ann.content, ann.dim.X, ann.dim.Y, ann.dim.Width, ann.dim.Height);
			}
		}
	}

}
