// Stand-in for Managed DirectX 1.1 (Microsoft.DirectX, Microsoft.DirectX.Direct3D, Microsoft.DirectX.Direct3DX):
// a renderer, so it draws nothing; the math is real (Direct3D left-handed, row vectors: v' = v * M);
// Device keeps a record of what a frame was asked to draw (Texts, Primitives) so tests can read it;
// whatever is drawn while a surface's frame runs lands in that surface's device's record.
// Written from how src/ calls these types; only the members src/ uses, plus what the record needs.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace Microsoft.DirectX
{
    public struct Vector2
    {
        public float X;
        public float Y;

        public Vector2(float valueX, float valueY)
        {
            X = valueX;
            Y = valueY;
        }
    }

    [TypeConverter(typeof(Vector3Converter))]
    public struct Vector3
    {
        public float X;
        public float Y;
        public float Z;

        public Vector3(float valueX, float valueY, float valueZ)
        {
            X = valueX;
            Y = valueY;
            Z = valueZ;
        }

        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z); }

        public static float Dot(Vector3 a, Vector3 b) { return a.X * b.X + a.Y * b.Y + a.Z * b.Z; }

        public static Vector3 Cross(Vector3 a, Vector3 b)
        {
            return new Vector3(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
        }

        public float Length() { return (float)Math.Sqrt(X * X + Y * Y + Z * Z); }

        public static Vector3 Normalize(Vector3 v)
        {
            float len = v.Length();
            return len == 0 ? v : new Vector3(v.X / len, v.Y / len, v.Z / len);
        }

        /// <summary>
        /// Object space to screen: through world*view*projection, perspective divide, then the viewport.
        /// Changes this vector.
        /// </summary>
        public void Project(Direct3D.Viewport viewport, Matrix projection, Matrix view, Matrix world)
        {
            Matrix m = world * view * projection;
            Vector4 c = Vector4.Transform(new Vector4(X, Y, Z, 1f), m);
            float x = c.X / c.W, y = c.Y / c.W, z = c.Z / c.W;
            X = viewport.X + (1f + x) * viewport.Width / 2f;
            Y = viewport.Y + (1f - y) * viewport.Height / 2f;
            Z = viewport.MinZ + z * (viewport.MaxZ - viewport.MinZ);
        }

        /// <summary>
        /// Exact inverse of Project: screen (x, y, depth) back to object space. Changes this vector.
        /// </summary>
        public void Unproject(Direct3D.Viewport viewport, Matrix projection, Matrix view, Matrix world)
        {
            float x = (X - viewport.X) * 2f / viewport.Width - 1f;
            float y = 1f - (Y - viewport.Y) * 2f / viewport.Height;
            float depth = viewport.MaxZ - viewport.MinZ;
            float z = depth == 0 ? 0f : (Z - viewport.MinZ) / depth;
            Matrix inv = Matrix.Invert(world * view * projection);
            Vector4 c = Vector4.Transform(new Vector4(x, y, z, 1f), inv);
            X = c.X / c.W;
            Y = c.Y / c.W;
            Z = c.Z / c.W;
        }
    }

    /// <summary>Converts a Vector3 from the string "x, y, z" (invariant culture), as .resx files hold it.</summary>
    public class Vector3Converter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string s = value as string;
            if (s == null)
                return base.ConvertFrom(context, culture, value);
            string[] parts = s.Split(',');
            if (parts.Length != 3)
                throw new FormatException("Expected \"x, y, z\", got \"" + s + "\".");
            return new Vector3(
                float.Parse(parts[0].Trim(), CultureInfo.InvariantCulture),
                float.Parse(parts[1].Trim(), CultureInfo.InvariantCulture),
                float.Parse(parts[2].Trim(), CultureInfo.InvariantCulture));
        }
    }

    public struct Vector4
    {
        public float X;
        public float Y;
        public float Z;
        public float W;

        public Vector4(float valueX, float valueY, float valueZ, float valueW)
        {
            X = valueX;
            Y = valueY;
            Z = valueZ;
            W = valueW;
        }

        /// <summary>Row vector times matrix: v * m.</summary>
        public static Vector4 Transform(Vector4 v, Matrix m)
        {
            return new Vector4(
                v.X * m.M11 + v.Y * m.M21 + v.Z * m.M31 + v.W * m.M41,
                v.X * m.M12 + v.Y * m.M22 + v.Z * m.M32 + v.W * m.M42,
                v.X * m.M13 + v.Y * m.M23 + v.Z * m.M33 + v.W * m.M43,
                v.X * m.M14 + v.Y * m.M24 + v.Z * m.M34 + v.W * m.M44);
        }
    }

    /// <summary>4x4 matrix, row-vector convention (translation in M41..M43). default(Matrix) is all zeros.</summary>
    public struct Matrix
    {
        public float M11, M12, M13, M14;
        public float M21, M22, M23, M24;
        public float M31, M32, M33, M34;
        public float M41, M42, M43, M44;

        public static Matrix Identity
        {
            get
            {
                Matrix m = new Matrix();
                m.M11 = m.M22 = m.M33 = m.M44 = 1f;
                return m;
            }
        }

        public static Matrix Multiply(Matrix a, Matrix b)
        {
            Matrix r;
            r.M11 = a.M11 * b.M11 + a.M12 * b.M21 + a.M13 * b.M31 + a.M14 * b.M41;
            r.M12 = a.M11 * b.M12 + a.M12 * b.M22 + a.M13 * b.M32 + a.M14 * b.M42;
            r.M13 = a.M11 * b.M13 + a.M12 * b.M23 + a.M13 * b.M33 + a.M14 * b.M43;
            r.M14 = a.M11 * b.M14 + a.M12 * b.M24 + a.M13 * b.M34 + a.M14 * b.M44;
            r.M21 = a.M21 * b.M11 + a.M22 * b.M21 + a.M23 * b.M31 + a.M24 * b.M41;
            r.M22 = a.M21 * b.M12 + a.M22 * b.M22 + a.M23 * b.M32 + a.M24 * b.M42;
            r.M23 = a.M21 * b.M13 + a.M22 * b.M23 + a.M23 * b.M33 + a.M24 * b.M43;
            r.M24 = a.M21 * b.M14 + a.M22 * b.M24 + a.M23 * b.M34 + a.M24 * b.M44;
            r.M31 = a.M31 * b.M11 + a.M32 * b.M21 + a.M33 * b.M31 + a.M34 * b.M41;
            r.M32 = a.M31 * b.M12 + a.M32 * b.M22 + a.M33 * b.M32 + a.M34 * b.M42;
            r.M33 = a.M31 * b.M13 + a.M32 * b.M23 + a.M33 * b.M33 + a.M34 * b.M43;
            r.M34 = a.M31 * b.M14 + a.M32 * b.M24 + a.M33 * b.M34 + a.M34 * b.M44;
            r.M41 = a.M41 * b.M11 + a.M42 * b.M21 + a.M43 * b.M31 + a.M44 * b.M41;
            r.M42 = a.M41 * b.M12 + a.M42 * b.M22 + a.M43 * b.M32 + a.M44 * b.M42;
            r.M43 = a.M41 * b.M13 + a.M42 * b.M23 + a.M43 * b.M33 + a.M44 * b.M43;
            r.M44 = a.M41 * b.M14 + a.M42 * b.M24 + a.M43 * b.M34 + a.M44 * b.M44;
            return r;
        }

        public static Matrix operator *(Matrix a, Matrix b) { return Multiply(a, b); }

        public static Matrix Translation(float x, float y, float z)
        {
            Matrix m = Identity;
            m.M41 = x;
            m.M42 = y;
            m.M43 = z;
            return m;
        }

        public static Matrix Scaling(float x, float y, float z)
        {
            Matrix m = new Matrix();
            m.M11 = x;
            m.M22 = y;
            m.M33 = z;
            m.M44 = 1f;
            return m;
        }

        public static Matrix LookAtLH(Vector3 cameraPosition, Vector3 cameraTarget, Vector3 cameraUpVector)
        {
            Vector3 zAxis = Vector3.Normalize(cameraTarget - cameraPosition);
            Vector3 xAxis = Vector3.Normalize(Vector3.Cross(cameraUpVector, zAxis));
            Vector3 yAxis = Vector3.Cross(zAxis, xAxis);
            Matrix m = Identity;
            m.M11 = xAxis.X; m.M12 = yAxis.X; m.M13 = zAxis.X;
            m.M21 = xAxis.Y; m.M22 = yAxis.Y; m.M23 = zAxis.Y;
            m.M31 = xAxis.Z; m.M32 = yAxis.Z; m.M33 = zAxis.Z;
            m.M41 = -Vector3.Dot(xAxis, cameraPosition);
            m.M42 = -Vector3.Dot(yAxis, cameraPosition);
            m.M43 = -Vector3.Dot(zAxis, cameraPosition);
            return m;
        }

        public static Matrix OrthoOffCenterLH(float left, float right, float bottom, float top, float znearPlane, float zfarPlane)
        {
            Matrix m = Identity;
            m.M11 = 2f / (right - left);
            m.M22 = 2f / (top - bottom);
            m.M33 = 1f / (zfarPlane - znearPlane);
            m.M41 = (left + right) / (left - right);
            m.M42 = (top + bottom) / (bottom - top);
            m.M43 = znearPlane / (znearPlane - zfarPlane);
            return m;
        }

        public static Matrix PerspectiveFovLH(float fieldOfViewY, float aspectRatio, float znearPlane, float zfarPlane)
        {
            float yScale = (float)(1.0 / Math.Tan(fieldOfViewY / 2.0));
            float xScale = yScale / aspectRatio;
            Matrix m = new Matrix();
            m.M11 = xScale;
            m.M22 = yScale;
            m.M33 = zfarPlane / (zfarPlane - znearPlane);
            m.M34 = 1f;
            m.M43 = -znearPlane * zfarPlane / (zfarPlane - znearPlane);
            return m;
        }

        /// <summary>Inverse by cofactors (in double). A singular matrix gives infinities/NaN.</summary>
        public static Matrix Invert(Matrix m)
        {
            double[] a =
            {
                m.M11, m.M12, m.M13, m.M14,
                m.M21, m.M22, m.M23, m.M24,
                m.M31, m.M32, m.M33, m.M34,
                m.M41, m.M42, m.M43, m.M44
            };
            double[] inv = new double[16];
            inv[0] = a[5] * a[10] * a[15] - a[5] * a[11] * a[14] - a[9] * a[6] * a[15] + a[9] * a[7] * a[14] + a[13] * a[6] * a[11] - a[13] * a[7] * a[10];
            inv[4] = -a[4] * a[10] * a[15] + a[4] * a[11] * a[14] + a[8] * a[6] * a[15] - a[8] * a[7] * a[14] - a[12] * a[6] * a[11] + a[12] * a[7] * a[10];
            inv[8] = a[4] * a[9] * a[15] - a[4] * a[11] * a[13] - a[8] * a[5] * a[15] + a[8] * a[7] * a[13] + a[12] * a[5] * a[11] - a[12] * a[7] * a[9];
            inv[12] = -a[4] * a[9] * a[14] + a[4] * a[10] * a[13] + a[8] * a[5] * a[14] - a[8] * a[6] * a[13] - a[12] * a[5] * a[10] + a[12] * a[6] * a[9];
            inv[1] = -a[1] * a[10] * a[15] + a[1] * a[11] * a[14] + a[9] * a[2] * a[15] - a[9] * a[3] * a[14] - a[13] * a[2] * a[11] + a[13] * a[3] * a[10];
            inv[5] = a[0] * a[10] * a[15] - a[0] * a[11] * a[14] - a[8] * a[2] * a[15] + a[8] * a[3] * a[14] + a[12] * a[2] * a[11] - a[12] * a[3] * a[10];
            inv[9] = -a[0] * a[9] * a[15] + a[0] * a[11] * a[13] + a[8] * a[1] * a[15] - a[8] * a[3] * a[13] - a[12] * a[1] * a[11] + a[12] * a[3] * a[9];
            inv[13] = a[0] * a[9] * a[14] - a[0] * a[10] * a[13] - a[8] * a[1] * a[14] + a[8] * a[2] * a[13] + a[12] * a[1] * a[10] - a[12] * a[2] * a[9];
            inv[2] = a[1] * a[6] * a[15] - a[1] * a[7] * a[14] - a[5] * a[2] * a[15] + a[5] * a[3] * a[14] + a[13] * a[2] * a[7] - a[13] * a[3] * a[6];
            inv[6] = -a[0] * a[6] * a[15] + a[0] * a[7] * a[14] + a[4] * a[2] * a[15] - a[4] * a[3] * a[14] - a[12] * a[2] * a[7] + a[12] * a[3] * a[6];
            inv[10] = a[0] * a[5] * a[15] - a[0] * a[7] * a[13] - a[4] * a[1] * a[15] + a[4] * a[3] * a[13] + a[12] * a[1] * a[7] - a[12] * a[3] * a[5];
            inv[14] = -a[0] * a[5] * a[14] + a[0] * a[6] * a[13] + a[4] * a[1] * a[14] - a[4] * a[2] * a[13] - a[12] * a[1] * a[6] + a[12] * a[2] * a[5];
            inv[3] = -a[1] * a[6] * a[11] + a[1] * a[7] * a[10] + a[5] * a[2] * a[11] - a[5] * a[3] * a[10] - a[9] * a[2] * a[7] + a[9] * a[3] * a[6];
            inv[7] = a[0] * a[6] * a[11] - a[0] * a[7] * a[10] - a[4] * a[2] * a[11] + a[4] * a[3] * a[10] + a[8] * a[2] * a[7] - a[8] * a[3] * a[6];
            inv[11] = -a[0] * a[5] * a[11] + a[0] * a[7] * a[9] + a[4] * a[1] * a[11] - a[4] * a[3] * a[9] - a[8] * a[1] * a[7] + a[8] * a[3] * a[5];
            inv[15] = a[0] * a[5] * a[10] - a[0] * a[6] * a[9] - a[4] * a[1] * a[10] + a[4] * a[2] * a[9] + a[8] * a[1] * a[6] - a[8] * a[2] * a[5];
            double det = a[0] * inv[0] + a[1] * inv[4] + a[2] * inv[8] + a[3] * inv[12];
            double f = 1.0 / det;
            Matrix r;
            r.M11 = (float)(inv[0] * f); r.M12 = (float)(inv[1] * f); r.M13 = (float)(inv[2] * f); r.M14 = (float)(inv[3] * f);
            r.M21 = (float)(inv[4] * f); r.M22 = (float)(inv[5] * f); r.M23 = (float)(inv[6] * f); r.M24 = (float)(inv[7] * f);
            r.M31 = (float)(inv[8] * f); r.M32 = (float)(inv[9] * f); r.M33 = (float)(inv[10] * f); r.M34 = (float)(inv[11] * f);
            r.M41 = (float)(inv[12] * f); r.M42 = (float)(inv[13] * f); r.M43 = (float)(inv[14] * f); r.M44 = (float)(inv[15] * f);
            return r;
        }
    }

    /// <summary>Holder only (src/ creates it and never calls it).</summary>
    public class MatrixStack
    {
        public Matrix Top = Matrix.Identity;
    }
}

namespace Microsoft.DirectX.Direct3D
{
    using Microsoft.DirectX;

    // ---------------------------------------------------------------- enums

    [Flags]
    public enum Usage { None = 0, Dynamic = 1, WriteOnly = 2, RenderTarget = 4 }

    [Flags]
    public enum VertexFormats { None = 0, Position = 1, Diffuse = 2, Transformed = 4 }

    [Flags]
    public enum DrawTextFormat
    {
        None = 0,
        Top = 1,
        Left = 2,
        Center = 4,
        VerticalCenter = 8,
        WordBreak = 16,
        NoClip = 32,
        CalcRect = 64
    }

    [Flags]
    public enum LockFlags { None = 0 }

    public enum Format { Unknown = 0, X8R8G8B8 }
    public enum Pool { Default = 0 }
    public enum DepthFormat { Unknown = 0, D16 }
    public enum MultiSampleType { None = 0 }
    public enum PrimitiveType { LineList = 1, LineStrip, TriangleList, TriangleFan }
    public enum Cull { None = 1, Clockwise }
    public enum LightType { Directional = 1 }

    [Flags]
    public enum CreateFlags { None = 0, SoftwareVertexProcessing = 1 }

    public enum ResourceType { }

    [Flags]
    public enum ShaderFlags { None = 0 }

    // ---------------------------------------------------------------- small value types

    public struct Viewport
    {
        public int X;
        public int Y;
        public int Width;
        public int Height;
        public float MinZ;
        public float MaxZ;
    }

    public struct VertexProcessingCaps
    {
        /// <summary>
        /// This is always true in this stub, while the real caps report whether the adapter's
        /// vertex processing supports directional lights.
        /// </summary>
        public bool SupportsDirectionalLights { get { return true; } }
    }

    public struct Caps
    {
        /// <summary>
        /// This is a fixed 8 here, while the real caps report the limit of the adapter and vertex
        /// processing mode in use.
        /// </summary>
        public int MaxActiveLights { get { return 8; } }
        public VertexProcessingCaps VertexProcessingCaps { get { return new VertexProcessingCaps(); } }
    }

    public static class Geometry
    {
        public static float DegreeToRadian(float degree) { return (float)(degree * Math.PI / 180.0); }
    }

    public class CustomVertex
    {
        public struct PositionColored
        {
            public const VertexFormats Format = VertexFormats.Position | VertexFormats.Diffuse;
            public float X;
            public float Y;
            public float Z;
            public int Color;

            public PositionColored(float xvalue, float yvalue, float zvalue, int c)
            {
                X = xvalue;
                Y = yvalue;
                Z = zvalue;
                Color = c;
            }

            public Vector3 Position
            {
                get { return new Vector3(X, Y, Z); }
                set { X = value.X; Y = value.Y; Z = value.Z; }
            }
        }

        /// <summary>Pre-transformed vertex: X, Y are screen pixels.</summary>
        public struct TransformedColored
        {
            public const VertexFormats Format = VertexFormats.Transformed | VertexFormats.Diffuse;
            public float X;
            public float Y;
            public float Z;
            public float Rhw;
            public int Color;

            public Vector4 Position
            {
                get { return new Vector4(X, Y, Z, Rhw); }
                set { X = value.X; Y = value.Y; Z = value.Z; Rhw = value.W; }
            }
        }
    }

    // ---------------------------------------------------------------- the record

    /// <summary>One Font.DrawText call (not CalcRect) recorded on the device.</summary>
    public class DrawnText
    {
        public string Text;
        public Rectangle Rect;
        public Color Color;
    }

    /// <summary>One DrawUserPrimitives / Line.Draw call, in screen points.</summary>
    public class DrawnPrimitive
    {
        public PrimitiveType Kind;
        public PointF[] Points;
        public Color[] Colors;
        public bool FromLine;
    }

    // ---------------------------------------------------------------- device

    public class Transforms
    {
        public Matrix World { get; set; } = Matrix.Identity;
        public Matrix View { get; set; } = Matrix.Identity;
        public Matrix Projection { get; set; } = Matrix.Identity;
    }

    public class RenderStateManager
    {
        public Cull CullMode { get; set; } = Cull.None;
        public bool Lighting { get; set; } = true;
        public float PointSize { get; set; } = 1f;
        public bool ZBufferEnable { get; set; } = true;
    }

    public class Light
    {
        public LightType Type { get; set; }
        public Color Diffuse { get; set; } = Color.White;
        public Vector3 Direction { get; set; }
        public bool Enabled { get; set; }
        /// <summary>
        /// The body is empty in this stub, so the properties set above are only stored. In Managed
        /// DirectX, Update commits the light's settings to the device.
        /// </summary>
        public void Update() { }
    }

    public class LightsCollection
    {
        private readonly Dictionary<int, Light> lights = new Dictionary<int, Light>();

        public Light this[int index]
        {
            get
            {
                Light l;
                if (!lights.TryGetValue(index, out l))
                {
                    l = new Light();
                    lights[index] = l;
                }
                return l;
            }
        }
    }

    /// <summary>
    /// Draws nothing. Keeps state (transforms, viewport, render states) and a record of the current frame:
    /// Texts (from Font.DrawText) and Primitives (from DrawUserPrimitives and Line.Draw),
    /// all in screen points, kept by the device of the surface whose frame drew them.
    /// ClearRecord() empties the record (the surface calls it at the start of each frame).
    /// </summary>
    public class Device : IDisposable
    {
        public readonly List<DrawnText> Texts = new List<DrawnText>();
        public readonly List<DrawnPrimitive> Primitives = new List<DrawnPrimitive>();

        private readonly Transforms transform = new Transforms();
        private readonly RenderStateManager renderState = new RenderStateManager();
        private readonly LightsCollection lights = new LightsCollection();
        private Viewport viewport;

        public Device()
        {
            viewport.MaxZ = 1f;
        }

        public Transforms Transform { get { return transform; } }
        public RenderStateManager RenderState { get { return renderState; } }
        public Viewport Viewport { get { return viewport; } set { viewport = value; } }
        public VertexFormats VertexFormat { get; set; }
        public Caps DeviceCaps { get { return new Caps(); } }
        public LightsCollection Lights { get { return lights; } }
        public bool Disposed { get; private set; }

        /// <summary>
        /// The device of the surface whose frame is running. The real library renders every surface through
        /// one device, so what a frame draws lands on its surface whichever device a Font or Line was made with.
        /// </summary>
        internal static Device Current;

        /// <summary>The record a draw call lands in: the running frame's device, else this one.</summary>
        internal Device Target { get { return Current ?? this; } }

        public void ClearRecord()
        {
            Texts.Clear();
            Primitives.Clear();
        }

        private static int VertexCount(PrimitiveType kind, int primitiveCount)
        {
            if (primitiveCount <= 0)
                return 0;
            switch (kind)
            {
                case PrimitiveType.LineList: return 2 * primitiveCount;
                case PrimitiveType.LineStrip: return primitiveCount + 1;
                case PrimitiveType.TriangleList: return 3 * primitiveCount;
                default: return primitiveCount + 2;
            }
        }

        /// <summary>
        /// This records the call instead of rasterizing it. Culling, lighting, point size, the
        /// z-buffer and VertexFormat have no effect here, and a vertex array of any type other than
        /// the two CustomVertex structs records nothing. The real device draws with all of that
        /// state applied.
        /// </summary>
        public void DrawUserPrimitives(PrimitiveType primitiveType, int primitiveCount, object vertexStreamZeroData)
        {
            RecordVertices(primitiveType, vertexStreamZeroData, VertexCount(primitiveType, primitiveCount));
        }

        /// <summary>
        /// The body is empty, so nothing is bound. The real device binds the vertex buffer to the
        /// given stream for later draw calls.
        /// </summary>
        public void SetStreamSource(int streamNumber, VertexBuffer streamData, int offsetInBytes)
        {
        }

        private void RecordVertices(PrimitiveType kind, object data, int count)
        {
            List<PointF> points = new List<PointF>();
            List<Color> colors = new List<Color>();
            CustomVertex.PositionColored[] pc = data as CustomVertex.PositionColored[];
            CustomVertex.TransformedColored[] tc = data as CustomVertex.TransformedColored[];
            if (pc != null)
            {
                for (int i = 0; i < pc.Length && i < count; i++)
                {
                    Vector3 v = pc[i].Position;
                    v.Project(viewport, transform.Projection, transform.View, transform.World);
                    points.Add(new PointF(v.X, v.Y));
                    colors.Add(Color.FromArgb(pc[i].Color));
                }
            }
            else if (tc != null)
            {
                for (int i = 0; i < tc.Length && i < count; i++)
                {
                    points.Add(new PointF(tc[i].X, tc[i].Y));
                    colors.Add(Color.FromArgb(tc[i].Color));
                }
            }
            else
            {
                return;
            }
            Target.Primitives.Add(new DrawnPrimitive { Kind = kind, Points = points.ToArray(), Colors = colors.ToArray(), FromLine = false });
        }

        /// <summary>
        /// This only sets Disposed. The real device releases its Direct3D device here, and further
        /// calls on it fail.
        /// </summary>
        public void Dispose()
        {
            Disposed = true;
        }
    }

    // ---------------------------------------------------------------- resources (holders)

    public class VertexBuffer : IDisposable
    {
        public VertexBuffer(Type typeVertexType, int numVerts, Device device, Usage usage, VertexFormats vertexFormat, Pool pool)
        {
        }

        /// <summary>
        /// The data is ignored, so the buffer holds nothing. The real SetData copies the vertices
        /// into the buffer's memory.
        /// </summary>
        public void SetData(object data, int lockAtOffset, LockFlags flags)
        {
        }

        public void Dispose() { }
    }

    public class Surface : IDisposable
    {
        public void Dispose() { }
    }

    public class Texture : IDisposable
    {
        public Texture(Device device, int width, int height, int numLevels, Usage usage, Format format, Pool pool)
        {
        }

        /// <summary>
        /// This returns a new, unconnected Surface on each call. The real method returns the
        /// surface of the texture's given mip level.
        /// </summary>
        public Surface GetSurfaceLevel(int level) { return new Surface(); }

        public void Dispose() { }
    }

    public class RenderToSurface : IDisposable
    {
        /// <summary>
        /// Every argument is ignored and no render target is created. The real class builds a
        /// helper that renders into a surface of this size and format.
        /// </summary>
        public RenderToSurface(Device device, int width, int height, Format format, bool depthStencil, DepthFormat depthStencilFormat)
        {
        }

        public void Dispose() { }
    }

    // ---------------------------------------------------------------- Line and Font (D3DX)

    /// <summary>Screen-space line drawer. Draw records a LineStrip with FromLine = true.</summary>
    public class Line : IDisposable
    {
        private readonly Device device;

        public Line(Device device)
        {
            this.device = device;
            Width = 1f;
            PatternScale = 1f;
            Pattern = -1;
        }

        public float Width { get; set; }
        public bool Antialias { get; set; }
        public int Pattern { get; set; }
        public float PatternScale { get; set; }

        /// <summary>
        /// Begin and End do nothing here. In D3DX they set up and restore the device state used to
        /// draw a batch of lines.
        /// </summary>
        public void Begin() { }
        public void End() { }

        /// <summary>
        /// Width, Antialias, Pattern and PatternScale have no effect on what this records. The real
        /// Line uses them to draw the strip.
        /// </summary>
        public void Draw(Vector2[] vertexList, Color color)
        {
            if (device == null || vertexList == null)
                return;
            PointF[] points = new PointF[vertexList.Length];
            Color[] colors = new Color[vertexList.Length];
            for (int i = 0; i < vertexList.Length; i++)
            {
                points[i] = new PointF(vertexList[i].X, vertexList[i].Y);
                colors[i] = color;
            }
            device.Target.Primitives.Add(new DrawnPrimitive { Kind = PrimitiveType.LineStrip, Points = points, Colors = colors, FromLine = true });
        }

        public void Dispose() { }
    }

    /// <summary>
    /// Text drawer. DrawText with CalcRect measures (System.Drawing / TextRenderer) and sets the rectangle's
    /// size; otherwise it records a DrawnText on the device. Both return the text height in pixels.
    /// </summary>
    public class Font : IDisposable
    {
        private readonly Device device;
        private readonly System.Drawing.Font font;

        public Font(Device device, System.Drawing.Font font)
        {
            this.device = device;
            this.font = font;
        }

        public int DrawText(object sprite, string text, Rectangle rect, DrawTextFormat format, Color color)
        {
            return DrawText(sprite, text, ref rect, format, color);
        }

        /// <summary>
        /// The sprite is ignored, and Center, VerticalCenter and NoClip do not move or clip the
        /// recorded rectangle. Sizes come from System.Drawing measurement, not from the D3DX font.
        /// The real DrawText positions and clips the text within the rectangle according to these
        /// flags.
        /// </summary>
        public int DrawText(object sprite, string text, ref Rectangle rect, DrawTextFormat format, Color color)
        {
            Size size = Measure(text, rect.Width, format);
            if ((format & DrawTextFormat.CalcRect) != 0)
            {
                rect = new Rectangle(rect.X, rect.Y, size.Width, size.Height);
                return size.Height;
            }
            if (device != null)
                device.Target.Texts.Add(new DrawnText { Text = text, Rect = rect, Color = color });
            return size.Height;
        }

        /// <summary>Size of the text in pixels; wraps at width when WordBreak is set and width is positive.</summary>
        private Size Measure(string text, int width, DrawTextFormat format)
        {
            if (string.IsNullOrEmpty(text) || font == null)
                return Size.Empty;
            bool wrap = (format & DrawTextFormat.WordBreak) != 0 && width > 0;
            try
            {
                TextFormatFlags flags = TextFormatFlags.NoPadding | TextFormatFlags.NoPrefix;
                if (wrap)
                    return TextRenderer.MeasureText(text, font, new Size(width, int.MaxValue), flags | TextFormatFlags.WordBreak);
                return TextRenderer.MeasureText(text, font, new Size(int.MaxValue, int.MaxValue), flags);
            }
            catch (Exception)
            {
                lock (measureLock)
                {
                    if (measureGraphics == null)
                        measureGraphics = Graphics.FromImage(new Bitmap(1, 1));
                    SizeF s = wrap ? measureGraphics.MeasureString(text, font, width) : measureGraphics.MeasureString(text, font);
                    return new Size((int)Math.Ceiling(s.Width), (int)Math.Ceiling(s.Height));
                }
            }
        }

        private static readonly object measureLock = new object();
        private static Graphics measureGraphics;

        public void Dispose() { }
    }
}

namespace Microsoft.DirectX.Direct3DX
{
    // src/ only names this namespace in using lines; C# needs a type in it for those to compile.
    internal static class NamespaceMarker
    {
    }
}
