/*
 * Position-and-color vertex for line drawing, with its memory layout described for the graphics
 * device.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace LSystemSpace
{
    public struct VertexLineModel
    {
        public Vector3 Position;
        public Color Color;

        /// <summary>
        /// 12 bytes for the Vector3 plus 4 for the packed Color, matching offsets 0 and 12 below.
        /// </summary>
        public static int SizeInBytes { get { return 4 * (3 + 1); } }
        public static readonly VertexElement[] VertexElements = new[]{
              new VertexElement(0, 0, VertexElementFormat.Vector3,VertexElementMethod.Default, VertexElementUsage.Position, 0),
              new VertexElement(0, 12, VertexElementFormat.Color,VertexElementMethod.Default, VertexElementUsage.Color, 0)
        };
    }
}
