/*
 * Keeps a fixed pool of point-sprite particles whose motion and fading depend on the effect type.
 * The constructor allocates the per-particle arrays once; Initialize refills them and clears
 * destroyed. Update advances one shared lifetime counter each frame and derives every particle's
 * position, size and alpha from it plus a per-particle phase offset. Draw submits the array as a
 * point list through the renderer's point effect. Expand and Trails end when their lifetime runs
 * out, AvatarTrail loops, and Vortex loops until Die and then ends once the counter is a full
 * lifetime below zero.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LSystemSpace {
    // ParticleSystem
    // Maintains and draws an array of billboard particles.
    public class ParticleSystem
    {

        // TYPES OF PARTICLE SYSTEMS
        public enum Type
        {
            Expand,     // Expands and disappears
            Trails,     // Follows after a previous system
            Vortex,     // Small whirlwind type effect
            AvatarTrail
        }

        private const float AVATAR_TRACK_SPEED_RATIO = 0.75f;
        private const float AVATAR_LAUNCH_SPEED_RATIO = 0.5f;

        /// <summary>
        /// One static generator shared by every particle system.
        /// </summary>
        private static Random r = new Random();
        public VertexPoint[] particles;
        private float[] lifetimeOffsets;
        private Vector3[] velocities;
        private float[] sizes;

        /// <summary>
        /// Starts true, so a newly constructed system counts as unused until Initialize runs.
        /// </summary>
        public bool destroyed = true;

        public Vector3 emitterPos;
        private Texture2D texture;

        private float minSpeed;         // minimum velocity of particles, scaled per-particle using randomness
        private float maxSpeed;         // maximum velocity of particles, scaled per-particle using randomness
        private float minSize;          // minimum size of particles (in world space)
        private float maxSize;          // maximum size of particles (in world space)

        private float lifetime;         // time until this effect dies
        private float timeSinceCreation;// time since last reset
        private float initialLifeTime;  // initial lifetime for this particle system
        private int numParticles;       // number of particles in this system
        public bool dying;              // if true the effect is dying and should be faded out at-life proportional to its size
        private Type type;
        /// <summary>
        /// Lifetime value captured by Die; Vortex visibility compares particle phases against it.
        /// </summary>
        private float timeofdeath = 0;
        private float randomExtraLifetime;

        private Vector3 biasVelocity = Vector3.Zero;

        /// <summary>
        /// Arrays are sized once here, and Initialize reuses them, so a pooled system can be
        /// re-initialised without allocating.
        /// </summary>
        public ParticleSystem(int numParticles)
        {
            this.numParticles = numParticles;
            particles = new VertexPoint[numParticles];
            velocities = new Vector3[numParticles];
            sizes = new float[numParticles];
            lifetimeOffsets = new float[numParticles];
        }

        public void Initialize(Vector3 emitterPos, Texture2D texture, float minSpeed, float maxSpeed, float minSize, float maxSize, float lifeTime, Type type, Color color, Vector3 biasVelocity, float randomExtraLifetime)
        {
            destroyed = false;

            this.emitterPos = emitterPos;
            this.texture = texture;
            this.minSpeed = minSpeed;
            this.maxSpeed = maxSpeed;
            this.minSize = minSize;
            this.maxSize = maxSize;
            lifetime = lifeTime;
            initialLifeTime = lifetime;
            this.type = type;
            this.biasVelocity = biasVelocity;
            this.randomExtraLifetime = randomExtraLifetime;

            for (int i = 0; i < numParticles; ++i)
            {
                particles[i].Color = new Color(255,255,255,0);
                particles[i].Position = Vector3.Zero;
                float factor = (float)r.NextDouble();
                // Size interpolates with factor squared. For example, a factor of 0.5 gives
                // 0.25·maxSize + 0.75·minSize, so most particles lean small.
                particles[i].size = maxSize * factor * factor + minSize * (1 - factor * factor);
                sizes[i] = particles[i].size;
                // Speed runs the opposite way from size: a factor of 0 gives maxSpeed and 1 gives
                // minSpeed, so larger particles move slower. Each particle then adds a random
                // fraction of the bias velocity.
                velocities[i] = Utility.randomVector(r) * (minSpeed * factor + maxSpeed * (1 - factor));
                velocities[i] += biasVelocity * (float)r.NextDouble();

                if (type == Type.Vortex)
                {
                    lifetimeOffsets[i] = (float)r.NextDouble();
                    // Vortex positions are relative to the emitter, because Draw translates them
                    // by emitterPos.
                    particles[i].Position += velocities[i] / initialLifeTime;
                    particles[i].Color = color;
                }
                else if (type == Type.AvatarTrail)
                {
                    lifetimeOffsets[i] = (float)r.NextDouble();
                    particles[i].Position += velocities[i] / (1 - initialLifeTime);
                    float reverseSizeRatio = minSize / maxSize;
                    // Brightness runs from full colour at the smallest size down to
                    // minSize/maxSize of the colour at the largest.
                    particles[i].Color = Color.Lerp(Color.Black, color, (1f - factor) * (1f - reverseSizeRatio) + reverseSizeRatio);
                }
                else lifetimeOffsets[i] = randomExtraLifetime * (float)r.NextDouble();

                // Types other than Vortex and AvatarTrail got a random extra lifetime of up to
                // randomExtraLifetime in the line above.
                if (type == Type.Trails)
                {
                    float totalSizeRatio = 1;
                    // Each trail head is followed by up to 7 trailing particles, each 0.75 times
                    // the previous size: 0.75, 0.5625 and so on of the head.
                    for (int j = i + 1; j < numParticles && j < i+8; ++j)
                    {
                        totalSizeRatio *= AVATAR_TRACK_SPEED_RATIO;
                        particles[j].Position = Vector3.Zero;
                        particles[j].size = particles[i].size * totalSizeRatio;
                        sizes[j] = particles[j].size;
                        // A trailing particle copies its predecessor's velocity, losing up to 15%,
                        // and adds a small jitter of at most 2% of maxSpeed.
                        velocities[j] = velocities[j - 1] * (1 - (float)r.NextDouble() * 0.15f) +
                            Utility.randomVector(r) * maxSpeed * 0.02f;
                        // Channels dim progressively per step, red most and blue least. The
                        // three-byte Color constructor makes these trailing particles fully
                        // opaque.
                        particles[j].Color = new Color((byte)(particles[j - 1].Color.R * (r.NextDouble() * 0.5 + 0.5)),
                            (byte)(particles[j - 1].Color.G * (r.NextDouble() * 0.4 + 0.6)),
                            (byte)(particles[j - 1].Color.B * (r.NextDouble() * 0.3 + 0.7)));
                        lifetimeOffsets[j] = randomExtraLifetime * (float)r.NextDouble();
                    }
                    // The loop adds one more, so i moves on to the next trail head at i+8.
                    i += 7;
                }
            }
        }

        public void Update(float deltaT)
        {

            // The proportion before this frame's step is kept so that AvatarTrail can detect a
            // phase crossing.
            float oldproportion = lifetime / initialLifeTime;
            lifetime -= deltaT;
            timeSinceCreation += deltaT;
            // On expiry, Vortex restarts its cycle unless dying, and AvatarTrail always restarts.
            if (lifetime <= 0)
            {
                if (type == Type.Vortex)
                {
                    if (!dying)
                    {
                        lifetime += initialLifeTime;
                    }
                    else
                    {
                        // A dying vortex is destroyed only once the counter has fallen a full
                        // lifetime below zero, giving its particles time to fade.
                        if (-lifetime > initialLifeTime)
                        {
                            destroyed = true;
                        }
                    }
                }
                else if (type == Type.AvatarTrail)
                {
                    lifetime += initialLifeTime;
                }
                else
                {
                    destroyed = true;
                }
            }
            // Vortex keeps a negative proportion while dying; the other types clamp it at 0.
            float proportion = lifetime / initialLifeTime;
            if (type != Type.Vortex)
            {
                proportion = Math.Max(0, proportion);
            }
            for (int i = 0; i < numParticles; ++i)
            {
                // Velocity is divided by the lifetime, so over one lifetime a particle travels
                // exactly its velocity vector from the emitter.
                if (type == Type.Trails || type == Type.Expand) particles[i].Position += deltaT * velocities[i] / initialLifeTime;
                else if (type == Type.Vortex)
                {
                    // Position is set absolutely along the particle's velocity, scaled by its
                    // phase. As the proportion falls the particle moves toward the emitter, and
                    // then it jumps back out when the phase wraps.
                    particles[i].Position = velocities[i] / initialLifeTime * ((proportion + lifetimeOffsets[i]) % 1);
                }
                else
                {
                    // A falling phase rises above 0.5 from below only when it wraps, so each
                    // particle respawns at the emitter once per cycle.
                    if ((proportion + lifetimeOffsets[i]) % 1 > 0.5f && (oldproportion + lifetimeOffsets[i]) % 1 < 0.5f)
                    {
                        particles[i].Position = emitterPos;
                        // The respawn velocity is a random minSpeed direction plus one eighth (0.5
                        // × 0.25) of the avatar's velocity, and the particle also keeps following
                        // at 0.75 of the avatar's velocity.
                        velocities[i] = Utility.randomVector(r) * minSpeed + LSystemGame.instance.avatar.velocity * AVATAR_LAUNCH_SPEED_RATIO * 0.25f;
                    }
                    particles[i].Position += deltaT * (velocities[i] + LSystemGame.instance.avatar.velocity * AVATAR_TRACK_SPEED_RATIO);
                }

                if (type == Type.Trails)
                {
                    // Fades using the particle's own extra lifetime. For example, a proportion of
                    // 0.5 gives an alpha of 63 and trims the size by half of minSize.
                    float trailerproportion = Math.Max(0, (lifetime + lifetimeOffsets[i]) / (initialLifeTime + lifetimeOffsets[i]));
                    particles[i].size = Math.Max(0, sizes[i] - trailerproportion*minSize);
                    particles[i].Color.A = (byte)(trailerproportion * trailerproportion * 255);
                }
                else if (type == Type.Expand)
                {
                    // The particle grows as it fades: at the start it has size 0 and full alpha,
                    // and at the end full size and alpha 0.
                    float adjustedproportion = Math.Max(0, (lifetime + lifetimeOffsets[i]) / (initialLifeTime + lifetimeOffsets[i]));
                    particles[i].size = Math.Max(0, sizes[i] * (1 - adjustedproportion));
                    particles[i].Color.A = (byte)(adjustedproportion * adjustedproportion * 255);
                }
                else if (type == Type.Vortex)
                {
                    float p = ((proportion + lifetimeOffsets[i]) % 1);
                    if (type == Type.AvatarTrail) p = 1 - p;
                    // After Die, only particles whose phase is more than half a cycle past the
                    // time of death stay visible.
                    if (!dying || proportion + lifetimeOffsets[i] - (timeofdeath / initialLifeTime) > 0.5f)
                    {
                        // At start-up, particles appear staggered by phase rather than all at
                        // once.
                        if (timeSinceCreation / initialLifeTime > 0.5f - ((proportion + lifetimeOffsets[i]) % 1))
                        {
                            particles[i].size = sizes[i] * (1 - p);
                            // Alpha falls with phase and is reduced further for larger particles,
                            // down to half for a particle of maxSize.
                            particles[i].Color.A = (byte)((1 - p) * (1 - p) * 255 * (1 - sizes[i] / (2 * maxSize)));
                        }
                        else particles[i].size = 0;
                    }
                    else particles[i].size = 0;
                }
                else
                {
                    float reverseProportion = ((proportion + lifetimeOffsets[i]) % 1);
                    // AvatarTrail size flickers randomly between 0.5 and 1.5 times its base each
                    // frame.
                    particles[i].size = sizes[i] * ((float)r.NextDouble() + 0.5f);
                    particles[i].Color.A = (byte)(reverseProportion * reverseProportion * 255 * (1 - sizes[i] / (2 * maxSize)));
                }
            }
        }

        // Draw
        // Draws the primitives using the Point Sprite Effect.
        public void Draw(float deltaT)
        {
            Matrix view = LSystemGame.instance.camera.view;
            // Emitter depth in view space sets a distance scale. For example, a depth of -100
            // gives 1 + 0.2 = 1.2, or 2.3 for Vortex with its steeper factor.
            float depth = Vector3.Transform(emitterPos, view).Z;
            float distScale = 1 - depth * 0.002f;

            if (type == Type.Vortex)
            {
                distScale = 1 - depth * 0.013f;
                Renderer.Instance.pointEffect.Parameters["constantScale"].SetValue(0.0133f);
            }
            else
            {
                Renderer.Instance.pointEffect.Parameters["constantScale"].SetValue(0.0033f);
            }

            // AvatarTrail particles already hold world positions; the other types are scaled about
            // the emitter and moved to it.
            Matrix transformationMatrix = type == Type.AvatarTrail ?
                view :
                Matrix.CreateScale(distScale) * Matrix.CreateTranslation(emitterPos) * view;

            Renderer.Instance.pointEffect.Parameters["SpriteTexture"].SetValue(texture);
            Renderer.Instance.pointEffect.Parameters["view"].SetValue(transformationMatrix);
            Renderer.Instance.pointEffect.CommitChanges();

            Renderer.Instance.pointEffect.CurrentTechnique.Passes["PointSprites"].Begin();

            Renderer.Instance.GraphicsDevice.DrawUserPrimitives(PrimitiveType.PointList, particles, 0, numParticles);

            Renderer.Instance.pointEffect.CurrentTechnique.Passes["PointSprites"].End();

            // The plain view matrix is restored, so later users of the shared point effect do not
            // inherit this system's transform.
            Renderer.Instance.pointEffect.Parameters["view"].SetValue(view);
        }

        /// <summary>
        /// Only Vortex reacts to dying in Update; the time of death is kept for its visibility
        /// test.
        /// </summary>
        public void Die()
        {
            dying = true;
            timeofdeath = lifetime;
        }
    }
}
