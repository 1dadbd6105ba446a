/*
 * Shows a centered dark panel holding two text lines that count down to the start of a game, with
 * the text rewritten on every Update from the game's shared state. In multiplayer both lines stay
 * blank until an opponent nickname is known; after that the top line shows "own nickname vs
 * opponent" and the bottom line shows the countdown. In single-player only the top line is used,
 * for the countdown.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace LSystemSpace
{
    public class CountdownTimer : UIObject
    {
        Label textLabel1;
        Label textLabel2;
        public CountdownTimer() : base(Vector2.Zero, Vector2.Zero, HAlign.Fill, VAlign.Fill, false, ContentType.Structural, "")
        {
            // The darkener panel owns both labels, so they are positioned relative to it rather
            // than to the full-screen timer.
            UIObject darkener = new UIObject(new Vector2(0,325), new Vector2(700, 250), HAlign.Center, VAlign.Center, false, ContentType.Image, "darkener");
            textLabel1 = new Label(new Vector2(0, -20), HAlign.Center, VAlign.Center, "", Label.Style.big);
            textLabel2 = new Label(new Vector2(0, 40), HAlign.Center, VAlign.Center, "", Label.Style.header);
            darkener.InnerElements.Add(textLabel1);
            darkener.InnerElements.Add(textLabel2);

            InnerElements.Add(darkener);
        }

        public override void Update(float deltaT)
        {
            // Only totalLevelTime is truncated before the subtraction; for example, COUNTDOWN_FROM
            // 5 and 2.7 seconds elapsed gives 5 - 2 = "Game starts in 3 seconds".
            string countdownText = "Game starts in " + (LSystemGame.COUNTDOWN_FROM - (int)LSystemGame.instance.totalLevelTime) + " seconds";

            if (LSystemGame.instance.multiplayerMode)
            {
                // Both labels are cleared on every frame while the opponent nickname is still an
                // empty string.
                if (NetworkManager.Instance.opponentNickname != "")
                {
                    textLabel1.SetText(Settings.Instance.MULTIPLAYER_NICKNAME + " vs " + NetworkManager.Instance.opponentNickname);
                    textLabel2.SetText(countdownText);
                }
                else
                {
                    textLabel1.SetText("");
                    textLabel2.SetText("");
                }
            }
            else
            {
                textLabel1.SetText(countdownText);
                textLabel2.SetText("");
            }

            base.Update(deltaT);
        }
    }
}
