/*
 * Runs a computer player that places black holes on its own energy nodes and defenders after they
 * have been targeted repeatedly. Each Update lets the base player update first. It then refills
 * the build queue, but only when the queue is empty. Finally it builds at most one queued item,
 * once the head of the queue is affordable and a randomized reaction delay has run out. Entity
 * types and positions sit in two queues that are always enqueued and dequeued together.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;

namespace LSystemSpace
{
    public class DefensiveAIplayer : Player
    {
        /// <summary>
        /// Shared by every instance, so all AI players draw their reaction delays from one
        /// sequence.
        /// </summary>
        public static Random r = new Random();
        protected Queue<int> entitiesToBuild;
        protected Queue<Vector3> positionsToBuild;
        private float timeUntilReaction;
        private float minReactionTime = 0.5f;
        private float maxReactionTime = 2f;

        public DefensiveAIplayer(
          float startingEnergy,
          LSystemGame parent,
          string name,
          string posessiveName,
          Color color)
          : base(startingEnergy, parent, name, posessiveName, color)
        {
            this.entitiesToBuild = new Queue<int>();
            this.positionsToBuild = new Queue<Vector3>();
            // The first delay is uniform in [0.5, 2) seconds.
            this.timeUntilReaction = this.minReactionTime + (float)DefensiveAIplayer.r.NextDouble() * (this.maxReactionTime - this.minReactionTime);
        }

        public override void Update(float deltaT)
        {
            base.Update(deltaT);
            this.makeDecision(deltaT);
            if (this.entitiesToBuild.Count <= 0 || !this.canBuildEntity(this.entitiesToBuild.Peek()))
                return;
            // The delay only counts down while the head item can be built, so waiting for energy
            // does not use it up.
            this.timeUntilReaction -= deltaT;
            if (this.timeUntilReaction > 0f)
                return;
            this.buildEntity(this.entitiesToBuild.Dequeue(), this.positionsToBuild.Dequeue());
            // Adds rather than resets, so overshoot carries over: with -0.1 left and a new delay
            // of 1.0, the next wait is 0.9 seconds.
            this.timeUntilReaction += this.minReactionTime + (float)DefensiveAIplayer.r.NextDouble() * (this.maxReactionTime - this.minReactionTime);
        }

        public void makeDecision(float deltaT)
        {
            if (this.entitiesToBuild.Count != 0)
                return;
            foreach (StrongEntity entity in this.entities[Entity.ENERGY_NODE])
            {
                // A structure gets a black hole at its position when it has been targeted
                // more than once and more than three times its protection count. With one
                // protection, it needs 4 targetings.
                if (entity.numTimesTargeted > 1 && entity.numTimesTargeted > entity.numTimesProtected * 3)
                {
                    this.entitiesToBuild.Enqueue(Entity.BLACK_HOLE);
                    this.positionsToBuild.Enqueue(entity.Position);
                }
            }
            // Defenders use the same threshold. A structure that still meets it is queued again on
            // the next refill.
            foreach (StrongEntity entity in this.entities[Entity.DEFENDER])
            {
                if (entity.numTimesTargeted > 1 && entity.numTimesTargeted > entity.numTimesProtected * 3)
                {
                    this.entitiesToBuild.Enqueue(Entity.BLACK_HOLE);
                    this.positionsToBuild.Enqueue(entity.Position);
                }
            }
        }
    }
}
