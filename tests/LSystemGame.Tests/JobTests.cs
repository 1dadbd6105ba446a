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
    }
}
