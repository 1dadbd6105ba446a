/*
 * Large label offset 440 on Y that starts hidden. The latest constructed instance is kept in a
 * static field, and setPrompt changes only its text.
 */
using Microsoft.Xna.Framework;

namespace LSystemSpace
{
    internal class OnScreenPrompt : Label
    {
        public static OnScreenPrompt instance;

        public OnScreenPrompt()
            : base(new Vector2(0.0f, 440f), UIObject.HAlign.Center, UIObject.VAlign.Center, "", Label.Style.big)
        {
            OnScreenPrompt.instance = this;
            this.hidden = true;
        }

        public void setPrompt(string prompt) => this.SetText(prompt);
    }
}
