/*
 * Wraps a 200-particle vortex ParticleSystem as an EFFECT entity whose emitter sizes scale from
 * the given size. Draw renders the particles as point sprites with additive blending. Update
 * advances the particles and marks the entity destroyed once the particle system reports itself
 * destroyed. die starts the particles' shutdown, and destruction then follows through Update.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LSystemSpace
{
    public class Vortex : Entity
    {
        private const int NUM_PARTICLES = 200;
        public ParticleSystem particles;

        public Vortex(Vector3 position, float size, float lifetime, Color color)
            : base(new VertexPoint(position, Color.White, 0f), null)
        {
            whichEntity = EFFECT;

            if (particles == null)
            {
                particles = new ParticleSystem(NUM_PARTICLES);
                particles.Initialize(position, Renderer.Instance.vortexTex, size * .5f, size * .5f, size * 0.0071f, size * 0.284f, lifetime, ParticleSystem.Type.Vortex, color, Vector3.Zero, 0f);
            }
        }

        public override void Draw(float deltaT)
        {
            // this is it some other times
            Renderer.Instance.GraphicsDevice.RenderState.DepthBufferWriteEnable = false;
            Renderer.Instance.GraphicsDevice.RenderState.DestinationBlend = Blend.One;
            Renderer.Instance.GraphicsDevice.RenderState.AlphaBlendEnable = true;
            Renderer.Instance.GraphicsDevice.RenderState.AlphaTestEnable = false;
            // Unlike the blink effect, this draw turns point sprites on, since the particles are
            // drawn as points.
            Renderer.Instance.GraphicsDevice.RenderState.PointSpriteEnable = true;
            particles.Draw(deltaT);
        }

        public override void Update(float deltaT)
        {
            particles.Update(deltaT);
            // The entity's lifetime follows the particle system, so it lasts until the particles
            // have finished.
            if(particles.destroyed)
                destroyed = true;
            base.Update(deltaT);
        }

        public void die()
        {
            particles.Die();
        }
    }
}
