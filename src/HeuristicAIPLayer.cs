/*
 * Computer opponent that chooses builds by random sampling. Each frame it picks random points on
 * L-system edges, pairs each with a random buildable type, scores it with getScore, and stores it
 * in a fixed ring of 4000 choices. Once the ring has been refilled and the best choice is
 * affordable and unlocked, its builds go onto two parallel queues of type and position. Update
 * drains those queues one item at a time after a randomized reaction delay. No new sampling
 * happens while anything is queued, and SetDifficulty sets the reaction times, locked types and
 * scoring weights that both phases read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LSystemSpace
{
    /// <summary>
    /// Derives from Player, whose energy, entities, turretTargets, defenderTargets,
    /// energyMultiplier, canBuildEntity and buildEntity are used directly here.
    /// </summary>
    public class HeuristicAIplayer : Player
    {
        public enum Difficulty
        {
            VeryEasy, Easy, Medium, Hard, VeryHard
        }
        /// <summary>
        /// Parallel queues: the n-th type in entitiesToBuild is built at the n-th position in
        /// positionsToBuild, so every enqueue and dequeue touches both.
        /// </summary>
        protected Queue<int> entitiesToBuild;
        protected Queue<Vector3> positionsToBuild;

        /// <summary>
        /// Seconds left before the next queued build; it is refilled with a random value in
        /// [minReactionTime, maxReactionTime).
        /// </summary>
        private float timeUntilReaction;

        /// <summary>
        /// Ring of scored candidates; currentIndex advances before each write and is never reset,
        /// so writing wraps continuously around the 4000 slots.
        /// </summary>
        private Choice[] choices;
        private const int NUM_CHOICES_TO_CONSIDER = 4000;
        private Choice bestChoice;
        /// <summary>
        /// Samples written since the last commit, capped at NUM_CHOICES_TO_CONSIDER; a build is
        /// committed only once it reaches the cap, so every slot then holds a sample from the
        /// current round.
        /// </summary>
        private int numChoices;

        private int currentIndex;

        /// <summary>
        /// Scales the 120-unit radius within which an enemy defender vetoes a site: 1.15 gives 138
        /// units and 1.05 gives 126.
        /// </summary>
        private float defenderPrecision = 1.15f;
        /// <summary>
        /// At 60 frames per second, round(2400 / 60) gives 40 samples per frame, so filling 4000
        /// slots takes 100 frames; the cap of 200 only bites on frames longer than about 0.083 s.
        /// </summary>
        private const int MAX_DECISIONS_PER_FRAME = 200;
        private const int DECISIONS_PER_SECOND = 2400;

        private float minReactionTime;
        private float maxReactionTime;

        private Difficulty difficulty;

        /// <summary>
        /// Energy nodes stop earning their build bonus in getScore once this many are owned.
        /// </summary>
        private int maxEnergyNodes = 16;
        public static string[] DifficultyNames = new string[] {
            "Very Easy",
            "Easy",
            "Medium",
            "Hard",
            "Very Hard"
        };
        private float turretMultiplier = 1;
        /// <summary>
        /// When set, a site watched by just one of several enemy turrets, within 50 units of it, is
        /// rewarded instead of penalized.
        /// </summary>
        private bool shouldSplitTurrets = true;

        public static Random r = new Random();

        /// <summary>
        /// Indexed by entity type; a true entry makes getScore score that type -100 and blocks
        /// committing it. SetDifficulty replaces the whole array.
        /// </summary>
        public bool[] lockedItems = new bool[Entity.ENTITY_BUILDABLE_MAX]; 
        public bool shouldBuildAggressiveDefenders = true;
        private bool shouldProtectMissileLaunchers = false;
        /// <summary>
        /// Seconds since creation; the spacing check in getScore applies only after 30.
        /// </summary>
        private float timeSinceStart = 0;

        public HeuristicAIplayer(float startingEnergy, LSystemGame parent, Difficulty difficulty, string name, string posessiveName, Color color)
            : base(startingEnergy, parent, name, posessiveName, color)
        {
            this.entitiesToBuild = new Queue<int>();
            this.positionsToBuild = new Queue<Vector3>();
            this.choices = new Choice[NUM_CHOICES_TO_CONSIDER];
            SetDifficulty(difficulty);
            // SetDifficulty must run first, because this draws the initial delay from the reaction
            // range it sets.
            this.timeUntilReaction = this.minReactionTime + (float)r.NextDouble() * (this.maxReactionTime - this.minReactionTime);
        }


        public override void Update(float deltaT)
        {
            base.Update(deltaT);
            // Sampling runs before the build step, so a choice committed this frame can be built
            // in the same frame if the delay has already run out.
            this.makeDecision(deltaT);
            timeSinceStart += deltaT;
            // The delay only counts down while the front item is affordable, so waiting for energy
            // does not use up reaction time.
            if (entitiesToBuild.Count > 0 && canBuildEntity(entitiesToBuild.Peek()))
            {
                this.timeUntilReaction -= deltaT;
                if (this.timeUntilReaction <= 0)
                {
                    buildEntity(entitiesToBuild.Dequeue(), positionsToBuild.Dequeue());
                    // Adding rather than assigning carries any overshoot below zero into the next
                    // delay.
                    this.timeUntilReaction += this.minReactionTime + (float)r.NextDouble() * (this.maxReactionTime - this.minReactionTime);
                }
            }

        }


        public void SetDifficulty(Difficulty difficulty)
        {
            this.difficulty = difficulty;
            // A value that matches no case leaves the previous settings in place.
            switch (difficulty)
            {
                case Difficulty.VeryEasy:
                    minReactionTime = 10f;
                    maxReactionTime = 15f;
                    shouldSplitTurrets = false;
                    // VeryEasy locks the types at indices 3 and 4, Easy locks only index 3, and
                    // the higher levels lock none.
                    lockedItems = new bool[5] { false, false, false, true, true };
                    shouldBuildAggressiveDefenders = false;
                    shouldProtectMissileLaunchers = false;
                    defenderPrecision = 1.15f;
                    energyMultiplier = .9f;
                    maxEnergyNodes = 7;
                    turretMultiplier = 1f;
                    break;
                case Difficulty.Easy:
                    minReactionTime = 5f;
                    maxReactionTime = 7f;
                    shouldSplitTurrets = false;
                    lockedItems = new bool[5] { false, false, false, true, false };
                    shouldBuildAggressiveDefenders = false;
                    shouldProtectMissileLaunchers = false;
                    defenderPrecision = 1.15f;
                    energyMultiplier = 1;
                    maxEnergyNodes = 9;
                    turretMultiplier = 1f;

                    break;
                case Difficulty.Medium:
                    minReactionTime = .5f;
                    maxReactionTime = 1f;
                    lockedItems = new bool[5] { false, false, false, false, false };
                    shouldSplitTurrets = false;
                    shouldBuildAggressiveDefenders = false;
                    shouldProtectMissileLaunchers = false;
                    energyMultiplier = 1;
                    defenderPrecision = 1.15f;
                    maxEnergyNodes = 11;
                    turretMultiplier = 1.1f;
                    break;
                case Difficulty.Hard:
                    minReactionTime = .25f;
                    maxReactionTime = .5f;

                    shouldSplitTurrets = true;
                    lockedItems = new bool[5] { false, false, false, false, false };
                    shouldBuildAggressiveDefenders = true;
                    shouldProtectMissileLaunchers = true;
                    energyMultiplier = 1;
                    defenderPrecision = 1.15f;
                    maxEnergyNodes = 16;
                    turretMultiplier = 1.1f;
                    break;
                case Difficulty.VeryHard:
                    // VeryHard differs from Hard only in the tighter defender veto radius (1.05)
                    // and an energyMultiplier of 1.1.
                    minReactionTime = .25f;
                    maxReactionTime = .5f;
                    shouldSplitTurrets = true;
                    lockedItems = new bool[5] { false, false, false, false, false };
                    shouldBuildAggressiveDefenders = true;
                    shouldProtectMissileLaunchers = true;
                    defenderPrecision = 1.05f;
                    energyMultiplier = 1.1f;
                    maxEnergyNodes = 16;
                    turretMultiplier = 1.1f;
                    break;
            }

        }

        public void makeDecision(float deltaT)
        {
            // Sampling pauses while any build is still queued, so the ring keeps its samples until
            // the queue drains.
            if (entitiesToBuild.Count == 0)
            {
                int choicesPerFrame = Math.Min(MAX_DECISIONS_PER_FRAME, (int)Math.Round(DECISIONS_PER_SECOND * deltaT));

                for (int i = 0; i < choicesPerFrame; i++)
                {

                    Choice choice = new Choice();
                    // Picks a random edge of the shared L-system and a uniform point on it; for
                    // example, a bias of 0.25 gives the point a quarter of the way from edge[1] to
                    // edge[0].
                    Vector3[] edge = LSystemGame.instance.lsystem.edges[r.Next(LSystemGame.instance.lsystem.edges.Count)];
                    float bias = (float)r.NextDouble();
                    
                    choice.pos = edge[0] * bias + edge[1] * (1 - bias);
                    
                    // Any type index from 0 to ENTITY_BUILDABLE_MAX - 1; locked types are scored
                    // -100 by getScore.
                    choice.toBuild = r.Next(Entity.ENTITY_BUILDABLE_MAX);
                    choice.protect = false;
                    // getScore sets score and numToBuild on the returned choice, and may set
                    // protect.
                    choice = this.getScore(choice);

                    this.currentIndex = (this.currentIndex + 1) % NUM_CHOICES_TO_CONSIDER;


                    this.choices[this.currentIndex] = choice;

                    if (this.numChoices < NUM_CHOICES_TO_CONSIDER)
                    {
                        this.numChoices++;
                    }
                }
                // Starting at -100 with a strict comparison skips choices scored -100 or lower,
                // and on ties the earliest slot wins.
                this.bestChoice = new Choice();
                this.bestChoice.score = -100;
                foreach (Choice c in choices)
                {
                    if (c.score > this.bestChoice.score)
                    {
                        this.bestChoice = c;
                    }
                }

                // Cost of the whole batch; for example, a pair of turrets costs twice the turret
                // price.
                float totalCost = Entity.costs[bestChoice.toBuild] * bestChoice.numToBuild;
                if (bestChoice.protect)
                {
                    // Protection adds two defenders to the cost.
                    totalCost += Entity.costs[Entity.DEFENDER] * 2;
                }
                // Commits only when the ring is full, the batch is affordable and the type is
                // unlocked; otherwise sampling resumes next frame and overwrites the oldest
                // samples.
                if (numChoices >= NUM_CHOICES_TO_CONSIDER && this.energy >= totalCost && !this.lockedItems[bestChoice.toBuild])
                {
                    for (int i = 0; i < bestChoice.numToBuild; i++)
                    {
                        this.entitiesToBuild.Enqueue(bestChoice.toBuild);
                        this.positionsToBuild.Enqueue(bestChoice.pos);
                    }
                    if (bestChoice.protect)
                    {
                        this.entitiesToBuild.Enqueue(Entity.DEFENDER);
                        this.positionsToBuild.Enqueue(bestChoice.pos);
                        this.entitiesToBuild.Enqueue(Entity.DEFENDER);
                        this.positionsToBuild.Enqueue(bestChoice.pos);
                    }
                    // Clearing the ring and its count forces a full round of fresh samples before
                    // the next commit.
                    for (int i = 0; i < NUM_CHOICES_TO_CONSIDER; i++)
                    {
                        choices[i] = new Choice();
                    }
                    this.numChoices = 0;
                }

            }


        }

        /// <summary>
        /// Scores one candidate through a chain of terms. Early returns give -100 for locked types
        /// or for sites vetoed by an enemy defender, and -1000 for sites that overlap an entity.
        /// All other terms add together, with the energy node term alone reaching up to 45.
        /// </summary>
        private Choice getScore(Choice testChoice)
        {
            testChoice.score = 0;
            // Default batch of one; the turret case may raise it to two.
            testChoice.numToBuild = 1;

            bool needsDefenders = false;
            if (lockedItems[testChoice.toBuild]) {
                testChoice.score = -100;
                return testChoice;
            }
            // don't get too close to other entities
            if (timeSinceStart >= 30f)
            {
                foreach (Player p in LSystemGame.instance.players)
                {
                    for (int i = 0; i < Entity.ENTITY_BUILDABLE_MAX; i++)
                    {
                        foreach (Entity e in p.entities[i])
                        {
                            Vector3 posDiff = e.Position - testChoice.pos;
                            // Two entities clash when their centers are closer than the sum of
                            // their build radii; the sum is squared so it can be compared with
                            // LengthSquared without a square root.
                            float radiusSqrd = (Entity.BuildRadii[testChoice.toBuild] + Entity.BuildRadii[e.whichEntity]);
                            radiusSqrd *= radiusSqrd;
                            if (posDiff.LengthSquared() <= radiusSqrd)
                            {

                                testChoice.score = -1000;
                                return testChoice;
                            }
                        }
                    }
                }
            }
            switch (testChoice.toBuild)
            {
                case Entity.ENERGY_NODE:
                    if (entities[Entity.ENERGY_NODE].Count < maxEnergyNodes)
                    {
                        // With 0, 1, 2, 3 or 5 nodes owned the score is 15, 30, 45, 30 and 22.5,
                        // so the bonus peaks at the third node and then falls off.
                        testChoice.score = (entities[Entity.ENERGY_NODE].Count + 1) / (float)Math.Max(1, entities[Entity.ENERGY_NODE].Count - 1) * 15.0f;
                    }
                    else
                    {
                        // Past the cap only a small penalty applies, which later terms can
                        // outweigh.
                        testChoice.score -= 1;
                    }
                    break;
                case Entity.TURRET:
                    {
                        testChoice.numToBuild = 2;

                        Entity closest = null;
                        float closestDist = 100000000f;
                        // Finds the nearest entity in the inherited turretTargets lists; comparing
                        // squared distances is enough to find the minimum.
                        foreach (List<Entity> lst in this.turretTargets)
                        {
                            foreach (Entity te in lst)
                            {
                                float d = Vector3.DistanceSquared(testChoice.pos, te.Position);
                                if (d < closestDist)
                                {
                                    closest = te;
                                    closestDist = d;
                                }
                            }
                        }

                        if (closest != null)
                        {
                            if (closest.whichEntity == Entity.MISSILE_TURRET)
                            {
                                testChoice.score += 5;
                            }

                            // Weighs how often the nearest target was protected against how often
                            // it was targeted. For example, protected 0 and targeted 0 gives 0 <
                            // 1, so +1.9 with two turrets. Protected 1 and targeted 3 gives 3 < 4,
                            // so +1.9 with one turret. Protected 1 and targeted 1 fails both tests
                            // and gets only +0.4.
                            if (((StrongEntity)closest).numTimesProtected * 3 < ((StrongEntity)closest).numTimesTargeted + 1)
                            {
                                testChoice.score += 1.9f * turretMultiplier;
                                if (((StrongEntity)closest).numTimesTargeted > 0)
                                {
                                    testChoice.numToBuild = 1;
                                }
                                else
                                {
                                    testChoice.numToBuild = 2;
                                }
                            }
                            else if (((StrongEntity)closest).numTimesProtected * 3 < ((StrongEntity)closest).numTimesTargeted + 2)
                            {
                                testChoice.score += 1.9f * turretMultiplier;
                                testChoice.numToBuild = 2;
                            }
                            else
                            {
                                testChoice.score += .4f * turretMultiplier;
                            }

                            if (((StrongEntity)closest).numTimesProtected < 2)
                            {
                                testChoice.score += .25f *turretMultiplier;
                            }

                            // sqrt(closestDist)/50 is capped at 1, so a target 50 units or farther
                            // gives 0.25 and one at 25 units gives 0.5.
                            testChoice.score += .25f / Math.Min(1, (float)Math.Sqrt(closestDist)/50);
                        }

                        break;
                    }
                default:
                    break;
            }

            // Except for black holes, sites within reach of enemy turrets are penalized.
            if (testChoice.toBuild != Entity.BLACK_HOLE)
            {
                foreach (Player p in LSystemGame.instance.players)
                {
                    if (p == this) { continue; }
                    int numClose = 0;
                    float closestDist = 100000000f;
                    foreach (Entity e in p.entities[Entity.TURRET])
                    {
                        float dist = Vector3.DistanceSquared(testChoice.pos, e.Position);

                        float max = 37.5f * 30;

                        // An enemy turret counts when the site is nearer than that turret's
                        // closestTargetDist and within 1125 units (37.5 * 30), with the range
                        // compared as a square.
                        if (dist < ((Turret)e).closestTargetDist && dist < max * max)
                        {
                            numClose += 1;
                            if (dist < closestDist)
                            {
                                closestDist = dist;
                            }
                        }
                    }
                    if (numClose >= 1)
                    {
                        // A lone close turret among several, within 50 units (2500 squared), earns
                        // +1 when shouldSplitTurrets is on; any other exposure costs 1.5 and marks
                        // the site as needing defenders.
                        if (numClose == 1 && p.entities[Entity.TURRET].Count > 1 && shouldSplitTurrets && closestDist < 2500)
                        {
                            testChoice.score += 1.0f;
                        }
                        else
                        {
                            testChoice.score -= 1.5f;
                            needsDefenders = true;
                        }
                    }
                    // Each close turret beyond the first costs another 1.5, so three close turrets
                    // total -1.5 - 3.0 = -4.5.
                    if (numClose >= 2)
                    {
                        testChoice.score-=1.5f*(numClose-1);
                        needsDefenders = true;
                    }

                }
            }
            else
            {
                // Black holes are scored by their surroundings: own entities within the safe range
                // raise the count, and each enemy entity there costs 0.3.
                int numClose = 0;
                int numCloseEnemyShield = 0;
                foreach (Player p in LSystemGame.instance.players)
                {
                    for (int i = 0; i < Entity.ENTITY_BUILDABLE_MAX; i++)
                    {
                        if (i != Entity.BLACK_HOLE)
                        {
                            foreach (Entity e in p.entities[i])
                            {
                                float dist = Vector3.DistanceSquared(testChoice.pos, e.Position);
                                // A black hole's safe range is the reach used when counting entities
                                // near a shield site.
                                if (dist < BlackHole.BLACK_HOLE_SAFE_RANGE_SQUARED)
                                {
                                    if (p == this)
                                    {
                                        // An own entity targeted more than once and protected less
                                        // than half as often marks the site as worth covering.
                                        if (((StrongEntity)e).numTimesProtected * 2 < ((StrongEntity)e).numTimesTargeted && ((StrongEntity)e).numTimesTargeted > 1)
                                        {
                                            numCloseEnemyShield = 1;
                                        }
                                        numClose++;
                                        if (e.whichEntity == Entity.MISSILE_TURRET && ((StrongEntity)e).numTimesProtected * 3 < ((StrongEntity)e).numTimesTargeted)
                                        {
                                            numCloseEnemyShield = 1;
                                            // A missile turret protected less than a third as
                                            // often as it was targeted adds 1000 to the count,
                                            // which is worth 1100 in score below.
                                            numClose += 1000;
                                        }
                                    }
                                    else
                                    {
                                        testChoice.score -= .3f;
                                    }
                                }
                            }
                        }
                    }
                }
                if(numCloseEnemyShield == 1 ){
                    testChoice.score += numClose * 1.1f;
                }else{
                    // Without a marked entity nearby, a black hole site takes a flat -10.
                    testChoice.score -= 10f;
                }
            }

            // Nearest own built defender and nearest enemy one, both as squared distances.
            int numDefendersClose = 0;
            // Starting at float.MaxValue lets every comparison below pass when a side has no
            // defender.
            float closestAttack = float.MaxValue;
            float closestAttackEnemy = float.MaxValue;
            foreach (Player p in LSystemGame.instance.players)
            {
                foreach (Entity e in p.entities[Entity.DEFENDER])
                {
                    float dist = Vector3.DistanceSquared(testChoice.pos, e.Position);
                    if (p == this)
                    {
                        // Only finished own defenders count here, while enemy defenders count
                        // whether built or not.
                        if (((StrongEntity)e).isBuilt && dist < closestAttack)
                        {
                            closestAttack = dist;
                        }
                    }
                    else
                    {
                        if (dist < closestAttackEnemy)
                        {
                            closestAttackEnemy = dist;
                        }
                    }
                }
            }

            foreach (Player p in LSystemGame.instance.players)
            {
                foreach (Entity e in p.entities[Entity.DEFENDER])
                {
                    float dist = Vector3.DistanceSquared(testChoice.pos, e.Position);
                    if (p == this)
                    {
                        // Own defenders within 120 units and nearer than every enemy defender
                        // count as cover. Only the first two add score, and never for turret or
                        // defender builds, so a missile turret with two covering defenders gains
                        // 2.0.
                        if (dist < 120 * 120 && dist < closestAttackEnemy)
                        {
                            numDefendersClose++;
                            if (numDefendersClose <= 2 && testChoice.toBuild!=Entity.TURRET && testChoice.toBuild!=Entity.DEFENDER)
                            {                                
                                testChoice.score += .5f;
                                if (testChoice.toBuild == Entity.MISSILE_TURRET)
                                {
                                    testChoice.score += .5f;
                                }
                            }
                        }
                    }
                    else
                    {
                        // The site is rejected when an enemy defender lies within 120 times
                        // the precision and nearer than any of ours.
                        if (dist < 120*defenderPrecision * (120 * defenderPrecision) && dist < closestAttack)
                        {
                            testChoice.score = -100;
                            return testChoice;
                        }
                    }
                }
            }
            if (testChoice.toBuild == Entity.MISSILE_TURRET)
            {
                // The first missile turret gains 0.3 for each defender target within 100 units of
                // the turret target nearest the site.
                if (entities[Entity.MISSILE_TURRET].Count == 0)
                {
                    Entity closest = null;
                    float closestDist = 100000000f;
                    foreach (List<Entity> lst in this.turretTargets)
                    {
                        foreach (Entity te in lst)
                        {
                            float d = Vector3.DistanceSquared(testChoice.pos, te.Position);
                            if (d < closestDist)
                            {
                                closest = te;
                                closestDist = d;
                            }
                        }
                    }

                    foreach (List<Entity> lst in this.defenderTargets)
                    {
                        foreach (Entity de in lst)
                        {
                            if (closest != null && Vector3.DistanceSquared(closest.Position, de.Position) < 100 * 100)
                            {
                                testChoice.score += .3f;
                            }
                        }
                    }
                }
                // With fewer than three own defenders nearby, a missile launcher build also queues
                // two protectors.
                if (numDefendersClose < 3 && shouldProtectMissileLaunchers)
                {
                    testChoice.protect = true;
                }
            }

            if (testChoice.toBuild == Entity.DEFENDER)
            {
                bool closeToDefender = false;
                // Accumulates 0.75 for each own energy node and 0.5 for each other own
                // non-defender entity within 120 units.
                float closestOtherEntity = 0;
                foreach (Player p in LSystemGame.instance.players)
                {
                    for (int i = 0; i < Entity.ENTITY_BUILDABLE_MAX; i++)
                    {
                        foreach (Entity e in p.entities[i])
                        {
                            if (p == this)
                            {
                                float dist = Vector3.DistanceSquared(testChoice.pos, e.Position);

                                if (dist < 120 * 120)
                                {
                                    if (i == Entity.DEFENDER)
                                    {
                                        closeToDefender = true;
                                    }
                                    else if(i==Entity.ENERGY_NODE)
                                    {
                                        closestOtherEntity += .75f;
                                    }
                                    else
                                    {
                                        closestOtherEntity += .5f;
                                    }
                                }
                            }
                            else
                            {
                                // An enemy entity not yet targeted by defenders, within 120 units
                                // and nearer than its closestFriendlyDefender, rewards an
                                // aggressive defender with +1.5, or +0.25 when the site is already
                                // within enemy turret reach.
                                if (shouldBuildAggressiveDefenders && ((StrongEntity)e).numTimesTargetedByDefenders <= 0)
                                {
                                    float dist = Vector3.DistanceSquared(testChoice.pos, e.Position);
                                    if (dist < 120 * 120 && dist < ((StrongEntity)e).closestFriendlyDefender)
                                    {
                                        if (needsDefenders)
                                        {
                                            testChoice.score += .25f;
                                        }
                                        else
                                        {
                                            testChoice.score += 1.5f;
                                        }
                                    }

                                }
                            }
                        }
                    }
                }

                // Credit for nearby own entities applies only when no own defender is within
                // 120 units.
                if (!closeToDefender)
                {
                    testChoice.score += closestOtherEntity;
                }
            }

            // Subtracts cost relative to income as cost * count / (50 * nodes), with nodes clamped
            // to 1..12; for example, a cost of 100 built twice with 4 nodes gives 200 / 200 = 1.
            testChoice.score -= Entity.costs[testChoice.toBuild] * testChoice.numToBuild / (50f*Math.Max(1, Math.Min(12, entities[Entity.ENERGY_NODE].Count)));

            return testChoice;
        }

    }
}
