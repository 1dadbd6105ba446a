/*
 * Shows a timed UI item that stays hidden until Start is called, then fades its opacity in, holds
 * it at full, fades it out over its duration and hides again. State runs Idle, Started, Finished,
 * and Reset returns it to Idle. StartTime is only stored and exposed; something outside these
 * classes must compare it with the clock and call Start. CinematicCaption is such an item holding
 * one large label near the bottom centre.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LSystemSpace
{
    public class CinematicItem : UIObject
    {
        public enum State
        {
            Idle,
            Started,
            Finished
        }

        State state = State.Idle;
        public State CurrentState { get { return state; } } 

        protected float duration;
        protected float timeSinceStart = 0;

        float fadeInTime;
        float fadeOutTime;

        float startTime;
        public float StartTime { get { return startTime; } }

        public CinematicItem(float startTime, float duration, float fadeInTime, float fadeOutTime)
            : base(Vector2.Zero, Vector2.Zero, HAlign.Fill, VAlign.Fill, false, ContentType.Structural, "")
        {
            this.duration = duration;
            this.fadeInTime = fadeInTime;
            this.fadeOutTime = fadeOutTime;
            hidden = true;
            this.startTime = startTime;
        }

        /// <summary>
        /// Leaves timeSinceStart as it was; Start sets it back to zero.
        /// </summary>
        public void Reset()
        {
            state = State.Idle;
            hidden = true;
        }

        public override void Update(float deltaT)
        {
            if (!hidden)
            {
                timeSinceStart += deltaT;
                opacity = 1f;
                // Example with duration 5, fadeIn 1, fadeOut 2: at 0.5 s opacity is 0.5, from 1 to
                // 3 s it is 1, and at 4 s it is 1 - (4 - 3) / 2 = 0.5.
                if (timeSinceStart < fadeInTime)
                {
                    opacity = timeSinceStart / fadeInTime;
                }
                // Runs after the fade-in check, so where the two windows overlap the fade-out
                // value wins.
                if (timeSinceStart > duration - fadeOutTime)
                {
                    opacity = 1f - (timeSinceStart - (duration - fadeOutTime)) / fadeOutTime;
                }
                // Ends on the first frame past the duration; the item hides itself and reports
                // Finished.
                if (timeSinceStart > duration)
                {
                    hidden = true;
                    state = State.Finished;
                }
            }
            base.Update(deltaT);
        }

        public void Start()
        {
            hidden = false;
            timeSinceStart = 0;
            // Starts fully transparent so the first Update fades in from zero.
            opacity = 0f;
            state = State.Started;
        }
    }

    public class CinematicCaption : CinematicItem
    {
        public CinematicCaption(float startTime, float duration, float fadeInTime, float fadeOutTime, string caption)
            : base(startTime, duration, fadeInTime, fadeOutTime)
        {
            // Placed 70 units above the bottom edge and centred horizontally inside the
            // full-screen item.
            Label l = new Label(new Vector2(0, -70), HAlign.Center, VAlign.Bottom, caption, Label.Style.big);
            InnerElements.Add(l);
        }
    }
}
