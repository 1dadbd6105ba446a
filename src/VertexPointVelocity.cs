/*
 * A vertex layout for a point particle that also carries a velocity. Its fields line up in order
 * with the element table the graphics device reads.
 */
#region using

using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

#endregion

namespace LSystemSpace
{
    #region VertexPointVelocity Structure

    public struct VertexPointVelocity
    {
        public Vector3 Position;
        public Color Color;
        public float size;             // size of the vertex
        public Vector2 Texcoord;
        public Vector3 Velocity;

        /// <summary>
        /// 12 bytes of position, 4 of packed color, 4 of size, 8 of texcoord and 12 of velocity
        /// make 40, which equals the last element's offset 28 plus 12.
        /// </summary>
        public static int SizeInBytes { get { return (4 * 3) + 4 + 4 + (4 * 2) + (4 * 3); } }

        public VertexPointVelocity(Vector3 position, Color color, float size, Vector3 velocity)
        {
            this.Position = position;
            this.Color = color;
            this.size = size;
            this.Texcoord = new Vector2(0, 0);
            this.Velocity = velocity;
        }

        /// <summary>
        /// The offsets 0, 12, 16, 20 and 28 follow the field order. Velocity goes to the shader
        /// through the Normal usage slot, so a shader reads it as a normal.
        /// </summary>
        public static readonly VertexElement[] VertexElements = new VertexElement[]
		{
			new VertexElement( 0, 0, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Position, 0 ),
			new VertexElement( 0, 4 * 3, VertexElementFormat.Color, VertexElementMethod.Default, VertexElementUsage.Color, 0 ),
            new VertexElement( 0, 4 * 4, VertexElementFormat.Single, VertexElementMethod.Default, VertexElementUsage.PointSize, 0),
            new VertexElement( 0, 4 * 5, VertexElementFormat.Vector2, VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, 0),
            new VertexElement( 0, 4 * 7, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.Normal, 0)
		};
    }

    #endregion
}
