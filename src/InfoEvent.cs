/*
 * A one-shot game event. On Init it shows a message in the shared InfoBox, or fades the box out
 * when the message is empty, and then completes in the same call. Two placeholder tokens are
 * expanded into movement and boost instructions that use the current key bindings.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace LSystemSpace
{
    public class InfoEvent:GameEvent
    {
        string info;
        float duration;
        bool timed;

        /// <summary>
        /// Untimed form: duration stays 0 and timed stays false.
        /// </summary>
        public InfoEvent(string info)
        {
            this.info = info;
        }

        public InfoEvent(string info, float duration)
        {
            this.info = info;
            this.duration = duration;
            this.timed = true;
        }

        public override void Init()
        {
            base.Init();

            if (info != "")
            {
                string infoText = info;

                // The text is built at Init rather than at construction, so it uses whatever keys
                // are bound when the event fires.
                if (info == "$MOVE_CONTROLS")
                {
                    infoText = "Use the mouse to look around and " + Settings.Instance.FORWARD_KEY + Settings.Instance.LEFT_KEY + Settings.Instance.BACK_KEY + Settings.Instance.RIGHT_KEY + " to move";
                }
                else if (info == "$BOOST_CONTROLS")
                {
                    infoText = "To accelerate more quickly, tap " + Settings.Instance.BOOST_KEY.ToString() + " while moving. Make your way to to the next target.";
                }

                InfoBox.instance.ShowText(infoText, timed, duration);
            }
            else
            {
                InfoBox.instance.FadeOut();
            }
            
            // Reached on both branches, so the event never waits on the box.
            Complete();
        }
    }
}
