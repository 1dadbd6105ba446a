// Stand-in for XNA Game Studio 3.1 (not the real framework): only the members the game calls.
using System;
using Microsoft.Xna.Framework;

namespace Microsoft.Xna.Framework.Graphics
{
    public struct Color : IEquatable<Color>
    {
        public Color(byte r, byte g, byte b)
        {
        }

        public Color(byte r, byte g, byte b, byte a)
        {
        }

        public Color(float r, float g, float b)
        {
        }

        public Color(Vector4 v)
        {
        }

        public byte R
        {
            get => 0;
            set
            {
            }
        }

        public byte G
        {
            get => 0;
            set
            {
            }
        }

        public byte B
        {
            get => 0;
            set
            {
            }
        }

        public byte A
        {
            get => 0;
            set
            {
            }
        }

        public static Color Lerp(Color a, Color b, float t) => default;
        public static Color White => default;
        public static Color Black => default;

        public bool Equals(Color o) => true;
        public override bool Equals(object o) => true;
        public override int GetHashCode() => 0;
        public override string ToString() => "";
    }

}
