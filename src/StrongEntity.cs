/*
 * Serves as the base for player-owned entities whose health regenerates until it is full, which
 * marks them built, and which explode and are removed when health reaches zero. Health, rates and
 * radii are kept twice: float fields drive single-player updates, and FInt fixed-point fields
 * drive multiplayer updates, which advance by a fixed simulation step instead of deltaT. The
 * constructor places the entity with findClosestPoint and moves it outward until it is clear of
 * other entities' build radii, then registers its build effect and health bar. When the last
 * entity of the owner's defeat type would die, the game ends instead. Subclasses react through
 * OnFullyBuilt and OnDestroyed.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LSystemSpace
{
    //represents an entity on the side of a player
    public class StrongEntity : Entity
    {
        /// <summary>
        /// Static, so a single generator is shared by every entity.
        /// </summary>
        protected static Random rand = new Random();
        public float health;
        public FInt fHealth;
        public float maxHealth;
        public FInt fMaxHealth;
        public float rechargeRate;
        public FInt fRechargeRate;
        public float radius, radiusSquared;
        public FInt fRadius;
        public FInt fRadiusSquared;
        /// <summary>
        /// Spacing radius: two entities are too close when their centres are nearer than the sum of
        /// their build radii.
        /// </summary>
        public float buildRadius = 1;
        public bool isBuilt;
        public bool silent;
        public Vector3 explosionBiasVelocity = Vector3.Zero;
        /// <summary>
        /// Raised and lowered by ordinary turrets in Turret.findNewTarget as they pick or drop this
        /// entity as a target.
        /// </summary>
        public int numTimesTargeted = 0;
        public int numTimesTargetedByDefenders = 0;
        /// <summary>
        /// Recounted from scratch by checkIfSafe.
        /// </summary>
        public int numTimesProtected = 0;

        /// <summary>
        /// Updated by findClosestFriendlyDefender; defenders themselves get 0.
        /// </summary>
        public float closestFriendlyDefender = Single.MaxValue;

        public bool isNeutral = false;

        /// <summary>
        /// While it runs, it scales down this entity's alpha; Update drops the reference once the
        /// effect is destroyed.
        /// </summary>
        public BuildEffect buildEffect;

        public StrongEntity(VertexPoint position, float radius, float buildRadius, float maxHealth, float rechargeRate, Player owner, bool fullHealth)
            : base(position, owner)
        {
            this.maxHealth = maxHealth;
            this.fMaxHealth = FInt.Create(maxHealth);
            this.fRechargeRate = FInt.Create(rechargeRate);
            if (fullHealth)
            {
                health = maxHealth;
                fHealth = fMaxHealth;
            }
            else
            {
                // A partly built entity starts just above zero so it is not destroyed at once; for
                // a turret (max 20, recharge 1) it starts at 1.5 and needs 18.5 s to fill.
                health = rechargeRate + 0.5f;
                fHealth = fRechargeRate + FInt.Create(0.5);
            }
            this.buildRadius = buildRadius;
            this.rechargeRate = rechargeRate;
            this.radius = radius;
            this.radiusSquared = radius * radius;
            // Squared in place on the next line, mirroring radiusSquared in fixed point.
            this.fRadiusSquared = FInt.Create(radius);
            fRadiusSquared *= fRadiusSquared;

            // Single-player entities and full-health entities are placed by search; a partly built
            // multiplayer entity keeps the exact position it was given.
            if (LSystemGame.instance.multiplayerMode == false || fullHealth)
            {
                Vector3 pos = findClosestPoint();
                Position = pos;
                if (isNearAnother())
                {
                    // Each round tries the six axis directions at the current offset, snapping
                    // each trial, then widens the offset by BUILD_TEST_OFFSET; after 200 rounds
                    // (1200 trials) the last trial position is kept even if it still overlaps.
                    float offset = BUILD_TEST_OFFSET;
                    bool found = false;
                    Vector3[] positions = { Vector3.Up, Vector3.Down, Vector3.Forward, Vector3.Backward, Vector3.Left, Vector3.Right };
                    for (int numTrials = 0; numTrials < 200 && !found; numTrials++)
                    {
                        foreach (Vector3 curPos in positions)
                        {
                            Position = pos + curPos * offset;
                            Position = findClosestPoint();
                            if (!isNearAnother())
                            {
                                found = true;
                                break;
                            }
                        }
                        offset += BUILD_TEST_OFFSET;
                    }
                }
            }
            else
            {
                Position = position.Position;
            }
            if (LSystemGame.instance.multiplayerMode)
            {
                // Taken from the final float position, so it must come after placement.
                fPos = new FVector3(Position);
            }

            //create build effect
            if (!fullHealth && owner != null)
            {
                // Black holes get a fixed build colour instead of the owner's colour.
                if (this is BlackHole)
                {
                    buildEffect = new BuildEffect(this, Position, new Color(105, 43, 255));
                }
                else
                    buildEffect = new BuildEffect(this, Position, owner.color);
                LSystemGame.instance.effects.Add(buildEffect);
            }

            LSystemGame.instance.effects.Add(new HealthBar(this));

            // Run after Position is final because it measures distances from here.
            findClosestFriendlyDefender();
        }

        public override void Update(float deltaT)
        {
            if (!LSystemGame.instance.multiplayerMode)
            {
                // Skipped when time is not advancing or just after a game over, so the display is
                // frozen then.
                if (deltaT > 0 && !LSystemGame.instance.justHadGameOver)
                {
                    //brightness based on health
                    vertex.Color = new Color(vertex.Color.R, vertex.Color.G, vertex.Color.B,
                        (byte)Math.Max(55, Math.Round(health * 200f / maxHealth + 55)));

                    if (buildEffect != null)
                    {
                        if (buildEffect.destroyed)
                        {
                            buildEffect = null;
                        }
                        else
                        {
                            // Scales the health-based alpha down by how far the build effect has
                            // run.
                            vertex.Color.A = (byte)(vertex.Color.A * (1f - buildEffect.lifetimeFraction));
                        }
                    }
                }

                if (health <= 0f && !destroyed)
                {
                    // A camera transition flagged nothingShouldDie postpones every death.
                    if (LSystemGame.instance.camera.transition == null || !LSystemGame.instance.camera.transition.nothingShouldDie)
                    {
                        bool gameOver = false;
                        if (owner != null && !LSystemGame.instance.gameOver && this.whichEntity == owner.whichEntityGivesDefeat)
                        {
                            // This entity is still counted because destroyed is false, so numAlive
                            // == 1 means it is the last one.
                            int numAlive = 0;
                            foreach (Entity e in owner.entities[owner.whichEntityGivesDefeat])
                            {
                                if (!e.destroyed)
                                    numAlive++;
                            }
                            if (numAlive == 1)
                                gameOver = true;
                        }
                        if (gameOver)
                        {
                            // The last defeat-type entity ends the game instead of being
                            // destroyed; its recharge is zeroed so it does not regenerate.
                            LSystemGame.instance.GameOver(this, false, 7.5f);
                            rechargeRate = 0;
                        }
                        else
                        {
                            // A normal death also waits until time advances and no game over has
                            // just occurred.
                            if (deltaT > 0 && !LSystemGame.instance.justHadGameOver)
                                destroy();
                        }
                    }
                }
                if (health < maxHealth)
                {
                    // Clamped at maxHealth; OnFullyBuilt then fires on the following Update
                    // through the else branch, and only once because isBuilt stays set.
                    health = Math.Min(maxHealth, health + rechargeRate * deltaT);
                }
                else
                {
                    if (!isBuilt)
                    {
                        isBuilt = true;
                        OnFullyBuilt();
                    }
                }
            }
            else
            {
                // The multiplayer branch differs in three ways: the game-over test checks for an
                // EnergyNode rather than whichEntity, destroy runs without the deltaT check, and
                // regeneration ignores deltaT.
                if (deltaT > 0f && !LSystemGame.instance.justHadGameOver)
                {
                    //brightness based on health
                    vertex.Color = new Color(vertex.Color.R, vertex.Color.G, vertex.Color.B,
                        (byte)Math.Max(55d, Math.Round(fHealth.ToDouble() * 200d / maxHealth + 55d)));

                    if (buildEffect != null)
                    {
                        if (buildEffect.destroyed)
                        {
                            buildEffect = null;
                        }
                        else
                        {
                            vertex.Color.A = (byte)(vertex.Color.A * (1f - buildEffect.lifetimeFraction));
                        }
                    }
                }

                if (fHealth <= 0 && !destroyed)
                {
                    if (LSystemGame.instance.camera.transition == null || !LSystemGame.instance.camera.transition.nothingShouldDie)
                    {
                        bool gameOver = false;
                        if (owner != null && !LSystemGame.instance.gameOver && this is EnergyNode)
                        {
                            int numAlive = 0;
                            foreach (Entity e in owner.entities[owner.whichEntityGivesDefeat])
                            {
                                if (!e.destroyed)
                                    numAlive++;
                            }
                            if (numAlive == 1)
                                gameOver = true;
                        }
                        if (gameOver)
                        {
                            LSystemGame.instance.GameOver(this, false, 7.5f);
                            fRechargeRate = FInt.Create(0);
                        }
                        else
                        {
                            destroy();
                        }
                    }
                }
                
                if (fHealth < fMaxHealth)
                {
                    // Adds one fixed simulation step of recharge per call, whatever deltaT is.
                    fHealth += fRechargeRate * LSystemGame.F_INT_SIMULATION_TIMESTEP;
                    if (fHealth > fMaxHealth)
                        fHealth = fMaxHealth;
                }
                else
                {
                    if (!isBuilt)
                    {
                        isBuilt = true;
                        OnFullyBuilt();
                    }
                }
            }
        }

        /// <summary>
        /// Marks the entity destroyed, plays an explosion sound unless the game is over, adds the
        /// explosion effect and then calls OnDestroyed, in that order.
        /// </summary>
        public void destroy()
        {
            destroyed = true;
            if (!LSystemGame.instance.gameOver)
            {
                // The user's own entity plays the sound named enemyexplosion; any other owner's
                // plays friendlyexplosion.
                if (owner == LSystemGame.instance.UserPlayer)
                {
                    SoundManager.Instance.PlaySound("enemyexplosion", Position);
                }
                else
                {
                    SoundManager.Instance.PlaySound("friendlyexplosion", Position);
                }
            }
            LSystemGame.instance.effects.Add(new Explosion(Position, 100, 1.5f, explosionBiasVelocity));
            
            OnDestroyed();
        }

        //checks if the entity would be within build distance of another entity
        public bool isNearAnother()
        {
            // Checks every player's entities of each type below ENTITY_BUILDABLE_MAX; with build
            // radii 1 and 2 the pair is too close when the squared distance is under 9.
            foreach (Player p in LSystemGame.instance.players)
            {
                for (int i = 0; i < ENTITY_BUILDABLE_MAX; i++)
                {
                    foreach (StrongEntity e in p.entities[i])
                    {
                        if (distanceSquared(e) < (buildRadius + e.buildRadius) * (buildRadius + e.buildRadius))
                        {
                            return true;
                        }
                    }
                }
            }
            if (LSystemGame.instance.multiplayerMode)
            {
                // In multiplayer, pending placeholders also block placement.
                foreach (StrongEntity e in LSystemGame.instance.placeholders)
                {
                    if (distanceSquared(e) < (buildRadius + e.buildRadius) * (buildRadius + e.buildRadius))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        //count how many protecting entities of any player are within range of this entity
        public void checkIfSafe()
        {
            // Counts black holes of every player, friendly or not, within 37.5 units.
            numTimesProtected = 0;
            foreach (Player p in LSystemGame.instance.players)
            {
                foreach (StrongEntity e in p.entities[BLACK_HOLE])
                {
                    if (distanceSquared(e) < BlackHole.BLACK_HOLE_SAFE_RANGE_SQUARED)
                    {
                        numTimesProtected++;
                    }
                }
            }
        }

        /// <summary>
        /// Stores the squared distance to the owner's nearest live defender, used as a score of how
        /// close defence is.
        /// </summary>
        public void findClosestFriendlyDefender()
        {
            if (this is Defender)
            {
                closestFriendlyDefender = 0;
                return;
            }
            // Holds a squared distance; MaxValue means no live defender.
            closestFriendlyDefender = Single.MaxValue;
            // Ownerless entities keep MaxValue.
            if (owner == null)
                return;
            float dist;
            foreach (StrongEntity e in owner.entities[DEFENDER])
            {
                if (!e.destroyed)
                {
                    dist = distanceSquared(e);
                    if (dist < closestFriendlyDefender)
                    {
                        closestFriendlyDefender = dist;
                    }
                }
            }
        }

        public virtual void SetNeutral()
        {
            // Only sets the flag here; subclasses can override to do more.
            isNeutral = true;
        }
        /// <summary>
        /// Called once, from Update, after health first reaches maximum.
        /// </summary>
        protected virtual void OnFullyBuilt()
        {

        }
        /// <summary>
        /// Called at the end of destroy, after the explosion is added.
        /// </summary>
        protected virtual void OnDestroyed()
        {

        }
    }
}
