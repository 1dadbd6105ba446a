/*
 * Full-screen image overlay that animates its opacity over a fixed duration: FadeIn goes from
 * transparent to opaque, while FadeOut and FadeOutOnce start opaque, fade to zero and then hide.
 * Init resets the timer, so it must run before Update.
 */
using System.Linq;
using Microsoft.Xna.Framework;

namespace LSystemSpace
{
    public class FadeOverlay : UIObject
    {
        public enum FadeType { FadeIn, FadeOut, FadeOutOnce };
        FadeType fadeType;
        /// <summary>
        /// Shared by all instances; a FadeOutOnce overlay runs its Init reset only while this is
        /// true, and then clears it.
        /// </summary>
        public static bool DoTriggeredFade = true;
        float duration;
        float timePassed = 0;

        public FadeOverlay(FadeType fadeType, float duration) 
            : base(Vector2.Zero, Vector2.Zero, HAlign.Fill, VAlign.Fill, false, ContentType.Image, "blackbar")
        {
            this.fadeType = fadeType;
            this.duration = duration;
        }

        public override void Init()
        {
            base.Init();
            if (this.fadeType == FadeType.FadeIn)
            {
                this.opacity = 0;
                timePassed = 0;
            }
            else 
            {
                if (fadeType == FadeType.FadeOut || DoTriggeredFade)
                {
                    if (fadeType == FadeType.FadeOutOnce)
                    {
                        DoTriggeredFade = false;
                    }
                    this.opacity = 1;
                    this.hidden = false;
                    timePassed = 0;
                }
            }
        }

        public override void Update(float deltaT)
        {
            timePassed += deltaT;
            if (fadeType == FadeType.FadeIn)
            {
                // Example: with duration 2, opacity is 0.5 after 1 second, and Min holds it at 1
                // from 2 seconds on.
                this.opacity = MathHelper.Min(1, timePassed / this.duration);
            }
            else
            {
                // Once past the duration the overlay is hidden and its opacity keeps its last
                // value.
                if (timePassed > duration)
                {
                    this.hidden = true;
                }
                else
                {
                    this.opacity = 1 - timePassed / this.duration;
                }
            }
            base.Update(deltaT);
        }
    }
}
