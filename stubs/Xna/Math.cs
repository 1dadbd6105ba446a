// Stand-in for XNA Game Studio 3.1 (not the real framework): only the members the game calls.
using System;
using System.Globalization;

namespace Microsoft.Xna.Framework
{
    public struct Vector2 : IEquatable<Vector2>
    {
        public float X, Y;
        public Vector2(float x, float y)
        {
            X = x;
            Y = y;
        }

        public static Vector2 Zero => new Vector2(0, 0);

        public void Normalize()
        {
            float inv = 1f / (float)Math.Sqrt(X * X + Y * Y);
            X *= inv;
            Y *= inv;
        }

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.X + b.X, a.Y + b.Y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.X - b.X, a.Y - b.Y);
        public static Vector2 operator -(Vector2 a) => new Vector2(-a.X, -a.Y);
        public static Vector2 operator *(Vector2 a, float b) => new Vector2(a.X * b, a.Y * b);
        public static Vector2 operator /(Vector2 a, float b) => new Vector2(a.X / b, a.Y / b);
        public bool Equals(Vector2 o) => X == o.X && Y == o.Y;
        public override bool Equals(object o) => o is Vector2 v && Equals(v);
        public override int GetHashCode() => X.GetHashCode() ^ (Y.GetHashCode() * 397);
        public override string ToString() => string.Format(CultureInfo.CurrentCulture, "{{X:{0} Y:{1}}}", X, Y);
    }

    public struct Vector3 : IEquatable<Vector3>
    {
        public float X, Y, Z;
        public Vector3(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public Vector3(float value)
        {
            X = Y = Z = value;
        }

        public static Vector3 Zero => new Vector3(0, 0, 0);
        public static Vector3 UnitX => new Vector3(1, 0, 0);
        public static Vector3 UnitY => new Vector3(0, 1, 0);
        public static Vector3 UnitZ => new Vector3(0, 0, 1);
        public static Vector3 Up => new Vector3(0, 1, 0);
        public static Vector3 Down => new Vector3(0, -1, 0);
        public static Vector3 Right => new Vector3(1, 0, 0);
        public static Vector3 Left => new Vector3(-1, 0, 0);
        public static Vector3 Forward => new Vector3(0, 0, -1);
        public static Vector3 Backward => new Vector3(0, 0, 1);

        public float Length() => (float)Math.Sqrt(LengthSquared());
        public float LengthSquared() => X * X + Y * Y + Z * Z;
        public void Normalize()
        {
            this = Normalize(this);
        }

        public static Vector3 Normalize(Vector3 v) => v * (1f / v.Length());
        public static float Distance(Vector3 a, Vector3 b) => (a - b).Length();
        public static float DistanceSquared(Vector3 a, Vector3 b) => (a - b).LengthSquared();
        public static float Dot(Vector3 a, Vector3 b) => a.X * b.X + a.Y * b.Y + a.Z * b.Z;

        // Right-handed cross product (used by CreateLookAt and the quaternion rotation).
        internal static Vector3 Cross(Vector3 a, Vector3 b) =>
            new Vector3(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);

        // Row vector (x, y, z, 1) times the matrix; the fourth column is dropped.
        public static Vector3 Transform(Vector3 v, Matrix m) => new Vector3(
            v.X * m.M11 + v.Y * m.M21 + v.Z * m.M31 + m.M41,
            v.X * m.M12 + v.Y * m.M22 + v.Z * m.M32 + m.M42,
            v.X * m.M13 + v.Y * m.M23 + v.Z * m.M33 + m.M43);

        // Rotates v by q (q v q*); q is taken to be a unit quaternion.
        public static Vector3 Transform(Vector3 v, Quaternion q)
        {
            Vector3 u = new Vector3(q.X, q.Y, q.Z);
            Vector3 t = Cross(u, v) * 2f;
            return v + t * q.W + Cross(u, t);
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.X, -a.Y, -a.Z);
        public static Vector3 operator *(Vector3 a, float b) => new Vector3(a.X * b, a.Y * b, a.Z * b);
        public static Vector3 operator *(float a, Vector3 b) => b * a;
        public static Vector3 operator /(Vector3 a, float b) => new Vector3(a.X / b, a.Y / b, a.Z / b);
        public bool Equals(Vector3 o) => X == o.X && Y == o.Y && Z == o.Z;
        public override bool Equals(object o) => o is Vector3 v && Equals(v);
        public override int GetHashCode() => ((X.GetHashCode() * 397) ^ Y.GetHashCode()) * 397 ^ Z.GetHashCode();
        public override string ToString() => string.Format(CultureInfo.CurrentCulture, "{{X:{0} Y:{1} Z:{2}}}", X, Y, Z);
    }

    public struct Vector4 : IEquatable<Vector4>
    {
        public float X, Y, Z, W;
        public Vector4(float x, float y, float z, float w)
        {
            X = x;
            Y = y;
            Z = z;
            W = w;
        }

        // Row vector times the matrix (homogeneous).
        public static Vector4 Transform(Vector4 v, Matrix m) => new Vector4(
            v.X * m.M11 + v.Y * m.M21 + v.Z * m.M31 + v.W * m.M41,
            v.X * m.M12 + v.Y * m.M22 + v.Z * m.M32 + v.W * m.M42,
            v.X * m.M13 + v.Y * m.M23 + v.Z * m.M33 + v.W * m.M43,
            v.X * m.M14 + v.Y * m.M24 + v.Z * m.M34 + v.W * m.M44);

        public bool Equals(Vector4 o) => X == o.X && Y == o.Y && Z == o.Z && W == o.W;
        public override bool Equals(object o) => o is Vector4 v && Equals(v);
        public override int GetHashCode() => (((X.GetHashCode() * 397) ^ Y.GetHashCode()) * 397 ^ Z.GetHashCode()) * 397 ^ W.GetHashCode();
        public override string ToString() => string.Format(CultureInfo.CurrentCulture, "{{X:{0} Y:{1} Z:{2} W:{3}}}", X, Y, Z, W);
    }

    // Row-vector convention: a point is transformed as v * M, translation sits in M41..M43,
    // and A * B applies A first.
    public struct Matrix : IEquatable<Matrix>
    {
        internal float M11, M12, M13, M14, M21, M22, M23, M24, M31, M32, M33, M34, M41, M42, M43, M44;

        private Matrix(float[] e)
        {
            M11 = e[0]; M12 = e[1]; M13 = e[2]; M14 = e[3];
            M21 = e[4]; M22 = e[5]; M23 = e[6]; M24 = e[7];
            M31 = e[8]; M32 = e[9]; M33 = e[10]; M34 = e[11];
            M41 = e[12]; M42 = e[13]; M43 = e[14]; M44 = e[15];
        }

        private float[] ToArray() => new[] { M11, M12, M13, M14, M21, M22, M23, M24, M31, M32, M33, M34, M41, M42, M43, M44 };

        public static Matrix Identity => new Matrix { M11 = 1, M22 = 1, M33 = 1, M44 = 1 };

        // Right-handed view: the camera looks down its own -Z axis.
        public static Matrix CreateLookAt(Vector3 pos, Vector3 target, Vector3 up)
        {
            Vector3 z = Vector3.Normalize(pos - target);
            Vector3 x = Vector3.Normalize(Vector3.Cross(up, z));
            Vector3 y = Vector3.Cross(z, x);
            return new Matrix
            {
                M11 = x.X, M12 = y.X, M13 = z.X,
                M21 = x.Y, M22 = y.Y, M23 = z.Y,
                M31 = x.Z, M32 = y.Z, M33 = z.Z,
                M41 = -Vector3.Dot(x, pos), M42 = -Vector3.Dot(y, pos), M43 = -Vector3.Dot(z, pos), M44 = 1
            };
        }

        // Right-handed projection: view depth -near..-far maps to 0..1 after the divide by W.
        public static void CreatePerspectiveFieldOfView(float fov, float aspect, float near, float far, out Matrix r)
        {
            if (fov <= 0 || fov >= Math.PI)
                throw new ArgumentOutOfRangeException(nameof(fov));
            if (near <= 0)
                throw new ArgumentOutOfRangeException(nameof(near));
            if (far <= 0)
                throw new ArgumentOutOfRangeException(nameof(far));
            if (near >= far)
                throw new ArgumentOutOfRangeException(nameof(near));
            float yScale = 1f / (float)Math.Tan(fov * 0.5f);
            r = new Matrix
            {
                M11 = yScale / aspect,
                M22 = yScale,
                M33 = far / (near - far),
                M34 = -1,
                M43 = near * far / (near - far)
            };
        }

        public static Matrix CreateTranslation(Vector3 v)
        {
            Matrix m = Identity;
            m.M41 = v.X;
            m.M42 = v.Y;
            m.M43 = v.Z;
            return m;
        }

        public static Matrix CreateScale(float s) => new Matrix { M11 = s, M22 = s, M33 = s, M44 = 1 };

        // Counter-clockwise rotations when looking down the axis towards the origin.
        public static Matrix CreateRotationX(float a)
        {
            float c = (float)Math.Cos(a), s = (float)Math.Sin(a);
            return new Matrix { M11 = 1, M22 = c, M23 = s, M32 = -s, M33 = c, M44 = 1 };
        }

        public static Matrix CreateRotationY(float a)
        {
            float c = (float)Math.Cos(a), s = (float)Math.Sin(a);
            return new Matrix { M11 = c, M13 = -s, M22 = 1, M31 = s, M33 = c, M44 = 1 };
        }

        public static Matrix CreateRotationZ(float a)
        {
            float c = (float)Math.Cos(a), s = (float)Math.Sin(a);
            return new Matrix { M11 = c, M12 = s, M21 = -s, M22 = c, M33 = 1, M44 = 1 };
        }

        // Roll about Z first, then pitch about X, then yaw about Y.
        public static Matrix CreateFromYawPitchRoll(float yaw, float pitch, float roll) =>
            CreateRotationZ(roll) * CreateRotationX(pitch) * CreateRotationY(yaw);

        // Gauss-Jordan elimination with partial pivoting; a singular matrix gives non-finite values.
        public static Matrix Invert(Matrix m)
        {
            float[] src = m.ToArray();
            double[,] a = new double[4, 8];
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                    a[i, j] = src[i * 4 + j];
                a[i, 4 + i] = 1;
            }
            for (int col = 0; col < 4; col++)
            {
                int pivot = col;
                for (int i = col + 1; i < 4; i++)
                    if (Math.Abs(a[i, col]) > Math.Abs(a[pivot, col]))
                        pivot = i;
                for (int j = 0; j < 8; j++)
                {
                    double t = a[col, j];
                    a[col, j] = a[pivot, j];
                    a[pivot, j] = t;
                }
                double inv = 1.0 / a[col, col];
                for (int j = 0; j < 8; j++)
                    a[col, j] *= inv;
                for (int i = 0; i < 4; i++)
                {
                    if (i == col)
                        continue;
                    double f = a[i, col];
                    for (int j = 0; j < 8; j++)
                        a[i, j] -= f * a[col, j];
                }
            }
            float[] e = new float[16];
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                    e[i * 4 + j] = (float)a[i, 4 + j];
            return new Matrix(e);
        }

        public static Matrix Transpose(Matrix m)
        {
            float[] s = m.ToArray(), e = new float[16];
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                    e[i * 4 + j] = s[j * 4 + i];
            return new Matrix(e);
        }

        public static Matrix operator *(Matrix a, Matrix b)
        {
            float[] x = a.ToArray(), y = b.ToArray(), e = new float[16];
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                    e[i * 4 + j] = x[i * 4] * y[j] + x[i * 4 + 1] * y[4 + j] + x[i * 4 + 2] * y[8 + j] + x[i * 4 + 3] * y[12 + j];
            return new Matrix(e);
        }

        public bool Equals(Matrix o)
        {
            float[] x = ToArray(), y = o.ToArray();
            for (int i = 0; i < 16; i++)
                if (x[i] != y[i])
                    return false;
            return true;
        }

        public override bool Equals(object o) => o is Matrix m && Equals(m);
        public override int GetHashCode()
        {
            int h = 0;
            foreach (float f in ToArray())
                h = h * 397 ^ f.GetHashCode();
            return h;
        }

        public override string ToString()
        {
            float[] e = ToArray();
            string s = "{ ";
            for (int i = 0; i < 4; i++)
                s += string.Format(CultureInfo.CurrentCulture, "{{M{0}1:{1} M{0}2:{2} M{0}3:{3} M{0}4:{4}}} ",
                    i + 1, e[i * 4], e[i * 4 + 1], e[i * 4 + 2], e[i * 4 + 3]);
            return s + "}";
        }
    }

    public struct Quaternion : IEquatable<Quaternion>
    {
        internal float X, Y, Z, W;
        public Quaternion(float x, float y, float z, float w)
        {
            X = x;
            Y = y;
            Z = z;
            W = w;
        }

        public static Quaternion Identity => new Quaternion(0, 0, 0, 1);

        public void Normalize()
        {
            float inv = 1f / (float)Math.Sqrt(X * X + Y * Y + Z * Z + W * W);
            X *= inv;
            Y *= inv;
            Z *= inv;
            W *= inv;
        }

        // Counter-clockwise rotation by angle (radians) about axis (expected to be of unit length).
        public static Quaternion CreateFromAxisAngle(Vector3 axis, float angle)
        {
            float s = (float)Math.Sin(angle * 0.5f);
            return new Quaternion(axis.X * s, axis.Y * s, axis.Z * s, (float)Math.Cos(angle * 0.5f));
        }

        // Hamilton product: rotating by a * b rotates by b first, then by a.
        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.W * b.X + a.X * b.W + a.Y * b.Z - a.Z * b.Y,
            a.W * b.Y - a.X * b.Z + a.Y * b.W + a.Z * b.X,
            a.W * b.Z + a.X * b.Y - a.Y * b.X + a.Z * b.W,
            a.W * b.W - a.X * b.X - a.Y * b.Y - a.Z * b.Z);

        public static Quaternion operator +(Quaternion a, Quaternion b) => new Quaternion(a.X + b.X, a.Y + b.Y, a.Z + b.Z, a.W + b.W);
        public bool Equals(Quaternion o) => X == o.X && Y == o.Y && Z == o.Z && W == o.W;
        public override bool Equals(object o) => o is Quaternion q && Equals(q);
        public override int GetHashCode() => (((X.GetHashCode() * 397) ^ Y.GetHashCode()) * 397 ^ Z.GetHashCode()) * 397 ^ W.GetHashCode();
        public override string ToString() => string.Format(CultureInfo.CurrentCulture, "{{X:{0} Y:{1} Z:{2} W:{3}}}", X, Y, Z, W);
    }

    public static class MathHelper
    {
        public const float Pi = 3.141593f, PiOver2 = 1.570796f, TwoPi = 6.283185f;
        public static float ToRadians(float d) => d * (Pi / 180f);
        public static float Min(float a, float b) => a < b ? a : b;
    }

    public struct Rectangle : IEquatable<Rectangle>
    {
        // Read by the SpriteBatch stand-in; the game only constructs rectangles.
        internal int X, Y, Width, Height;
        public Rectangle(int x, int y, int w, int h)
        {
            X = x;
            Y = y;
            Width = w;
            Height = h;
        }

        public bool Equals(Rectangle o) => X == o.X && Y == o.Y && Width == o.Width && Height == o.Height;
        public override bool Equals(object o) => o is Rectangle r && Equals(r);
        public override int GetHashCode() => X ^ (Y << 8) ^ (Width << 16) ^ (Height << 24);
        public override string ToString() => string.Format(CultureInfo.CurrentCulture, "{{X:{0} Y:{1} Width:{2} Height:{3}}}", X, Y, Width, Height);
    }
}