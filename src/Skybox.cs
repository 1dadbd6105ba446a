using System;
using System.Windows.Forms;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace LSystemSpace
{
    /// <summary>
    /// Builds vertex arrays for the sky. createSkybox makes a cube spanning ±1 as a list of 36
    /// vertices, with six per face and each face mapped to the full texture. createSun makes a
    /// four-vertex quad around the point opposite the lighting direction.
    /// </summary>
    public static class Skybox
    {

        public static VertexPositionTexture[] createSkybox()
        {
            // p1 to p4 lie on z = +1 and p5 to p8 on z = -1.
            Vector3 p1 = new Vector3(1, 1, 1);
            Vector3 p2 = new Vector3(1, -1, 1);
            Vector3 p3 = new Vector3(-1, 1, 1);
            Vector3 p4 = new Vector3(-1, -1, 1);
            Vector3 p5 = new Vector3(1, 1, -1);
            Vector3 p6 = new Vector3(1, -1, -1);
            Vector3 p7 = new Vector3(-1, 1, -1);
            Vector3 p8 = new Vector3(-1, -1, -1);

            VertexPositionTexture[] vertices = new VertexPositionTexture[36];

            // Face k is written at offset 6k; in order the faces lie on z = +1, x = +1, y = -1, y
            // = +1, x = -1 and z = -1.
            createFace(p1, p2, p3, p4, vertices, 0);
            createFace(p5, p6, p1, p2, vertices, 6);
            createFace(p2, p6, p4, p8, vertices, 12);
            createFace(p7, p3, p5, p1, vertices, 18);
            createFace(p3, p4, p7, p8, vertices, 24);
            createFace(p7, p8, p5, p6, vertices, 30);

            return vertices;
        }

        public static VertexPositionTexture[] createSun(float size, Vector3 lightingDir)
        {
            // Puts the sun on the side the light comes from.
            Vector3 direction = -lightingDir;

            // The right and up axes are fixed and scaled by size, so the quad keeps the same
            // orientation whatever lightingDir is.
            Vector3 right = new Vector3(0, 0, 1) * size;
            Vector3 up = Vector3.Normalize(new Vector3(-1, 1, 0)) * size;

            VertexPositionTexture[] vertices = new VertexPositionTexture[4];

            // Provide us with a default rectangle which is the same directional vector as our light...

            vertices[0] = new VertexPositionTexture(direction - right - up, new Vector2(0, 0));
            vertices[1] = new VertexPositionTexture(direction + right - up, new Vector2(1, 0));
            vertices[2] = new VertexPositionTexture(direction - right + up, new Vector2(0, 1));
            vertices[3] = new VertexPositionTexture(direction + right + up, new Vector2(1, 1));

            return vertices;
        }
        /// <summary>
        /// Writes two triangles, (v1, v2, v3) and (v2, v3, v4), so v1 and v4 must be diagonal
        /// corners; they get texture coordinates (0,0) and (1,1).
        /// </summary>
        private static void createFace(Vector3 v1, Vector3 v2, Vector3 v3, Vector3 v4, VertexPositionTexture[] vs, int offset)
        {
            vs[offset + 0] = new VertexPositionTexture(v1, new Vector2(0, 0));
            vs[offset + 1] = new VertexPositionTexture(v2, new Vector2(1, 0));

            vs[offset + 2] = new VertexPositionTexture(v3, new Vector2(0, 1));
            vs[offset + 3] = new VertexPositionTexture(v2, new Vector2(1, 0));
            vs[offset + 4] = new VertexPositionTexture(v3, new Vector2(0, 1));

            vs[offset + 5] = new VertexPositionTexture(v4, new Vector2(1, 1));
        }
    }
}
