/*
 * Drives the whole game through GameFixture and checks what each menu, key and click leads to:
 * game mode, current screen, Settings values and the XML files written under the fixture's config
 * folder. Every test shares the one game instance and the Settings, SavedLevels and ScreenManager
 * singletons, so each test first puts the game into a known state itself, with ToMainMenu,
 * StartSkirmish or InitializeLevel. Clicks go straight to the current screen's TestMouse, while
 * key and mouse-button presses travel as window events and take effect on the frame the fixture
 * runs after them. Tests that open a new screen step a frame before reading or clicking its
 * elements.
 */
using System.IO;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace LSystemSpace.Tests
{
    /// <summary>
    /// One short test a job, through the game as Program joins it.
    /// </summary>
    [Collection("Game")]
    public class JobTests
    {
        /// <summary>
        /// The one fixture xUnit shares across the "Game" collection, so state left by one test is
        /// still there in the next.
        /// </summary>
        readonly GameFixture f;

        public JobTests(GameFixture fixture)
        {
            f = fixture;
        }

        [Fact]
        public void StartShowsTitleCinematicThenMainMenu()
        {
            // Both calls run inside one Do, so no frame runs between them and the mode check that
            // follows sees what Start set right away.
            f.Do(() => { f.Game.DoMenuInitialization(); Cinematic.titleCinematic.Start(); });
            Assert.Equal(LSystemGame.UIMode.Cinematic, f.Game.uiMode);
            // StepUntil gives up after 30 seconds of real time, so a cinematic that never ends
            // fails the assert instead of hanging the run.
            Assert.True(f.StepUntil(() => f.Game.uiMode == LSystemGame.UIMode.MainMenu));
            Assert.Same(ScreenManager.Instance.MainMenu, ScreenManager.Instance.currentScreen);
        }

        ScreenManager Sm { get { return ScreenManager.Instance; } }

        void ToMainMenu()
        {
            f.Do(() => f.Game.DoMenuInitialization());
            f.Step(2);
        }

        /// <summary>
        /// Searches every subfolder of the fixture's config folder, because the game chooses the
        /// folder's layout. It returns the text of the first match, or null when no such file
        /// exists yet.
        /// </summary>
        static string SettingsFile(string name)
        {
            string[] found = Directory.GetFiles(GameFixture.ConfigHome, name, SearchOption.AllDirectories);
            return found.Length == 0 ? null : File.ReadAllText(found[0]);
        }

        [Fact]
        public void OptionsAcceptSavesSettingsXml()
        {
            ToMainMenu();
            f.Click(GameFixture.Find(Sm.MainMenu, UIID.ID.Options));
            f.Step();
            Assert.Same(Sm.Options, Sm.currentScreen);
            bool vsync = Settings.Instance.V_SYNC;
            // Clicking option 1 of the V-sync switcher is expected to flip the value read just
            // before. For example, true becomes "<V_SYNC>false</V_SYNC>" in the saved file, since
            // ToLower turns the bool's "False" into the XML form.
            f.Click(GameFixture.Find<Switcher>(Sm.Options, s => s.ID == UIID.ID.VSyncSwitcher).InnerElements[1]);
            f.Click(GameFixture.Find(Sm.Options, UIID.ID.OptionsAcceptButton));

            Assert.Same(Sm.MainMenu, Sm.currentScreen);
            Assert.Contains("<V_SYNC>" + (!vsync).ToString().ToLower() + "</V_SYNC>", SettingsFile("Settings.xml"));
        }

        [Fact]
        public void KeyBoxBindsThePressedKey()
        {
            ToMainMenu();
            f.Click(GameFixture.Find(Sm.MainMenu, UIID.ID.Options));
            f.Step();
            // The options tab at index 2 holds the key boxes, and this test reads ForwardKeyBox
            // from it.
            f.Click(GameFixture.Find<OptionsTab>(Sm.Options, t => t.index == 2));
            f.Step();
            f.Click(GameFixture.Find(Sm.Options, UIID.ID.ForwardKeyBox));
            // The key reaches the game only as a window event, after the key box has been clicked
            // into waiting for a key.
            f.Press(System.Windows.Forms.Keys.I);
            f.Step();

            Assert.Equal(Keys.I, Settings.Instance.FORWARD_KEY);
            f.Click(GameFixture.Find(Sm.Options, UIID.ID.OptionsCancelButton));
            Assert.Equal(Keys.W, Settings.Instance.FORWARD_KEY);
        }

        [Fact]
        public void CreditsOpenAndGoBack()
        {
            ToMainMenu();
            f.Click(GameFixture.Find(Sm.MainMenu, UIID.ID.Credits));
            f.Step();
            Assert.Same(Sm.Credits, Sm.currentScreen);
            f.Click(GameFixture.Find(Sm.Credits, UIID.ID.BackButton));
            Assert.Same(Sm.MainMenu, Sm.currentScreen);
        }

        void StartSkirmish(int seed)
        {
            // Builds a level from the seed alone, then steps until the start countdown is done so
            // the tests act in live play. Later tests read the seed back from level.seed.
            f.Do(() => f.Game.InitializeLevel(false, false, null, seed));
            Assert.True(f.StepUntil(() => f.Game.countdownDone));
        }

        [Fact]
        public void PauseResumeSurrenderAndRestart()
        {
            StartSkirmish(12345);
            f.Press(System.Windows.Forms.Keys.Escape);
            Assert.Equal(LSystemGame.UIMode.PauseMenu, f.Game.uiMode);
            Assert.Same(Sm.pauseScreen, Sm.currentScreen);
            f.Click(GameFixture.Find(Sm.pauseScreen, UIID.ID.Resume));
            Assert.Equal(LSystemGame.UIMode.InGame, f.Game.uiMode);
            f.Step();

            f.Press(System.Windows.Forms.Keys.Escape);
            f.Click(GameFixture.Find(Sm.pauseScreen, UIID.ID.SurrenderButton));
            // Surrendering ends the game as a loss once the game-over screen shows up.
            Assert.True(f.StepUntil(() => Sm.currentScreen == Sm.GameOverScreen));
            Assert.False(f.Game.victory);

            f.Step();
            // Restart is expected to replay the same seed, 12345, with gameOver cleared.
            f.Click(GameFixture.Find(Sm.GameOverScreen, UIID.ID.Restart));
            Assert.False(f.Game.gameOver);
            Assert.Equal(12345, f.Game.level.seed);
        }

        [Fact]
        public void PKeyPrintsTheLevelLayout()
        {
            StartSkirmish(777);
            StringWriter output = new StringWriter();
            // The P key writes the layout to standard output. The finally block restores an
            // auto-flushing stdout even when Press throws, so later console output still appears.
            System.Console.SetOut(output);
            try
            {
                f.Press(System.Windows.Forms.Keys.P);
            }
            finally
            {
                System.Console.SetOut(new StreamWriter(System.Console.OpenStandardOutput()) { AutoFlush = true });
            }
            Assert.Contains("Seed: 777", output.ToString());
            Assert.Contains("new SpawnPosition(0, Entity.AVATAR", output.ToString());
        }

        [Fact]
        public void CampaignPlayRunsIntroThenLevelOneWithItsScript()
        {
            ToMainMenu();
            // A saved level past the unlocked ones falls back to the last unlocked level.
            f.Do(() => { Settings.Instance.NUM_LEVELS_UNLOCKED = 1; Settings.Instance.CURRENT_LEVEL = 3; });
            f.Click(GameFixture.Find(Sm.MainMenu, UIID.ID.Campaign));
            f.Step();
            Assert.Same(Sm.CampaignMenu, Sm.currentScreen);
            // With one level unlocked, the last unlocked index is 0, so the saved index 3 is
            // pulled down to 0.
            Assert.Equal(0, Settings.Instance.CURRENT_LEVEL);
            f.Click(GameFixture.Find(Sm.CampaignMenu, UIID.ID.CampaignPlayButton));
            f.Step();
            Assert.Equal(LSystemGame.UIMode.Cinematic, f.Game.uiMode);
            // Escape skips the intro cinematic, and the test then waits for play to begin.
            f.Press(System.Windows.Forms.Keys.Escape);

            Assert.True(f.StepUntil(() => f.Game.uiMode == LSystemGame.UIMode.InGame));
            // Level numbers count from 1 while CURRENT_LEVEL counts from 0: index 0 here plays
            // level 1.
            Assert.Equal(1, f.Game.level.number);
            Assert.NotEmpty(f.Game.level.eventList);
            Assert.IsType<Avatar>(f.Game.avatar);
        }

        /// <summary>
        /// Returns the first StrongEntity owned by any player other than the user, searching each
        /// of that player's entity lists in turn, or null if there is none.
        /// </summary>
        StrongEntity EnemyStructure()
        {
            foreach (Player p in f.Game.players)
                if (p != f.Game.UserPlayer)
                    foreach (System.Collections.Generic.List<Entity> list in p.entities)
                        foreach (Entity e in list)
                            if (e is StrongEntity) return (StrongEntity)e;
            return null;
        }

        [Fact]
        public void CampaignVictoryUnlocksAndNextLevelStartsTheNext()
        {
            f.Do(() =>
            {
                Settings.Instance.NUM_LEVELS_UNLOCKED = 1;
                f.Game.InitializeLevel(true, false, Level.CampaignLevels[1], 0);
                // Winning campaign index 1 (level 2) is expected to move CURRENT_LEVEL to 2 and
                // raise NUM_LEVELS_UNLOCKED from 1 to 3, so indices 0 to 2 are open.
                f.Game.GameOver(EnemyStructure(), false, 50);
            });
            Assert.Equal(2, Settings.Instance.CURRENT_LEVEL);
            Assert.Equal(3, Settings.Instance.NUM_LEVELS_UNLOCKED);
            Assert.True(f.StepUntil(() => Sm.currentScreen == Sm.GameOverScreen));

            f.Step();
            f.Click(GameFixture.Find(Sm.GameOverScreen, UIID.ID.NextLevel));
            // NextLevel plays index 2, which is level number 3.
            Assert.Equal(3, f.Game.level.number);
        }

        [Fact]
        public void WinningTheLastDemoLevelShowsTheNagScreen()
        {
            f.Do(() =>
            {
                // With the six levels asserted below, the last index is 5.
                int last = Level.CampaignLevels.Count - 1;
                f.Game.InitializeLevel(true, false, Level.CampaignLevels[last], 0);
                f.Game.GameOver(EnemyStructure(), false, 50, true, true);
            });
            Assert.Equal(6, Level.CampaignLevels.Count);
            Assert.True(f.StepUntil(() => Sm.currentScreen == Sm.NagScreen));
            Assert.NotNull(GameFixture.Find(Sm.NagScreen, UIID.ID.DemoBuyButton));
        }

        [Fact]
        public void SkirmishIsLockedButPlaysAgainstTheAIBehindTheGate()
        {
            ToMainMenu();
            Button skirmish = GameFixture.Find(Sm.MainMenu, UIID.ID.Skirmish);
            f.Click(skirmish);
            // The disabled Skirmish button leaves the main menu in place, so the test opens the
            // skirmish menu directly.
            Assert.Same(Sm.MainMenu, Sm.currentScreen);
            Assert.True(skirmish.disabled);

            f.Do(() => Sm.SetScreen(Sm.SkirmishMenu));
            f.Step();
            HeuristicAIplayer.Difficulty difficulty = Settings.Instance.DIFFICULTY;
            // Clicks option 1 when the difficulty is 0 and option 0 otherwise, so the click always
            // picks a different difficulty.
            f.Click(GameFixture.Find<Switcher>(Sm.SkirmishMenu, s => s.ID == UIID.ID.DifficultySwitcher).InnerElements[(int)difficulty == 0 ? 1 : 0]);
            Assert.NotEqual(difficulty, Settings.Instance.DIFFICULTY);
            f.Click(GameFixture.Find(Sm.SkirmishMenu, UIID.ID.SkirmishPlayButton));
            f.Step();
            Assert.Same(Sm.LevelSelectScreen, Sm.currentScreen);
            f.Click(GameFixture.Find(Sm.LevelSelectScreen, UIID.ID.CustomPlayButton));

            Assert.True(f.Game.level.isSkirmish);
            // players[1] is the opponent, which this path creates as the heuristic AI.
            Assert.IsType<HeuristicAIplayer>(f.Game.players[1]);
        }

        [Fact]
        public void NumberKeyAndClickBuildWithEnergy()
        {
            StartSkirmish(4242);
            // Gives the user enough energy that the build can't fail for lack of it.
            f.Do(() => f.Game.UserPlayer.energy = 1000);
            f.Press(System.Windows.Forms.Keys.D2);
            f.Step();
            // Key D2 selects entity index 1, one below the digit.
            Assert.Equal(1, f.Game.selectedEntity);
            int turrets = f.Game.UserPlayer.entities[Entity.TURRET].Count;
            f.Mouse(System.Windows.Forms.MouseButtons.Left, true);
            f.Mouse(System.Windows.Forms.MouseButtons.Left, false);

            Assert.Equal(turrets + 1, f.Game.UserPlayer.entities[Entity.TURRET].Count);
            // The click at the window's centre places one turret, and energy drops by exactly the
            // turret's cost, compared with zero decimal places.
            Assert.Equal(1000 - Entity.costs[Entity.TURRET], f.Game.UserPlayer.energy, 0);
        }

        [Fact]
        public void RightButtonHoldsMapMode()
        {
            StartSkirmish(99);
            // Map mode lasts only while the right button is held.
            f.Mouse(System.Windows.Forms.MouseButtons.Right, true);
            Assert.True(f.Game.mapMode);
            f.Mouse(System.Windows.Forms.MouseButtons.Right, false);
            Assert.False(f.Game.mapMode);
        }

        [Fact]
        public void SaveLevelFromPauseWritesSavedLevelsXml()
        {
            StartSkirmish(31337);
            f.Press(System.Windows.Forms.Keys.Escape);
            f.Click(GameFixture.Find(Sm.pauseScreen, UIID.ID.SaveButton));

            // Saving puts the seed at index 0 of both the saved and recently played lists, shows a
            // notification and writes it to SavedLevels.xml.
            Assert.Equal(31337, SavedLevels.Instance.Saved[0]);
            Assert.Equal(31337, SavedLevels.Instance.RecentlyPlayed[0]);
            Assert.False(PopupNotification.instance.hidden);
            Assert.Contains("31337", SettingsFile("SavedLevels.xml"));
            // A frame is stepped before the notification's OK button is clicked.
            f.Step();
            f.Click(GameFixture.Find(Sm.pauseScreen, UIID.ID.NotificationOkButton));
            Assert.True(PopupNotification.instance.hidden);
        }

        [Fact]
        public void LevelBrowserPicksSavesAndPlaysASeed()
        {
            ToMainMenu();
            f.Do(() => Sm.SetScreen(Sm.SkirmishMenu));
            f.Step();
            f.Click(GameFixture.Find(Sm.SkirmishMenu, UIID.ID.SkirmishPlayButton));
            f.Step(2);
            // Picks a visible thumbnail other than the one already selected, so the click can be
            // seen to change the selection.
            LevelThumbnail second = GameFixture.Find<LevelThumbnail>(Sm.LevelSelectScreen, t => t.seed != LevelBrowser.Instance.selectedSeed && !t.hidden);
            f.Click(second);
            Assert.Equal(second.seed, LevelBrowser.Instance.selectedSeed);

            f.Click(GameFixture.Find(Sm.LevelSelectScreen, UIID.ID.CustomSaveButton));
            Assert.Equal(second.seed, SavedLevels.Instance.Saved[0]);
            f.Do(() => PopupNotification.instance.HideNotification());
            // The Favorites tab is expected to list the seed just saved.
            f.Click(GameFixture.Find<LevelBrowserTab>(Sm.LevelSelectScreen, t => t.mode == LevelBrowser.Mode.Favorites));
            f.Step();
            Assert.NotNull(GameFixture.Find<LevelThumbnail>(Sm.LevelSelectScreen, t => t.seed == second.seed && !t.hidden));

            f.Click(GameFixture.Find(Sm.LevelSelectScreen, UIID.ID.CustomPlayButton));
            Assert.Equal(second.seed, f.Game.level.seed);
            // Playing a seed from the browser puts it at index 0 of the recently played list.
            Assert.Equal(second.seed, SavedLevels.Instance.RecentlyPlayed[0]);
        }

        [Fact]
        public void AIPlayerBuildsDuringASkirmish()
        {
            StartSkirmish(2468);
            Player ai = f.Game.players[1];
            // Sums the counts of the AI's entity lists 0 to 4, the lists this test counts as
            // structures.
            System.Func<int> structures = () => { int n = 0; for (int i = 0; i < 5; i++) n += ai.entities[i].Count; return n; };
            int before = structures();
            f.Do(() => ai.energy = 2000);
            // With the AI given 2000 energy, the test waits up to 30 seconds for that count to
            // grow.
            Assert.True(f.StepUntil(() => structures() > before));
        }

        [Fact]
        public void MultiplayerSetupTakesNicknameGameTypeAndLevelMode()
        {
            ToMainMenu();
            Assert.True(GameFixture.Find(Sm.MainMenu, UIID.ID.Multiplayer).disabled);
            f.Do(() =>
            {
                f.Game.multiplayerMode = true; // what the demo-disabled Multiplayer button does
                Settings.Instance.MULTIPLAYER_NICKNAME = "You";
                // These settings are fixed first so that what Host does, and what the switchers
                // change, can be predicted.
                Settings.Instance.MULTIPLAYER_LEVEL = NetCommon.MultiplayerLevel.NoLevel;
                Settings.Instance.MULTIPLAYER_SEARCH_TYPE = Settings.MultiplayerSearchType.LAN;
                Sm.SetScreen(Sm.MultiplayerMenu);
            });
            f.Step(2);
            // With LAN search and no level chosen, Host is expected to show a notification and
            // stay on the multiplayer menu.
            f.Click(GameFixture.Find(Sm.MultiplayerMenu, UIID.ID.MultiplayerHostButton));
            Assert.False(PopupNotification.instance.hidden);
            Assert.Same(Sm.MultiplayerMenu, Sm.currentScreen);
            f.Do(() => PopupNotification.instance.HideNotification());

            f.Click(GameFixture.Find(Sm.MultiplayerMenu, UIID.ID.NicknameTextbox));
            // Three Backspaces erase "You" and the letters then type "ann" in lower case, since
            // Shift is not held. A frame is stepped after each key.
            foreach (System.Windows.Forms.Keys k in new[] { System.Windows.Forms.Keys.Back, System.Windows.Forms.Keys.Back, System.Windows.Forms.Keys.Back, System.Windows.Forms.Keys.A, System.Windows.Forms.Keys.N, System.Windows.Forms.Keys.N })
            {
                f.Press(k);
                f.Step();
            }
            Assert.Equal("ann", Settings.Instance.MULTIPLAYER_NICKNAME);

            // Option 0 of the search switcher gives Private, and option 1 of the level switcher
            // gives Random.
            f.Click(GameFixture.Find<Switcher>(Sm.MultiplayerMenu, s => s.ID == UIID.ID.SearchTypeSwitcher).InnerElements[0]);
            Assert.Equal(Settings.MultiplayerSearchType.Private, Settings.Instance.MULTIPLAYER_SEARCH_TYPE);
            f.Click(GameFixture.Find<Switcher>(Sm.MultiplayerMenu, s => s.ID == UIID.ID.MultiplayerLevelSwitcher).InnerElements[1]);
            Assert.Equal(NetCommon.MultiplayerLevel.Random, Settings.Instance.MULTIPLAYER_LEVEL);
            // Turns multiplayer mode back off so that later tests on the shared game don't start
            // in it.
            f.Do(() => f.Game.multiplayerMode = false);
        }
    }
}
