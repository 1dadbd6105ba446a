// Stand-in for XNA Game Studio 3.1 (not the real framework): only the members the game calls.
using System;

namespace Microsoft.Xna.Framework
{
    public struct Vector2 : IEquatable<Vector2>
    {
        public float X, Y;
        public Vector2(float x, float y)
        {
        }

        public static Vector2 Zero => default;

        public void Normalize()
        {
        }

        public static Vector2 operator +(Vector2 a, Vector2 b) => default;
        public static Vector2 operator -(Vector2 a, Vector2 b) => default;
        public static Vector2 operator -(Vector2 a) => default;
        public static Vector2 operator *(Vector2 a, float b) => default;
        public static Vector2 operator /(Vector2 a, float b) => default;
        public bool Equals(Vector2 o) => true;
        public override bool Equals(object o) => true;
        public override int GetHashCode() => 0;
        public override string ToString() => "";
    }

    public struct Vector3 : IEquatable<Vector3>
    {
        public float X, Y, Z;
        public Vector3(float x, float y, float z)
        {
        }

        public Vector3(float value)
        {
        }

        public static Vector3 Zero => default;
        public static Vector3 UnitX => default;
        public static Vector3 UnitY => default;
        public static Vector3 UnitZ => default;
        public static Vector3 Up => default;
        public static Vector3 Down => default;
        public static Vector3 Right => default;
        public static Vector3 Left => default;
        public static Vector3 Forward => default;
        public static Vector3 Backward => default;

        public float Length() => 0;
        public float LengthSquared() => 0;
        public void Normalize()
        {
        }

        public static Vector3 Normalize(Vector3 v) => default;
        public static float Distance(Vector3 a, Vector3 b) => 0;
        public static float DistanceSquared(Vector3 a, Vector3 b) => 0;
        public static float Dot(Vector3 a, Vector3 b) => 0;
        public static Vector3 Transform(Vector3 v, Matrix m) => default;
        public static Vector3 Transform(Vector3 v, Quaternion q) => default;
        public static Vector3 operator +(Vector3 a, Vector3 b) => default;
        public static Vector3 operator -(Vector3 a, Vector3 b) => default;
        public static Vector3 operator -(Vector3 a) => default;
        public static Vector3 operator *(Vector3 a, float b) => default;
        public static Vector3 operator *(float a, Vector3 b) => default;
        public static Vector3 operator /(Vector3 a, float b) => default;
        public bool Equals(Vector3 o) => true;
        public override bool Equals(object o) => true;
        public override int GetHashCode() => 0;
        public override string ToString() => "";
    }

    public struct Vector4 : IEquatable<Vector4>
    {
        public float X, Y, Z, W;
        public Vector4(float x, float y, float z, float w)
        {
        }

        public static Vector4 Transform(Vector4 v, Matrix m) => default;
        public bool Equals(Vector4 o) => true;
        public override bool Equals(object o) => true;
        public override int GetHashCode() => 0;
        public override string ToString() => "";
    }

    public struct Matrix : IEquatable<Matrix>
    {
        public static Matrix Identity => default;

        public static Matrix CreateLookAt(Vector3 pos, Vector3 target, Vector3 up) => default;
        public static void CreatePerspectiveFieldOfView(float fov, float aspect, float near, float far, out Matrix r)
        {
            r = default;
        }

        public static Matrix CreateTranslation(Vector3 v) => default;
        public static Matrix CreateScale(float s) => default;
        public static Matrix CreateRotationX(float a) => default;
        public static Matrix CreateRotationY(float a) => default;
        public static Matrix CreateRotationZ(float a) => default;
        public static Matrix CreateFromYawPitchRoll(float yaw, float pitch, float roll) => default;
        public static Matrix Invert(Matrix m) => default;
        public static Matrix Transpose(Matrix m) => default;
        public static Matrix operator *(Matrix a, Matrix b) => default;
        public bool Equals(Matrix o) => true;
        public override bool Equals(object o) => true;
        public override int GetHashCode() => 0;
        public override string ToString() => "";
    }

    public struct Quaternion : IEquatable<Quaternion>
    {
        public Quaternion(float x, float y, float z, float w)
        {
        }

        public static Quaternion Identity => default;

        public void Normalize()
        {
        }

        public static Quaternion CreateFromAxisAngle(Vector3 axis, float angle) => default;
        public static Quaternion operator *(Quaternion a, Quaternion b) => default;
        public static Quaternion operator +(Quaternion a, Quaternion b) => default;
        public bool Equals(Quaternion o) => true;
        public override bool Equals(object o) => true;
        public override int GetHashCode() => 0;
        public override string ToString() => "";
    }

    public static class MathHelper
    {
        public const float Pi = 3.141593f, PiOver2 = 1.570796f, TwoPi = 6.283185f;
        public static float ToRadians(float d) => 0;
        public static float Min(float a, float b) => 0;
    }

    public struct Rectangle : IEquatable<Rectangle>
    {
        public Rectangle(int x, int y, int w, int h)
        {
        }

        public bool Equals(Rectangle o) => true;
        public override bool Equals(object o) => true;
        public override int GetHashCode() => 0;
        public override string ToString() => "";
    }
}