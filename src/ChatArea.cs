/*
 * Runs an on-screen chat panel at the bottom center, made of a hidden entry row (a label and a
 * textbox) and a log of up to five message rows. WriteLine pushes text through the static
 * Instance, shifting older rows up and evicting the oldest. Update counts down each row's
 * remaining lifetime, fades the row during its final half and removes it at zero. WriteLine does
 * nothing until the constructor has set Instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace LSystemSpace
{
    public class ChatArea : UIObject
    {
        const int ENTRY_HEIGHT = 40;
        const int ENTRY_WIDTH = 500;
        const float ENTRY_LIFE_TIME = 7.5f; //seonds
        const int MAX_MESSAGES = 5;

        // singleton
        public static ChatArea Instance = null;

        Textbox textBox;

        /// <summary>
        /// Set by ActivateChatbox and cleared in Update only after base.Update, so children updated
        /// in that same pass can still see it.
        /// </summary>
        public bool justActivated;

        public UIObject textEntryArea = null, logArea;
        /// <summary>
        /// Seconds left for each log row, index-aligned with logArea.InnerElements. Every add or
        /// remove must touch both lists at the same index, or the rows and their timers fall out of
        /// step.
        /// </summary>
        List<float> lifetimes;

        public ChatArea()
            : base(new Vector2(0, -65), new Vector2(800, 50), HAlign.Center, VAlign.Bottom, false, ContentType.Structural, "")
        {
            ChatArea.Instance = this;

            InnerElements = new List<UIObject>();

            textEntryArea = new UIObject(Vector2.Zero, Vector2.Zero, HAlign.Fill, VAlign.Fill, false, ContentType.Structural, "");
            textEntryArea.InnerElements = new List<UIObject>();
            textEntryArea.InnerElements.Add(new Label(Vector2.Zero, HAlign.Left, VAlign.Center, "Chat:", Label.Style.Chat));
            textBox = new Textbox(new Vector2(0, 0), new Vector2(0, 0), HAlign.Fill, VAlign.Fill, 10, HAlign.Left, true, false, true, 42, UIID.ID.ChatTextbox);
            textEntryArea.InnerElements.Add(new UIObject(new Vector2(80, 0), new Vector2(0, 0), HAlign.Fill, VAlign.Fill, false, ContentType.Image, "textboxwide", new List<UIObject>() { textBox }));

            textEntryArea.hidden = true;
            InnerElements.Add(textEntryArea);

            lifetimes = new List<float>();
            logArea = new UIObject(Vector2.Zero, Vector2.Zero, HAlign.Left, VAlign.Top, false, ContentType.Structural, "");
            InnerElements.Add(logArea);

        }

        public void ActivateChatbox()
        {
            textEntryArea.hidden = false;
            justActivated = true;
        }

        public static void WriteLine(string line)
        {
            if (ChatArea.Instance == null)
                return;

            // move all those buggers up
            foreach (UIObject child in Instance.logArea.InnerElements)
            {
                // Each existing row moves up one entry height so that the new row can take the top
                // slot at position zero.
                child.pos.Y -= ENTRY_HEIGHT;
            }

            // At five rows the oldest row (index 0) is dropped from both lists, so the log never
            // holds more than MAX_MESSAGES.
            if (Instance.logArea.InnerElements.Count == MAX_MESSAGES)
            {
                Instance.logArea.InnerElements.RemoveAt(0);
                Instance.lifetimes.RemoveAt(0);
            }

            Instance.logArea.InnerElements.Add(new UIObject(Vector2.Zero, new Vector2(ENTRY_WIDTH, ENTRY_HEIGHT), HAlign.Left, VAlign.Top, false, ContentType.Structural, "", new List<UIObject>() {
                new Label(new Vector2(0,0), HAlign.Left, VAlign.Center, line, Label.Style.Chat)
            }));
            Instance.lifetimes.Add(ENTRY_LIFE_TIME);
        }

        public static void Clear()
        {
            if (ChatArea.Instance != null)
            {
                ChatArea.Instance.lifetimes.Clear();
                ChatArea.Instance.logArea.InnerElements.Clear();
                ChatArea.Instance.textEntryArea.hidden = true;
            }

            // This runs even when no instance exists, so the game always leaves chat mode.
            LSystemGame.instance.chatting = false;
        }

        public override void Update(float deltaT)
        {
            if (textEntryArea.hidden)
                textBox.hasFocus = false;
            else
                textBox.hasFocus = true;

            base.Update(deltaT);

            justActivated = false;

            // After a removal, i steps back so the element that slid into slot i is not skipped.
            // Opacity is the remaining lifetime over half the total, capped at 1. With 3.0 s left
            // it is 3 / 7.5 * 2 = 0.8, and any row with more than 3.75 s left stays fully opaque.
            for (int i = 0; i < lifetimes.Count; i++)
            {
                lifetimes[i] = lifetimes[i] - deltaT;
                if (lifetimes[i] <= 0)
                {
                    lifetimes.RemoveAt(i);
                    logArea.InnerElements.RemoveAt(i);
                    i--;
                }
                else
                    logArea.InnerElements[i].opacity = Math.Min(1.0f, lifetimes[i] / ENTRY_LIFE_TIME * 2.0f);
            }
        }
    }
}
