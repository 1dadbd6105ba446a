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
        readonly GameFixture f;

        public JobTests(GameFixture fixture)
        {
            f = fixture;
        }

        [Fact]
        public void StartShowsTitleCinematicThenMainMenu()
        {
            f.Do(() => { f.Game.DoMenuInitialization(); Cinematic.titleCinematic.Start(); });
            Assert.Equal(LSystemGame.UIMode.Cinematic, f.Game.uiMode);
            Assert.True(f.StepUntil(() => f.Game.uiMode == LSystemGame.UIMode.MainMenu, 2000));
            Assert.Same(ScreenManager.Instance.MainMenu, ScreenManager.Instance.currentScreen);
        }

        ScreenManager Sm { get { return ScreenManager.Instance; } }

        void ToMainMenu()
        {
            f.Do(() => f.Game.DoMenuInitialization());
            f.Step(2);
        }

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
            f.Click(GameFixture.Find<OptionsTab>(Sm.Options, t => t.index == 2));
            f.Step();
            f.Click(GameFixture.Find(Sm.Options, UIID.ID.ForwardKeyBox));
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
            f.Do(() => f.Game.InitializeLevel(false, false, null, seed));
            Assert.True(f.StepUntil(() => f.Game.countdownDone, 1200));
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
            Assert.True(f.StepUntil(() => Sm.currentScreen == Sm.GameOverScreen));
            Assert.False(f.Game.victory);

            f.Step();
            f.Click(GameFixture.Find(Sm.GameOverScreen, UIID.ID.Restart));
            Assert.False(f.Game.gameOver);
            Assert.Equal(12345, f.Game.level.seed);
        }

        [Fact]
        public void PKeyPrintsTheLevelLayout()
        {
            StartSkirmish(777);
            StringWriter output = new StringWriter();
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
    }
}
