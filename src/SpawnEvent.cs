/*
 * A GameEvent that places a list of entities for players, either all at once or during a camera
 * cutscene. Before each buildEntity call, the entity's cost is added to the owning player's
 * energy. In cutscene mode, Init builds a linked chain of CameraTransitions with a move and a hold
 * for each group of nearby positions, then a return to the avatar, optionally by way of a map
 * overview. Update spawns one group every TRANSITION_TIME + WAIT_TIME seconds, starting after
 * TRANSITION_TIME, so each group appears as the camera arrives. The event completes when the
 * camera has no transition left.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LSystemSpace
{
    public class SpawnEvent : GameEvent
    {
        private const float MAX_GROUP_TRANSITION_DISTANCE = 10f;
        private const float TRANSITION_TIME = 3f;
        /// <summary>
        /// 3.5 s hold. One move plus one hold is 6.5 s, the same as the spawn interval in Update.
        /// </summary>
        private const float WAIT_TIME = TRANSITION_TIME + 0.5f;

        private List<SpawnPosition> spawnPositions;
        private int currentSpawnIndex;
        private bool doCameraTransition;
        private bool zoomToMapAfter;
        private float timeUntilSpawn;
        private bool startWithCameraSpin;

        public SpawnEvent(List<SpawnPosition> spawnPositions, bool doCameraTransition, bool zoomToMapAfter, bool startWithCameraSpin)
        {
            this.spawnPositions = spawnPositions;
            this.doCameraTransition = doCameraTransition;
            this.zoomToMapAfter = zoomToMapAfter;
            this.startWithCameraSpin = startWithCameraSpin;
        }

        public override void Init()
        {
            base.Init();

            currentSpawnIndex = 0;
            // The first spawn waits the length of the first camera move.
            timeUntilSpawn = TRANSITION_TIME;

            if (!doCameraTransition)
            {
                foreach (SpawnPosition s in spawnPositions)
                {
                    LSystemGame.instance.players[s.playerIndex].energy += Entity.costs[s.whichEntity];
                    LSystemGame.instance.players[s.playerIndex].buildEntity(s.whichEntity, s.position);
                }

                // Without a cutscene, every entity is built and the event completes during Init.
                Complete();
            }
            else
            {
                LSystemGame.instance.uiMode = LSystemGame.UIMode.Cutscene;

                CameraTransition firstTransition = null;
                CameraTransition lastTransition = null;

                Vector3 lastPos = Vector3.Zero;

                foreach (SpawnPosition spawnPosition in spawnPositions)
                {
                    // A position closer than 10 units to the first position of the current group
                    // joins that group and gets no camera move of its own. lastPos is updated only
                    // for group leaders, which matches the grouping rule in Update.
                    if (lastTransition != null && (spawnPosition.position - lastPos).Length() < MAX_GROUP_TRANSITION_DISTANCE)
                    {
                        // skip
                        continue;
                    }

                    // The fourth argument is 0 only for the first move when startWithCameraSpin is
                    // false; every other move and hold passes 0.5.
                    CameraTransition transition = new CameraTransition(
                        spawnPosition.position,
                        null,
                        7.5f,
                        (firstTransition == null && !startWithCameraSpin) ? 0 : 0.5f,
                        0.5f,
                        false,
                        TRANSITION_TIME,
                        1f,
                        1f,
                        CameraTransition.Curve.SuperEaseInSuperOut,
                        CameraTransition.Curve.Standard);

                    CameraTransition wait = new CameraTransition(
                        spawnPosition.position,
                        null,
                        7.5f,
                        0.5f,
                        0.5f,
                        false,
                        WAIT_TIME,
                        1f,
                        1f,
                        CameraTransition.Curve.Standard,
                        CameraTransition.Curve.Standard);
                    // Each group links as move then hold; the next group's move is attached after
                    // this hold.
                    transition.next = wait;
                    if (firstTransition == null)
                    {
                        firstTransition = transition;
                        // In the spawn chain, allowLowPass is set only on the first move.
                        transition.allowLowPass = true;
                    }
                    else
                    {
                        if (lastTransition != null)
                        {
                            lastTransition.next = transition;
                        }
                    }
                    lastTransition = wait;

                    lastPos = spawnPosition.position;
                }

                // With no spawn positions this stays null, the camera gets a null transition and
                // Update completes the event on its first call.
                if (lastTransition != null)
                {
                    if (zoomToMapAfter)
                    {
                        // Three steps nested through the last constructor argument: a move out to
                        // centerOfMass, a 1.5 s hold there, then a return to follow the avatar at
                        // the camera's target distance.
                        lastTransition.next = new CameraTransition(
                            LSystemGame.instance.centerOfMass,
                            null,
                            0f,
                            0.5f,
                            0.075f,
                            true,
                            TRANSITION_TIME,
                            1f,
                            1f,
                            CameraTransition.Curve.SuperEaseInOut,
                            CameraTransition.Curve.Standard,
                            false,
                            null,
                            false,
                            false,
                            new CameraTransition(
                                LSystemGame.instance.centerOfMass,
                                null,
                                0f,
                                0.075f,
                                0.075f,
                                true,
                                1.5f,
                                1f,
                                1f,
                                CameraTransition.Curve.Standard,
                                CameraTransition.Curve.Standard,
                                false,
                                null,
                                false,
                                false,
                                new CameraTransition(
                                    Vector3.Zero,
                                    LSystemGame.instance.avatar,
                                    LSystemGame.instance.camera.GetTargetDistance(),
                                    0.075f,
                                    0f,
                                    false,
                                    TRANSITION_TIME,
                                    1f,
                                    1f,
                                    CameraTransition.Curve.SuperEaseInSuperOut,
                                    CameraTransition.Curve.Standard,
                                    false,
                                    null,
                                    false,
                                    false,
                                    null)));
                        // All three tail steps allow low pass.
                        lastTransition.next.allowLowPass = true;
                        lastTransition.next.next.allowLowPass = true;
                        lastTransition.next.next.next.allowLowPass = true;
                    }
                    else
                    {
                        lastTransition.next = new CameraTransition(
                            Vector3.Zero,
                            LSystemGame.instance.avatar,
                            LSystemGame.instance.camera.GetTargetDistance(),
                            0.5f,
                            0,
                            false,
                            TRANSITION_TIME,
                            1f,
                            1f,
                            CameraTransition.Curve.SuperEaseInSuperOut,
                            CameraTransition.Curve.Standard);
                    }
                }
                // The camera plays the chain from this first move.
                LSystemGame.instance.camera.transition = firstTransition;
            }
        }

        public override void Update(float deltaT)
        {
            if (doCameraTransition)
            {
                timeUntilSpawn -= deltaT;
                if (timeUntilSpawn <= 0)
                {
                    // After every group has spawned, the timer keeps cycling but nothing more is
                    // built.
                    if (currentSpawnIndex < spawnPositions.Count)
                    {
                        SpawnAtIndex(currentSpawnIndex);
                        Vector3 pos = spawnPositions[currentSpawnIndex].position;
                        currentSpawnIndex++;
                        // Uses the same grouping as Init: positions within 10 units of the group's
                        // first position spawn together. Timing example: the first group appears
                        // at 3 s and the second at 9.5 s, which is 3 + 3.5 + 3, when the second
                        // move ends.
                        while (currentSpawnIndex < spawnPositions.Count && (pos - spawnPositions[currentSpawnIndex].position).Length() < MAX_GROUP_TRANSITION_DISTANCE)
                        {
                            SpawnAtIndex(currentSpawnIndex);
                            currentSpawnIndex++;
                        }
                    }
                    // Adding to the timer instead of setting it carries over any overshoot, so
                    // spawn times do not drift from the camera chain.
                    timeUntilSpawn += TRANSITION_TIME + WAIT_TIME;
                }
                if (LSystemGame.instance.camera.transition == null)
                {
                    Complete();
                }
            }
            base.Update(deltaT);
        }
        
        private void SpawnAtIndex(int index)
        {
            if (index < spawnPositions.Count)
            {
                SpawnPosition spawnPosition = spawnPositions[index];
                LSystemGame.instance.players[spawnPosition.playerIndex].energy += Entity.costs[spawnPosition.whichEntity];
                LSystemGame.instance.players[spawnPosition.playerIndex].buildEntity(spawnPosition.whichEntity, spawnPosition.position);
            }
        }
    }
}
