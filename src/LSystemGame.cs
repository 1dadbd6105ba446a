/*
 * Runs an XNA game that builds a procedurally generated world, spawns each player's structures and
 * avatar into it, and steps the simulation, input, sound, camera and screens once per frame.
 * Update smooths the frame time, lets the screens and the renderer advance, reads input, then
 * calls UpdateGameobjects, which in multiplayer splits the frame into fixed 1/60 s steps driven by
 * NetworkManager. Per-type entity lists owned by each Player are gathered by reference into shared
 * lists for updating, removal, targeting and attraction. A level starts with InitializeLevel,
 * which must build geometry, then players, then game objects, then the camera, in that order.
 * DoMenuInitialization rebuilds a menu world in the same order. GameOver ends play once and chains
 * camera transitions, songs and campaign progress.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


using Color = Microsoft.Xna.Framework.Graphics.Color;
using Cursor = System.Windows.Forms.Cursor;
using ButtonState = Microsoft.Xna.Framework.Input.ButtonState;
using Drawing = System.Drawing;
#endregion

namespace LSystemSpace
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>

    public class LSystemGame : Microsoft.Xna.Framework.Game
    {
        // switch between the main menu and build menu
        public enum UIMode
        {
            InGame,
            MainMenu,
            PauseMenu,
            BuildMenu,
            LevelBrowser,
            Cutscene,
            Cinematic
        };

        /// <summary>
        /// Assigned to IsFixedTimeStep in the constructor; with false, XNA calls Update once per
        /// frame with the real elapsed time, and the multiplayer fixed step is done by hand in
        /// UpdateGameobjects.
        /// </summary>
        private const bool FIXED_TIME_STEP = false; //should we lock to 60fps
        private const bool ANTI_ALIASING = false; // antialiasing option.

        /// <summary>
        /// Length of one multiplayer simulation step; each step in UpdateGameobjects removes
        /// exactly this much from fixedTimestepAccumulator and advances entities by it.
        /// </summary>
        public const float SIMULATION_TIMESTEP = 1 / 60.0f;
        /// <summary>
        /// The same 1/60 step, computed as FInt(1) divided by FInt(60).
        /// </summary>
        public static FInt F_INT_SIMULATION_TIMESTEP = FInt.Create(1) / FInt.Create(60);

        /// <summary>
        /// Seed that createGeometry gives to the menu world, so every return to the menu builds the
        /// same background.
        /// </summary>
        private const int MENU_STARTING_SEED = 2124585352;

        /// <summary>
        /// Holding the left button longer than MOUSE_HOLD_TIME seconds, or moving the cursor more
        /// than MOUSE_HOLD_DISTANCE pixels from the screen centre, switches from InGame to
        /// BuildMenu in handleUserInput.
        /// </summary>
        private const float MOUSE_HOLD_TIME = 0.2f;
        private const float MOUSE_HOLD_DISTANCE = 200.0f;

        /// <summary>
        /// Update sets countdownDone once totalLevelTime exceeds this many seconds; it only has an
        /// effect for skirmish levels, because InitializeLevel marks the countdown as already done
        /// for all other levels.
        /// </summary>
        public const int COUNTDOWN_FROM = 10; //countdown before starting play

        /// <summary>
        /// Ring buffer of the last four frame times, averaged in Update. It starts as zeros, so
        /// with steady 0.016 s frames the first average is 0.004 and it reaches 0.016 only on the
        /// fourth frame.
        /// </summary>
        private float[] deltaTArray = new float[4]; // for smoothing out the time difference
        float[] fps = new float[32];

        /// <summary>
        /// Set in the constructor so that the singletons created there, and code elsewhere, can
        /// reach the running game through LSystemGame.instance.
        /// </summary>
        public static LSystemGame instance = null;

        public bool chatting = false; //are we currently chatting with someone?

        public int startingEnergy = 150;
        public int maxIncome = 12;

        /// <summary>
        /// A request flag: Update consumes it after input handling by pausing SoundManager and
        /// clearing it again.
        /// </summary>
        public bool shouldPauseSound = false;

        /// <summary>
        /// Colour for the side labelled "You" in createPlayers; player2Color goes to the side
        /// labelled "Enemy".
        /// </summary>
        public Color player1Color = new Color(64, 255, 0);
        public Color player2Color = new Color(255, 64, 0);

        /// <summary>
        /// Replacement colours applied in createPlayers when COLOUR_BLIND_MODE is on: the B colour
        /// of player 1 goes to the user, the B colour of player 2 to the other of the first two
        /// players.
        /// </summary>
        public Color player1ColorB = new Color(0, 160, 255);
        public Color player2ColorB = new Color(255, 200, 0);

        public Color player3Color = new Color(128, 128, 128);

        /// <summary>
        /// Running count that spawnEntity increments for every spawn and passes to
        /// Renderer.CheckArraySize. Removal in UpdateGameobjects decrements it only for lists
        /// outside the projectile and missile lists of players 0 and 1, effects and placeholders.
        /// </summary>
        private int totalEntities = 0;

        /// <summary>
        /// Gates nearly every part of Update: gameplay simulation runs in InGame, BuildMenu and
        /// Cutscene, point lists also update in PauseMenu, and MainMenu starts the game.
        /// </summary>
        public UIMode uiMode = UIMode.MainMenu;

        /// <summary>
        /// Seconds the left button has been held in InGame; reset to zero on each frame the button
        /// is up after the countdown.
        /// </summary>
        public float timeMouseHeld = 0.0f;

        public bool multiplayerMode = false; //is this multiplayer or singleplayer?

        private ContentManager content;

        public List<Player> players;

        /// <summary>
        /// Built by SetupEntityLists in type order across players: all avatar lists, then black
        /// holes, turrets, defenders, missile turrets, energy nodes, projectiles, missiles, and
        /// finally effects. It holds the same list objects the players own, so spawns and removals
        /// through either path are seen by both.
        /// </summary>
        public List<List<Entity>> entities;
        public List<Entity> effects; //dummy entity list
        /// <summary>
        /// Created and appended to entities only in multiplayer, after SetupEntityLists; removal
        /// from it never changes totalEntities.
        /// </summary>
        public List<Entity> placeholders; //placeholder list

        /// <summary>
        /// False only while a skirmish countdown runs; until it becomes true, players are not
        /// updated and build clicks are ignored.
        /// </summary>
        public bool countdownDone = false; //is the countdown (before the game begins) done?
        /// <summary>
        /// Simulated seconds since InitializeLevel reset it; advanced in each UpdateGameobjects
        /// pass by the step actually used, so it stops during multiplayer lag and while no step is
        /// due.
        /// </summary>
        public float totalLevelTime = 0; //how long the game's been going

        public Player UserPlayer
        {
            // Indexes players with userPlayerIndex, so it is only valid after createPlayers has
            // filled the list.
            get { return players[userPlayerIndex]; }
        }

        //what avatar is currently controlled
        public Avatar avatar;
        public Avatar enemyAvatar; //the enemy avatar

        /// <summary>
        /// When false, the next recentring of the mouse in handleUserInput sets it back to true
        /// instead of telling the camera to reset; cleared at level start, on resume from pause and
        /// while the window is inactive.
        /// </summary>
        public bool shouldTrackNextMovement = true;

        /// <summary>
        /// The black-hole list of each player, gathered by SetupEntityLists and passed to every
        /// turret that spawnEntity creates.
        /// </summary>
        List<List<Entity>> attractors;

        public string screenMessage;

        /// <summary>
        /// Index given to UserPlayer.buildEntity and to RadialMenu.Instance.locked when a quick
        /// click builds; reset to 0 by InitializeLevel.
        /// </summary>
        public int selectedEntity = 0; //currently selected turret in the build menu, 0,1,2,3,4

        public bool mapMode = false; //are we holding shift to show the map?
        public float mapPercentage = 0.0f; //how much should we scale up the map?

        /// <summary>
        /// Ensures the game-over screen, song and menu return in Update happen only once per game;
        /// createGameObjects clears it.
        /// </summary>
        public bool hasNotifiedOfGameOver = false;
        /// <summary>
        /// Set by GameOver and cleared at the start of the next Update, so it stays true from the
        /// GameOver call until that next frame begins.
        /// </summary>
        public bool justHadGameOver = false;

        public Level level;

        public bool gameOver = false; //is the game currently over?
        public bool victory = false; //is this a local victory?

        /// <summary>
        /// Taken from the generated world in createGeometry. Standard spawns place the two
        /// strongholds on opposite sides of the centre, maxDistanceFromCenter away from it, and the
        /// camera transitions aim at the centre.
        /// </summary>
        public Vector3 centerOfMass;
        public float maxDistanceFromCenter;

        public Camera camera;

        public float deltaT; //delta time
        /// <summary>
        /// Copy of the smoothed frame time taken before any camera-transition multiplier, so the
        /// camera keeps running at real speed while the world is slowed.
        /// </summary>
        public float noSlowmoDeltaT; // delta time, slow motion is ignored
        /// <summary>
        /// Sum of smoothed frame times since start, including menus and pauses.
        /// </summary>
        public float T = 0; //total, overall time

        /// <summary>
        /// Next slot of deltaTArray to overwrite; wraps modulo the array length.
        /// </summary>
        private int deltaTIndex;
        // used for fixed timestep code
        public float fixedTimestepAccumulator = 0;

        // keyboard input state, updated every frame
        public KeyboardState keyboardState;
        /// <summary>
        /// Previous-frame states, kept so that key and button presses are detected as edges: down
        /// this frame and up the last.
        /// </summary>
        public KeyboardState lastKeyboardState;
        public MouseState lastMouseState;
        public MouseState mouseState;

        public LSystemWorld lsystem;
        public LSystemParameters param;

        public int userPlayerIndex; // with multiplayer, which player are we? otherwise, 0 for the host and 1 for the client.
        public StrongEntity lastEntity; // the entity that died last, for centering the camera upon game over

        public GraphicsDeviceManager graphics;
        Drawing.Bitmap cursor;

        /// <summary>
        /// Copied from NetworkManager.Instance.lagging each frame in multiplayer, and cleared again
        /// when a step finds the network no longer lagging. While set, effects, the avatar and the
        /// lag prompt timer all respond.
        /// </summary>
        public bool simulateLag = false; // true if there is latency, false otherwise
        /// <summary>
        /// Grows by deltaT while lag persists; the waiting prompt appears only after it passes one
        /// second.
        /// </summary>
        float timeSinceSimulateLag = 0; //how many seconds since we noticed a lag.
                                        // goal is to make sure the lag isn't just one or two frames and is more sustained

        public LSystemGame()
            : base()
        {
            // Assigned first so that the managers created below can already reach the game through
            // LSystemGame.instance.
            instance = this;
            graphics = new GraphicsDeviceManager(this);
            content = new ContentManager(Services);

            // Settings must be loaded here because V_SYNC is read at the end of the constructor
            // and Initialize reads more values.
            Settings.Load();
            SavedLevels.Load();
            
            Renderer.CreateInstance();

            NetworkManager.CreateInstance();
            // IsFixedTimeStep is set to FIXED_TIME_STEP, so Update receives variable elapsed
            // times.
            this.IsFixedTimeStep = FIXED_TIME_STEP;

            graphics.SynchronizeWithVerticalRetrace = Settings.Instance.V_SYNC;
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>        
        protected override void Initialize()
        {
            // On a first run with no saved settings, the resolution defaults to the current
            // display mode. Soft particles are switched off when the device reports no support for
            // multiple render targets with independent bit depths.
            if (!Settings.Instance.foundSettings)
            {
                Settings.Instance.SCREEN_WIDTH = GraphicsDevice.DisplayMode.Width;
                Settings.Instance.SCREEN_HEIGHT = GraphicsDevice.DisplayMode.Height;

                if (!GraphicsDevice.GraphicsDeviceCapabilities.PrimitiveCapabilities.SupportsMultipleRenderTargetsIndependentBitDepths)
                {
                    Settings.Instance.SOFT_PARTICLES_ENABLED = false;
                }
            }

            // The camera must exist before initializeDisplay, which calls
            // camera.InitializeDisplay.
            this.camera = new Camera();

            this.initializeDisplay();

            Renderer.Instance.SetGammaRamp(Settings.Instance.GAMMA_CORRECTION);

            //load cursor
            cursor = new Drawing.Bitmap("cursor.bmp");
            // The colour (255, 0, 255) in the bitmap is made transparent before the bitmap is
            // turned into an icon handle for the window's cursor.
            cursor.MakeTransparent(Drawing.Color.FromArgb(255, 0, 255));
            Control.FromHandle(this.Window.Handle).Cursor = new Cursor( cursor.GetHicon() );

            IsMouseVisible = true;

            // init input states
            keyboardState = Keyboard.GetState();
            // Seeding the current states here means the first handleUserInput call has valid
            // previous states to compare against.
            mouseState = Mouse.GetState();

            base.Initialize();
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // Shaders are loaded before the screen and sound managers are created and the title
            // cinematic starts; the cinematic is started immediately after the cinematics are
            // initialised.
            Renderer.Instance.LoadContent(); //load all of the shaders

            ScreenManager.CreateInstance();

            SoundManager.CreateInstance();

            Cinematic.InitCinematics();
            Cinematic.titleCinematic.Start();
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
            // Unloads content, then saves settings and saved levels, so changes made during play
            // persist on exit.
            content.Unload();

            Settings.Save();
            SavedLevels.Save();
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            // Frame flow: smooth the time, step the network, finish any countdown, update the
            // renderer and screens, read input, apply slow motion, step game objects and effects,
            // refresh point lists, then react once to a game over.
            this.deltaT = (float)gameTime.ElapsedGameTime.TotalSeconds;

            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
                this.Exit();

            // Cleared every frame, so the flag raised by GameOver is visible only until this point
            // of the next frame.
            justHadGameOver = false;

            // The raw frame time replaces the oldest of four samples, and deltaT becomes their
            // mean. For example, samples 0.016, 0.016, 0.016 and 0.050 give deltaT = 0.0245.
            deltaTArray[deltaTIndex] = deltaT;
            deltaTIndex = (deltaTIndex + 1) % deltaTArray.Count();

            deltaT = deltaTArray.Sum() / deltaTArray.Count();

            // T and the network step both use the smoothed time, before any slow-motion multiplier
            // is applied.
            T += deltaT;

            noSlowmoDeltaT = deltaT;

            if (multiplayerMode)
                NetworkManager.Instance.Update(deltaT);

            // During play the countdown ends once more than COUNTDOWN_FROM seconds of level time
            // have passed. In multiplayer the HUD replaces only the countdown screen, so a pause
            // screen opened during the countdown is left in place.
            if (uiMode == UIMode.InGame || uiMode == UIMode.BuildMenu)
            {
                if (!countdownDone)
                {
                    if (totalLevelTime > COUNTDOWN_FROM)
                    {
                        countdownDone = true;

                        if (!multiplayerMode || ScreenManager.Instance.currentScreen == ScreenManager.Instance.CountdownScreen)
                            ScreenManager.Instance.SetScreen(ScreenManager.Instance.HUD);
                    }
                }
            }

            // The level browser's preview is advanced here because UpdateGameobjects does nothing
            // outside gameplay modes.
            if (uiMode == UIMode.LevelBrowser)
            {
                LevelBrowser.Instance.levelPreview.Update(deltaT);
            }

            Renderer.Instance.Update(deltaT);
            ScreenManager.Instance.Update(deltaT);

            // Input is read after the screens update and before game objects, so a mode change
            // made by a click, such as pausing, takes effect in the same frame's simulation.
            this.handleUserInput();

            if (shouldPauseSound)
            {
                shouldPauseSound = false;
                SoundManager.Instance.Pause();
            }

            // An active camera transition scales deltaT by its timeMultiplier, which slows or
            // speeds all game-object updates below; the camera itself uses noSlowmoDeltaT.
            if (camera.transition != null)
                deltaT *= camera.transition.timeMultiplier;

            this.UpdateGameobjects();

            // Effects advance with the scaled deltaT in single player, and in multiplayer only
            // when not lagging or once the game is over.
            if (!multiplayerMode || !simulateLag || gameOver)
            {
                if (uiMode == UIMode.InGame || uiMode == UIMode.BuildMenu || uiMode == UIMode.Cutscene)
                {
                    foreach (Entity e in effects)
                    {
                        e.Update(deltaT);
                    }
                }
            }

            // Point lists keep updating in PauseMenu too, so particles and banners stay current on
            // the pause screen.
            if (uiMode == UIMode.InGame || uiMode == UIMode.BuildMenu || uiMode == UIMode.Cutscene || uiMode == UIMode.PauseMenu)
                Renderer.Instance.updatePointLists(); //update the particles and banners that don't have Geometry shaders

            // The one-time game-over reaction waits until uiMode is InGame or BuildMenu. GameOver
            // itself leaves it in PauseMenu or Cutscene, so this runs only after something returns
            // the mode to one of those.
            if (!hasNotifiedOfGameOver && gameOver)
            {
                if (uiMode == UIMode.InGame || uiMode == UIMode.BuildMenu)
                {
                    hasNotifiedOfGameOver = true;

                    uiMode = LSystemGame.UIMode.PauseMenu;

                    SoundManager.Instance.PauseContinuousSounds();

                    // A level with no event list returns directly to the main menu. Otherwise the
                    // game-over screen shows, and a song is chosen: on a victory in the level
                    // numbered equal to the campaign count, the outro plays instead of the victory
                    // song.
                    if (level.eventList != null)
                    {
                        ScreenManager.Instance.SetScreen(ScreenManager.Instance.GameOverScreen);

                        if (victory)
                        {
                            if (level.number == Level.CampaignLevels.Count)
                                SoundManager.Instance.PlaySong("outro");
                            else
                                SoundManager.Instance.PlaySong("victory");
                        }
                        else
                        {
                            SoundManager.Instance.PlaySong("defeat");
                        }
                    }
                    else
                        DoMenuInitialization();
                }
            }

            base.Update(gameTime);
        }

        /// <summary>
        /// Advances everything in the level: level events, then entity updates and the removal of
        /// destroyed entities, then the avatar, entity sounds and SoundManager. Only in InGame,
        /// BuildMenu and Cutscene. The camera is updated in every mode.
        /// </summary>
        private void UpdateGameobjects()
        {
            if (LSystemGame.instance.uiMode == UIMode.InGame || uiMode == UIMode.BuildMenu || uiMode == UIMode.Cutscene)
            {
                // Level events run once per frame with the frame's deltaT, not once per fixed
                // step.
                level.Update(deltaT); //update any in-flight level events

                // Sound positions are reset before the entities update, and each entity is asked
                // about its sound afterwards, followed by SoundManager.Update.
                SoundManager.Instance.ResetSoundPositions();

                float tempDeltaT = deltaT;

                bool updatedObjects = false; //did we call update on the gameobjects?

                // Only in multiplayer does the frame's time go into the accumulator; the loop
                // below then spends it in 1/60 s steps.
                if (multiplayerMode) //if multiplayer, we need to use fixed timestep so everyone has the same amount of physics per movie tick
                {
                    simulateLag = NetworkManager.Instance.lagging;
                    fixedTimestepAccumulator += deltaT;
                }

                // Single player, or multiplayer after game over, makes exactly one pass with the
                // frame's deltaT. Otherwise each pass spends one fixed step. For example, deltaT =
                // 0.04 gives two steps and leaves about 0.0067 in the accumulator for the next
                // frame.
                while (!updatedObjects)
                {
                    if (multiplayerMode && !gameOver) //we don't do a fixed timestep in singleplayer
                    {
                        tempDeltaT = LSystemGame.SIMULATION_TIMESTEP; //do fixed timestep

                        // A step is taken only when a whole 1/60 s is stored.
                        // NetworkManager.UpdateTurn is called once per step, before the entities
                        // move, so each peer gets the same number of steps.
                        if (fixedTimestepAccumulator >= LSystemGame.SIMULATION_TIMESTEP) //if we're dedicating 1/60 or more of a second
                        {
                            //update the physics based entities
                            fixedTimestepAccumulator -= LSystemGame.SIMULATION_TIMESTEP;
                            NetworkManager.Instance.UpdateTurn(LSystemGame.SIMULATION_TIMESTEP);

                            if (!NetworkManager.Instance.lagging) //we're not lagging since we're ready
                                simulateLag = false;
                        }
                        else //don't update, don't have enough time dedicated
                        {
                            updatedObjects = true; //don't call update, exit
                        }

                        // While NetworkManager reports lagging, the pass ends without updating any
                        // entity, even right after a step was taken from the accumulator.
                        if (NetworkManager.Instance.lagging) //if we're lagging, jump out, don't update anything
                            updatedObjects = true; //don't call update, exit
                    }

                    if (!updatedObjects)
                    {
                        // Level time advances by the step actually simulated, so the countdown
                        // progresses at the simulation rate.
                        totalLevelTime += tempDeltaT; //increment the countdown timer

                        //update player's particle systems
                        if (countdownDone && !gameOver)
                        {
                            // Players update only after the countdown and before the game is over.
                            foreach (Player p in players)
                            {
                                p.Update(tempDeltaT);
                            }
                        }

                        // Effects are skipped because Update advances them separately. The avatar
                        // is skipped so that it can be updated once per frame after the loop.
                        foreach (List<Entity> list in entities)
                        {
                            if (!ReferenceEquals(list, effects))
                                foreach (Entity e in list)
                                {
                                    if (!ReferenceEquals(e, avatar)) //skip updating the avatar here, do it later
                                        e.Update(tempDeltaT);
                                }
                        }

                        // Destroyed entities are removed after all updates, so no list changes
                        // while it is being enumerated.
                        bool removedBlackHole = false;
                        int removedCount;
                        Entity entity;

                        foreach (List<Entity> list in entities)
                        {
                            removedCount = 0;

                            // RemoveAt shifts the later items down, and --i makes the next
                            // iteration look at the item that moved into slot i. For [A, B
                            // destroyed, C], B is removed at i = 1, and i returns to 1 to check C.
                            for (int i = 0; i < list.Count; ++i)
                            {
                                entity = list[i];

                                if (entity != null && entity.destroyed)
                                {
                                    removedCount++;

                                    list.RemoveAt(i);
                                    --i;

                                    // Buildable types log a destruction unless marked silent; a
                                    // neutral entity is logged with a null owner.
                                    if (entity.whichEntity < Entity.ENTITY_BUILDABLE_MAX && !((StrongEntity)entity).silent)
                                        Log.instance.AddMessage(new DestroyedMessage(entity.whichEntity, 1, ((StrongEntity)entity).isNeutral ? null : entity.owner));

                                    // A removed turret lowers numTimesTargeted on its current
                                    // target.
                                    if (entity.whichEntity == Entity.TURRET) //turret
                                        ((Turret)entity).currentTarget.numTimesTargeted--;

                                    // Only lists other than the projectile and missile lists of
                                    // players 0 and 1, effects and placeholders reduce the spawn
                                    // count.
                                    if (!ReferenceEquals(list, players[0].entities[Entity.PROJECTILE]) &&
                                        !ReferenceEquals(list, players[1].entities[Entity.PROJECTILE]) &&
                                        !ReferenceEquals(list, players[0].entities[Entity.MISSILE]) &&
                                        !ReferenceEquals(list, players[1].entities[Entity.MISSILE]) &&
                                        !ReferenceEquals(list, effects) && !ReferenceEquals(list, placeholders))
                                        totalEntities--;
                                }
                            }

                            // Losing any black hole from player 0's or player 1's list triggers
                            // the safety recheck below.
                            if (removedCount > 0)
                            {
                                if (ReferenceEquals(list, players[0].entities[Entity.BLACK_HOLE]) || ReferenceEquals(list, players[1].entities[Entity.BLACK_HOLE]))
                                    removedBlackHole = true;
                            }
                        }

                        //three types of boosts: safe zone, tech, command center
                        //since we destroyed some nearby, we need to update the boosts
                        if (removedBlackHole && !multiplayerMode)
                        {
                            // In single player, every buildable entity except black holes, of
                            // every player, rechecks whether it is safe once a black hole is gone.
                            foreach (Player p in players)
                            {
                                for (int u = 0; u < Entity.ENTITY_BUILDABLE_MAX; ++u) //tech boost
                                {
                                    if (u != Entity.BLACK_HOLE)
                                    {
                                        foreach (Entity e in p.entities[u])
                                        {
                                            ((StrongEntity)e).checkIfSafe();
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Without the multiplayer fixed step, one pass is enough. In multiplayer the
                    // loop repeats until a pass finds too little time or finds lag.
                    if (!multiplayerMode || gameOver)
                        updatedObjects = true; //don't need to do it again! done
                }

                if (multiplayerMode)
                {
                    if (simulateLag)
                    {
                        // The waiting prompt is shown only after lag has lasted more than one
                        // second; shorter lag keeps the prompt hidden while time accumulates.
                        if (timeSinceSimulateLag > 1.0f)
                        {
                            OnScreenPrompt.instance.setPrompt("Waiting for player...");
                            OnScreenPrompt.instance.hidden = false;
                        }
                        else
                        {
                            timeSinceSimulateLag += deltaT;
                            OnScreenPrompt.instance.hidden = true;
                        }
                    }
                    else
                    {
                        timeSinceSimulateLag = 0;
                        OnScreenPrompt.instance.hidden = true;
                    }
                }

                // The avatar moves once per frame using the frame's deltaT rather than the fixed
                // step, and not at all while a multiplayer game lags.
                if (!multiplayerMode || !simulateLag)
                    avatar.Update(deltaT); //need to offset this camera's position

                // Each entity is asked whether to emit a sound after all removals, so removed
                // entities are not asked.
                foreach (List<Entity> list in entities)
                {
                    if (!ReferenceEquals(list, effects))
                        foreach (Entity e in list) //entity sounds are removed with proper checking
                        {
                            if (e.emitsSound)
                                e.checkIfShouldEmitSound();
                        }
                }

                SoundManager.Instance.Update();
            }

            // The camera updates with noSlowmoDeltaT in every mode, including the menus, so its
            // transitions are unaffected by their own time multiplier.
            this.camera.Update(noSlowmoDeltaT);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            
            // All drawing is delegated to Renderer, which reads the state that Update left behind.
            Renderer.Instance.Draw(gameTime);

            base.Draw(gameTime);
        }

        /// <summary>
        /// Builds the world for the menu or for a level and records its centre and extent.
        /// createPlayers and createGameObjects rely on these values, so this must run first.
        /// </summary>
        private void createGeometry(bool menuInit, Level level)
        {
            this.param = new LSystemParameters();

            if (menuInit)
            {
                // The menu seed is applied only when uiMode is not InGame; DoMenuInitialization
                // sets MainMenu before calling, so its menu world always uses MENU_STARTING_SEED.
                if (uiMode != UIMode.InGame)
                    this.param.seed = MENU_STARTING_SEED;
            }
            else
                this.param.seed = level.seed;

            // The menu world uses quirksMode; a level world uses the level's colorShift instead.
            if (menuInit)
                this.param.quirksMode = true;
            else
                this.param.colorShift = level.colorShift;

            // The three flags passed as !menuInit are true for a level and false for the menu
            // world; the last flag is always true.
            this.lsystem = new LSystemWorld(this.param, !menuInit, !menuInit, !menuInit, true);

            this.centerOfMass = this.lsystem.getCenterOfMass();
            this.maxDistanceFromCenter = this.lsystem.getMaxDistanceFromCenter();

            // Renderer builds its geometry only after the world exists.
            Renderer.Instance.CreateGeometry();
        }

        //creates the players for the game
        private void createPlayers()
        {
            {
                // A fresh effects list is created here because SetupEntityLists appends it to
                // entities.
                this.players = new List<Player>();
                this.effects = new List<Entity>();

                if (multiplayerMode)
                {
                    if (NetworkManager.Instance.isHost)
                    {
                        // Players are ordered so that the host's own player sits at index 0 and
                        // the client's own player at index 1; this matches userPlayerIndex below.
                        this.players.Add(new NetworkedPlayer(this.startingEnergy, this, "You", "Your", player1Color));
                        this.players.Add(new NetworkedPlayer(this.startingEnergy, this, "Enemy", "Enemy's", player2Color));
                    }
                    else
                    {
                        this.players.Add(new NetworkedPlayer(this.startingEnergy, this, "Enemy", "Enemy's", player2Color));
                        this.players.Add(new NetworkedPlayer(this.startingEnergy, this, "You", "Your", player1Color));
                    }
                }
                else
                {
                    this.players.Add(new UserPlayer(this.startingEnergy, this, "You", "Your", player1Color));

                    this.players.Add(new HeuristicAIplayer(this.startingEnergy, this, Settings.Instance.DIFFICULTY, "Enemy", "Enemy's", player2Color));

                    if (this.level != null)
                    {
                        // Only for levels numbered 11 or 14 is a third player added, with zero
                        // energy; neutral spawns other than black holes go to this player in
                        // createGameObjects.
                        if (level.number == 11 || level.number == 14)
                        {
                            players.Add(new Player(0, this, "Neutral Player", "'s", player3Color));
                        }
                    }
                }

                if (!multiplayerMode || NetworkManager.Instance.isHost)
                    userPlayerIndex = 0;
                else
                    userPlayerIndex = 1;

                // The user gets the first colour-blind colour, and (userPlayerIndex + 1) % 2 picks
                // the other of the first two players. For userPlayerIndex 1 that is player 0.
                if (Settings.Instance.COLOUR_BLIND_MODE && LSystemGame.instance.players.Count >= 2)
                {
                    LSystemGame.instance.UserPlayer.SetColor(LSystemGame.instance.player1ColorB);
                    LSystemGame.instance.players[(LSystemGame.instance.userPlayerIndex + 1) % 2].SetColor(LSystemGame.instance.player2ColorB);
                }

                this.SetupEntityLists();

                if (multiplayerMode)
                {
                    // The placeholder list is added after SetupEntityLists, so it lies after
                    // effects in entities.
                    placeholders = new List<Entity>();
                    entities.Add(placeholders); //make space for the other playerrrr
                }

                // Each player targets every other player's lists of buildable types by reference,
                // so entities spawned later are seen without rebuilding. Turrets never target
                // black holes; defenders target every buildable type.
                foreach (Player p in players)
                {
                    foreach (Player p2 in players)
                    {
                        if (!ReferenceEquals(p, p2))
                        {
                            for (int i = 0; i < Entity.ENTITY_BUILDABLE_MAX; ++i)
                            {
                                if (i != Entity.BLACK_HOLE)
                                    p.turretTargets.Add(p2.entities[i]);

                                p.defenderTargets.Add(p2.entities[i]);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds entities and attractors from the players' own lists. It holds references rather
        /// than copies, so it must run after players exist and whenever the player set changes.
        /// </summary>
        public void SetupEntityLists()
        {
            entities = new List<List<Entity>>();

            foreach (Player p in players)
                entities.Add(p.entities[Entity.AVATAR]); //avatar

            foreach (Player p in players)
                entities.Add(p.entities[Entity.BLACK_HOLE]); //black hole

            foreach (Player p in players)
                entities.Add(p.entities[Entity.TURRET]); //turret

            foreach (Player p in players)
                entities.Add(p.entities[Entity.DEFENDER]); //defender

            foreach (Player p in players)
                entities.Add(p.entities[Entity.MISSILE_TURRET]); //blue turrets

            foreach (Player p in players)
                entities.Add(p.entities[Entity.ENERGY_NODE]); //energy node

            foreach (Player p in players)
                entities.Add(p.entities[Entity.PROJECTILE]);

            foreach (Player p in players)
                entities.Add(p.entities[Entity.MISSILE]); //missiles

            // Effects are last in entities, and the update loops recognise them by reference so
            // that they can skip them.
            entities.Add(effects);

            //only black holes have the ability to attract projectiles as of now:
            attractors = new List<List<Entity>>(); //attractor list

            // Only black-hole lists act as attractors; spawnEntity passes this list to every new
            // turret.
            foreach (Player p in players)
            {
                attractors.Add(p.entities[Entity.BLACK_HOLE]);
            }
        }

        /// <summary>
        /// Populates the world from a level. Standard spawns place mirrored strongholds; a custom
        /// level spawns from its spawn positions. With a null level, as from the menu, nothing is
        /// spawned and avatar keeps its previous value. Renderer buffers are filled last.
        /// </summary>
        public void createGameObjects(Level level)
        {
            if (level != null && level.standardSpawns)
            {
                // A random direction from the world's generator sets the axis through the centre
                // on which the two strongholds are placed.
                Vector3 direction = Utility.randomVector(this.lsystem.r);
                //spawn players on either side of the map

                if (!multiplayerMode || NetworkManager.Instance.isHost)
                    userPlayerIndex = 0;
                else
                    userPlayerIndex = 1;

                this.totalEntities = 0;

                // The spawn count restarts here, so only standard spawns reset totalEntities.
                this.spawnEntity(players[0], Entity.DEFENDER, centerOfMass + direction * maxDistanceFromCenter, true); //defender (stronghold) node
                this.spawnEntity(players[1], Entity.DEFENDER, centerOfMass - direction * maxDistanceFromCenter, true); //defender node

                // Each energy node is placed at its stronghold's position, so the defender must be
                // spawned first to exist at entities[Entity.DEFENDER][0].
                this.spawnEntity(players[0], Entity.ENERGY_NODE, players[0].entities[Entity.DEFENDER][0].Position, true); //energy node near stronghold 1
                this.spawnEntity(players[1], Entity.ENERGY_NODE, players[1].entities[Entity.DEFENDER][0].Position, true);

                //spawn the player's avatar as close to their home base as possible
                Vector3 start = this.lsystem.kdTree.FindClosest(this.UserPlayer.entities[Entity.ENERGY_NODE][0].Position - direction * 10);
                // The avatar is placed at the kd-tree point closest to a spot 10 units back along
                // the spawn direction from the user's energy node, and is then taken as the
                // controlled avatar.
                this.spawnEntity(this.UserPlayer, Entity.AVATAR, start, true); //avatar
                this.avatar = (Avatar)this.UserPlayer.entities[Entity.AVATAR][0];
            }
            else if (level != null)
            {
                foreach (SpawnPosition p in level.spawnPositions)
                {
                    // Neutral spawns use playerIndex -1: black holes go to player 1's list, and
                    // every other type goes to players[2], which exists only for the levels that
                    // add a neutral player. The entity just added is then marked neutral.
                    if (p.playerIndex == -1) //add the neutral entity to whichever side is unoccupied
                    {
                        //if it's a black hole, it's neutral
                        int index = p.whichEntity == Entity.BLACK_HOLE ? 1 : 2;

                        //add to player two array, set to neutral owner
                        spawnEntity(players[index], p.whichEntity, p.position, p.fullHealth);
                        ((StrongEntity)players[index].entities[p.whichEntity].Last()).SetNeutral();
                    }
                    else
                        spawnEntity(players[p.playerIndex], p.whichEntity, p.position, p.fullHealth);
                }

                // In custom levels the controlled avatar is always the first avatar of player 0,
                // so the level must spawn one.
                this.avatar = (Avatar)players[0].entities[Entity.AVATAR][0];
            }

            // The game-over state is cleared for the new game.
            this.gameOver = false;
            this.hasNotifiedOfGameOver = false;

            Renderer.Instance.copyToBuffers(this.lsystem);
            // The missile point list is built by passing the result of converting player 1's
            // missiles as the second argument of the call for player 0's missiles, and the
            // combined list is turned into one array.
            Renderer.Instance.copyProjectiles();

            //combine point lists of players into a single one for fast rendering
            Renderer.Instance.missilePoints = Renderer.Instance.copyToPointList(players[0].entities[Entity.MISSILE], Renderer.Instance.copyToPointList(players[1].entities[Entity.MISSILE], new List<VertexPoint>())).ToArray();
        }

        /// <summary>
        ///  Sets up the display and viewport.
        /// </summary>
        public void initializeDisplay()
        {
            // In a window the requested size is clamped to the display; for example, 2560x1440 on
            // a 1920x1080 display becomes 1920x1080. Fullscreen keeps the requested size.
            if (!Settings.Instance.FULL_SCREEN)
            {
                Settings.Instance.SCREEN_WIDTH = Math.Min(Settings.Instance.SCREEN_WIDTH, GraphicsDevice.DisplayMode.Width);
                Settings.Instance.SCREEN_HEIGHT = Math.Min(Settings.Instance.SCREEN_HEIGHT, GraphicsDevice.DisplayMode.Height);
            }

            // The device's real back-buffer size is written back after ApplyChanges, so Settings
            // holds what was actually granted.
            this.graphics.PreferredBackBufferWidth = Settings.Instance.SCREEN_WIDTH;
            this.graphics.PreferredBackBufferHeight = Settings.Instance.SCREEN_HEIGHT;
            this.graphics.IsFullScreen = Settings.Instance.FULL_SCREEN;
            this.graphics.ApplyChanges();

            Settings.Instance.SCREEN_WIDTH = GraphicsDevice.PresentationParameters.BackBufferWidth;
            Settings.Instance.SCREEN_HEIGHT = GraphicsDevice.PresentationParameters.BackBufferHeight;

            // The camera and renderer are re-initialised after the size is final so that they see
            // the new dimensions.
            instance.camera.InitializeDisplay();
            Renderer.Instance.initializeDisplay();
        }

        /// <summary>
        /// Resets to the main menu: the menu screen, a menu world built from the fixed seed, fresh
        /// players, the camera and the menu song. Update calls it when a game over has no event
        /// list.
        /// </summary>
        public void DoMenuInitialization() //sets the game back into menu mode
        {
            Renderer.Instance.blurScreen = false;

            // uiMode must be MainMenu before createGeometry so that the fixed menu seed is
            // applied.
            instance.uiMode = UIMode.MainMenu;

            this.camera.transition = null;

            ScreenManager.Instance.SetScreen(ScreenManager.Instance.MainMenu);
            // Same order as InitializeLevel: geometry, then players, then game objects with a null
            // level, which spawns nothing.
            this.createGeometry(true, null);

            this.createPlayers();

            this.createGameObjects(null);

            this.camera.Init(true); //init the new camera

            this.mapMode = false;

            SoundManager.Instance.PlaySong("maintheme");

            Renderer.Instance.skyboxTex = Renderer.Instance.skyboxTextures[0];
        }

        /// <summary>
        /// Starts a level: it picks screens and countdown, clears logs and indicators, builds
        /// geometry, players, objects and camera in that order, resets time, and picks the skybox
        /// and song. Named levels start with a title cutscene. A null level becomes a generated
        /// level from the given seed.
        /// </summary>
        public void InitializeLevel(bool isCustomLevel, bool isRandomLevel, Level level, int seed)
        {
            if (level == null)
            {
                level = new Level(1, "", seed, true, true, Settings.Instance.DIFFICULTY,
                    null, new List<GameEvent>(), 0, 0.0f, "", 0, 0.0f);

                // A random level replaces the seed with the current tick count cast to int, which
                // keeps only its low 32 bits.
                if (isRandomLevel)
                    level.seed = (int)DateTime.Now.Ticks;
            }

            this.level = level;

            // Any pending camera transition and skybox transition are cleared so that nothing
            // carries over from the previous game.
            this.camera.transition = null; //wipe out any existing camera schedule
            Renderer.Instance.isInSkyboxTransition = false;

            this.uiMode = UIMode.InGame;

            InfoBox.instance.Reset();
            
            this.camera.InitializeDisplay();

            // Skirmish levels start with the countdown screen. Other levels start on the HUD with
            // the countdown already done, and store a zero-based CURRENT_LEVEL, so level number 1
            // is stored as 0.
            if (level.isSkirmish)
            {
                ScreenManager.Instance.SetScreen(ScreenManager.Instance.CountdownScreen);
                countdownDone = false;
            }
            else
            {
                ScreenManager.Instance.SetScreen(ScreenManager.Instance.HUD);
                countdownDone = true;

                Settings.Instance.CURRENT_LEVEL = level.number - 1;
            }

            Log.instance.Clear();
            ChatArea.Clear();
            OnScreenIndicatorManager.instance.Clear();

            this.selectedEntity = 0;

            this.shouldTrackNextMovement = false;

            // Order matters: createPlayers needs the world's centre and extent, createGameObjects
            // needs the players and their entity lists, and camera.Init comes after the avatar
            // exists.
            this.createGeometry(false, level);
            this.createPlayers();
            this.createGameObjects(level);

            this.camera.Init(false);

            Explosion.MakeParticleSystemsAvailable(); //done so the FPS doesn't drop initially

            // Level time and the fixed-step accumulator start from zero, so the countdown and
            // multiplayer steps begin together.
            totalLevelTime = 0.0f;
            fixedTimestepAccumulator = 0;
            
            // An unnamed level uses the skybox chosen by the world generator; a named level uses
            // its own skybox index.
            if (level.name == "")
                Renderer.Instance.skyboxTex = Renderer.Instance.skyboxTextures[lsystem.skyboxNum];
            else
                Renderer.Instance.skyboxTex = Renderer.Instance.skyboxTextures[level.skybox];

            OnScreenPrompt.instance.hidden = true;
            PopupNotification.instance.hidden = true;

            level.Init();

            // uiMode is checked after level.Init has run; the level song is skipped when the mode
            // is Cinematic.
            if (level.song != "")
            {
                if (uiMode != LSystemGame.UIMode.Cinematic)
                    SoundManager.Instance.PlaySong(level.song);
            }
            else
            {
                SoundManager.Instance.PlaySong("ingamemusic");

                // The seed moves to the front of RecentlyPlayed without duplicates; with [5, 9, 3]
                // and seed 9 the list becomes [9, 5, 3].
                if (SavedLevels.Instance.RecentlyPlayed.Contains(this.level.seed))
                    SavedLevels.Instance.RecentlyPlayed.Remove(this.level.seed);

                SavedLevels.Instance.RecentlyPlayed.Insert(0, this.level.seed);
            }

            // Named levels switch to Cutscene, show the title, turn the camera about Y by a fixed
            // offset plus level.cameraAdjustment, and chain a transition to centerOfMass followed
            // by one that ends on the avatar.
            if (level.name != "")
            {
                this.uiMode = LSystemGame.UIMode.Cutscene;
                LevelTitle.instance.Show(this.level.number, this.level.name);

                this.camera.rotationMatrix = Matrix.CreateRotationY(-0.4125f + level.cameraAdjustment) * this.camera.rotationMatrix;

                this.camera.transition = new CameraTransition(centerOfMass, null, 0, 0.075f, 0.075f, true, 3.0f, 1, 1, CameraTransition.Curve.EaseInOut, CameraTransition.Curve.EaseInOut, false, null, false, false,
                    new CameraTransition(Vector3.Zero, avatar, camera.GetTargetDistance(), 0.075f, 0, false, 5.0f, 1, 1, CameraTransition.Curve.SuperEaseInSuperOut, CameraTransition.Curve.Standard, false, null, false, false, null));
            }

            // In multiplayer the nickname is sent once the level is fully set up.
            if (multiplayerMode)
                NetworkManager.Instance.SendNicknameMessage();
        }

        /// <summary>
        /// Reads input only while the window is active. It recentres the mouse, drives the camera
        /// and the avatar, turns a held click into the build menu and a quick click into a build,
        /// and toggles map mode, pause and chat. Screen menus receive the mouse outside InGame.
        /// </summary>
        private void handleUserInput()
        {
            if (this.IsActive)
            {
                // The previous states are saved before new ones are read; every edge test below
                // compares these two.
                this.lastMouseState = this.mouseState;
                this.mouseState = Mouse.GetState();

                this.lastKeyboardState = this.keyboardState;
                this.keyboardState = Keyboard.GetState();

                bool openedPauseScreen = false;

                if (uiMode == UIMode.InGame || uiMode == UIMode.BuildMenu)
                {
                    bool shouldResetMouse = false;
                    if (uiMode == UIMode.InGame && this.IsActive)
                    {
                        // In InGame the cursor is pulled back to the screen centre every frame,
                        // except while the left button is held after the countdown, when it may
                        // move towards the radial build menu.
                        if (mouseState.LeftButton != ButtonState.Pressed || !countdownDone)
                        {
                            //keep the mouse wrapped to the screen
                            Mouse.SetPosition(GraphicsDevice.PresentationParameters.BackBufferWidth / 2, GraphicsDevice.PresentationParameters.BackBufferHeight / 2);

                            // After shouldTrackNextMovement was cleared, the first recentred frame
                            // passes false to the camera and re-arms the flag; later frames pass
                            // true.
                            if (shouldTrackNextMovement)
                                shouldResetMouse = true;
                            else
                                this.shouldTrackNextMovement = true;
                        }
                    }

                    camera.HandleUserInput(keyboardState, lastKeyboardState, mouseState, lastMouseState, chatting, shouldResetMouse); //camera controls

                    if (avatar != null)
                        avatar.HandleUserInput(keyboardState, lastKeyboardState, mouseState, lastMouseState, chatting); //avatar controls

                    // Building is possible only after the countdown.
                    if (countdownDone)
                    {
                        if (mouseState.LeftButton == ButtonState.Pressed)
                        {
                            if (uiMode == UIMode.InGame) //avatar is selecting what entity to build
                            {
                                timeMouseHeld += this.deltaT;

                                // Squared distance from the screen centre, compared with 200
                                // squared, which is 40000. On a 1920x1080 screen a cursor at
                                // (1160, 540) is exactly 200 pixels away and does not open the
                                // menu; 1161 does.
                                float mouseDistanceSq = (float)(Math.Pow(mouseState.X - GraphicsDevice.PresentationParameters.BackBufferWidth / 2, 2) + Math.Pow(mouseState.Y - GraphicsDevice.PresentationParameters.BackBufferHeight / 2, 2));

                                if (timeMouseHeld > MOUSE_HOLD_TIME || mouseDistanceSq > MOUSE_HOLD_DISTANCE * MOUSE_HOLD_DISTANCE)
                                    this.uiMode = UIMode.BuildMenu;
                            }
                        }
                        else
                        {
                            // Only a click that ends while still in InGame builds, at the avatar's
                            // position, unless that entity type is locked. Releasing in BuildMenu
                            // only resets the hold time here.
                            if (uiMode == UIMode.InGame && lastMouseState.LeftButton == ButtonState.Pressed) //just pressed, build selected entity
                            {
                                //we selected a structure to build, so build it
                                this.uiMode = UIMode.InGame;

                                if (!RadialMenu.Instance.locked[selectedEntity])
                                    this.UserPlayer.buildEntity(selectedEntity, avatar.Position);
                            }

                            timeMouseHeld = 0.0f;
                        }
                    }

                    // The map shows only while the right button is held and the game is not over.
                    if (mouseState.RightButton == ButtonState.Pressed && !gameOver)
                        this.mapMode = true;
                    else
                        this.mapMode = false;

                    // Pause opens on a key press edge, not when the pause screen is already
                    // showing, and not after game over.
                    if (keyboardState.IsKeyDown(Settings.Instance.PAUSE_KEY) && lastKeyboardState.IsKeyUp(Settings.Instance.PAUSE_KEY)
                        && ScreenManager.Instance.currentScreen != ScreenManager.Instance.pauseScreen && !gameOver)
                    {
                        // Single player freezes the simulation with PauseMenu and pauses sound.
                        // Multiplayer uses BuildMenu, so the shared simulation keeps running
                        // behind the pause screen.
                        if (!multiplayerMode)
                        {
                            this.uiMode = UIMode.PauseMenu;

                            SoundManager.Instance.Pause();
                        }
                        else
                        {
                            this.uiMode = UIMode.BuildMenu;
                        }

                        ScreenManager.Instance.SetScreen(ScreenManager.Instance.pauseScreen);

                        UsefulTip.instance.ShowTip();

                        // Marks that this frame opened the pause screen, so the resume check below
                        // cannot close it on the same key press.
                        openedPauseScreen = true;
                    }
                }

                // Chat opens in gameplay modes, and also on the game-over screen in multiplayer,
                // on a press edge of the chat key when not already chatting.
                if (uiMode == UIMode.InGame || uiMode == UIMode.BuildMenu || uiMode == UIMode.Cutscene || (ScreenManager.Instance.currentScreen == ScreenManager.Instance.GameOverScreen && multiplayerMode))
                {
                    if (multiplayerMode)
                    {
                        if (keyboardState.IsKeyDown(Settings.Instance.CHAT_KEY) && lastKeyboardState.IsKeyUp(Settings.Instance.CHAT_KEY) && !chatting)
                        {
                            chatting = true;

                            ChatArea.Instance.ActivateChatbox();
                        }
                    }
                }

                if (!openedPauseScreen)
                {
                    if (ScreenManager.Instance.currentScreen == ScreenManager.Instance.pauseScreen)
                    {
                        // Resume needs a fresh pause key press and no visible popup. It returns to
                        // InGame and to the HUD or countdown screen depending on the countdown,
                        // and clears shouldTrackNextMovement so that the first recentring does not
                        // count as camera movement.
                        if (keyboardState.IsKeyDown(Settings.Instance.PAUSE_KEY) && lastKeyboardState.IsKeyUp(Settings.Instance.PAUSE_KEY) && PopupNotification.instance.hidden) //return from the game pause menu
                        {
                            this.uiMode = UIMode.InGame;

                            if (countdownDone)
                            {
                                ScreenManager.Instance.SetScreen(ScreenManager.Instance.HUD);
                            }
                            else
                                ScreenManager.Instance.SetScreen(ScreenManager.Instance.CountdownScreen);

                            this.shouldTrackNextMovement = false;
                        }
                    }
                }

                // Every mode except InGame routes the mouse to the screen menus, including
                // BuildMenu and Cutscene.
                if (uiMode != UIMode.InGame) //test all the mouse interactions for the screen menu system
                    ScreenManager.Instance.TestMouse(mouseState, lastMouseState);
            }
            else
            {
                // While the window is inactive, avatar movement is set to stop and mouse tracking
                // is disarmed.
                if (this.avatar != null)
                {
                    this.avatar.currentFBState = Avatar.ForwardBackwardState.Stopping;
                    this.avatar.currentLRState = Avatar.LeftRightState.Stopping;
                }

                this.shouldTrackNextMovement = false;
            }
        }

        /// <summary>
        /// Spawns an entity for the specified player.
        /// </summary>
        /// <param name="player">The Player spawning the entity.</param>
        /// <param name="whichEntity">The index of the entity-type to spawn.</param>
        /// <param name="position">The position to spawn the entity at.</param>
        /// <param name="fullHealth">Whether or not to spawn the entity at full health.</param>
        /// <returns>True if spawn was successful, false otherwise.</returns>
        public bool spawnEntity(Player player, int whichEntity, Vector3 position, bool fullHealth)
        {
            // The current count is passed to the renderer before it is incremented.
            Renderer.Instance.CheckArraySize(this.totalEntities);
            this.totalEntities++;

            // Only black holes, energy nodes, turrets, missile turrets, defenders and avatars are
            // constructed here. The missile turret is white and fires into the player's missile
            // list; the plain turret fires into the projectile list.
            if (whichEntity == Entity.BLACK_HOLE) //black hole
                player.entities[whichEntity].Add(new BlackHole(position, player, fullHealth));
            else if (whichEntity == Entity.ENERGY_NODE) //energy node
                player.entities[whichEntity].Add(new EnergyNode(position, player.color, player, fullHealth));
            else if (whichEntity == Entity.TURRET) //turret
                player.entities[whichEntity].Add(new Turret(position, player.color, player.turretTargets, player.entities[Entity.PROJECTILE], attractors, player, false, fullHealth));
            else if (whichEntity == Entity.MISSILE_TURRET) //blue turret
                player.entities[whichEntity].Add(new Turret(position, Color.White, player.turretTargets, player.entities[Entity.MISSILE], attractors, player, true, fullHealth));
            else if (whichEntity == Entity.DEFENDER) //defender
                player.entities[whichEntity].Add(new Defender(position, player.color, player, player.defenderTargets, fullHealth));
            else if (whichEntity == Entity.AVATAR) //avatar
                player.entities[whichEntity].Add(new Avatar(position, player));

            // Each new entity other than an avatar or a black hole checks whether it is safe.
            if (whichEntity != Entity.AVATAR && whichEntity != Entity.BLACK_HOLE)
                ((StrongEntity)player.entities[whichEntity].Last()).checkIfSafe();

            foreach (Player p in players)
            {
                // A new black hole makes every buildable entity except black holes, of every
                // player, recheck its safety.
                if (whichEntity == Entity.BLACK_HOLE) //black hole, need to check tech boosts
                {
                    for (int u = 0; u < Entity.ENTITY_BUILDABLE_MAX; ++u) //tech boost
                    {
                        if (u != Entity.BLACK_HOLE)
                        {
                            foreach (Entity e in p.entities[u])
                            {
                                ((StrongEntity)e).checkIfSafe();
                            }
                        }
                    }
                }

                // Every other player's turrets search for a new target and their defenders refresh
                // their targets, so the new entity can be engaged at once.
                if (!ReferenceEquals(player, p))
                {
                    foreach (Turret t in p.entities[Entity.TURRET])
                    {
                        t.findNewTarget(true);
                    }

                    foreach (Defender d in p.entities[Entity.DEFENDER])
                    {
                        d.updateTargets();
                    }
                }
            }

            // A new defender makes each of the owner's other buildable entities find its closest
            // friendly defender again.
            if (whichEntity == Entity.DEFENDER) //spawned a defender, refind closest defenders
            {
                for (int u = 0; u < Entity.ENTITY_BUILDABLE_MAX; ++u)
                {
                    if (u != Entity.DEFENDER)
                    {
                        foreach (Entity e in player.entities[u])
                        {
                            ((StrongEntity)e).findClosestFriendlyDefender();
                        }
                    }
                }
            }

            // Reaching the end always reports success.
            return true;
        }

        /// <summary>
        /// Projects a world point through the camera's view and projection, then divides by W to
        /// get normalised device coordinates. For a clip-space result X = 1, W = 2, the screen X is
        /// 0.5; points that are visible fall in -1 to 1 for X and Y.
        /// </summary>
        public Vector3 GetScreenPosition(Vector3 pos)
        {
            Vector4 newPos = new Vector4(pos.X, pos.Y, pos.Z, 1);
            newPos = Vector4.Transform(newPos, camera.view);
            newPos = Vector4.Transform(newPos, camera.projection);

            return new Vector3(newPos.X / newPos.W, newPos.Y / newPos.W, newPos.Z / newPos.W);
        }

        /// <summary>
        /// Same projection, but through skyboxView, for points drawn on the skybox.
        /// </summary>
        public Vector3 GetSkyboxScreenPosition(Vector3 pos)
        {
            Vector4 newPos = new Vector4(pos.X, pos.Y, pos.Z, 1);
            newPos = Vector4.Transform(newPos, camera.skyboxView);
            newPos = Vector4.Transform(newPos, camera.projection);

            return new Vector3(newPos.X / newPos.W, newPos.Y / newPos.W, newPos.Z / newPos.W);
        }

        /// <summary>
        /// Lets the winner be inferred from lastEntity rather than stated.
        /// </summary>
        public void GameOver(StrongEntity lastEntity, bool defenderWin, float cameraDistance)
        {
            GameOver(lastEntity, defenderWin, cameraDistance, false, false);
        }

        /// <summary>
        /// Ends the game once; later calls do nothing until createGameObjects clears gameOver. It
        /// decides victory, plays the result song and runs a camera sequence around the last
        /// entity, then advances campaign progress on a non-skirmish win.
        /// </summary>
        public void GameOver(StrongEntity lastEntity, bool defenderWin, float cameraDistance, bool specifyVictory, bool victory)
        {
            if (!this.gameOver)
            {
                SoundManager.Instance.PauseContinuousSounds();

                this.justHadGameOver = true;

                this.lastEntity = lastEntity;

                // Any step that reads deltaT after this call in the same frame sees zero; Update
                // recomputes it at the start of the next frame.
                this.deltaT = 0.0f; //don't do any more simulation
                this.gameOver = true;

                // With no last entity, the game ends in PauseMenu with no camera sequence, and
                // counts as a loss unless specifyVictory supplies the result.
                if (lastEntity == null)
                {
                    if (!specifyVictory)
                        victory = false;

                    this.victory = victory; //tie
                    this.uiMode = UIMode.PauseMenu;
                }
                else
                {
                    // The last entity belongs to the losing side, so the user wins when its owner
                    // is not UserPlayer. If it belongs to the enemy, victory is true.
                    if (!specifyVictory)
                        victory = lastEntity.owner != UserPlayer;

                    this.victory = victory;

                    if (victory)
                    {
                        SoundManager.Instance.PlaySong("victory");
                    }
                    else
                    {
                        UsefulTip.instance.ShowTip();

                        SoundManager.Instance.PlaySong("defeat");
                    }

                    this.uiMode = UIMode.Cutscene;
                    ScreenManager.Instance.SetScreen(ScreenManager.Instance.CutsceneScreen);

                    // defenderWin selects 2/3 instead of 0 for both colour values of the second
                    // transition.
                    float colorSwitch = defenderWin ? 2.0f / 3.0f : 0.0f;

                    // Five chained transitions, each passed as the last argument of the one
                    // before: three centred on the last entity at cameraDistance, then two moving
                    // to centerOfMass.
                    this.camera.transition = new CameraTransition(lastEntity.Position, null, cameraDistance, 0, 0.5f, false, 2.0f, 0, 0, CameraTransition.Curve.SuperEaseInSuperOut, CameraTransition.Curve.EaseInOut, false, null, false, true,
                    new CameraTransition(lastEntity.Position, null, cameraDistance, 0.5f, 0.5f, false, 0.75f, colorSwitch, colorSwitch, CameraTransition.Curve.EaseInOut, CameraTransition.Curve.EaseInOut, false, null, false, true,
                    new CameraTransition(lastEntity.Position, null, cameraDistance, 0.5f, 0.5f, false, 0.75f, 0.5f, 0.1f, CameraTransition.Curve.EaseInOut, CameraTransition.Curve.EaseInOut, false, null, false, false,
                    new CameraTransition(centerOfMass, null, 0, 0.5f, 0.075f, true, 2.5f, 0.1f, 1, CameraTransition.Curve.SuperEaseInOut, CameraTransition.Curve.SuperEaseInOut, true, null, false, false,
                    new CameraTransition(centerOfMass, null, 0, 0.075f, 0.075f, true, 0.0f, 1, 1, CameraTransition.Curve.EaseInOut, CameraTransition.Curve.EaseInOut, false, null, true, false, null)))));
                }

                //increment level counter if level is complete
                if (victory && !level.isSkirmish)
                {
                    // CURRENT_LEVEL never goes past the last campaign index, CampaignLevels.Count
                    // - 1.
                    if (Settings.Instance.CURRENT_LEVEL < Level.CampaignLevels.Count - 1)
                    {
                        Settings.Instance.CURRENT_LEVEL++;

                        // The unlock count only grows and is saved at once. For example,
                        // CURRENT_LEVEL rising from 2 to 3 with 3 levels unlocked gives 4 unlocked
                        // levels.
                        if (Settings.Instance.CURRENT_LEVEL > Settings.Instance.NUM_LEVELS_UNLOCKED - 1)
                        {
                            Settings.Instance.NUM_LEVELS_UNLOCKED = Settings.Instance.CURRENT_LEVEL + 1;
                            Settings.Save();
                        }
                    }
                }
            }
        }
    }
}
