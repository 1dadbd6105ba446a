/*
 * Effect entity that draws an expanding, fading quad at a fixed position. Draw renders it as an
 * additive colored pass, and DrawRefract renders it again with a refraction texture. Update counts
 * the lifetime down: the vertex size grows from 0 toward size while alpha falls with the square of
 * the remaining fraction. The entity is flagged destroyed when the lifetime reaches zero. Update
 * also keeps calling Update on its defender once that defender is destroyed and no player still
 * lists it among its defenders.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace LSystemSpace
{
    public class Shockwave : Entity
    {
        float lifetime;
        float initalLifetime;
        /// <summary>
        /// Runs from 1 at spawn down to 0 at the end of the lifetime.
        /// </summary>
        float lifetimeFraction;
        VertexPoint[] shockwaveVertex;
        float size;
        Defender defender;

        public Shockwave(Defender defender, Vector3 position, float size, Color color, float lifetime)
            : base(new VertexPoint(position, Color.White, 0), null)
        {
            this.size = size;
            this.lifetime = lifetime;
            initalLifetime = lifetime;
            this.lifetimeFraction = 1.0f;
            this.defender = defender;

            // Tag identifying this entity as an effect.
            whichEntity = EFFECT;

            // These corners are in triangle-strip order, so the four vertices form two triangles
            // that cover the full texture.
            Vector2[] texCoords = new Vector2[]
            {
                new Vector2(0,0),
                new Vector2(1,0),
                new Vector2(0,1),
                new Vector2(1,1),
            };

            shockwaveVertex = new VertexPoint[4];
            for (int i = 0; i < 4; i++)
            {
                // The four vertices share one position and color and differ only in texture
                // coordinate; their size is set every frame in Update.
                shockwaveVertex[i] = new VertexPoint(position, color, 0);
                shockwaveVertex[i].Texcoord = texCoords[i];
            }

        }

        public override void Draw(float deltaT)
        {
            // With depth writes off and destination blend One, the quad adds onto whatever is
            // already drawn and does not hide later geometry.
            Renderer.Instance.GraphicsDevice.RenderState.DepthBufferWriteEnable = false;
            Renderer.Instance.GraphicsDevice.RenderState.DestinationBlend = Blend.One;
            Renderer.Instance.GraphicsDevice.RenderState.AlphaBlendEnable = true;
            Renderer.Instance.GraphicsDevice.RenderState.AlphaTestEnable = false;
            Renderer.Instance.GraphicsDevice.RenderState.PointSpriteEnable = false;

            Renderer.Instance.pointEffect.Parameters["SpriteTexture"].SetValue(Renderer.Instance.defenderShockwaveTex);
            Renderer.Instance.pointEffect.Parameters["constantScale"].SetValue(0.0005f);
            Renderer.Instance.pointEffect.CommitChanges();
            Renderer.Instance.pointEffect.CurrentTechnique.Passes["Quad"].Begin();
            // A strip of four vertices gives two triangles.
            Renderer.Instance.GraphicsDevice.DrawUserPrimitives(PrimitiveType.TriangleStrip, shockwaveVertex, 0, 2);
            Renderer.Instance.pointEffect.CurrentTechnique.Passes["Quad"].End();
        }
        public override void DrawRefract(float deltaT)
        {
            // The refraction pass writes depth and uses standard alpha blending with alpha testing
            // on.
            Renderer.Instance.GraphicsDevice.RenderState.DepthBufferWriteEnable = true;
            Renderer.Instance.GraphicsDevice.RenderState.SourceBlend = Blend.SourceAlpha;
            Renderer.Instance.GraphicsDevice.RenderState.DestinationBlend = Blend.InverseSourceAlpha;

            Renderer.Instance.GraphicsDevice.RenderState.AlphaBlendEnable = true;
            Renderer.Instance.GraphicsDevice.RenderState.AlphaTestEnable = true;
            Renderer.Instance.GraphicsDevice.RenderState.PointSpriteEnable = false;

            Renderer.Instance.pointEffect.Parameters["SpriteTexture"].SetValue(Renderer.Instance.defenderShockwaveRefractTex);
            Renderer.Instance.pointEffect.Parameters["constantScale"].SetValue(0.0005f);
            Renderer.Instance.pointEffect.CommitChanges();
            Renderer.Instance.pointEffect.CurrentTechnique.Passes["RefractOnlyQuad"].Begin();
            Renderer.Instance.GraphicsDevice.DrawUserPrimitives(PrimitiveType.TriangleStrip, shockwaveVertex, 0, 2);
            Renderer.Instance.pointEffect.CurrentTechnique.Passes["RefractOnlyQuad"].End();
        }

        public override void Update(float deltaT)
        {
            lifetime -= deltaT;
            if (lifetime <= 0)
            {
                destroyed = true;
            }

            // For example, an initial lifetime of 2 with 0.5 left gives a fraction of 0.25, a size
            // of size * 0.75 and alpha (byte)(0.0625 * 255) = 15. Max clamps the fraction at 0
            // when the lifetime passes below zero.
            lifetimeFraction = Math.Max(0, lifetime / initalLifetime);

            for (int i = 0; i < shockwaveVertex.Length; i++)
            {
                shockwaveVertex[i].size = size * (1 - lifetimeFraction);
                shockwaveVertex[i].Color.A = (byte)(lifetimeFraction * lifetimeFraction * 255);
            }
            // A destroyed defender that no player's DEFENDER list still contains is updated from
            // here on every frame that this shockwave lives.
            if (defender.destroyed)
            {
                bool defenderFound = false;
                foreach (Player p in LSystemGame.instance.players)
                {
                    if (p.entities[DEFENDER].Contains(defender))
                    {
                        defenderFound = true;
                        break;
                    }
                }
                if (!defenderFound)
                {
                    defender.Update(deltaT);
                }
            }
            base.Update(deltaT);
        }

    }
}
