using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LSystemSpace
{
    /// <summary>
    /// Vertex carrying a position, a color, normal, binormal and tangent vectors, a texture
    /// coordinate and a second color. VertexElements gives the graphics device each field's byte
    /// offset and usage.
    /// </summary>
    public struct VertexFull
    {
        public Vector3 Position;
        public Color Color;
        public Vector3 Normal;
        public Vector3 Binormal;
        public Vector3 Tangent;
        public Vector2 TextureCoordinate;
        public Color EffectColor;

        public static int SizeInBytes
        {
            // 12 (position) + 4 (color) + 12 + 12 + 12 (normal, binormal, tangent) + 8 (texture
            // coordinate) + 4 (effect color) = 64.
            get { return 64; }
        }

        /// <summary>
        /// The offsets follow the field order and sizes, so adding or reordering a field means
        /// updating these offsets and SizeInBytes together.
        /// </summary>
        public static readonly VertexElement[] VertexElements = new VertexElement[]
        {
            new VertexElement(0, 0, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Position, 0),
            new VertexElement(0, 12, VertexElementFormat.Color, VertexElementMethod.Default, VertexElementUsage.Color, 0),
            new VertexElement(0, 16, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Normal, 0),
            new VertexElement(0, 28, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Binormal, 0),
            new VertexElement(0, 40, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Tangent, 0),
            new VertexElement(0, 52, VertexElementFormat.Vector2, VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, 0),
            new VertexElement(0, 60, VertexElementFormat.Color, VertexElementMethod.Default, VertexElementUsage.Color, 1),
        };
    }
}
