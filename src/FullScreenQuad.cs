/*
 * Four vertices covering -1 to 1 in X and Y at Z = 1, with texture coordinates flipped vertically
 * so that v = 0 sits at y = 1.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LSystemSpace
{
    public static class FullScreenQuad
    {
        public static VertexPositionTexture[] Vertices = new VertexPositionTexture[] {
                new VertexPositionTexture(new Vector3(1, -1, 1), new Vector2(1, 1)),
                new VertexPositionTexture(new Vector3(-1, -1, 1), new Vector2(0, 1)),
                new VertexPositionTexture(new Vector3(1, 1, 1), new Vector2(1, 0)),
                new VertexPositionTexture(new Vector3(-1, 1, 1), new Vector2(0, 0))};
    }
}
