/*
 * Flies a homing shot at a target entity. Each frame after the first it steers toward the target.
 * Plain shots are also pulled by black holes and can be absorbed by them. On contact, a plain shot
 * damages its target, while a missile either starts a game over or deals area damage. Every step
 * has a float branch and a fixed-point branch for multiplayer. A missile that overshoots is
 * snapped onto the target and re-run with a zero step.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace LSystemSpace
{
    public class Projectile : DynamicEntity
    {
        /// <summary>
        /// This is the steering factor passed to interpolateV with deltaT. fixedacc is the value
        /// used with the fixed-point interpolation.
        /// </summary>
        private const float acc = 0.8f;
        public static FInt fixedacc = FInt.Create(0.97353260200000001);
        /// <summary>
        /// G scales the pull of black holes, which falls off with the squared distance.
        /// </summary>
        private const float G = 100000;
        private const int fG = 100000;
        public const float maxSpeed = 75.0f;
        public const int fMaxSpeed = 75;
        public const float missileMaxSpeed = 112.0f;
        public const int fMissileMaxSpeed = 112;
        /// <summary>
        /// Area damage is full inside 100 units and falls linearly to nothing at 200.
        /// </summary>
        public const float aoeDamageRadius = 100f;
        public static FInt fAoeDamageRadius = FInt.Create(aoeDamageRadius);
        public List<List<Entity>> attractors;

        public StrongEntity target;
        public bool isMissile = false;
        /// <summary>
        /// Plain damage is 120/130 ≈ 0.923. A missile multiplies it by 100, giving about 92.3.
        /// </summary>
        public float damage = 120.0f / 130.0f;
        public FInt fDamage = FInt.Create(120) / FInt.Create(130);
        public bool stretchVelocity = false;

        Vector3 initialTargetDirection;
        FVector3 fInitialTargetDirection;
        bool firstFrame = true; // we can't update anything on the first frame, because the systems that handle the orientation of the projectile and its in-flight collision with the attractors and the target may need to draw the projectile for their calculations

        public Projectile(Vector3 position, Color color, StrongEntity target, List<List<Entity>> attractors, SoundCollection sounds, int note, bool isMissile, Player owner)
            : base(new VertexPoint(position, color, 1.0f), owner)
        {
            this.note = note;
            this.constantSound = sounds;
            this.target = target;
            this.attractors = attractors;

            if (!LSystemGame.instance.multiplayerMode)
            {
                // The shot starts at full speed, aimed straight at the target.
                velocity = (isMissile ? missileMaxSpeed : maxSpeed) * direction(target);
            }
            else
            {
                fSpeed = fDirection(target);
                fSpeed.X *= (isMissile ? fMissileMaxSpeed : fMaxSpeed);
                fSpeed.Y *= (isMissile ? fMissileMaxSpeed : fMaxSpeed);
                fSpeed.Z *= (isMissile ? fMissileMaxSpeed : fMaxSpeed);
            }
            this.isMissile = isMissile;

            emitsSound = true;

            if (isMissile) 
            {
                damage *= 100;
                fDamage *= FInt.Create(100);
                vertex.size = 9;
                // The initial direction is stored so that Update can detect when the missile has
                // passed its target.
                initialTargetDirection = direction(target);
                fInitialTargetDirection = fDirection(target);
            }

            whichEntity = PROJECTILE;
        }

        public override void Update(float deltaT)
        {
            if (!firstFrame)
            {
                stretchVelocity = true;

                if (!LSystemGame.instance.multiplayerMode)
                {
                    Vector3 targetDirection = direction(target);
                    // Velocity is eased toward full speed along the current target direction.
                    // Acceleration is then reset, so only this frame's black-hole pulls add to it.
                    velocity = Utility.interpolateV(velocity, targetDirection * ((isMissile) ? missileMaxSpeed : maxSpeed), acc, deltaT);
                    acceleration = Vector3.Zero;
                }
                else
                {
                    FVector3 direction = fDirection(target);
                    direction.X *= (isMissile) ? fMissileMaxSpeed : fMaxSpeed;
                    direction.Y *= (isMissile) ? fMissileMaxSpeed : fMaxSpeed;
                    direction.Z *= (isMissile) ? fMissileMaxSpeed : fMaxSpeed;
                    fSpeed = Utility.interpolateVFixed(fSpeed, direction, fixedacc);
                    fAcceleration = new FVector3();
                }

                if (!isMissile)
                {
                    foreach (List<Entity> list in attractors)
                    {
                        // The foreach cast means every entry in the attractor lists must be a
                        // BlackHole.
                        foreach (BlackHole h in list)
                        {
                            if (!LSystemGame.instance.multiplayerMode)
                            {
                                float distance2 = distanceSquared(h);
                                // The pull equals direction × G × health fraction / distance². A
                                // full-health hole 100 units away gives 100000 / 10000 = 10.
                                acceleration += 1.0f / distance2 * direction(h) * G * (h.health / h.maxHealth);

                                // A hole with more health than the damage absorbs the shot and
                                // loses that damage. A hole with health at or below the damage
                                // lets the shot pass through.
                                if (distance2 <= h.radiusSquared && h.health > damage)
                                {
                                    destroyed = true;
                                    h.health -= damage;
                                    h.hasBeenHit = true; // for music variance
                                }
                            }
                            else
                            {
                                FInt distance2 = fDistanceSquared(h);
                                FVector3 direction = fDirection(h);
                                
                                fAcceleration.X +=
                                1 / distance2 * direction.X *
                                 fG * (h.fHealth / h.fMaxHealth);
                                fAcceleration.Y +=
                                1 / distance2 * direction.Y *
                                fG * (h.fHealth / h.fMaxHealth);
                                fAcceleration.Z += 
                                1 / distance2 * direction.Z *
                                fG * (h.fHealth / h.fMaxHealth);

                                if (distance2 <= h.fRadiusSquared && h.fHealth > fDamage)
                                {
                                    destroyed = true;
                                    h.fHealth -= fDamage;
                                    h.hasBeenHit = true; // for music variance
                                }
                            }
                        }
                    }
                }

                // collision with target?
                bool dSquaredLessThanRadiusSquared = false;
                if (!LSystemGame.instance.multiplayerMode)
                {
                    // Contact means the squared distance is within the target's squared radius.
                    if (distanceSquared(target) <= target.radiusSquared)
                    {
                        dSquaredLessThanRadiusSquared = true;
                    }
                }
                else
                {
                    if (fDistanceSquared(target) <= target.fRadiusSquared)
                    {
                        dSquaredLessThanRadiusSquared = true;
                    }
                }

                if (dSquaredLessThanRadiusSquared)
                {
                    if (!isMissile)
                    {
                        // The final hit on an owner's last energy node pushes its health below
                        // zero by twice the damage, but the projectile is not destroyed.
                        if (target.health < damage && target.owner.entities[ENERGY_NODE].Count == 1)
                        {
                            if (!LSystemGame.instance.multiplayerMode)
                            {
                                // The projectile stays alive and, because it is in contact, stops
                                // moving. It then fades out once the target is destroyed.
                                target.health -= 2 * damage;

                                target.explosionBiasVelocity = velocity; // make sure they don't just re-form a nucleus (for the purpose of making the game over sequence more fun, only change the exploding velocity when this projectile will actually make it through to the end and trigger destruction of the nucleus)
                            }
                            else
                            {
                                target.fHealth -= fDamage * 2;

                                target.explosionBiasVelocity = fSpeed.toVector3();
                            }
                        }
                        else
                        {
                            destroyed = true;
                            if (!LSystemGame.instance.multiplayerMode)
                            {
                                target.health -= damage;
                                // A Hit effect is only added if the target survives.
                                if (target.health > 0)
                                {
                                    LSystemGame.instance.effects.Add(new Hit(target));
                                }

                                target.explosionBiasVelocity = velocity;
                            }
                            else
                            {
                                target.fHealth -= fDamage;
                                if (target.fHealth > 0)
                                {
                                    LSystemGame.instance.effects.Add(new Hit(target));
                                }

                                target.explosionBiasVelocity = fSpeed.toVector3();
                            }
                        }
                    }
                    else
                    {
                        bool wouldCauseGameOver = false;
                        bool forPlayer = false;

                        // Before any damage, this predicts whether the blast would wipe out each
                        // player's defeat-giving entities. Every such entity within 100 units
                        // counts. Between 100 and 200 units, an entity counts if its health
                        // fraction is at most 1 − (dist − 100)/100. At 150 units the limit is 0.5,
                        // so an entity at 40% health counts.
                        foreach (Player player in LSystemGame.instance.players)
                        {
                            int defeatingType = player.whichEntityGivesDefeat;
                            int numWeak = 0;
                            foreach (Entity e in player.entities[defeatingType])
                            {
                                if (LSystemGame.instance.multiplayerMode)
                                {
                                    if (fDistanceSquared(e) <= fAoeDamageRadius * fAoeDamageRadius)
                                    {
                                        numWeak++;
                                    }
                                    else if (fDistanceSquared(e) <= fAoeDamageRadius * 2 * fAoeDamageRadius * 2)
                                    {
                                        FInt dist = FInt.Sqrt(fDistanceSquared(e));
                                        FInt nearnessLevel = FInt.Create(1) - (dist - fAoeDamageRadius) / fAoeDamageRadius;

                                        StrongEntity f = e as StrongEntity;

                                        if (f != null)
                                        {
                                            FInt healthRatio = f.fHealth / f.fMaxHealth;

                                            if (healthRatio <= nearnessLevel)
                                            {
                                                numWeak++;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    if (distanceSquared(e) <= aoeDamageRadius * aoeDamageRadius)
                                    {
                                        numWeak++;
                                    }
                                    else if (distanceSquared(e) <= aoeDamageRadius * 2 * aoeDamageRadius * 2)
                                    {
                                        float dist = (float)Math.Sqrt(distanceSquared(e));
                                        float nearnessLevel = 1.0f - (dist - aoeDamageRadius) / aoeDamageRadius;

                                        StrongEntity f = e as StrongEntity;

                                        if (f != null)
                                        {
                                            float healthRatio = f.health / f.maxHealth;

                                            if (healthRatio <= nearnessLevel)
                                            {
                                                numWeak++;
                                            }
                                        }
                                    }
                                }
                            }

                            // A player is defeated only if all of its defeat-giving entities
                            // count, and it has at least one. The first defeated player sets
                            // forPlayer to true when that player is not the user. If a second
                            // player is also defeated, forPlayer depends on whether the missile's
                            // owner is the user.
                            if (numWeak == player.entities[defeatingType].Count && numWeak > 0 && !LSystemGame.instance.gameOver)
                            {
                                if (wouldCauseGameOver)
                                {
                                    forPlayer = (owner == LSystemGame.instance.UserPlayer);
                                }
                                else
                                {
                                    wouldCauseGameOver = true;
                                    forPlayer = (player != LSystemGame.instance.UserPlayer);
                                }
                            }
                        }

                        if (wouldCauseGameOver)
                        {
                            // The game over is started in place of the blast, and the missile is
                            // not destroyed here. The third argument is 112.5 + 45 = 157.5.
                            LSystemGame.instance.GameOver(target, false, 112.5f + 45, true, forPlayer);
                        }
                        else
                        {
                            // doesn't play the sound effect if we're in a neverending game-over sequence
                            if (deltaT > 0 && !LSystemGame.instance.justHadGameOver) 
                            {
                                doAoeDamage();
                                destroyed = true;
                            }
                        }
                    }
                }

                // Once its target is gone a plain shot fades out over 1.5 seconds
                // and then removes itself.
                if (target.destroyed && !isMissile)
                {
                    // Alpha drops by 255/1.5 = 170 per unit of deltaT, so a step of 0.5 removes
                    // 85. The value is clamped at 0 before the byte cast.
                    vertex.Color.A = (byte)Math.Max(vertex.Color.A - deltaT * 255 / 1.5f, 0);

                    if (vertex.Color.A == 0)
                    {
                        destroyed = true;
                    }
                }

                // The shot stops moving while it is in contact with the target.
                if (!dSquaredLessThanRadiusSquared)
                {
                    base.Update(deltaT);
                }

                if (isMissile)
                {
                    if (!LSystemGame.instance.multiplayerMode)
                    {
                        // A negative dot product means the target is now behind the initial
                        // heading. Update(0) re-runs the contact test at the target's position.
                        // With a zero step only the game-over check can act there, and the area
                        // damage waits for the next frame while the missile stays in contact.
                        if (Vector3.Dot(initialTargetDirection, direction(target)) < 0)
                        {
                            // I've observed that this can happen in practice due to the interpolation. 
                            Position = target.Position;
                            Update(0);
                        }
                    }
                    else
                    {
                        if (FVector3.Dot(fInitialTargetDirection, fDirection(target)) < FInt.Create(0))
                        {
                            // I've observed that this can happen in practice due to the interpolation. 
                            fPos = target.fPos;
                            Position = target.Position;
                            Update(0);
                        }
                    }
                }
            }
            else
                firstFrame = false;
        }
        
        /// <summary>
        /// Plays an explosion sound unless the game is over, adds an explosion effect 400 units
        /// across, and damages every buildable entity of every player. Entities inside 100 units
        /// lose the missile damage. Entities between 100 and 200 units lose nearnessLevel ×
        /// maxHealth, so one at 175 units loses a quarter of its maximum health. Each damaged
        /// entity is pushed away at speed 50.
        /// </summary>
        private void doAoeDamage()
        {
            if (!LSystemGame.instance.gameOver)
            {
                if (owner == LSystemGame.instance.UserPlayer)
                {
                    SoundManager.Instance.PlaySound("friendlyexplosion", Position);
                }
                else
                {
                    SoundManager.Instance.PlaySound("enemyexplosion", Position);
                }
            }

            LSystemGame.instance.effects.Add(new Explosion(Position, aoeDamageRadius * 4, 1.5f, velocity));

            foreach (Player player in LSystemGame.instance.players)
            {
                for (int i = 0; i < ENTITY_BUILDABLE_MAX; i++)
                {
                    foreach (Entity entity in player.entities[i])
                    {
                        if (LSystemGame.instance.multiplayerMode)
                        {
                            if (fDistanceSquared(entity) <= fAoeDamageRadius * fAoeDamageRadius)
                            {
                                (entity as StrongEntity).fHealth -= fDamage;
                                Vector3 direction = entity.Position - Position;
                                direction.Normalize();
                                (entity as StrongEntity).explosionBiasVelocity = direction * 50;
                            }
                            else if (fDistanceSquared(entity) <= fAoeDamageRadius * 2 * fAoeDamageRadius * 2)
                            {
                                FInt dist = FInt.Sqrt(fDistanceSquared(entity));
                                FInt nearnessLevel = FInt.Create(1) - (dist - fAoeDamageRadius) / fAoeDamageRadius;

                                StrongEntity e = entity as StrongEntity;

                                if (e != null)
                                {
                                    e.fHealth -= nearnessLevel * e.fMaxHealth;
                                    Vector3 direction = entity.Position - Position;
                                    direction.Normalize();
                                    (entity as StrongEntity).explosionBiasVelocity = direction * 50;
                                }
                            }
                        }
                        else
                        {
                            if (distanceSquared(entity) <= aoeDamageRadius * aoeDamageRadius)
                            {
                                (entity as StrongEntity).health -= damage;
                                Vector3 direction = entity.Position - Position;
                                direction.Normalize();
                                (entity as StrongEntity).explosionBiasVelocity = direction * 50;
                            }
                            else if (distanceSquared(entity) <= aoeDamageRadius * 2 * aoeDamageRadius * 2)
                            {
                                float dist = (float)Math.Sqrt(distanceSquared(entity));
                                float nearnessLevel = 1.0f - (dist - aoeDamageRadius) / aoeDamageRadius;

                                StrongEntity e = entity as StrongEntity;

                                if (e != null)
                                {
                                    e.health -= nearnessLevel * e.maxHealth;
                                    Vector3 direction = entity.Position - Position;
                                    direction.Normalize();
                                    (entity as StrongEntity).explosionBiasVelocity = direction * 50;
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
