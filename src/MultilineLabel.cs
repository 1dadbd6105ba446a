/*
 * A Label that word-wraps its text to a fixed pixel width. It measures with the label's font and
 * inserts a newline before any word that would make a line too wide.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LSystemSpace
{
    public class MultilineLabel : Label
    {
        private float width;

        public MultilineLabel(Vector2 pos, float width, HAlign hAlign, VAlign vAlign, string text, Style style) : base(pos, hAlign, vAlign, text, style)
        {
            this.width = width;
            SetText(text);
        }

        public override void SetText(string text)
        {
            string newText = "";           
            string[] words = text.Split(' ');
            int lastCut = 0;
            int bufferSize = 0;
            foreach (string word in words)
            {
                // Example: for "hello world again" where only "hello world" fits, "again" fails
                // this test. "hello world " plus a newline is emitted and the cut moves to 12. The
                // bufferSize > 0 guard lets a line's first word exceed width on its own.
                if (bufferSize > 0 && font.MeasureString(text.Substring(lastCut,bufferSize + word.Length)).X > width)
                {
                    newText += text.Substring(lastCut, bufferSize) + "\n";
                    lastCut += bufferSize;
                    bufferSize = 0;
                }
                // The +1 counts the separating space, so the buffer stays aligned with positions
                // in the original text.
                bufferSize += word.Length + 1;
            }

            newText += text.Substring(lastCut);
            base.SetText(newText);
        }
        
    }
}
