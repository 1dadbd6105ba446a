/*
 * Tints the L-system nodes near a Defender with its owner's colour. The tint grows over
 * ACTIVATION_TIME and, once the defender is destroyed, shrinks over DEACTIVATION_TIME. The
 * constructor caches the owner's player index and the kd-tree nodes within BASE_RANGE +
 * FADE_RANGE. State runs Activating, then Idle, then Deactivating, and the changer is destroyed at
 * zero power. UpdateLevelColor is called only while power is changing, or from SkipAnimation. For
 * each cached node it weighs every LocalizedColorChanger in the effects list, so the areas of
 * different players blend by distance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LSystemSpace
{
    public class LocalizedColorChanger : Entity
    {
        public const float BASE_RANGE = 120f;
        public const float FADE_RANGE = 10f;
        public const float HIGHLIGHT_FADE_RANGE = 80f;
        
        public const float ACTIVATION_TIME = 0.3f;
        public const float DEACTIVATION_TIME = 1f;
        
        private enum State { Activating, Idle, Deactivating }
        
        private Defender defender;
        private float currentPower;
        /// <summary>
        /// This stays 0 if the owner is not found in the player list.
        /// </summary>
        private int playerIndex;
        private State state;

        private List<LSystemNode> nearbyNodes;
        
        public LocalizedColorChanger(Defender defender)
            :base(new VertexPoint(defender.Position, Color.White, 0), null)
        {
            this.defender = defender;

            for (int i = 0; i < LSystemGame.instance.players.Count; i++)
            {
                if (LSystemGame.instance.players[i] == defender.owner)
                {
                    playerIndex = i;
                }
            }

            // Nodes are gathered once, within 130 units of the changer, so nodes added later are
            // never recoloured by this changer.
            nearbyNodes = LSystemGame.instance.lsystem.kdTree.GetNodesWithinRange(Position, BASE_RANGE + FADE_RANGE);

            whichEntity = EFFECT;
        }

        public override void Update(float deltaT)
        {
            base.Update(deltaT);
            switch (state)
            {
                case State.Activating:
                    currentPower += deltaT / ACTIVATION_TIME;
                    // Power overshoots 1 up to 1 + 80/130 (about 1.615, near 0.48 s) so the white
                    // band at the growing edge sweeps outward. It then resets to 1 and goes Idle.
                    // The UpdateLevelColor call below already sees Idle, so it applies no
                    // highlight.
                    if (currentPower >= 1 + HIGHLIGHT_FADE_RANGE / (BASE_RANGE + FADE_RANGE))
                    {
                        currentPower = 1f;
                        state = State.Idle;
                    }
                    UpdateLevelColor();
                    break;
                case State.Idle:
                    // Idle makes no colour update, so the nodes keep their last colours until the
                    // defender is destroyed.
                    if (defender.destroyed)
                    {
                        state = State.Deactivating;
                    }
                    break;
                case State.Deactivating:
                    currentPower -= deltaT / DEACTIVATION_TIME;
                    if (currentPower <= 0)
                    {
                        currentPower = 0f;
                        // The call below still runs at power 0, which adds the full 130 units to
                        // this changer's effective distance and fades its colour out completely.
                        destroyed = true;
                    }
                    UpdateLevelColor();
                    break;
            }
        }

        /// <summary>
        /// Jumps straight to full power and applies the colours once, with no highlight because the
        /// state is already Idle.
        /// </summary>
        public void SkipAnimation()
        {
            currentPower = 1;
            state = State.Idle;
            UpdateLevelColor();
        }

        public void UpdateLevelColor()
        {
            foreach (LSystemNode node in nearbyNodes)
            {
                int nPlayers = LSystemGame.instance.players.Count;
                float[] minDistToPlayerColorChanger = new float[nPlayers];
                LocalizedColorChanger[] closestPlayerColorChanger = new LocalizedColorChanger[nPlayers];
                Color[] playerColors = new Color[nPlayers];
                for (int i = 0; i < nPlayers; i++)
                {
                    minDistToPlayerColorChanger[i] = float.MaxValue;
                    closestPlayerColorChanger[i] = null;
                    playerColors[i] = LSystemGame.instance.players[i].color;
                }
                // With colour-blind mode on and more than two players, player 2 is shown in player
                // 1's colour.
                if (Settings.Instance.COLOUR_BLIND_MODE && nPlayers > 2)
                {
                    playerColors[2] = playerColors[1];
                }

                foreach (Entity entity in LSystemGame.instance.effects)
                {
                    LocalizedColorChanger lcc = entity as LocalizedColorChanger;
                    if (lcc != null)
                    {
                        float dist = Vector3.Distance(node.Position, lcc.Position);
                        // Partial power pushes a changer away. At power 0.5, a node 20 units away
                        // counts as 20 + 0.5*130 = 85. Power above 1 is clamped, so it gives no
                        // bonus.
                        dist += (1 - Math.Min(1, lcc.currentPower)) * (BASE_RANGE + FADE_RANGE);
                        // Each player keeps only their nearest changer by effective distance. On a
                        // tie the first one found is kept.
                        if (dist < minDistToPlayerColorChanger[lcc.playerIndex])
                        {
                            minDistToPlayerColorChanger[lcc.playerIndex] = dist;
                            closestPlayerColorChanger[lcc.playerIndex] = lcc;
                        }
                    }
                }

                for (int i = 0; i < nPlayers; i++)
                {
                    if (closestPlayerColorChanger[i] != null && closestPlayerColorChanger[i].state == State.Activating)
                    {
                        float distFromColorChanger = Vector3.Distance(node.Position, closestPlayerColorChanger[i].Position);
                        float colorChangerRange = closestPlayerColorChanger[i].currentPower * BASE_RANGE;
                        // The highlight rises from 0 at range-80 to 1 at range. At power 1 (range
                        // 120), a node 40 units away gets t = 0, one at 80 gets 0.5 and one at 120
                        // or more is fully white.
                        float t = Math.Max(0, Math.Min(1, (distFromColorChanger - (colorChangerRange - HIGHLIGHT_FADE_RANGE)) / HIGHLIGHT_FADE_RANGE));
                        playerColors[i] = Color.Lerp(playerColors[i], Color.White, t);
                    }
                    // Full colour at an effective distance of 120 or less and transparent black at
                    // 130 or more; 125 gives 0.5. A player with no changer keeps float.MaxValue
                    // and gets 0.
                    float colorAnimT = Math.Max(0, Math.Min(1, (BASE_RANGE + FADE_RANGE - minDistToPlayerColorChanger[i]) / FADE_RANGE));
                    playerColors[i] = Color.Lerp(new Color(0, 0, 0, 0), playerColors[i], colorAnimT);
                }

                Color newColor = playerColors[0];
                for (int i = 0; i < nPlayers - 1; i++)
                {
                    // Blends player i+1 against the colour built so far, using the smallest
                    // distance among players 0..i. At equal distances t is 0.5, an even mix. If
                    // player i+1 is 5 units nearer, t is 0 and its colour wins.
                    float t = Math.Max(0, Math.Min(1, (minDistToPlayerColorChanger[i + 1] - minDistToPlayerColorChanger.Take(i + 1).Min()) / FADE_RANGE + 0.5f));
                    newColor = Color.Lerp(playerColors[i + 1], newColor, t);
                }

                LSystemGame.instance.lsystem.UpdateEffectColor(node, newColor);
            }
        }
    }
}
