/*
 * Shows a short burst effect at a build site: a textured quad that grows more opaque and shrinks
 * over 0.4 seconds, tied to a StrongEntity. The constructor creates four corner vertices at one
 * position, each with its own texcoord, and registers an on-screen indicator for the effect.
 * Update counts the lifetime down and sets the public lifetimeFraction, which scales every
 * vertex's size and alpha. HealthBar reads this field through its entity's buildEffect. Draw sets
 * additive blending and renders the vertices as a two-triangle strip with the "Quad" pass.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace LSystemSpace
{
    public class BuildEffect : Entity
    {
        private VertexPoint[] vertices;
        
        /// <summary>
        /// Remaining time, reduced by deltaT on each Update; the effect is marked destroyed once it
        /// reaches zero.
        /// </summary>
        private float lifetime = 0.4f;
        /// <summary>
        /// A copy of the starting lifetime, kept so lifetime / initalLifetime gives the fraction
        /// that remains.
        /// </summary>
        private float initalLifetime;
        private float size = 40f;
        public float lifetimeFraction;

        /// <summary>
        /// The effect also ends as soon as this entity is destroyed.
        /// </summary>
        private StrongEntity entity;
        
        public BuildEffect(StrongEntity entity, Vector3 position, Color color)
            :base(new VertexPoint(position, Color.White, 0), null)
        {
            initalLifetime = lifetime;
            this.lifetimeFraction = 1;
            this.entity = entity;
            whichEntity = Entity.EFFECT;
            // The corners are listed in triangle-strip order, so the two triangles drawn in Draw
            // cover the whole texture square.
            Vector2[] texcoords = new Vector2[]
                {
                    new Vector2(0,0),
                    new Vector2(1,0),
                    new Vector2(0,1),
                    new Vector2(1,1)
                };

            vertices = new VertexPoint[4];
            for (int i = 0; i < 4; i++)
            {
                vertices[i] = new VertexPoint(position, color, 0);
                vertices[i].Texcoord = texcoords[i];
            }

            // The on-screen indicator is shown only for another player's missile launchers, but it
            // is always registered so the manager can track it.
            bool showOnScreen = entity.owner != LSystemGame.instance.UserPlayer && entity.whichEntity == Entity.MISSILE_TURRET;
            OnScreenIndicatorManager.instance.Add(new OnScreenIndicator(this, entity, position, color), showOnScreen);
        }

        public override void Draw(float deltaT)
        {
            Renderer.Instance.GraphicsDevice.RenderState.DepthBufferWriteEnable = false;
            // Destination blend One makes the quad add light to what is behind it, and disabling
            // depth writes keeps it from hiding later geometry.
            Renderer.Instance.GraphicsDevice.RenderState.DestinationBlend = Blend.One;
            Renderer.Instance.GraphicsDevice.RenderState.AlphaBlendEnable = true;
            Renderer.Instance.GraphicsDevice.RenderState.AlphaTestEnable = false;
            Renderer.Instance.GraphicsDevice.RenderState.PointSpriteEnable = false;
            Renderer.Instance.pointEffect.Parameters["SpriteTexture"].SetValue(Renderer.Instance.buildEffectTex);

            Renderer.Instance.pointEffect.Parameters["constantScale"].SetValue(0.032f);
            Renderer.Instance.pointEffect.CommitChanges();
            Renderer.Instance.pointEffect.CurrentTechnique.Passes["Quad"].Begin();
            // Four strip vertices make two triangles, which is why the primitive count is 2.
            Renderer.Instance.GraphicsDevice.DrawUserPrimitives<VertexPoint>(PrimitiveType.TriangleStrip, vertices, 0, 2);
            Renderer.Instance.pointEffect.CurrentTechnique.Passes["Quad"].End();
        }

        public override void Update(float deltaT)
        {
            if (entity.destroyed)
            {
                destroyed = true;
            }

            lifetime -= deltaT;
            if (lifetime <= 0)
            {
                destroyed = true;
            }

            // Worked example: 0.1 s after creation, lifetime is 0.3 and the fraction is 0.75, so
            // size is 40*0.5625 = 22.5 and alpha is sqrt(0.25)*255, about 127. Math.Max stops the
            // fraction at 0 once lifetime goes negative.
            lifetimeFraction = Math.Max(0, lifetime / initalLifetime);

            for (int i = 0; i < vertices.Length; i++)
            {
                vertices[i].size = size * lifetimeFraction * lifetimeFraction;
                vertices[i].Color.A = (byte)(Math.Sqrt(1 - lifetimeFraction) * 255);
            }
            base.Update(deltaT);
        }
    }
}
