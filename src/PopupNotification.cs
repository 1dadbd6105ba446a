using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace LSystemSpace
{
    public class PopupNotification : UIObject
    {

        public static PopupNotification instance;

        public bool returnToMainMenu;

        /// <summary>
        /// Builds the body label, the title box and the OK button, and starts hidden.
        /// </summary>
        public PopupNotification()
            : base(Vector2.Zero, new Vector2(600, 300), HAlign.Center, VAlign.Center, false, ContentType.Rectangle, "boxsmall")
        {
            instance = this;
            InnerElements.Add(new Label(Vector2.Zero, HAlign.Center, VAlign.Center, "", Label.Style.body));
            InnerElements.Add(new UIObject(new Vector2(0, -40), new Vector2(300, 40), HAlign.Left, VAlign.Top, false, ContentType.Rectangle, "titlebox",
                new List<UIObject>() { new Label(new Vector2(10, 0), HAlign.Left, VAlign.Center, "") }));
            InnerElements.Add(new Button(Vector2.Zero, new Vector2(250, 65), HAlign.Center, VAlign.Center, UIID.ID.NotificationOkButton, "button", "buttonmouseover", "buttonpressed",
                new List<UIObject>() { new Label(Vector2.Zero, HAlign.Center, VAlign.Center, "OK") }));
            hidden = true;
        }

        /// <summary>
        /// Expects child 0 to be the body label, child 1 to hold the title label, and child 2 to be
        /// placed below the body.
        /// </summary>
        public void ShowNotification(String notificationTitle, String notification, bool returnToMainMenu)
        {
            ((Label)InnerElements[0]).SetText(notification);
            ((Label)(InnerElements[1].InnerElements[0])).SetText(notificationTitle);
            this.returnToMainMenu = returnToMainMenu;
            // 60-pixel padding on every side. Height over 500 picks the largest box; otherwise
            // width over 950 picks the medium box.
            size = InnerElements[0].size + new Vector2(120, 120);
            if (size.Y > 500)
            {
                param = "box";
            }
            else if (size.X > 950)
            {
                param = "boxmedium";
            }
            else
            {
                param = "boxsmall";
            }

            InnerElements[2].pos.Y = size.Y / 2 + 65;

            hidden = false;

            // Only during play, and it switches to the pause-menu mode. HideNotification below
            // reverses this and returns to InGame mode.
            if (ScreenManager.Instance.currentScreen == ScreenManager.Instance.HUD)//While in game, pause sounds and don't allow opening of certain menus
            {
                OnScreenPrompt.instance.hidden = true;//Put msg boxes for on screen prompts in a different class so that the prompts aren't covered by the notification
                LSystemGame.instance.uiMode = LSystemGame.UIMode.PauseMenu;
                LSystemGame.instance.shouldPauseSound = true;
            }
        }

        public void HideNotification()
        {
            hidden = true;
            if (ScreenManager.Instance.currentScreen == ScreenManager.Instance.HUD)//While in game, reset sounds back to normal and allow opening of menus
            {
                OnScreenPrompt.instance.hidden = false;
                LSystemGame.instance.uiMode = LSystemGame.UIMode.InGame;
                // shouldPauseSound is not reset here; only movement tracking is reset.
                LSystemGame.instance.shouldTrackNextMovement = false;
            }
        }
    }
}
