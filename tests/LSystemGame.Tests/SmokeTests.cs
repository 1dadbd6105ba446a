using Xunit;

namespace LSystemSpace.Tests
{
    public class SmokeTests
    {
        [Fact]
        public void ColorLerpMixes()
        {
            var c = Microsoft.Xna.Framework.Graphics.Color.Lerp(Microsoft.Xna.Framework.Graphics.Color.Black, Microsoft.Xna.Framework.Graphics.Color.White, 0.5f);
            Assert.True(c.R > 100);
        }
    }
}
