/*
 * Tracks an objective in which player 0 must build entities of the type given by whichEntity,
 * either at listed positions or anywhere. Init records the entities that already exist, so only
 * new ones count, and places a marker effect at each location. Each Update matches every newly
 * appeared entity to the nearest unfilled location within range, removes that marker, and may
 * start a delayed info message. The event completes when every location is filled, or, with no
 * locations, as soon as any new entity appears.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

namespace LSystemSpace
{
    //player 0's entityIndex must be built at all the specified locations
    public class BuildObjective : GameEvent
    {
        /// <summary>
        /// Compared against squared distances, so a build counts only if its centre is less than 10
        /// units from a location (squared distance under 100).
        /// </summary>
        const float BUILD_DISTANCE = 10f;
        const float INFO_DELAY = 1f; //seconds to wait before displaying the next info

        /// <summary>
        /// Stays the empty list from this initializer when no locations are given, so the location
        /// loops in Init and Update run zero times in build-anywhere mode.
        /// </summary>
        List<Vector3> locations = new List<Vector3>();
        /// <summary>
        /// Index-parallel to locations; a slot is set to null once its location is filled.
        /// </summary>
        List<ObjectiveTarget> targets = new List<ObjectiveTarget>();
        /// <summary>
        /// Holds the locations still to be filled; entries are removed by value as builds match
        /// them.
        /// </summary>
        List<Vector3> unbuiltLocations = new List<Vector3>();
        /// <summary>
        /// Entities already accounted for, seeded in Init with the ones that exist beforehand so
        /// that earlier builds never satisfy the objective.
        /// </summary>
        List<Entity> builtEntities = new List<Entity>();

        int whichEntity;
        bool buildAnywhere;

        List<string> infoStrings;
        int infoStringIndex;

        /// <summary>
        /// Pending wait before the next info string. A new match replaces it, restarting the
        /// one-second wait.
        /// </summary>
        DelayEvent delayEvent;

        //use this constructor if you want to supply info strings to display after each entity is built
        //the number of strings must be one less than the number of locations
        public BuildObjective(int whichEntity, List<Vector3> locations, List<string> infoStrings)
        {
            this.whichEntity = whichEntity;
            if (locations == null)
            {
                buildAnywhere = true;
            }
            else
            {
                this.locations = locations;
            }
            this.infoStrings = infoStrings;
        }

        //use this constructor if you don't want to display any info
        public BuildObjective(int whichEntity, List<Vector3> locations = null)
        {
            this.whichEntity = whichEntity;
            if (locations == null)
            {
                buildAnywhere = true;
            }
            else
            {
                this.locations = locations;
            }
            infoStrings = new List<string>();
        }

        public override void Init()
        {
            base.Init();
            if (locations != null)
            {
                unbuiltLocations = new List<Vector3>(locations);
            }
            targets.Clear();
            // Snapshot, not a reference, so later builds show up as entities missing from this
            // list.
            builtEntities = new List<Entity>(LSystemGame.instance.players[0].entities[whichEntity]);
            ObjectiveTarget target;
            // One marker per location, added to the shared effects list; targets keeps them by the
            // same index for removal.
            foreach (Vector3 loc in locations)
            {
                target = new ObjectiveTarget(loc);
                targets.Add(target);
                LSystemGame.instance.effects.Add(target);
            }
            infoStringIndex = 0;
        }

        public override void Update(float deltaT)
        {
            base.Update(deltaT);

            if (delayEvent != null)
            {
                // This delay is advanced only here; when it finishes, the next string is shown
                // through a one-off InfoEvent.
                delayEvent.Update(deltaT);
                if (delayEvent.complete)
                {
                    delayEvent = null;
                    // The index is in range because a delay is only started while infoStringIndex
                    // < infoStrings.Count.
                    InfoEvent infoEvent = new InfoEvent(infoStrings[infoStringIndex]);
                    infoEvent.Init();
                    infoStringIndex++;
                }
            }

            //find locations for the newly built placeholders
            foreach (Entity curBuilt in LSystemGame.instance.players[0].entities[whichEntity])
            {
                if (!builtEntities.Contains(curBuilt))
                {
                    //find the closest unbuilt location
                    float closestDist = Single.MaxValue;
                    int closest = -1;
                    // Example: locations (0,0,0) and (8,0,0), new entity at (5,0,0): squared
                    // distances 25 and 9, both under 100, so index 1 is chosen.
                    for (int i = 0; i < locations.Count; i++)
                    {
                        Vector3 loc = locations[i];
                        // A location is matched by value, so two identical locations are removed
                        // one per build, the first match each time.
                        if (unbuiltLocations.Contains(loc))
                        {
                            float dist = (curBuilt.Position - loc).LengthSquared();
                            if (dist < BUILD_DISTANCE * BUILD_DISTANCE && dist < closestDist)
                            {
                                closestDist = dist;
                                closest = i;
                            }
                        }
                    }
                    // An entity with no free location in range stays out of builtEntities and is
                    // tested again on every later Update.
                    if (closest != -1)
                    {
                        builtEntities.Add(curBuilt);
                        unbuiltLocations.Remove(locations[closest]);
                        targets[closest].destroyed = true;
                        targets[closest] = null;

                        //display the next info string
                        if (infoStringIndex < infoStrings.Count)
                        {
                            delayEvent = new DelayEvent(INFO_DELAY);
                        }
                    }
                }
            }
            //if any entity has been built anywhere, it counts
            if (buildAnywhere)
            {
                // Each new entity is recorded, and Complete runs once per new entity found in this
                // pass.
                foreach (Entity curBuilt in LSystemGame.instance.players[0].entities[whichEntity])
                {
                    if (!builtEntities.Contains(curBuilt))
                    {
                        builtEntities.Add(curBuilt);
                        Complete();
                    }
                }
            }
            else
            {
                //complete if all the locations are filled
                if (unbuiltLocations.Count == 0)
                {
                    Complete();
                }
            }
        }
    }
}
