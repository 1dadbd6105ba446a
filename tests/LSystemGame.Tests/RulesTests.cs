/*
 * Checks the energy income formula and Settings/SavedLevels persistence under a temporary config
 * home, restoring the shared singletons afterwards.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace LSystemSpace.Tests
{
    /// <summary>
    /// The rules and error paths the jobs rest on.
    /// </summary>
    [Collection("Game")]
    public class RulesTests
    {
        [Fact]
        public void IncomeIsLinearUpToFiveNodesThenFlattens()
        {
            Player player = new Player(0, null, "You", "Your", Microsoft.Xna.Framework.Graphics.Color.White);
            // Only the count of the list matters to income, so null entries are enough. With 3
            // nodes, income is 4.5, and Update(2) adds 9 energy.
            for (int i = 0; i < 3; i++) player.entities[Entity.ENERGY_NODE].Add(null);
            player.Update(2);
            Assert.Equal(3 * 1.5f, player.income, 3);
            Assert.Equal(3 * 1.5f * 2, player.energy, 3);

            for (int i = 0; i < 27; i++) player.entities[Entity.ENERGY_NODE].Add(null);
            player.Update(1);
            // With 30 nodes, the 25 above five add 7·atan(25/7) ≈ 9.08 rather than 25. That gives
            // (5 + 9.08) × 1.5 ≈ 21.13, and the bonus can never pass 7·π/2 ≈ 11.
            Assert.Equal((5 + (float)Math.Atan(25 / 7.0) * 7) * 1.5f, player.income, 3);
        }

        [Fact]
        public void SettingsAndSavedLevelsRoundTripAndFallBackToDefaults()
        {
            string home = Path.Combine(Path.GetTempPath(), "lsystemgame-rules-" + Guid.NewGuid().ToString("N"));
            // The previous singletons are kept so that finally can put them back for the other
            // tests in the collection.
            string oldHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            Settings oldSettings = Settings.Instance;
            SavedLevels oldLevels = SavedLevels.Instance;
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home);
            try
            {
                // A fresh home holds no settings file, so Load reports none found.
                Assert.False(Settings.Load().foundSettings);
                Settings.Instance.FORWARD_KEY = Keys.Up;
                Settings.Instance.NUM_LEVELS_UNLOCKED = 4;
                Settings.Save();
                // Load returns the instance that Save writes, so the added 42 is saved.
                SavedLevels.Load().Saved.Add(42);
                SavedLevels.Save();

                Settings loaded = Settings.Load();
                Assert.True(loaded.foundSettings);
                Assert.Equal(Keys.Up, loaded.FORWARD_KEY);
                Assert.Equal(4, loaded.NUM_LEVELS_UNLOCKED);
                Assert.Equal(42, SavedLevels.Load().Saved[0]);

                // Overwrites every saved XML with truncated markup, so both loads must fall back
                // to defaults: FORWARD_KEY W and no saved levels.
                foreach (string file in Directory.GetFiles(home, "*.xml", SearchOption.AllDirectories))
                    File.WriteAllText(file, "<Settings><FORWARD_KEY>nonsense");
                Assert.False(Settings.Load().foundSettings);
                Assert.Equal(Keys.W, Settings.Instance.FORWARD_KEY);
                Assert.Empty(SavedLevels.Load().Saved);
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", oldHome);
                // The singletons are private static fields named instance, so they are restored by
                // reflection.
                typeof(Settings).GetField("instance", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, oldSettings);
                typeof(SavedLevels).GetField("instance", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, oldLevels);
            }
        }
    }
}
