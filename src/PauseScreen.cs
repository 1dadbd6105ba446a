/*
 * Pause menu whose buttons depend on the game mode. The constructor adds the title box, the menu
 * and three singleton elements: the chat area, the popup and the tip. Init then rebuilds the
 * menu's buttons and sets the hidden flags of the title, the chat area and the tip for the current
 * mode.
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
    public class PauseScreen : Screen
    {
        private VerticalMenu menu;

        private UIObject titleBackground;
        private Label title;

        public PauseScreen() : base(new List<UIObject>())
        {
            // Starts with no buttons; Init supplies them.
            menu = new VerticalMenu(new Vector2(0, 422.5f), new List<KeyValuePair<UIID.ID, string>>());
            title = new Label(new Vector2(0, 0), UIObject.HAlign.Center, UIObject.VAlign.Center, "Paused");
            titleBackground = new UIObject(new Vector2(0, -170), new Vector2(300f, 40f), UIObject.HAlign.Center, UIObject.VAlign.Center, false, UIObject.ContentType.Image, "titleboxcentered");
            titleBackground.InnerElements.Add(title);
            elements.Add(titleBackground);
            elements.Add(menu);
            elements.Add(ChatArea.Instance);
            elements.Add(ScreenManager.Instance.popup);
            elements.Add(UsefulTip.instance);
        }

        public override void Init()
        {
            base.Init();
            // Defaults for the single-player cases, which the multiplayer branch overrides just
            // below.
            ChatArea.Instance.hidden = true;
            titleBackground.hidden = false;
            // In multiplayer the chat replaces the title and the tip is hidden; the options match
            // skirmish except for the resume label.
            if (LSystemGame.instance.multiplayerMode)
            {
                ChatArea.Instance.hidden = false;
                titleBackground.hidden = true;
                menu.SetButtons(new List<KeyValuePair<UIID.ID, string>>() { 
                    new KeyValuePair<UIID.ID, string>(UIID.ID.Resume, "Back To Game"),
                    new KeyValuePair<UIID.ID, string>(UIID.ID.Options, "Options"),
                    new KeyValuePair<UIID.ID, string>(UIID.ID.SaveButton, "Save Level"),
                    new KeyValuePair<UIID.ID, string>(UIID.ID.SurrenderButton, "Surrender")
                });
                UsefulTip.instance.hidden = true;
            }
            else if (LSystemGame.instance.level.isSkirmish)
            {
                menu.SetButtons(new List<KeyValuePair<UIID.ID, string>>() { 
                    new KeyValuePair<UIID.ID, string>(UIID.ID.Resume, "Resume"),
                    new KeyValuePair<UIID.ID, string>(UIID.ID.Options, "Options"),
                    new KeyValuePair<UIID.ID, string>(UIID.ID.SaveButton, "Save Level"),
                    new KeyValuePair<UIID.ID, string>(UIID.ID.SurrenderButton, "Surrender")
                });
                UsefulTip.instance.hidden = false;
            }
            else
            {
                UsefulTip.instance.hidden = false;
                menu.SetButtons(new List<KeyValuePair<UIID.ID, string>>() { 
                    new KeyValuePair<UIID.ID, string>(UIID.ID.Resume, "Resume"),
                    new KeyValuePair<UIID.ID, string>(UIID.ID.Options, "Options"),
                    new KeyValuePair<UIID.ID, string>(UIID.ID.Restart, "Restart Level"),
                    new KeyValuePair<UIID.ID, string>(UIID.ID.ExitToMain, "Exit")
                });
            }
        }
    }
}
