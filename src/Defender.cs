/*
 * Runs a stationary tower that hits every entity it has claimed, in two phases. Each Update
 * advances a fire timer; the float timer is used in single player and the fixed-point timer in
 * multiplayer. Once the timer reaches the rate of fire and the tower is built, the first phase
 * plays a shockwave and a sound, and the next phase applies the damage and clears the target list.
 * updateTargets rebuilds that list and keeps the shared numTimesTargetedByDefenders counters in
 * step. Building or destroying a defender makes every enemy defender re-run updateTargets, because
 * an entity is only claimed by the defender nearest to it.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace LSystemSpace
{
    public class Defender : StrongEntity
    {
        /// <summary>
        /// Range is 120 units, so the squared range is 14400. Comparing squared distances avoids a
        /// square root, and fRangeSquared holds the same value for the fixed-point path.
        /// </summary>
        public const float range = 120;
        public static FInt fRangeSquared = FInt.Create(range * range);

        public const float rangeSquared = 120.0f * 120.0f;

        /// <summary>
        /// This is the minimum timer value between phases. A whole shot needs two phases, the
        /// shockwave and then the damage, so one shot takes at least twice this time.
        /// </summary>
        public const float rateOfFire = 0.5f;
        public static FInt fRateOfFire = FInt.Create(rateOfFire);

        public const float damage = 100.0f;
        public static FInt fDamage = FInt.Create(damage);

        /// <summary>
        /// This holds the lists of candidate entities that updateTargets scans, one list per group.
        /// </summary>
        public List<List<Entity>> potentialTargets;
        private float tSinceFire = 0.0f;
        private FInt fTSinceFire = FInt.Create(0);
        private List<StrongEntity> targets;

        /// <summary>
        /// This is set after the shockwave phase and cleared once the damage has been applied.
        /// While it is set, the next elapsed interval deals damage instead of starting a new shot.
        /// </summary>
        private bool justFired = false;
        /// <summary>
        /// This stays false until the first shockwave. While it is false, the firing cycle runs
        /// even with no targets.
        /// </summary>
        private bool hasFired = false;
        private bool startedAtFullHealth = false;

        public LocalizedColorChanger colorChanger;

        public Defender(
            Vector3 position,
            Color color,
            Player owner,
            List<List<Entity>> PotentialTargets,
            bool fullHealth) : base(
            new VertexPoint(position, color, 5.0f),
            2.25f,
            Entity.BuildRadii[DEFENDER],
            15,
            1,
            owner,
            fullHealth) 
        {
            this.potentialTargets = PotentialTargets;
            this.targets = new List<StrongEntity>();
            this.whichEntity = DEFENDER;
            emitsSound = true;

            constantSound = SoundManager.Instance.energyNodeSounds;
            // A random value from 0 to 5 is passed with the fire sound to PlayNoteSound.
            note = StrongEntity.rand.Next(6);

            // A defender created at full health counts as already having fired, which skips the
            // one empty shot a new defender would otherwise make. Its colour effect is also
            // created here and jumped straight to its end, so OnFullyBuilt does not create a
            // second one.
            if (fullHealth) 
            {
                startedAtFullHealth = true;
                hasFired = true;
                colorChanger = new LocalizedColorChanger(this);
                LSystemGame.instance.effects.Add(colorChanger);
                colorChanger.SkipAnimation();
            } 

            // Targets are gathered at once, but the tower cannot fire until isBuilt is true.
            updateTargets();
        }

        public override void Update(float deltaT)
        {
            // In multiplayer the timer advances by the fixed simulation step instead of deltaT, so
            // it grows by the same amount on every machine.
            if (!LSystemGame.instance.multiplayerMode) tSinceFire += deltaT;
            else fTSinceFire += LSystemGame.F_INT_SIMULATION_TIMESTEP;

            // Destroyed targets are removed before firing. The t-- re-reads the slot that RemoveAt
            // has just filled with the next element.
            for (int t = 0; t < targets.Count; t++) 
            {
                if (targets[t].destroyed) 
                {
                    targets.RemoveAt(t);
                    t--;
                }
            }

            // The cycle runs if there is something to hit, if the defender has never fired, or if
            // a shockwave is waiting for its damage phase.
            if (targets.Count > 0 || !hasFired || justFired)
            {
                if ((!LSystemGame.instance.multiplayerMode && tSinceFire >= rateOfFire) ||
                    (LSystemGame.instance.multiplayerMode && fTSinceFire >= fRateOfFire))
                {
                    if (isBuilt)
                    {
                        if (justFired)
                        {
                            // This is the damage phase: each remaining target loses the damage
                            // once, and the timer restarts.
                            tSinceFire = 0;
                            fTSinceFire = FInt.Create(0);
                            foreach (StrongEntity target in targets) 
                            {
                                if (!LSystemGame.instance.multiplayerMode)
                                {
                                    target.health -= damage;
                                }
                                else
                                {
                                    target.fHealth -= fDamage;
                                }

                                // The target's explosion bias points away from the tower at speed
                                // 50.
                                Vector3 direction = target.Position - Position;
                                direction.Normalize();
                                target.explosionBiasVelocity = direction * 50;
                            }
                            // Targets are dropped after a hit. The list is only filled again when
                            // updateTargets runs.
                            targets.Clear();
                            justFired = false;
                        }
                        else 
                        {
                            // First phase: if the targets include every energy node its owner
                            // still has, the shot would end the game, so the game-over sequence
                            // starts in place of the normal shot.
                            int numTargetedNodes = 0;
                            StrongEntity lastNode = null;
                            Player player = null;
                            foreach (StrongEntity target in targets)
                            {
                                if (target.whichEntity == ENERGY_NODE)
                                {
                                    numTargetedNodes++;
                                    player = target.owner;
                                    lastNode = target;
                                }
                            }
                            // The node count sums every targeted energy node, but it is compared
                            // with the node total of the owner of the last node seen. The game
                            // over is started only once, because the gameOver flag blocks any
                            // repeat.
                            if (player != null && numTargetedNodes >= player.entities[ENERGY_NODE].Count && !LSystemGame.instance.gameOver)
                            {
                                // The third argument grows with distance. For a node 100 units
                                // away it is 7.5 + 1.5 × 100 = 157.5.
                                LSystemGame.instance.GameOver(lastNode, true, 7.5f + 1.5f * Vector3.Distance(Position, lastNode.Position));
                            }
                            else if (!LSystemGame.instance.justHadGameOver)
                            {
                                // A zero-length step never starts a shot, so the timer, flags,
                                // shockwave and sound are left alone.
                                if (deltaT > 0)
                                {
                                    tSinceFire = 0;
                                    fTSinceFire = FInt.Create(0);
                                    justFired = true;
                                    hasFired = true;

                                    // The shockwave is sized at four times the range, so 480.
                                    LSystemGame.instance.effects.Add(new Shockwave(this, Position, range * 4, vertex.Color, 1.0f));

                                    if (owner == LSystemGame.instance.UserPlayer)
                                    {
                                        SoundManager.Instance.PlayNoteSound("defenderfire", Position, note);
                                    }
                                    else
                                    {
                                        SoundManager.Instance.PlayNoteSound("enemydefenderfire", Position, note);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            base.Update(deltaT);
        }

        /// <summary>
        /// Rebuilds the target list from scratch. First every current target's counter is
        /// decremented, so after the loop each counter again equals the number of defenders that
        /// list that entity.
        /// </summary>
        public void updateTargets() 
        {
            foreach (StrongEntity target in targets) 
            {
                target.numTimesTargetedByDefenders--;
            }

            this.targets.Clear();
            // An entity is claimed only if it lies strictly inside the range and no built,
            // undestroyed defender of another player is strictly nearer. For example, at 100 units
            // from here (10000 < 14400) but 80 units from an enemy defender, it is left to the
            // enemy. At equal distances, both defenders claim it.
            foreach (List<Entity> list in this.potentialTargets)
            {
                foreach (Entity e in list)
                {
                    if (!LSystemGame.instance.multiplayerMode)
                    {
                        // Single-player targeting skips neutral entities. Each entry is cast to
                        // StrongEntity here.
                        if (!(e as StrongEntity).isNeutral)
                        {
                            float dSq = distanceSquared(e);
                            if (dSq < rangeSquared)
                            {
                                bool nearerDefender = false;
                                foreach (Player player in LSystemGame.instance.players)
                                {
                                    // Only defenders of other players compete for an entity.
                                    // Defenders with the same owner may all claim the same one.
                                    if (player != owner)
                                    {
                                        foreach (Entity f in player.entities[DEFENDER])
                                        {
                                            Defender d = f as Defender;
                                            if (!d.destroyed && d.isBuilt && d.distanceSquared(e) < dSq)
                                            {
                                                nearerDefender = true;
                                            }
                                        }
                                    }
                                }

                                if (!nearerDefender)
                                {
                                    targets.Add(e as StrongEntity);
                                    (e as StrongEntity).numTimesTargetedByDefenders++;
                                }
                            }
                        }
                    }
                    else
                    {
                        FInt dSq = fDistanceSquared(e);
                        if (dSq < fRangeSquared) 
                        {
                            bool nearerDefender = false;
                            foreach (Player player in LSystemGame.instance.players) 
                            {
                                if (player != owner) 
                                {
                                    foreach (Entity f in player.entities[DEFENDER]) 
                                    {
                                        Defender d = f as Defender;
                                        if (!d.destroyed && d.isBuilt && d.fDistanceSquared(e) < dSq) 
                                        {
                                            nearerDefender = true;
                                        }
                                    }
                                }
                            }

                            if (!nearerDefender) 
                            {
                                targets.Add(e as StrongEntity);
                                (e as StrongEntity).numTimesTargetedByDefenders++;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Once this tower is built, it re-checks its own targets. Enemy defenders also recompute
        /// theirs, because this tower now passes their isBuilt test and may be nearer to entities
        /// they had claimed.
        /// </summary>
        protected override void OnFullyBuilt()
        {
            base.OnFullyBuilt();

            updateTargets();

            foreach (Player player in LSystemGame.instance.players) 
            {
                if (player != owner) 
                {
                    foreach (Entity f in player.entities[DEFENDER]) 
                    {
                        Defender d = f as Defender;
                        d.updateTargets();
                    }
                }
            }

            // The colour effect is created here unless the constructor already created it for a
            // full-health defender.
            if (!startedAtFullHealth) 
            {
                colorChanger = new LocalizedColorChanger(this);
                LSystemGame.instance.effects.Add(colorChanger);
            }
        }

        /// <summary>
        /// Releases this tower's claims and asks every enemy defender to search again, since their
        /// nearer-defender test skips destroyed defenders. Each entity of every buildable type
        /// belonging to this owner also looks for its nearest friendly defender again.
        /// </summary>
        protected override void OnDestroyed()
        {
            base.OnDestroyed();

            foreach (StrongEntity target in targets) 
            {
                target.numTimesTargetedByDefenders--;
            }

            foreach (Player player in LSystemGame.instance.players)
            {
                if (player != owner)
                {
                    foreach (Entity f in player.entities[DEFENDER])
                    {
                        Defender d = f as Defender;
                        d.updateTargets();
                    }
                }
                else
                {
                    for (int i = 0; i < ENTITY_BUILDABLE_MAX; i++)
                    {
                        foreach (Entity f in player.entities[i])
                        {
                            (f as StrongEntity).findClosestFriendlyDefender();
                        }
                    }
                }
            }
        }

    }
}
