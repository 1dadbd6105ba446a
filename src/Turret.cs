/*
 * Runs a turret that shoots projectiles at the nearest entity in its potentialTargets lists, or,
 * as a missile turret, fires one missile and then removes itself. Time since the last shot builds
 * up each frame, in float or in fixed-point steps depending on multiplayer mode, and each shot
 * subtracts one firing period. findNewTarget keeps each target's numTimesTargeted count in step
 * with the ordinary turrets aiming at it. New projectiles go into the shared projectileList, and a
 * missile turret's Vortex effect is told to die when the turret is destroyed.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LSystemSpace
{
    public class Turret : StrongEntity
    {
        public List<List<Entity>> potentialTargets;

        public List<Entity> projectileList;

        /// <summary>
        /// Seconds between shots, about 0.923; missile turrets use 600/130, about 4.615.
        /// </summary>
        public float firingRate = 120f / 130f;
        public FInt fFiringRate = FInt.Create(120) / FInt.Create(130);
        float tSinceFire;
        public FInt FTSinceFire;

        bool isMissileTurret;

        public List<List<Entity>> attractors;

        public StrongEntity currentTarget;
        public float closestTargetDist;
        public Vortex vortex;

        SoundCollection projectileSound;

        public Turret(Vector3 position, Color color, List<List<Entity>> potentialTargets, List<Entity> projectileList, List<List<Entity>> attractors, Player owner, bool isMissileTurret, bool fullHealth)
            : base(new VertexPoint(position, color, 1.5f), 1.4f, BuildRadii[TURRET], 20f, 1f, owner, fullHealth)
        {
            whichEntity = TURRET;
            this.potentialTargets = potentialTargets;
            this.projectileList = projectileList;
            this.attractors = attractors;

            this.isMissileTurret = isMissileTurret;
            // isMissileTurret must already be set here, because it decides whether
            // numTimesTargeted is counted.
            findNewTarget(true);

            // Random value 0 to 5, handed to every projectile this turret fires.
            note = rand.Next(6);

            if (isMissileTurret)
            {
                constantSound = SoundManager.Instance.missileLauncherSounds;
                firingRate = 600f / 130f;
                // Five times the ordinary fixed-point period, matching the float 600/130.
                fFiringRate = (FInt.Create(120) / FInt.Create(130)) * 5;
                whichEntity = MISSILE_TURRET;
                vertex.size = 4;
                vortex = new Vortex(Position, 10, 120f / 130f, owner.color);
                LSystemGame.instance.effects.Add(vortex);
                projectileSound = SoundManager.Instance.missileSounds;

                emitsSound = true;

                // Assumes two players: alerts the avatar when the user's opponent builds a missile
                // turret.
                if (owner == LSystemGame.instance.players[(LSystemGame.instance.userPlayerIndex+1)%2])
                    LSystemGame.instance.avatar.Alert();
            }
            else
            {
                if (owner == LSystemGame.instance.UserPlayer)
                {
                    projectileSound = SoundManager.Instance.friendlyProjectileSounds;
                }
                else
                {
                    projectileSound = SoundManager.Instance.enemyProjectileSounds;
                }
                if (fullHealth)
                    tSinceFire = (float)rand.NextDouble() * firingRate;
            }
        }

        public override void Update(float deltaT)
        {
            // Time stops adding up once a shot is due, so a turret that waited without a target
            // fires once when it finds one, not a burst.
            if (!LSystemGame.instance.multiplayerMode)
            {
                if (tSinceFire <= firingRate) tSinceFire += deltaT;
            }
            else
            {
                if (FTSinceFire <= fFiringRate) FTSinceFire += LSystemGame.F_INT_SIMULATION_TIMESTEP;
            }
            if (currentTarget != null)
            {
                //forget the target if it's destroyed
                if (currentTarget.destroyed && !isMissileTurret)
                {
                    findNewTarget(true);
                }
                if (!LSystemGame.instance.multiplayerMode && tSinceFire > firingRate
                    || LSystemGame.instance.multiplayerMode && FTSinceFire > fFiringRate)
                {
                    // A missile turret does not fire until it is fully built.
                    if (!isMissileTurret || isBuilt)
                    {
                        if (currentTarget != null)
                        {
                            // findNewTarget keeps the old target when no candidate is found, so it
                            // may still be destroyed here; ordinary turrets then hold fire.
                            if (isMissileTurret || !currentTarget.destroyed)
                            {
                                // Subtracts rather than resets so leftover time carries over: 0.95
                                // becomes 0.95 - 0.923 = 0.027.
                                if (!LSystemGame.instance.multiplayerMode)
                                    tSinceFire -= firingRate;
                                else
                                    FTSinceFire -= fFiringRate;

                                Projectile projectile;
                                if (isMissileTurret)
                                {
                                    projectile = new Projectile(Position, Color.White, currentTarget, attractors, projectileSound, note, isMissileTurret, owner);
                                }
                                else
                                {
                                    projectile = new Projectile(Position, new Color(vertex.Color.R, vertex.Color.G, vertex.Color.B, (byte)255), currentTarget, attractors, projectileSound, note, isMissileTurret, owner);
                                }
                                if (LSystemGame.instance.multiplayerMode)
                                {
                                    // Multiplayer projectiles start at the turret's fixed-point
                                    // position with velocity equal to the fDirection result scaled
                                    // by 75 on each axis.
                                    projectile.fPos = this.fPos;
                                    projectile.fSpeed = projectile.fDirection(projectile.target);
                                    projectile.fSpeed.X *= 75;
                                    projectile.fSpeed.Y *= 75;
                                    projectile.fSpeed.Z *= 75;
                                }
                                projectileList.Add(projectile);
                                if (isMissileTurret)
                                {
                                    // Sets destroyed directly instead of calling destroy, so the
                                    // explosion sound and effect in destroy are skipped for the
                                    // launch.
                                    destroyed = true;
                                    silent = true;
                                }
                            }
                        }
                    }
                }
            }
            base.Update(deltaT);
            if (isMissileTurret)
            {
                // Runs after base.Update, so it also covers a missile turret destroyed by losing
                // health.
                if (destroyed)
                    vortex.die();
            }
        }

        //find the closest target of all the available targets
        public void findNewTarget(bool findClosest)
        {
            if (findClosest)
            {
                // Start values larger than any real distance, so the first candidate always wins.
                float closestDist = 100000000000000f;
                FInt fClosestDist = FInt.Create(Int64.MaxValue, false);
                Entity closestE = null;
                foreach (List<Entity> list in potentialTargets)
                {
                    foreach (Entity e in list)
                    {
                        if (!LSystemGame.instance.multiplayerMode)
                        {
                            float thisDist = this.distanceSquared(e);
                            if (thisDist < closestDist)
                            {
                                closestDist = thisDist;
                                closestE = e;
                            }
                        }
                        else
                        {
                            // Multiplayer compares fixed-point distances so every peer picks the
                            // same target.
                            FInt fThisDist = this.fDistanceSquared(e);
                            if (fThisDist < fClosestDist)
                            {
                                fClosestDist = fThisDist;
                                closestE = e;
                            }
                        }
                    }
                }
                if (closestE != null)
                {
                    closestTargetDist = closestDist;
                    // Drops the count on the old target and raises it on the new one; reselecting
                    // the same target leaves its count unchanged.
                    if (currentTarget != null && !isMissileTurret)
                    {
                        currentTarget.numTimesTargeted--;
                    }
                    // The cast requires every entry in potentialTargets to be a StrongEntity.
                    currentTarget = (StrongEntity)closestE;
                    if (!isMissileTurret)
                    {
                        currentTarget.numTimesTargeted++;
                    }
                }
            }
        }
    }
}
