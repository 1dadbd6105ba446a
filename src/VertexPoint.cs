#region using

using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

#endregion

namespace LSystemSpace
{
    #region VertexPoint

    /// <summary>
    /// Describes a custom vertex format structure with position and color information.
    /// </summary>
    public struct VertexPoint
    {
        /// <summary>
        /// Field order must match the offsets in VertexElements.
        /// </summary>
        public Vector3 Position;            // position of the particle
        public Color Color;                 // color of the particle
        public float size;             // size of the vertex
        public Vector2 Texcoord;

        // Set the byte size of the struct
        public static int SizeInBytes { get { return (4 * 3) + 4 + 4 + (4 * 2); } }

        /// <summary>
        /// Texcoord always starts at zero.
        /// </summary>
        public VertexPoint(Vector3 position, Color color, float size)
        {
            this.Position = position;
            this.Color = color;
            this.size = size;
            this.Texcoord = new Vector2(0, 0);
        }

        // The vertex declaration includes the element usage and lets the hardware know how to interpret the vertex data
        public static readonly VertexElement[] VertexElements = new VertexElement[]
		{
			new VertexElement( 0, 0, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Position, 0 ),
			new VertexElement( 0, 4 * 3, VertexElementFormat.Color, VertexElementMethod.Default, VertexElementUsage.Color, 0 ),
            new VertexElement( 0, 4 * 4, VertexElementFormat.Single, VertexElementMethod.Default, VertexElementUsage.PointSize, 0),
            new VertexElement( 0, 4 * 5, VertexElementFormat.Vector2, VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, 0)
		};
    }

    #endregion
}
