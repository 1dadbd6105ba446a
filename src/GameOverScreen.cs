/*
 * Holds two pieces of game UI. InfoBar is the in-game top bar: each Update copies the user
 * player's energy and income into its labels, turns number keys 1 to 5 into structure selections,
 * and hides or dims the five structure icons by lock state and current selection. GameOverScreen
 * shows a Victory or Defeat banner with a tip or chat panel, and on each Init chooses its menu
 * buttons from multiplayer mode, skirmish mode and the result.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace LSystemSpace
{
    public class InfoBar : UIObject
    {
        /// <summary>
        /// Maps slot i, which is key i+1 and the i-th icon, to an entity index. Icons are created
        /// in this order, so structureIconsContainer.InnerElements[i] matches ordering[i], and
        /// Update relies on that pairing by index.
        /// </summary>
        private int[] ordering = new int[] { 0, 1, 2, 3, 4 };

        public Label energyLabel;
        public Label incomeLabel;

        public UIObject structureIconsContainer;

        public InfoBar()
            : base(Vector2.Zero, new Vector2(600, 60), HAlign.Left, VAlign.Top, false, ContentType.Image, "hotbar")
        {
            energyLabel = new Label(new Vector2(50, 0), HAlign.Left, VAlign.Center, "0", Label.Style.HUD);
            incomeLabel = new Label(new Vector2(50, 0), HAlign.Left, VAlign.Center, "0", Label.Style.HUD);

            UIObject energyicon = new UIObject(new Vector2(0, 0), new Vector2(40, 40), HAlign.Left, VAlign.Center, false,
                                                UIObject.ContentType.Image, "energyicon");
            UIObject incomeicon = new UIObject(new Vector2(0, 0), new Vector2(40, 40), HAlign.Left, VAlign.Center, false,
                                                UIObject.ContentType.Image, "incomeicon");
            energyicon.opacity = 0.5f;
            incomeicon.opacity = 0.5f;

            UIObject energyStuff = new UIObject(new Vector2(20, 0), new Vector2(100, 40), HAlign.Left, VAlign.Center, false,
                                                UIObject.ContentType.Structural, "", new List<UIObject>() { energyicon, energyLabel });
            UIObject incomeStuff = new UIObject(new Vector2(160, 0), new Vector2(100, 40), HAlign.Left, VAlign.Center, false,
                                                UIObject.ContentType.Structural, "", new List<UIObject>() { incomeicon, incomeLabel });

            structureIconsContainer = new UIObject(new Vector2(340, 0), new Vector2(250, 0), HAlign.Left, VAlign.Center, false,
                                                UIObject.ContentType.Structural, "");
            structureIconsContainer.InnerElements = new List<UIObject>();

            // Icons sit 50 units apart, from x = 0 to 200, and start hidden until Update reads the
            // lock state.
            for (int i = 0; i < ordering.Length; i++)
            {
                string iconName = Entity.iconNames[ordering[i]];
                UIObject icon = new UIObject(new Vector2(i * 50, 0), new Vector2(40, 40), HAlign.Left, VAlign.Center, false,
                                                UIObject.ContentType.Image, iconName);
                icon.hidden = true;
                structureIconsContainer.InnerElements.Add(icon);
            }

            // Assigning a new list sets the bar's children to exactly these three groups.
            InnerElements = new List<UIObject>() { energyStuff, incomeStuff, structureIconsContainer };
        }

        public override void Update(float deltaT)
        {
            // Energy is truncated, not rounded, so 12.9 shows as 12.
            energyLabel.SetText(((int)LSystemGame.instance.UserPlayer.energy).ToString());

            // Income keeps one decimal by truncation: 3.47 becomes 34, then 3.4. A result shorter
            // than three characters, such as "3" for an income of 3.04, gets three trailing
            // spaces.
            string incomeText = ((int)(LSystemGame.instance.UserPlayer.income * 10) / 10f).ToString();
            if (incomeText.Length < 3)
                incomeText += "   ";
            incomeLabel.SetText(incomeText);

            // Number keys are ignored while chatting, so digits typed into chat leave the
            // selection alone. If several keys are held, the highest held slot wins because later
            // slots overwrite the selection, and a locked slot's key does nothing.
            if (!LSystemGame.instance.chatting)
            {
                for (int i = 0; i < ordering.Length; i++)
                {
                    // Keys.D1 + i maps slot 0 to the 1 key through slot 4 to the 5 key, relying on
                    // the digit keys having consecutive values.
                    if (LSystemGame.instance.keyboardState.IsKeyDown(Microsoft.Xna.Framework.Input.Keys.D1 + i) &&
                        !(RadialMenu.Instance.locked[ordering[i]]))
                    {
                        LSystemGame.instance.selectedEntity = ordering[i];
                    }
                }
            }

            // Icon visibility follows the lock array every frame, so unlocking a structure shows
            // its icon on the next Update.
            for (int i = 0; i < ordering.Length; i++)
            {
                structureIconsContainer.InnerElements[i].hidden = RadialMenu.Instance.locked[ordering[i]];
            }

            // The selected structure's icon gets opacity 0.9 and the others 0.25. If the selection
            // is not listed in ordering, all five get 0.25.
            for (int i = 0; i < ordering.Length; i++)
            {
                if (ordering[i] == LSystemGame.instance.selectedEntity)
                {
                    structureIconsContainer.InnerElements[i].opacity = 0.9f;
                }
                else
                {
                    structureIconsContainer.InnerElements[i].opacity = 0.25f;
                }
            }
        }
    }
    /// <summary>
    /// End-of-match screen. Its banner text and buttons are set by Init rather than by the
    /// constructor, so Init must run each time the screen is shown.
    /// </summary>
    public class GameOverScreen : Screen
    {
        private VerticalMenu menu;
        private UIObject titleBackground;
        private Label title;

        /// <summary>
        /// Builds the layout once, with an empty menu and a Victory placeholder. The tip, chat area
        /// and popup are shared singleton instances added here as elements.
        /// </summary>
        public GameOverScreen()
            : base(new List<UIObject>() )
        {
            menu = new VerticalMenu(new Vector2(0, 422.5f), new List<KeyValuePair<UIID.ID, string>>() { });
            title = new Label(new Vector2(0, 0), UIObject.HAlign.Center, UIObject.VAlign.Center, "Victory!", Label.Style.big);
            titleBackground = new UIObject(new Vector2(0, -170), new Vector2(1920, 400), UIObject.HAlign.Center, UIObject.VAlign.Center, false, UIObject.ContentType.Image, "brightstreak");
            titleBackground.InnerElements.Add(title);

            elements.Add(titleBackground);
            elements.Add(menu);
            elements.Add(UsefulTip.instance);
            elements.Add(ChatArea.Instance);
            elements.Add(ScreenManager.Instance.popup);
        }

        /// <summary>
        /// Sets the banner text and texture from LSystemGame.instance.victory, then the buttons.
        /// Multiplayer is checked before skirmish, so a multiplayer match always gets the host or
        /// find buttons. Only single-player games offer a restart, and only a single-player
        /// campaign victory offers Next Level.
        /// </summary>
        public override void Init()
        {
            base.Init();

            UsefulTip.instance.ShowTip();

            if (LSystemGame.instance.victory)
            {
                title.SetText("Victory!");
                titleBackground.param = "brightstreak";
            }
            else
            {
                title.SetText("Defeat");
                titleBackground.param = "darkstreak";
            }
            // Single player shows the tip and hides chat; the multiplayer branch below swaps both.
            UsefulTip.instance.hidden = false;
            ChatArea.Instance.hidden = true;


            if (LSystemGame.instance.multiplayerMode)
            {
                UsefulTip.instance.hidden = true;
                ChatArea.Instance.hidden = false;
                // Only a LAN or direct-IP host can host again; everyone else is offered a new
                // search.
                if (Settings.Instance.MULTIPLAYER_SEARCH_TYPE != Settings.MultiplayerSearchType.Internet && NetworkManager.Instance.isHost)
                {
                    menu.SetButtons(
                        new List<KeyValuePair<UIID.ID, string>>() 
                        { 
                            new KeyValuePair<UIID.ID,string>(UIID.ID.HostNewGameButton, "Host New Game"),
                            new KeyValuePair<UIID.ID,string>(UIID.ID.SaveButton, "Save Level"),
                            new KeyValuePair<UIID.ID,string>(UIID.ID.ExitToMain, "Exit")
                        });
                }
                else
                {
                    menu.SetButtons(
                        new List<KeyValuePair<UIID.ID, string>>() 
                        { 
                            new KeyValuePair<UIID.ID,string>(UIID.ID.FindNewGameButton, "Find New Game"),
                            new KeyValuePair<UIID.ID,string>(UIID.ID.SaveButton, "Save Level"),
                            new KeyValuePair<UIID.ID,string>(UIID.ID.ExitToMain, "Exit")
                        });
                }
            }
            else if (LSystemGame.instance.level.isSkirmish)
            {
                // A skirmish offers New Level and Save Level alongside Restart, whatever the
                // result.
                menu.SetButtons(
                    new List<KeyValuePair<UIID.ID, string>>() 
                    { 
                        new KeyValuePair<UIID.ID,string>(UIID.ID.NewLevel, "New Level"),
                        new KeyValuePair<UIID.ID,string>(UIID.ID.Restart, "Restart Level"),
                        new KeyValuePair<UIID.ID,string>(UIID.ID.SaveButton, "Save Level"),
                        new KeyValuePair<UIID.ID,string>(UIID.ID.ExitToMain, "Exit")
                    });
                return;
            }
            else if (LSystemGame.instance.victory)
            {
                // A campaign win offers the next level, with the restart button labelled Replay.
                menu.SetButtons(
                    new List<KeyValuePair<UIID.ID, string>>() 
                    { 
                        new KeyValuePair<UIID.ID,string>(UIID.ID.NextLevel, "Next Level"),
                        new KeyValuePair<UIID.ID,string>(UIID.ID.Restart, "Replay Level"),
                        new KeyValuePair<UIID.ID,string>(UIID.ID.ExitToMain, "Exit")
                    });
            }
            else
            {
                menu.SetButtons(
                    new List<KeyValuePair<UIID.ID, string>>() 
                    { 
                        new KeyValuePair<UIID.ID,string>(UIID.ID.Restart, "Restart Level"),
                        new KeyValuePair<UIID.ID,string>(UIID.ID.ExitToMain, "Exit")
                    });
            }
        }
    }
}
