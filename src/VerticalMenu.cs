using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace LSystemSpace
{
    /// <summary>
    /// Builds a centered column of buttons from (id, label) pairs. DoLayout rebuilds every child:
    /// first a darkened backdrop, then one button per pair, spaced 85 apart. When the stack would
    /// be taller than 255, the spacing and the button height shrink by a common scale.
    /// </summary>
    public class VerticalMenu : UIObject
    {
        const float verticalSpacing = 85;
        const string buttonTexture = "button";
        const string buttonMouseOverTexture = "buttonmouseover";
        const string buttonPressedTexture = "buttonPressed";
        static readonly Vector2 buttonSize = new Vector2(300, 65);
        const float darkenerPadding = 50;
        const float maxHeight = 255;
        public List<KeyValuePair<UIID.ID, string>> buttons;

        public VerticalMenu(Vector2 pos, List<KeyValuePair<UIID.ID, string>> buttons)
            : base(pos, Vector2.Zero, HAlign.Fill, VAlign.Fill, false, ContentType.Structural, "")
        {
            this.buttons = buttons;
            DoLayout();
        }

        public void SetButtons(List<KeyValuePair<UIID.ID, string>> buttons)
        {
            this.buttons = buttons;
            DoLayout();
        }

        public void DoLayout()
        {
            // For example, four buttons need 65 + 3 * 85 = 320, so the scale is 255 / 320 ≈ 0.797;
            // two buttons need 150, so the scale stays 1.
            float scale = Math.Min(1, maxHeight / (buttonSize.Y + ((buttons.Count - 1) * verticalSpacing)));
            // Every earlier child is discarded, including any that were added from outside.
            InnerElements.Clear();
            // The backdrop is 100 wider than a button and 100 taller than the stack, which is
            // capped at 255. Starting it 50 above the first button leaves a 50 margin on each
            // side.
            InnerElements.Add(new UIObject(new Vector2(0, -darkenerPadding), new Vector2(buttonSize.X + 100, Math.Min(maxHeight, buttonSize.Y + ((buttons.Count - 1) * verticalSpacing)) + 100), HAlign.Center, VAlign.Top, false, ContentType.Image, "squaredarkener"));
            for (int i = 0; i < buttons.Count; i++)
            {
                // Only the height and spacing are scaled; the button width stays 300.
                InnerElements.Add(new Button(new Vector2(0, i * verticalSpacing * scale), new Vector2(buttonSize.X, buttonSize.Y * scale), HAlign.Center, VAlign.Top, buttons[i].Key, buttonTexture, buttonMouseOverTexture, buttonPressedTexture, new List<UIObject>()
                {
                    new Label(Vector2.Zero,HAlign.Center,VAlign.Center,buttons[i].Value)
                }));
            }
        }
    }
}
