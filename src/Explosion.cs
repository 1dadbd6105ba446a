/*
 * Plays a one-off explosion made of three additive textured quads, a refraction quad, a debris
 * particle system borrowed from a shared pool and a small mist system of its own. Update turns the
 * shrinking remaining lifetime into a fraction running from 1 down to 0, and derives each quad's
 * size and alpha from it. Draw and DrawRefract render the quads and particles, each setting its
 * own render state. CreateParticleSystems must fill the static pool before any explosion is built,
 * and MakeParticleSystemsAvailable frees every slot at once.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LSystemSpace
{
    public class Explosion : Entity
    {
        const int NUM_DEBRIS_PARTICLES = 53 * 10;
        const int NUM_MIST_PARTICLES = 7;

        const float ALPHA_THRESHOLD = 0.01f;

        /// <summary>
        /// Eight pooled systems of 530 particles each are shared by all explosions; a slot counts
        /// as free while its destroyed flag is set.
        /// </summary>
        static ParticleSystem[] particleSystems = new ParticleSystem[8];

        public ParticleSystem debris;
        public ParticleSystem mist;

        float lifetime;
        float initalLifetime;
        float lifetimeFraction;

        VertexPoint[] shockwave1Vertex;
        VertexPoint[] shockwave2Vertex;
        VertexPoint[] flashVertex;
        VertexPoint[] refractVertex;

        public static void CreateParticleSystems()
        {
            for (int i = 0; i < particleSystems.Length; i++)
            {
                particleSystems[i] = new ParticleSystem(NUM_DEBRIS_PARTICLES);
            }
        }

        public static void MakeParticleSystemsAvailable()//Make all particle systems available (after a round of the game has finished)
        {
            for (int i = 0; i < particleSystems.Length; i++)
            {
                // Every slot then passes the constructor's destroyed check and can be taken by the
                // next explosion.
                particleSystems[i].destroyed = true;
            }
        }

        float size;

        public Explosion(Vector3 position, float size, float lifetime, Vector3 biasVelocity)
            : base(new VertexPoint(position, Color.White, 0), null)
        {
            this.size = size;
            this.lifetime = lifetime;
            this.initalLifetime = lifetime;
            lifetimeFraction = 1;

            this.whichEntity = EFFECT;

            #region Initialize buffers

            // Listed in triangle-strip order, so the two triangles drawn from each four-vertex
            // array cover the whole texture.
            Vector2[] texCoord =new Vector2[]
            {
                new Vector2(0, 0),
			    new Vector2(1, 0),
                new Vector2(0, 1),
			    new Vector2(1, 1),
            };

            shockwave1Vertex = new VertexPoint[4];
            shockwave2Vertex = new VertexPoint[4];
            flashVertex = new VertexPoint[4];
            refractVertex = new VertexPoint[4];

            // All four corners start at the explosion center and differ only by texture
            // coordinate; Update sets their size and alpha.
            for (int i = 0; i < 4; i++)
            {
                shockwave1Vertex[i] = new VertexPoint(position, Color.White, 0);
                shockwave1Vertex[i].Texcoord = texCoord[i];
                shockwave2Vertex[i] = new VertexPoint(position, Color.White, 0);
                shockwave2Vertex[i].Texcoord = texCoord[i];
                flashVertex[i] = new VertexPoint(position, Color.White, 0);
                flashVertex[i].Texcoord = texCoord[i];
                refractVertex[i] = new VertexPoint(position, Color.White, 0);
                refractVertex[i].Texcoord = texCoord[i];
            }
            #endregion

            // Takes the first pool slot whose destroyed flag is set; if all eight are in use,
            // debris stays null and the explosion shows only mist and quads.
            for (int i = 0; i < particleSystems.Length; i++)
            {
                if (particleSystems[i].destroyed == true)
                {
                    debris = particleSystems[i];
                    debris.Initialize(position, Renderer.Instance.debrisTex, size * 0.225f, size * 0.75f, size * 0.0053f, size * 0.043f, lifetime, ParticleSystem.Type.Trails, Color.White, biasVelocity, -0.5f * lifetime);
                    break;
                }
            }

            // Mist is allocated per explosion with 7 particles, so it does not depend on the pool.
            this.mist = new ParticleSystem(NUM_MIST_PARTICLES);
            this.mist.Initialize(position, Renderer.Instance.mistTex, size * 0.135f, size * 0.27f, size * 0.5f, size, lifetime, ParticleSystem.Type.Expand, Color.White, new Vector3(0, 0, 0), -0.5f * lifetime);

        }

        public override void Draw(float deltaT)
        {
            // Uses additive blending with depth writes off for the quads; point sprites are off
            // here and are turned back on before the particle systems draw.
            Renderer.Instance.GraphicsDevice.RenderState.DepthBufferWriteEnable = false;
            Renderer.Instance.GraphicsDevice.RenderState.DestinationBlend = Blend.One;
            Renderer.Instance.GraphicsDevice.RenderState.AlphaBlendEnable = true;
            Renderer.Instance.GraphicsDevice.RenderState.AlphaTestEnable = false;
            Renderer.Instance.GraphicsDevice.RenderState.PointSpriteEnable = false;
            // The negative bias is reset to zero after the three quads, so it does not carry into
            // the particle draws.
            Renderer.Instance.GraphicsDevice.RenderState.DepthBias = -0.01f;

            Renderer.Instance.pointEffect.Parameters["constantScale"].SetValue(0.002f);

            // A is a byte, so this holds for any nonzero alpha; the first shockwave uses the flash
            // texture and fades out early.
            if (shockwave1Vertex[0].Color.A > ALPHA_THRESHOLD)
            {

                Renderer.Instance.pointEffect.Parameters["SpriteTexture"].SetValue(Renderer.Instance.flashTex);
                Renderer.Instance.pointEffect.CommitChanges();
                Renderer.Instance.pointEffect.CurrentTechnique.Passes["Quad"].Begin();
                Renderer.Instance.GraphicsDevice.DrawUserPrimitives(PrimitiveType.TriangleStrip, shockwave1Vertex, 0, 2);
                Renderer.Instance.pointEffect.CurrentTechnique.Passes["Quad"].End();
            }
            // The second shockwave and the flash are drawn on every call, even after their alpha
            // has reached zero.
            Renderer.Instance.pointEffect.Parameters["SpriteTexture"].SetValue(Renderer.Instance.shockwaveTex);
            Renderer.Instance.pointEffect.CommitChanges();
            Renderer.Instance.pointEffect.CurrentTechnique.Passes["Quad"].Begin();
            Renderer.Instance.GraphicsDevice.DrawUserPrimitives(PrimitiveType.TriangleStrip, shockwave2Vertex, 0, 2);
            Renderer.Instance.pointEffect.CurrentTechnique.Passes["Quad"].End();

            Renderer.Instance.pointEffect.Parameters["SpriteTexture"].SetValue(Renderer.Instance.flashTex);
            Renderer.Instance.pointEffect.CommitChanges();
            Renderer.Instance.pointEffect.CurrentTechnique.Passes["Quad"].Begin();
            Renderer.Instance.GraphicsDevice.DrawUserPrimitives(PrimitiveType.TriangleStrip, flashVertex, 0, 2);
            Renderer.Instance.pointEffect.CurrentTechnique.Passes["Quad"].End();

            Renderer.Instance.GraphicsDevice.RenderState.PointSpriteEnable = true;
            Renderer.Instance.GraphicsDevice.RenderState.DepthBias = 0.0f;

            if (debris != null)
                debris.Draw(deltaT);
            mist.Draw(deltaT);
            
        }

        public override void DrawRefract(float deltaT)//Draw the refraction particle, for distortion effects
        {

            // Skips all state changes once the refraction quad has faded to zero alpha.
            if (refractVertex[0].Color.A <= ALPHA_THRESHOLD)
                return;
            // Unlike Draw, this uses normal alpha blending with depth writes and alpha test on;
            // only PointSpriteEnable is restored afterwards.
            Renderer.Instance.GraphicsDevice.RenderState.DepthBufferWriteEnable = true;
            Renderer.Instance.GraphicsDevice.RenderState.SourceBlend = Blend.SourceAlpha;
            Renderer.Instance.GraphicsDevice.RenderState.DestinationBlend = Blend.InverseSourceAlpha;
            Renderer.Instance.GraphicsDevice.RenderState.AlphaBlendEnable = true;
            Renderer.Instance.GraphicsDevice.RenderState.AlphaTestEnable = true;
            Renderer.Instance.GraphicsDevice.RenderState.PointSpriteEnable = false;
         
            Renderer.Instance.pointEffect.Parameters["SpriteTexture"].SetValue(Renderer.Instance.explosionRefractTex);
            Renderer.Instance.pointEffect.Parameters["constantScale"].SetValue(0.002f);
            Renderer.Instance.pointEffect.CommitChanges();
            Renderer.Instance.pointEffect.CurrentTechnique.Passes["RefractOnlyQuad"].Begin();
            Renderer.Instance.GraphicsDevice.DrawUserPrimitives(PrimitiveType.TriangleStrip, refractVertex, 0, 2);
            Renderer.Instance.pointEffect.CurrentTechnique.Passes["RefractOnlyQuad"].End();
            Renderer.Instance.GraphicsDevice.RenderState.PointSpriteEnable = true;
        }

        public override void Update(float deltaT)
        {
            // Within this method the explosion ends only through its particle systems: the mist
            // decides when there is no debris, and otherwise the debris does; lifetime reaching
            // zero does not end it.
            if (debris == null && mist.destroyed ||
                debris != null && debris.destroyed)
                destroyed = true;

            // Runs from 1 toward 0 and is clamped at 0 once lifetime goes negative. Because
            // lifetime is reduced after this, the first update uses 1, so both shockwaves have
            // size 0 and the flash is at full alpha.
            lifetimeFraction = Math.Max(0, lifetime/initalLifetime);
            for (int i = 0; i < shockwave1Vertex.Length;i++)
            {
                // At fraction 0.5 this gives a size of 2 * size and an alpha of 0.5^12 * 255,
                // about 0.06, truncated to 0, so this shockwave is nearly gone by mid-life; at 0.9
                // the alpha is about 72.
                shockwave1Vertex[i].size = size * 4* (1-lifetimeFraction);
                shockwave1Vertex[i].Color.A = (byte)(Math.Pow(lifetimeFraction, 12) * 255);

                shockwave2Vertex[i].size = size * (1 - lifetimeFraction);
                // At fraction 0.5 the size is 0.5 * size and the alpha is 0.25 * 255 = 63.75,
                // stored as 63.
                shockwave2Vertex[i].Color.A = (byte)(lifetimeFraction*lifetimeFraction * 255);

                // 3f² - 2 is positive only while f is above about 0.816, so the flash shows only
                // in roughly the first fifth of the lifetime; at 0.9 it gives 0.43, which means
                // alpha 109 and size 0.129 * size.
                flashVertex[i].size = Math.Max(0,(lifetimeFraction * lifetimeFraction * 3 - 2))*size*0.3f;
                flashVertex[i].Color.A = (byte)(Math.Max(0, (lifetimeFraction* lifetimeFraction * 3 - 2)) * 255);

                refractVertex[i].size = size * 4 * (1 - lifetimeFraction);
                refractVertex[i].Color.A = (byte)(Math.Pow(lifetimeFraction, 12) * 255);
            }

            if (debris != null)
            {
                debris.Update(deltaT);
                // Ends with its debris, before another explosion can take the pool slot.
                if (debris.destroyed)
                    destroyed = true;
            }
            mist.Update(deltaT);

            // Decremented after the quads are updated, so they lag one frame behind the remaining
            // time.
            this.lifetime -= deltaT;
            base.Update(deltaT);

        }
    }
}
