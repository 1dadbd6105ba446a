/*
 * Draws a small colored particle trail that follows an avatar. The constructor sets up a
 * 25-particle system at the avatar's position. Update moves the emitter to the avatar each frame
 * before advancing it. Draw sets additive, non-depth-writing point-sprite state before drawing it.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LSystemSpace
{
    public class AvatarParticleEffect : Entity//Particle effect for avatars
    {
        Avatar avatar;
        const float size = 1.0f;
        float lifetime = 1.75f;

        ParticleSystem particles;

        public AvatarParticleEffect(Avatar avatar) : base(avatar.vertex, avatar.owner)
        {
            this.avatar = avatar;
            particles = new ParticleSystem(25);
            // size / lifetime is 1.0 / 1.75, about 0.571, and is used for both of the first two
            // numeric settings.
            particles.Initialize(avatar.Position, Renderer.Instance.avatarParticleTex, size / lifetime, size / lifetime, 0.00125f, 2, lifetime, ParticleSystem.Type.AvatarTrail, new Color(0.5f, 1.0f, 0.25f), new Vector3(0, 0, 0), 0.0f);
        }

        public override void Draw(float deltaT)
        {

            Renderer.Instance.GraphicsDevice.RenderState.DepthBufferWriteEnable = false;
            Renderer.Instance.GraphicsDevice.RenderState.DestinationBlend = Blend.One;

            Renderer.Instance.GraphicsDevice.RenderState.AlphaBlendEnable = true;
            Renderer.Instance.GraphicsDevice.RenderState.AlphaTestEnable = false;
            Renderer.Instance.GraphicsDevice.RenderState.PointSpriteEnable = true;

            particles.Draw(deltaT);
        }

        public override void Update(float deltaT)
        {
            // Copied before particles.Update so that new particles spawn where the avatar is this
            // frame.
            particles.emitterPos = avatar.Position;
            particles.Update(deltaT);
            base.Update(deltaT);
        }
    }
}
