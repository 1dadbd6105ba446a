/*
 * Shows a cinematic image that zooms and pans over its lifetime. Every Update recomputes the size
 * and position from the fraction of the duration that has elapsed. Size follows an exponential
 * zoom curve, and position follows a straight line between the two pan points. Both are shrunk on
 * screens narrower than the cinematic aspect ratio.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace LSystemSpace
{
    public class PannableCinematicImage : CinematicItem
    {
        float startZoom;
        float endZoom;
        Vector2 startPan;
        Vector2 endPan;
        string image;

        public PannableCinematicImage(float startTime, float duration, float fadeInTime, float fadeOutTime, string image, float startZoom, float endZoom, Vector2 startPan, Vector2 endPan) : base(startTime, duration, fadeInTime, fadeOutTime)
        {
            this.startZoom = startZoom;
            this.endZoom = endZoom;
            this.startPan = startPan;
            this.endPan = endPan;
            this.image = image;

            contentType = ContentType.Image;
            param = "Cinematics\\" + image;

            hAlign = HAlign.Center;
            vAlign = VAlign.Center;

            drawWithFloats = true;
        }

        public override void Update(float deltaT)
        {
            float width = LSystemGame.instance.GraphicsDevice.PresentationParameters.BackBufferWidth;
            float height = LSystemGame.instance.GraphicsDevice.PresentationParameters.BackBufferHeight;
            float aspectRatio = width / height;

            // This fraction is 0 at the start and 1 once the duration has elapsed.
            float portionTime = timeSinceStart / duration;

            Texture2D tex = TextureLoader.LoadTexture("Cinematics\\" + image);
            if (tex != null)
            {
                // Zoom is interpolated geometrically. With startZoom 1 and endZoom 4, halfway
                // through gives 1 × 4^0.5 = 2.
                float zoomRatio = endZoom / startZoom;
                size = new Vector2(tex.Width, tex.Height);

                // This branch applies to a start zoom between 199 and 201. At 10% of the time, the
                // exponent is already 0.005 + 0.95 × (1 − 0.9^40) ≈ 0.94.
                if (Math.Abs(startZoom - 200) < 1) // special formula to make it seem like its zooming way out and then landing back in near the initial camera position
                {
                    size *= startZoom * (float)Math.Pow(zoomRatio, 0.05f * portionTime + 0.95f * (1.0 - Math.Pow(1.0f - portionTime, 40)));
                }
                else
                {
                    size *= startZoom * (float)Math.Pow(zoomRatio, portionTime);
                }

                // On screens narrower than the cinematic ratio, size is scaled by the ratio of the
                // two aspect ratios.
                if (aspectRatio < Cinematic.ASPECT_RATIO)
                {
                    size *= aspectRatio / Cinematic.ASPECT_RATIO;
                }

                // The factor works out to 1.696875 − 0.375 = 1.321875.
                size *= 543.0f / 320.0f - 3.0f / 8.0f; // first number is numerator of the backbuffer width unitless value, second denominator, third is the diff from the backbuffer width to account for the missing black bar
            }

            // The position moves linearly from −startPan to −endPan, and is scaled for narrow
            // screens in the same way as size.
            pos = -(startPan * (1.0f - portionTime) + endPan * portionTime);
            if (aspectRatio < Cinematic.ASPECT_RATIO)
                pos *= aspectRatio / Cinematic.ASPECT_RATIO;

            base.Update(deltaT);
        }
    }
}
