/*
 * Acts as one tab of the options box. A click switches the box to this tab's pane by index. Each
 * mouse-over call picks the tab's image set first: the selected tab shows the same image in every
 * state, while other tabs show distinct images for normal, hover and pressed.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace LSystemSpace
{
    public class OptionsTab : Button
    {
        private const string MOUSE_OVER_TEX = "tabmouseover";
        private const string PRESSED_TEX = "tabpressed";
        private const string REGULAR_TEX = "empty";
        private const string SELECTED_TEX = "tab";

        /// <summary>
        /// This is the pane index passed to switchPane and compared with selectedIndex.
        /// </summary>
        public int index;

        public OptionsTab(Vector2 pos, Vector2 size, HAlign hAlign, VAlign vAlign, string text, int index) : base(
            pos, size, hAlign, vAlign,
            UIID.ID.None,
            REGULAR_TEX, MOUSE_OVER_TEX, PRESSED_TEX,
            new List<UIObject>()
            {
                new Label(Vector2.Zero, HAlign.Center, VAlign.Center, text)
            })
        {
            this.index = index;
        }

        public override void DoAction()
        {
            OptionsBox.Instance.switchPane(index);
        }

        public override void OnMouseOver(Microsoft.Xna.Framework.Input.MouseState mouseState, Microsoft.Xna.Framework.Input.MouseState lastMouseState, bool isMouseOver)
        {
            // The images are reassigned on every call, before the base handler runs, so a change
            // of selection shows up on the next mouse event without any other update.
            if (this.index != OptionsBox.Instance.selectedIndex)
            {
                mouseOverImageID = MOUSE_OVER_TEX;
                regularImageID = REGULAR_TEX;
                clickImageID = PRESSED_TEX;
            }
            else
            {
                mouseOverImageID = SELECTED_TEX;
                regularImageID = SELECTED_TEX;
                clickImageID = SELECTED_TEX;
            }

            base.OnMouseOver(mouseState, lastMouseState, isMouseOver);
        }
    }
}
