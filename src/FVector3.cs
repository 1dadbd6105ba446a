using Microsoft.Xna.Framework;

namespace LSystemSpace
{
    /// <summary>
    /// Fixed-point vector for positions and velocities that peers must compute alike.
    /// </summary>
    public struct FVector3
    {
        public FInt X;
        public FInt Y;
        public FInt Z;

        public FVector3(Vector3 v)
        {
            X = FInt.Create(v.X);
            Y = FInt.Create(v.Y);
            Z = FInt.Create(v.Z);
        }

        public Vector3 toVector3()
        {
            return new Vector3(X.ToFloat(), Y.ToFloat(), Z.ToFloat());
        }

        public static FInt Dot(FVector3 a, FVector3 b)
        {
            return a.X * b.X + a.Y * b.Y + a.Z * b.Z;
        }
    }
}
