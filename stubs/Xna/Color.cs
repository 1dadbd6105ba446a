// Stand-in for XNA Game Studio 3.1 (not the real framework): only the members the game calls.
using System;
using Microsoft.Xna.Framework;

namespace Microsoft.Xna.Framework.Graphics
{
    // Four bytes packed as 0xAARRGGBB (the 3.1 layout, as a vertex colour reads it).
    public struct Color : IEquatable<Color>
    {
        private uint packed;

        public Color(byte r, byte g, byte b) : this(r, g, b, 255)
        {
        }

        public Color(byte r, byte g, byte b, byte a)
        {
            packed = (uint)(a << 24 | r << 16 | g << 8 | b);
        }

        public Color(float r, float g, float b) : this(ToByte(r), ToByte(g), ToByte(b), 255)
        {
        }

        public Color(Vector4 v) : this(ToByte(v.X), ToByte(v.Y), ToByte(v.Z), ToByte(v.W))
        {
        }

        // Clamps a 0..1 channel and scales it to the nearest byte.
        private static byte ToByte(float f) => (byte)(Math.Max(0f, Math.Min(1f, f)) * 255f + 0.5f);

        private byte Get(int shift) => (byte)(packed >> shift);
        private void Set(int shift, byte value) => packed = packed & ~(0xFFu << shift) | (uint)value << shift;

        public byte R
        {
            get => Get(16);
            set => Set(16, value);
        }

        public byte G
        {
            get => Get(8);
            set => Set(8, value);
        }

        public byte B
        {
            get => Get(0);
            set => Set(0, value);
        }

        public byte A
        {
            get => Get(24);
            set => Set(24, value);
        }

        // Per channel a + (b - a) * t, with t held to 0..1.
        public static Color Lerp(Color a, Color b, float t)
        {
            t = Math.Max(0f, Math.Min(1f, t));
            return new Color(Mix(a.R, b.R, t), Mix(a.G, b.G, t), Mix(a.B, b.B, t), Mix(a.A, b.A, t));
        }

        private static byte Mix(byte a, byte b, float t) => (byte)(a + (b - a) * t + 0.5f);

        public static Color White => new Color(255, 255, 255, 255);
        public static Color Black => new Color(0, 0, 0, 255);

        public bool Equals(Color o) => packed == o.packed;
        public override bool Equals(object o) => o is Color c && Equals(c);
        public override int GetHashCode() => packed.GetHashCode();
        public override string ToString() => string.Format("{{R:{0} G:{1} B:{2} A:{3}}}", R, G, B, A);
    }

}
