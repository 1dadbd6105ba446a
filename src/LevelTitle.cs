/*
 * Shows a level-intro banner: a darkened box set low on the screen, with the level number above
 * the level name. Show fills both labels, restarts the timer and switches the screen manager to
 * the level intro screen. Update then keeps the overlay fully opaque before fading it out.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace LSystemSpace
{
    public class LevelTitle : UIObject
    {
        public static LevelTitle instance;
        Label textLabel1;
        Label textLabel2;
        float timeSinceStart = 0;

        public LevelTitle()
            : base(Vector2.Zero, Vector2.Zero, HAlign.Fill, VAlign.Fill, false, ContentType.Structural, "")
        {
            UIObject darkener = new UIObject(new Vector2(0, 250), new Vector2(500, 200), HAlign.Center, VAlign.Center, false, ContentType.Image, "darkener");
            textLabel1 = new Label(new Vector2(0, -20), HAlign.Center, VAlign.Center, "", Label.Style.big);
            textLabel2 = new Label(new Vector2(0, 40), HAlign.Center, VAlign.Center, "", Label.Style.header);

            darkener.InnerElements.Add(textLabel1);
            darkener.InnerElements.Add(textLabel2);
            InnerElements.Add(darkener);

            instance = this;
        }

        public void Show(int levelNumber, string levelName)
        {
            textLabel1.SetText("Level " + levelNumber + ":");
            textLabel2.SetText(levelName);

            // Resetting the timer makes each call to Show restart the hold-and-fade cycle.
            timeSinceStart = 0;

            ScreenManager.Instance.SetScreen(ScreenManager.Instance.LevelIntroScreen);
        }

        public override void Update(float deltaT)
        {
            timeSinceStart += deltaT;

            // The overlay is fully opaque for the first 4 s, then fades linearly over the next 2
            // s. At 5 s, opacity is 1 - (5 - 4) / 2 = 0.5. Past 6 s, opacity is left at its last
            // computed value.
            float showTime = 4;
            float intervalTime = 6;

            if (timeSinceStart < showTime)
                opacity = 1;
            else if (timeSinceStart < intervalTime)
            {
                opacity = 1 - (timeSinceStart - showTime) / (intervalTime - showTime);
            }

            base.Update(deltaT);
        }
    }
}
