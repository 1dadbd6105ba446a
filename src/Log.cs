/*
 * Shows a stack of log messages anchored at the bottom right, with the newest message at index 0.
 * Each message is laid out one LogMessage.HEIGHT lower than the one before it. The constructor
 * stores the instance in a static field so that WriteLine can be called from anywhere. Update
 * removes messages flagged for removal and lays out the list again.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace LSystemSpace
{
    public class Log : UIObject
    {
        /// <summary>
        /// Holds the most recently constructed Log; WriteLine does nothing while it is null.
        /// </summary>
        public static Log instance;

        public Log() : base(new Vector2(0, -250), Vector2.Zero, HAlign.Right, VAlign.Bottom, false, ContentType.Structural, "")
        {
            InnerElements = new List<UIObject>();
            instance = this;
        }

        public static void WriteLine(string line)
        {
            if (instance != null)
            {
                instance.InnerElements.Insert(0, new LogMessage(line));
                instance.DoLayout();
            }
        }

        public void AddMessage(LogMessage message)
        {
            LogMessage outMessage = message;
            // The first existing message that can absorb the new one is removed, and the combined
            // result goes to the top instead; otherwise the new message is inserted unchanged.
            for (int i = 0; i < InnerElements.Count; i++)
            {
                // Assumes every inner element is a LogMessage.
                LogMessage m = InnerElements[i] as LogMessage;
                LogMessage result = m.combineWithMessage(message);
                if (result != null)
                {
                    InnerElements.RemoveAt(i);
                    outMessage = result;
                    break;
                }
            }
            InnerElements.Insert(0, outMessage);
            DoLayout();
        }

        /// <summary>
        /// Acts on the static instance, not necessarily on the object it is called on.
        /// </summary>
        public void Clear()
        {
            if (instance != null)
            {
                instance.InnerElements.Clear();
            }
        }

        private void DoLayout()
        {
            for (int i = 0; i < InnerElements.Count; i++)
            {
                // For example, the message at index 2 sits at 2 * HEIGHT.
                InnerElements[i].pos.Y = i * LogMessage.HEIGHT;
            }
        }

        public override void Update(float deltaT)
        {
            for (int i = 0; i < InnerElements.Count; i++)
            {
                if ((InnerElements[i] as LogMessage).shouldBeRemoved)
                {
                    InnerElements.RemoveAt(i);
                    // Steps back so that the element which moved into slot i is also checked.
                    i--;
                }
            }

            DoLayout();

            base.Update(deltaT);
        }
    }
}
