/*
 * An objective event that watches player 1's list of one entity type. The event completes in one
 * of three cases: a specific target disappears from near its position, the list shrinks to at most
 * num, or num entities have been destroyed since Init. In victory mode it instead hands that
 * entity type to the player as the defeat condition and completes at once.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace LSystemSpace
{
    public class KillObjective:GameEvent
    {
        int whichEntity;
        bool givesVictory;
        int lastCount;
        int num;
        int numKilled;
        bool remaining;

        bool killSpecificTarget;
        Vector3 targetPos;

        /// <summary>
        /// Specific-target form: num, remaining and givesVictory keep their defaults.
        /// </summary>
        public KillObjective(int whichEntity, Vector3 targetPos)
        {
            this.killSpecificTarget = true;
            this.targetPos = targetPos;
            this.whichEntity = whichEntity;
        }

        /// <summary>
        /// remaining = true completes when at most num entities are left. remaining = false
        /// completes once num of them have been destroyed since Init.
        /// </summary>
        public KillObjective(int whichEntity, int num, bool remaining, bool givesVictory)
        {
            this.whichEntity = whichEntity;
            this.givesVictory = givesVictory;
            this.num = num;
            this.remaining = remaining;
        }

        public override void Init()
        {
            base.Init();

            numKilled = 0;
            // A baseline is taken at Init, so losses before the objective starts are not counted.
            lastCount = LSystemGame.instance.players[1].entities[whichEntity].Count;

            // The victory variant completes immediately, and its Update then only calls the base.
            if (givesVictory)
            {
                LSystemGame.instance.players[1].whichEntityGivesDefeat = whichEntity;
                Complete();
            }
        }

        public override void Update(float deltaT)
        {
            if (!givesVictory)
            {
                if (!killSpecificTarget)
                {
                    int currentCount = LSystemGame.instance.players[1].entities[whichEntity].Count;

                    // Only drops are counted. Rebuilds raise lastCount without adding kills. For
                    // example, 5→3 adds 2, 3→4 adds 0, and 4→2 adds 2, for 4 killed.
                    if (currentCount < lastCount)
                    {
                        numKilled += (lastCount - currentCount);
                    }

                    // In remaining mode the count may jump past num in one step.
                    if ((remaining && currentCount <= num) || (!remaining && numKilled >= num))
                    {
                        Complete();
                    }

                    lastCount = currentCount;
                }
                else
                {
                    bool targetFound = false;

                    foreach (Entity e in LSystemGame.instance.players[1].entities[whichEntity])
                    {
                        // Positions are matched within one unit (squared distance below 1).
                        if (Vector3.DistanceSquared(e.Position, targetPos) < 1)
                        {
                            targetFound = true;
                        }
                    }

                    
                    // If no entity of this type lies within one unit of targetPos, the target
                    // counts as destroyed. An empty list completes at once.
                    if (!targetFound)
                    {
                        Complete();
                    }
                }
            }

            base.Update(deltaT);
        }
    }
}
