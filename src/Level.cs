/*
 * Holds one level's settings and runs its scripted GameEvents one at a time in list order. Init
 * resets to the first event and locks all five radial-menu entries when the level has events, or
 * unlocks them all when it has none. Update advances the current event and calls NextEvent once
 * that event reports complete. Pressing P prints the seed and ready-to-paste SpawnPosition lines
 * for the avatar and the present entities. CampaignLevels gives the campaign's six levels in play
 * order.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace LSystemSpace
{
    public class Level
    {
        public int seed;
        public List<GameEvent> eventList;
        /// <summary>
        /// Index into eventList; currentEvent always holds eventList[eventIndex] once Init has run
        /// on a non-empty list.
        /// </summary>
        private int eventIndex;
        public GameEvent currentEvent;
        public List<SpawnPosition> spawnPositions;
        public bool isSkirmish;
        public bool standardSpawns;
        public string name;
        
        public int skybox;
        public float colorShift;
        public string song;
        public int number;

        public float cameraAdjustment;

        public int numTips;
        
        public Level(int id, string levelName, int seed, bool isSkirmish, bool standardSpawns, HeuristicAIplayer.Difficulty aiDifficulty, List<SpawnPosition> levelData, List<GameEvent> events, int skybox, float colorShift, string songName, int numTips, float cameraAdjustment = 0)
        {
            this.number = id;
            this.name = levelName;
            this.isSkirmish = isSkirmish;
            this.standardSpawns = standardSpawns;
            this.spawnPositions = levelData;
            this.seed = seed;
            this.eventList = events;
            this.skybox = skybox;
            this.colorShift = colorShift;
            this.song = songName;
            this.numTips = numTips;
            this.cameraAdjustment = cameraAdjustment;
        }

        public static List<Level> CampaignLevels = new List<Level>() { Levels.level1, Levels.level2, Levels.level3, Levels.level4, Levels.level5, Levels.level6 };

        public void Init()
        {
            eventIndex = 0;
            // A null or empty event list leaves currentEvent unset, so Update never runs any event
            // for this level.
            if (eventList != null && eventList.Count > 0)
            {
                currentEvent = eventList[eventIndex];
                currentEvent.Init();
                RadialMenu.Instance.locked = new bool[] { true, true, true, true, true};
            }
            else
            {
                RadialMenu.Instance.locked = new bool[] { false, false, false, false, false};
            }
        }

        public void NextEvent()
        {
            // On the last event nothing changes, so that event stays current and Update keeps
            // updating it and calling NextEvent on each frame.
            if (eventIndex < eventList.Count - 1)
            {
                eventIndex++;
                currentEvent = eventList[eventIndex];
                currentEvent.Init();
            }
        }

        public void Update(float deltaT)
        {
            // Comparing with last frame's keyboard state makes one press print exactly once.
            if (LSystemGame.instance.keyboardState.IsKeyDown(Keys.P) && !LSystemGame.instance.lastKeyboardState.IsKeyDown(Keys.P))
            {
                Console.WriteLine("Seed: " + seed);
                if (LSystemGame.instance.avatar != null)
                {
                    Console.WriteLine("new SpawnPosition(0, Entity.AVATAR, new Vector3(" + LSystemGame.instance.avatar.Position.X + "f, " + LSystemGame.instance.avatar.Position.Y + "f, " + LSystemGame.instance.avatar.Position.Z + "f), true),");
                }
                foreach (List<Entity> entityList in LSystemGame.instance.entities)
                {
                    foreach (Entity e in entityList)
                    {
                        // Only entity kinds whose constant is below Entity.AVATAR are printed.
                        // Entities owned by the user print as player 0 and every other owner
                        // prints as 1.
                        if (e.whichEntity < Entity.AVATAR)
                        {
                            Console.WriteLine("new SpawnPosition(" + (e.owner == LSystemGame.instance.UserPlayer ? 0 : 1) + ", Entity." + Entity.VariableNames[e.whichEntity] + ", new Vector3(" + e.Position.X + "f, " + e.Position.Y + "f, " + e.Position.Z + "f), true),");
                        }
                    }
                }
            }

            // Scripted events stop advancing once the game is over.
            if (currentEvent != null && !LSystemGame.instance.gameOver)
            {
                currentEvent.Update(deltaT);
                if (currentEvent.complete)
                {
                    NextEvent();
                }
            }
        }
    }
}
