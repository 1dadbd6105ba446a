/*
 * Notification panel with three child elements, the text, a lit-up background and a sweeping
 * highlight, all animated from the time elapsed since ShowText. ShowText makes all three visible
 * at zero opacity, plays a sound and restarts the clock. Each Update then derives every child's
 * opacity from that clock, so the children finish independently and hide themselves. The static
 * instance points to the most recently constructed box, and Reset hides everything and stops the
 * animation until the next ShowText.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace LSystemSpace
{
    public class InfoBox : UIObject
    {
        /// <summary>
        /// Also used as the wrapping width of the text label, as well as the distance the highlight
        /// travels.
        /// </summary>
        private const float highLightMoveDistance = 500;
        private const float highLightMoveTime = .5f;
        private const float textFadeInTime = .5f;
        private const float textFadeOutTime = 2f;
        private const float backgroundFadeOutTime = .5f;
        /// <summary>
        /// Zero, so the background starts fully lit and the fade-in branch in Update is never
        /// taken.
        /// </summary>
        private const float backgroundFadeInTime = 0f;

        private Label innerText;
        private UIObject litUpBackground;
        private UIObject highLight;
        private float timeSinceShowText;
        private bool enabled;
        /// <summary>
        /// When false, the text stays at full opacity after fading in; when true, it starts fading
        /// out at timeToShowFor.
        /// </summary>
        private bool timed;
        private float timeToShowFor;
        public static InfoBox instance;
        public InfoBox()
            : base(new Vector2(0f, 61f), new Vector2(531f, 258f), HAlign.Left, VAlign.Top, false, ContentType.Image, "infobox")
        {
            innerText = new MultilineLabel(new Vector2(30, 20), highLightMoveDistance, HAlign.Left, VAlign.Top, "", Label.Style.infoBox);
            litUpBackground = new UIObject(Vector2.Zero, new Vector2(700f, 258f), HAlign.Left, VAlign.Top, false, ContentType.Image, "infoboxlitup");
            highLight = new UIObject(Vector2.Zero, new Vector2(90, 255), HAlign.Left, VAlign.Top, false, ContentType.Image, "infoboxhighlight");
            InnerElements.Add(innerText); 
            InnerElements.Add(litUpBackground);
            InnerElements.Add(highLight);
            innerText.hidden = true;
            litUpBackground.hidden = true;
            highLight.hidden = true;
            instance = this;
        }

        public void ShowText(string text, bool timed, float time)
        {
            innerText.hidden = false;
            innerText.SetText(text);
            innerText.opacity = 0f;
            litUpBackground.hidden = false;
            litUpBackground.opacity = 0f;
            highLight.hidden = false;
            highLight.opacity = 0f;
            enabled = true;
            timeToShowFor = time;
            this.timed = timed;
            timeSinceShowText = 0f;
            SoundManager.Instance.PlayUISound("notification");
        }

        public void FadeOut()
        {
            timed = true;
            timeToShowFor = textFadeInTime;
            // Jumps the clock to 0.5 s, past the text fade-in and the highlight sweep, so the text
            // fades out from full opacity over the next 2 s; 0.5 s is also where the background
            // fade ends, so the background hides on the next Update.
            timeSinceShowText = timeToShowFor;
        }

        public override void Update(float deltaT)
        {
            base.Update(deltaT);
            if (enabled)
            {
                timeSinceShowText += deltaT;
                if (timeSinceShowText < backgroundFadeInTime)
                {
                    litUpBackground.opacity = (timeSinceShowText) / backgroundFadeInTime;
                }
                else if (timeSinceShowText < backgroundFadeInTime + backgroundFadeOutTime)
                {
                    litUpBackground.opacity = 1f - (timeSinceShowText - backgroundFadeInTime) / backgroundFadeOutTime;
                }
                else
                {
                    litUpBackground.hidden = true;
                }
                // The background scales with its own opacity: double the box size when just shown,
                // 531x258 at opacity 0.5 (0.25 s), and shrinking to zero as it fades.
                litUpBackground.size = new Vector2(531f, 258f) * 2f * litUpBackground.opacity;
                if (timeSinceShowText < textFadeInTime)
                {
                    innerText.opacity = timeSinceShowText / textFadeInTime;
                }
                else if (!timed || timeSinceShowText < timeToShowFor)
                {
                    innerText.opacity = 1f;
                }
                else if (timeSinceShowText < timeToShowFor + textFadeOutTime)
                {
                    innerText.opacity = 1f - (timeSinceShowText - timeToShowFor) / textFadeOutTime;
                }
                else
                {
                    innerText.hidden = true;
                }
                if (timeSinceShowText < highLightMoveTime)
                {
                    highLight.opacity = 1f - timeSinceShowText / highLightMoveTime;
                    // The highlight slides from x = -90, its own width off the left edge, to x =
                    // 410 over 0.5 s while fading out.
                    highLight.pos.X = -highLight.size.X + highLightMoveDistance * timeSinceShowText / highLightMoveTime;
                }
                else
                {
                    highLight.hidden = true;
                }
            }
        }

        public void Reset()
        {
            innerText.hidden = true;
            highLight.hidden = true;
            litUpBackground.hidden = true;
            enabled = false;
        }
    }
}
