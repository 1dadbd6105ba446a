using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace LSystemSpace
{
    /// <summary>
    /// Text entry box. The nickname and IP boxes write their Settings field as the text changes;
    /// the chat box sends its text on Enter.
    /// </summary>
    public class Textbox : Button
    {
        private bool alwaysFocused;
        private bool allowSpaces;
        private int maxLength;
        public bool hasFocus = false;

        private Label innerLabel;

        private const string REGULAR_TEX = "textbox";
        private const string MOUSE_OVER_TEX = "textboxmouseover";
        private const string PRESSED_TEX = "textboxclicked";
        private const string SELECTED_TEX = "textboxselected";

        private string text = "";

        private float blinkTimer;

        public Textbox(Vector2 pos, Vector2 size, UIObject.HAlign hAlign, UIObject.VAlign vAlign, float lPadding, UIObject.HAlign textAlign, bool alwaysFocused, bool hasBackground, bool allowSpaces, int maxLength, UIID.ID id) : base(pos, size, hAlign, vAlign, id, REGULAR_TEX, MOUSE_OVER_TEX, SELECTED_TEX)
        {
            this.alwaysFocused = alwaysFocused;
            this.allowSpaces = allowSpaces;
            this.maxLength = maxLength;
            InnerElements = new List<UIObject>();
            innerLabel = new Label(new Vector2(lPadding, 0), textAlign, UIObject.VAlign.Center, "", Label.Style.body);
            InnerElements.Add(innerLabel);
            // Without a background the box is treated as structural content.
            if (!hasBackground) { contentType = ContentType.Structural; }

            Init();
        }

        public override void DoAction()
        {
            hasFocus = true;
        }

        /// <summary>
        /// Shows the current Settings value for this box's ID; the chat box starts empty.
        /// </summary>
        public override void Init()
        {
            base.Init();
            switch (ID)
            {
                case UIID.ID.NicknameTextbox:
                    text = Settings.Instance.MULTIPLAYER_NICKNAME;
                    break;
                case UIID.ID.IPTextBox:
                    text = Settings.Instance.HOST_ADDRESS;
                    break;
                default:
                    break;
            }
            innerLabel.SetText(text);
        }

        public override void OnMouseOver(MouseState mouseState, MouseState lastMouseState, bool isMouseOver)
        {
            base.OnMouseOver(mouseState, lastMouseState, isMouseOver);
            // As in KeyBox, focus is dropped on a fresh left click outside the box.
            if (!alwaysFocused && mouseState.LeftButton == ButtonState.Pressed && lastMouseState.LeftButton == ButtonState.Released && !isMouseOver && hasFocus)
            {
                hasFocus = false;
                innerLabel.SetText(text);
            }
        }

        /// <summary>
        /// Writes the text to the Settings field matching this box's ID.
        /// </summary>
        private void SubmitValue()
        {
            switch (ID)
            {
                case UIID.ID.NicknameTextbox:
                    Settings.Instance.MULTIPLAYER_NICKNAME = text;
                    break;
                case UIID.ID.IPTextBox:
                    Settings.Instance.HOST_ADDRESS = text;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Enter in the chat box sends the line and closes chat; in the other boxes it ends
        /// editing.
        /// </summary>
        private void Enter()
        {
            if (ID == UIID.ID.ChatTextbox)
            {
                if (text != "")
                {
                    NetworkManager.Instance.SendChatMessage(text);
                }
                text = "";
                ChatArea.Instance.textEntryArea.hidden = true;
                LSystemGame.instance.chatting = false;
            }
            if (!alwaysFocused)
            {
                hasFocus = false;
            }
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
            // Only keys that went down this frame count. The chat box takes keys only while
            // chatting, and the key that opened it is still new on the frame after, so it skips
            // that frame.
            if (hasFocus && !(ID == UIID.ID.ChatTextbox && (ChatArea.Instance.justActivated || !LSystemGame.instance.chatting)))
            {
                KeyboardState keyboardState = LSystemGame.instance.keyboardState;
                bool shift = keyboardState.IsKeyDown(Keys.LeftShift) || keyboardState.IsKeyDown(Keys.RightShift);
                foreach (Keys k in keyboardState.GetPressedKeys())
                {
                    if (LSystemGame.instance.lastKeyboardState.IsKeyUp(k))
                    {
                        if (k == Keys.Enter)
                        {
                            Enter();
                            break;
                        }
                        if (k == Keys.Back)
                        {
                            if (text.Length > 0) { text = text.Substring(0, text.Length - 1); }
                        }
                        else if (text.Length < maxLength)
                        {
                            text += Utility.ConvertKeyToChar(k, allowSpaces, shift);
                        }
                        SubmitValue();
                    }
                }
            }
            // The timer wraps each second; the cursor shows for the first half.
            blinkTimer += deltaT;
            if (blinkTimer > 1) { blinkTimer -= 1; }
            innerLabel.SetText(hasFocus && blinkTimer <= .5f ? text + "_" : text);
            base.Update(deltaT);
        }
    }
}
