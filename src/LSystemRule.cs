/*
 * Describes one L-system segment (rotation, length, color) and the weighted rule sets that may
 * follow it. generateFollowingRules picks one set at random by weight. The weights are normalized
 * to sum to 1 the first time a pick is made after addRuleSet.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;


namespace LSystemSpace
{
    public class LSystemRule
    {
        private Quaternion rotation;
        private float length;
        private Color color;
        /// <summary>
        /// Parallel to ruleSets: probabilities[i] is the weight of ruleSets[i].
        /// </summary>
        private List<float> probabilities = new List<float>();
        private List<List<LSystemRule>> ruleSets = new List<List<LSystemRule>>();
        private bool scaled = false;

        public LSystemRule()
        {
        }

        public LSystemRule(Quaternion rotation, float length, Color color)
        {
            this.rotation = rotation;
            this.length = length;
            this.color = color;
        }

        public void setRotation(Quaternion rotation)
        {
            this.rotation = rotation;
        }

        public void setLength(float length)
        {
            this.length = length;
        }
        public void setColor(Color color)
        {
            this.color = color; 
        }

        public Quaternion getRotation()
        {
            return this.rotation;
        }
        public float getLength()
        {
            return this.length;
        }

        public Color getColor()
        {
            return this.color;
        }

        public void addRuleSet(List<LSystemRule> ruleSet, float probability)
        {
            ruleSets.Add(ruleSet);
            probabilities.Add(probability);
            // Forces the weights to be normalized again on the next pick, since the new weight is
            // still raw.
            scaled = false;
        }

        public List<LSystemRule> generateFollowingRules(Random r)
        {
            if (!scaled)//scale the probabilities so it adds up to 1.
            {
                float totalProbability = 0f;
                foreach (float f in probabilities)
                {
                    totalProbability += f;
                }

                if (totalProbability != 0f)
                {
                    List<float> scaledProbabilities = new List<float>();

                    foreach (float f in probabilities)
                    {
                        scaledProbabilities.Add(f / totalProbability);
                    }
                    this.probabilities = scaledProbabilities;
                    scaled = true;
                }
                else
                {
                    // A zero total, which includes the case of no rule sets, cannot be normalized,
                    // so it throws with the total as its message.
                    throw new NotSupportedException(totalProbability.ToString());
                }
            }

            float random = (float)r.NextDouble();
            var enumerator = probabilities.GetEnumerator();
            // A List enumerator's Current is 0 before the first MoveNext, so the running total
            // starts at 0 and the index at -1.
            float total = enumerator.Current;
            int index = -1;

            // Walks the cumulative weights until they pass the random value; for example, weights
            // 0.25 and 0.75 with a random value of 0.6 move through index 0 (total 0.25) and then
            // index 1 (total 1.0), so set 1 is chosen.
            while (random >= total && index < ruleSets.Count-1)
            {
                index++;
                enumerator.MoveNext();
                total += enumerator.Current;
            }
            // The loop bound stops the index at the last set even if float rounding leaves the
            // total just below the random value.
            return ruleSets[index%ruleSets.Count];
        }

    }
}
