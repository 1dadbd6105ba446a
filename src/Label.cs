/*
 * Shows a line of text as a UI element whose size is taken from the measured text. A style chosen
 * in the constructor picks the font and colour. The header style and the constructor without a
 * style keep the base defaults. SetText stores the string and measures it again.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace LSystemSpace
{
    public class Label : UIObject
    {
        public float textOffset = 0;

        public Label(Vector2 pos, HAlign hAlign, VAlign vAlign, string text) : base(pos, Vector2.Zero, hAlign, vAlign, false, ContentType.Text, text)
        {
            // SetText has to run after the font is chosen, because the size is measured with that
            // font.
            SetText(text);
        }

        public Label(Vector2 pos, HAlign hAlign, VAlign vAlign, string text, Style style) : base(pos, Vector2.Zero, hAlign, vAlign, false, ContentType.Text, text)
        {
            if (style == Style.body)
            {
                this.color = fontColor2;
                this.font = Renderer.Instance.fontHUD;
            }
            else if (style == Style.big)
            {
                font = Renderer.Instance.fontBig;
            }
            else if (style == Style.HUD)
            {
                this.color = HUDFontColor;
                this.font = Renderer.Instance.fontHUD;
            }
            else if (style == Style.Chat)
            {
                this.font = Renderer.Instance.fontHUD;
            }

            if (style == Style.infoBox)
            {
                color = HUDFontColor;
                font = Renderer.Instance.infoFont;
            }

            if (style == Style.credits)
            {
                font = Renderer.Instance.infoFont;
            }

            SetText(text);
        }

        /// <summary>
        /// The height is stretched by textOffset times itself. A 20-unit-high line with textOffset
        /// 0.5 becomes 30 high. Changing textOffset only takes effect at the next SetText call.
        /// </summary>
        public virtual void SetText(string text)
        {
            this.param = text;
            size = font.MeasureString(text);
            size.Y += textOffset * size.Y;
        }

        public enum Style
        {
            header,
            body,
            big,
            HUD,
            Chat,
            infoBox,
            credits,
        }
    }
}
