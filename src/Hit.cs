/*
 * Draws a brief additive flash on a StrongEntity. The constructor builds a four-vertex quad whose
 * texture corners span the hit texture. Update moves every vertex to the entity's current position
 * each frame, fades alpha linearly to zero over FADE_TIME, and then flags the effect destroyed.
 * Draw sets additive blending with depth writes off and draws the quad as a two-triangle strip
 * through the point effect's Enhanced pass.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LSystemSpace
{
    public class Hit : Entity
    {
        /// <summary>
        /// Fade length in seconds of accumulated deltaT; at 60 updates per second, 0.05 lasts about
        /// three frames.
        /// </summary>
        const float FADE_TIME = 0.05f;
        VertexPoint[] vertices;
        float timeSinceHit;

        StrongEntity entity;

        public Hit(StrongEntity entity)
            : base(new VertexPoint(Vector3.Zero, Color.White, 0), null)
        {
            whichEntity = EFFECT;
            this.entity = entity;
            // The corner order (0,0),(1,0),(0,1),(1,1) suits a triangle strip: the first three
            // vertices and the last three form the two halves of the unit square.
            Vector2[] texCoords = new Vector2[4]
            {
                new Vector2(0,0),
                new Vector2(1,0),
                new Vector2(0,1),
                new Vector2(1,1)
            };
            vertices = new VertexPoint[4];
            for (int i = 0; i < 4; i++)
            {
                vertices[i] = new VertexPoint(Vector3.Zero, Color.White, 0);
                // Size scales with the entity: 1.5 times its radius, or 2.25 times for a Turret
                // after the extra factor. A radius of 10 gives 15 or 22.5.
                vertices[i].size = entity.radius * 1.5f;
                vertices[i].Color = Color.White;
                if (entity is Turret)
                {
                    vertices[i].size *= 1.5f;
                }
                vertices[i].Texcoord = texCoords[i];
            }
        }

        public override void Draw(float deltaT)
        {
            Renderer.Instance.GraphicsDevice.RenderState.DepthBufferWriteEnable = false;
            // One/One blending adds the flash's colour to what is already drawn. With depth writes
            // disabled, the flash does not hide anything drawn after it.
            Renderer.Instance.GraphicsDevice.RenderState.DestinationBlend = Blend.One;
            Renderer.Instance.GraphicsDevice.RenderState.SourceBlend = Blend.One;
            Renderer.Instance.GraphicsDevice.RenderState.AlphaBlendEnable = true;
            Renderer.Instance.GraphicsDevice.RenderState.AlphaTestEnable = false;
            Renderer.Instance.GraphicsDevice.RenderState.PointSpriteEnable = false;
            Renderer.Instance.pointEffect.Parameters["SpriteTexture"].SetValue(Renderer.Instance.hitTex);
            Renderer.Instance.pointEffect.CommitChanges();
            Renderer.Instance.pointEffect.CurrentTechnique.Passes["Enhanced"].Begin();
            // Four strip vertices give the two triangles requested here.
            Renderer.Instance.GraphicsDevice.DrawUserPrimitives<VertexPoint>(PrimitiveType.TriangleStrip, vertices, 0, 2);
            Renderer.Instance.pointEffect.CurrentTechnique.Passes["Enhanced"].End();
        }

        public override void Update(float deltaT)
        {
            // This check runs before the clock advances, so the flag is set one Update after the
            // clock passes FADE_TIME. That same Update also sets alpha to 0 through the clamp
            // below.
            if (timeSinceHit > FADE_TIME)
            {
                destroyed = true;
            }

            for (int i = 0; i < vertices.Length; i++)
            {
                // The vertices follow the entity's position, so the flash tracks a moving target.
                vertices[i].Position = entity.Position;
                // Alpha is 255 at t = 0 and falls linearly. At t = 0.025 it is 255*0.5 = 127.5,
                // cast to 127, and Math.Max keeps it from going negative once FADE_TIME has
                // passed.
                vertices[i].Color.A = (byte)(255 * Math.Max(0, 1 - (timeSinceHit / FADE_TIME)));
            }

            timeSinceHit += deltaT;

            base.Update(deltaT);
        }

    }
}
