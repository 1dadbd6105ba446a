/*
 * Settings control that rebinds one game key. Clicking it takes focus, and the next key that goes
 * down while focused is written to the matching Settings field and shown on the inner label; a
 * click elsewhere cancels. The control's ID decides which Settings key Init reads and SubmitValue
 * writes, so both switches must list the same IDs. While focused, Update swaps all three button
 * textures to the selected image and blinks a cursor in the label.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

namespace LSystemSpace
{
    public class KeyBox : Button
    {
        private bool hasBackground = false;
        /// <summary>
        /// When true, clicking outside the box does not drop focus.
        /// </summary>
        private bool alwaysFocused;
        public bool hasFocus = false;

        private Label innerLabel;

        private const string REGULAR_TEX = "textbox";
        private const string MOUSE_OVER_TEX = "textboxmouseover";
        private const string PRESSED_TEX = "textboxclicked";
        private const string SELECTED_TEX = "textboxselected";

        private Keys key;

        /// <summary>
        /// Seconds into the current one-second blink cycle.
        /// </summary>
        private float blinkTimer;

        public KeyBox(Vector2 pos, Vector2 size, UIObject.HAlign hAlign, UIObject.VAlign vAlign, float lPadding, UIObject.HAlign textAlign, bool alwaysFocused, bool hasBackground, UIID.ID id) : base(pos, size, hAlign, vAlign, id, REGULAR_TEX, MOUSE_OVER_TEX, SELECTED_TEX)
        {
            this.hasBackground = hasBackground;
            this.alwaysFocused = alwaysFocused;
            InnerElements = new List<UIObject>();
            innerLabel = new Label(new Vector2(lPadding, 0), textAlign, UIObject.VAlign.Center, "", Label.Style.body);
            InnerElements.Add(innerLabel);
            // Without a background, the control is marked Structural instead of keeping the base
            // content type.
            if (!hasBackground) { contentType = ContentType.Structural;}
            
            Init();
        }

        public override void DoAction()
        {
            hasFocus = true;
        }

        public override void Init()
        {
            base.Init();
            // An ID that is not listed leaves key unchanged, which is default(Keys) on the first
            // Init.
            switch (ID)
            {
                case UIID.ID.ForwardKeyBox:
                    key = Settings.Instance.FORWARD_KEY;
                    break;
                case UIID.ID.BackwardKeyBox:
                    key = Settings.Instance.BACK_KEY;
                    break;
                case UIID.ID.LeftKeyBox:
                    key = Settings.Instance.LEFT_KEY;
                    break;
                case UIID.ID.RightKeyBox:
                    key = Settings.Instance.RIGHT_KEY;
                    break;
                case UIID.ID.RollLeftKeyBox:
                    key = Settings.Instance.ROLL_LEFT_KEY;
                    break;
                case UIID.ID.RollRightKeyBox:
                    key = Settings.Instance.ROLL_RIGHT_KEY;
                    break;
                case UIID.ID.BoostKeyBox:
                    key = Settings.Instance.BOOST_KEY;
                    break;
                case UIID.ID.ChatKeyBox:
                    key = Settings.Instance.CHAT_KEY;
                    break;
                case UIID.ID.PauseKeyBox:
                    key = Settings.Instance.PAUSE_KEY;
                    break;
                default:
                    break;

            }


            // Concatenating with an empty string shows the key's enum name.
            innerLabel.SetText("" + key);
        }

        public override void OnMouseOver(MouseState mouseState, MouseState lastMouseState, bool isMouseOver)
        {
            base.OnMouseOver(mouseState, lastMouseState, isMouseOver);
            // Only a fresh left click outside the box (pressed now, released last frame) cancels
            // editing; the label is restored because the blink may have blanked it.
            if (!alwaysFocused && mouseState.LeftButton == ButtonState.Pressed && lastMouseState.LeftButton == ButtonState.Released && !isMouseOver && hasFocus) {
                hasFocus = false;
                innerLabel.SetText(""+key);
                    }
        }
        private void SubmitValue(Keys pressedKey)
        {
                key = pressedKey;

                switch (ID)
                {
                    case UIID.ID.ForwardKeyBox:
                        Settings.Instance.FORWARD_KEY = key;
                        break;
                    case UIID.ID.BackwardKeyBox:
                        Settings.Instance.BACK_KEY = key;
                        break;
                    case UIID.ID.LeftKeyBox:
                        Settings.Instance.LEFT_KEY = key;
                        break;
                    case UIID.ID.RightKeyBox:
                        Settings.Instance.RIGHT_KEY = key;
                        break;
                    case UIID.ID.RollLeftKeyBox:
                        Settings.Instance.ROLL_LEFT_KEY = key;
                        break;
                    case UIID.ID.RollRightKeyBox:
                        Settings.Instance.ROLL_RIGHT_KEY = key;
                        break;
                    case UIID.ID.BoostKeyBox:
                        Settings.Instance.BOOST_KEY = key;
                        break;
                    case UIID.ID.ChatKeyBox:
                        Settings.Instance.CHAT_KEY = key;
                        break;
                    case UIID.ID.PauseKeyBox:
                        Settings.Instance.PAUSE_KEY = key;
                        break;
                    default:
                        break;
                }
                // Clearing focus stops the blink in Update from overwriting the new key name.
                innerLabel.SetText("" + key);
                hasFocus = false;
        }

        public override void Update(float deltaT)
        {
            if (!hasFocus)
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
            if (hasFocus) 
            {
                Keys[] pressedKeys = LSystemGame.instance.keyboardState.GetPressedKeys();
                foreach (Keys k in pressedKeys)
                {
                    // Only keys that just went down count, so a key held since before focus is
                    // ignored. If several go down in the same frame, each is submitted in turn and
                    // the last one in GetPressedKeys order is kept.
                    if (LSystemGame.instance.lastKeyboardState.IsKeyUp(k)) 
                    {
                        SubmitValue(k);
                    }
                }
            }
            blinkTimer += deltaT;
            // Keeps the timer within [0, 1]: the cursor shows for the first half second and the
            // label is blank for the second.
            if (blinkTimer > 1) { blinkTimer -= 1; }
            if (hasFocus)
            {
                if (blinkTimer > .5f)
                {
                    innerLabel.SetText("");
                }
                else
                {
                    innerLabel.SetText("_");
                }
            }
            base.Update(deltaT);
        }
    }
}
