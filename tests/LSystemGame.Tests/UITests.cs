/*
 * Checks child alignment inside a scaled box with no game running, and a nickname textbox that
 * needs the game's keyboard state.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace LSystemSpace.Tests
{
    /// <summary>
    /// Has no Game collection, so it runs without the fixture.
    /// </summary>
    public class UILayoutTests
    {
        [Fact]
        public void AlignmentPlacesChildrenByTheirRules()
        {
            // A 1000x500 box centred on a 960x540 buffer (scale 0.5) spans (230,145)-(730,395).
            var left = new UIObject(new Vector2(10, 20), new Vector2(100, 50), UIObject.HAlign.Left, UIObject.VAlign.Top, false, UIObject.ContentType.Structural, "");
            // Measured from the box's bottom-right (730, 395): 730 - 5 - 50 = 675 and 395 - 10 -
            // 25 = 360.
            var right = new UIObject(new Vector2(-10, -20), new Vector2(100, 50), UIObject.HAlign.Right, UIObject.VAlign.Bottom, false, UIObject.ContentType.Structural, "");
            // The box centre (480, 270) minus half of 50x25 gives (455, 257.5); the y offset of 40
            // × 0.5 adds 20.
            var centre = new UIObject(new Vector2(0, 40), new Vector2(100, 50), UIObject.HAlign.Center, UIObject.VAlign.Center, false, UIObject.ContentType.Structural, "");
            // The x offset of 300 × 0.5 = 150 moves the left edge to 380 and shrinks the width
            // from 500 to 350; the height fills all 250.
            var fill = new UIObject(new Vector2(300, 0), Vector2.Zero, UIObject.HAlign.Fill, UIObject.VAlign.Fill, false, UIObject.ContentType.Structural, "");
            // Fractions of the box: 230 + 0.25 × 500 = 355 and 145 + 0.5 × 250 = 270.
            var relative = new UIObject(new Vector2(0.25f, 0.5f), Vector2.Zero, UIObject.HAlign.Relative, UIObject.VAlign.Relative, false, UIObject.ContentType.Structural, "");
            var box = new UIObject(Vector2.Zero, new Vector2(1000, 500), UIObject.HAlign.Center, UIObject.VAlign.Center, false, UIObject.ContentType.Structural, "",
                new System.Collections.Generic.List<UIObject> { left, right, centre, fill, relative });

            // Structural content draws nothing, so no sprite batch is needed.
            box.Draw(null, Vector2.Zero, new Vector2(960, 540), 0.5f, 1f);

            Assert.Equal(new Vector2(230, 145), box.topLeft);
            Assert.Equal(new Vector2(235, 155), left.topLeft);
            Assert.Equal(new Vector2(50, 25), left.scaledSize);
            Assert.Equal(new Vector2(675, 360), right.topLeft);
            Assert.Equal(new Vector2(455, 277.5f), centre.topLeft);
            Assert.Equal(new Vector2(380, 145), fill.topLeft);
            Assert.Equal(new Vector2(350, 250), fill.scaledSize);
            Assert.Equal(new Vector2(355, 270), relative.topLeft);
        }
    }

    [Collection("Game")]
    public class UIGameTests
    {
        readonly GameFixture f;

        public UIGameTests(GameFixture fixture)
        {
            f = fixture;
        }

        [Fact]
        public void NicknameTextboxTypesIntoSettingUpToItsLength()
        {
            f.Do(() =>
            {
                Settings.Instance.MULTIPLAYER_NICKNAME = "";
                // Through Back, "ab" becomes "a". C and D fill the three characters, and E is
                // dropped.
                var box = new Textbox(Vector2.Zero, new Vector2(300, 50), UIObject.HAlign.Left, UIObject.VAlign.Top, 0, UIObject.HAlign.Center, false, true, false, 3, UIID.ID.NicknameTextbox);
                // DoAction runs before typing, as clicking the box would.
                box.DoAction();
                foreach (Keys k in new[] { Keys.A, Keys.B, Keys.Back, Keys.C, Keys.D, Keys.E })
                {
                    // An empty previous state with only k now held makes each Update see k as a
                    // new press.
                    f.Game.lastKeyboardState = new KeyboardState();
                    f.Game.keyboardState = new KeyboardState(k);
                    box.Update(0.1f);
                }
            });

            Assert.Equal("acd", Settings.Instance.MULTIPLAYER_NICKNAME);
        }
    }
}
