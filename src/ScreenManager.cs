/*
 * Keeps one process-wide set of UI screens and sends the frame loop to whichever one is active.
 * CreateInstance builds the object once. Its private constructor builds every screen as a tree of
 * UI elements, reuses a few single elements such as the popup and chat area across several
 * screens, and starts on the main menu. Update, TestMouse and Draw each pass straight through to
 * currentScreen, so only the active screen gets time, input and drawing. SetScreen switches
 * screens and remembers one previous screen, which GoToLastScreen returns to. Renderer.Instance
 * must exist before CreateInstance runs, because the constructor reads its font.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace LSystemSpace
{
    /// <summary>
    /// Every screen is built once in the constructor and kept for the life of this object.
    /// SetScreen only changes which screen is active, so elements keep their state between visits,
    /// apart from whatever a screen's Init changes.
    /// </summary>
    public class ScreenManager
    {
        /// <summary>
        /// Holds the single instance. It stays null until the constructor runs, so Instance returns
        /// null before the first CreateInstance call.
        /// </summary>
        static ScreenManager instance = null;

        /// <summary>
        /// Update, TestMouse and Draw reach only this screen. It is set to MainMenu near the end of
        /// the constructor; if it were ever null, those three methods would throw
        /// NullReferenceException.
        /// </summary>
        public Screen currentScreen;
        /// <summary>
        /// Holds one step of history only. Each SetScreen overwrites it with the screen being left,
        /// so any earlier screen is forgotten. It is null until the first SetScreen call.
        /// </summary>
        public Screen lastScreen;

        /// MAIN SCREENS
        public Screen MainMenu;
        public Screen HUD;
        public Screen Options;
        public Screen SkirmishMenu;
        public Screen CampaignMenu;
        public Screen NagScreen;
        public Screen CutsceneScreen;
        public Screen CinematicScreen;
        public Screen BlackScreen;
        /// <summary>
        /// Holds a PauseScreen instance rather than a plain Screen built from an element list here.
        /// GameOverScreen is filled the same way with its own subclass.
        /// </summary>
        public Screen pauseScreen;
        public Screen CountdownScreen;
        public Screen LevelIntroScreen;
        public Screen GameOverScreen;
        public Screen Credits;
        public Screen LevelSelectScreen;
        public Screen MultiplayerMenu;
        public Screen MultiplayerStatusScreen;
        public Screen EnterIPScreen;

        /// MAIN OBJECTS
        public PopupNotification popup;
        /// <summary>
        /// Each of these is built once in the constructor. The same popup object is placed on
        /// MultiplayerMenu, HUD and LevelSelectScreen; chatArea on HUD, CountdownScreen and
        /// CutsceneScreen; and log on HUD. So one object can sit in several screens' element lists
        /// at once.
        /// </summary>
        public Log log;
        public ChatArea chatArea;
        public UsefulTip usefulTip;

        /// <summary>
        /// Read-only access that never creates anything. Callers that run before CreateInstance get
        /// null, not a new object.
        /// </summary>
        public static ScreenManager Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Creates the single instance on the first call and returns the same one on every later
        /// call, so the screens are never rebuilt. The private constructor also stores itself in
        /// instance as its first step, so the assignment here writes the same reference a second
        /// time.
        /// </summary>
        public static ScreenManager CreateInstance()
        {
            if (ScreenManager.instance == null)
            {
                ScreenManager.instance = new ScreenManager();
            }

            return ScreenManager.instance;
        }

        /// <summary>
        /// Passes the frame's elapsed time only to the active screen. Screens that are not current
        /// get no Update calls, so anything time-based on them stands still while they are hidden.
        /// </summary>
        public void Update(float deltaT)
        {
            currentScreen.Update(deltaT);
        }

        /// <summary>
        /// Passes both the current and the previous mouse state, so the active screen has both
        /// snapshots to compare. No other screen receives mouse input.
        /// </summary>
        public void TestMouse(MouseState mouseState, MouseState lastMouseState)
        {
            currentScreen.TestMouse(mouseState, lastMouseState);
        }

        /// <summary>
        /// Draws only the active screen. Nothing from lastScreen or any other screen is drawn
        /// underneath it.
        /// </summary>
        public void Draw(GraphicsDevice g, SpriteBatch sb)
        {
            currentScreen.Draw(g, sb);
        }

        /// <summary>
        /// The order of steps matters. The old screen is saved before currentScreen is replaced,
        /// and Init runs after the swap, so code in Init that reads
        /// ScreenManager.Instance.currentScreen already sees the new screen. Init runs on every
        /// entry, including a return to a screen visited before. Passing the screen that is already
        /// current also sets lastScreen to it, which loses the earlier history. A null argument is
        /// stored in currentScreen before screen.Init() throws.
        /// </summary>
        public void SetScreen(Screen screen)
        {
            lastScreen = currentScreen;
            currentScreen = screen;
            screen.Init(); 
        }

        /// <summary>
        /// SetScreen records the screen being left, so going back swaps the two. Example: with
        /// Options current and MainMenu as lastScreen, this call makes MainMenu current and Options
        /// last, and a second call returns to Options. It needs an earlier SetScreen call; until
        /// then lastScreen is null, and SetScreen receives null.
        /// </summary>
        public void GoToLastScreen()
        {
            SetScreen(lastScreen);
        }

        /// <summary>
        /// Private, so the object can only be built through CreateInstance. Instance is set first,
        /// so code that reads ScreenManager.Instance while the screens are being built gets this
        /// object. Fields assigned further down, such as later screens and currentScreen, are still
        /// null at that point.
        /// </summary>
        private ScreenManager()
        {
            instance = this;

            // The shared elements are created before any screen, so the same references can be
            // placed into several element lists below.
            popup = new PopupNotification();
            log = new Log();
            chatArea = new ChatArea();
            usefulTip = new UsefulTip();

            // Copies the renderer's font into the static font1 before any UIObject is built here,
            // so elements created after this line find it already set. Renderer.Instance must
            // already exist, or this line throws NullReferenceException.
            UIObject.font1 = Renderer.Instance.font;

            #region Main Menu
            // Main menu: a title image above a darkener band that holds five buttons. Their
            // offsets step by 275, from -550 to 550. At 200 wide and centre-aligned, neighbouring
            // buttons leave a 75-unit gap, and the row spans 1300 units inside the 1550-wide band.
            // The Credits button sits bottom-right and a text label bottom-left, and a FadeOverlay
            // is the last element in the list.
            MainMenu = new Screen(new List<UIObject>()
            {
                new UIObject( new Vector2(10, -100), new Vector2(1150, 250), UIObject.HAlign.Center, UIObject.VAlign.Center, false, UIObject.ContentType.Image, "title" ),
                new UIObject( new Vector2(0, 75), new Vector2(1550, 200), UIObject.HAlign.Center, UIObject.VAlign.Center, false, UIObject.ContentType.Rectangle, "darkener" ,
                    new List<UIObject>()
                    {
                     new Button( new Vector2(-550, 0), new Vector2(200, 65), UIObject.HAlign.Center, UIObject.VAlign.Center, 
                     UIID.ID.Campaign, "button", "buttonmouseover", "buttonpressed", 
                     new List<UIObject>()
                     {
                         new Label( Vector2.Zero, UIObject.HAlign.Center, UIObject.VAlign.Center, "Campaign")
                     }),
                     new Button( new Vector2(-275, 0), new Vector2(200, 65), UIObject.HAlign.Center, UIObject.VAlign.Center,
                     UIID.ID.Skirmish, "button", "buttonmouseover", "buttonpressed", 
                     new List<UIObject>()
                     {
                         new Label( Vector2.Zero, UIObject.HAlign.Center, UIObject.VAlign.Center, "Skirmish")
                     }), 
                     new Button( new Vector2(0, 0), new Vector2(200, 65), UIObject.HAlign.Center, UIObject.VAlign.Center, UIID.ID.Multiplayer,
                    "button", "buttonmouseover", "buttonpressed", 
                    new List<UIObject>()
                    {
                     new Label( Vector2.Zero, UIObject.HAlign.Center, UIObject.VAlign.Center, "Multiplayer")
                    }),
                    new Button( new Vector2(275, 0), new Vector2(200, 65), UIObject.HAlign.Center, UIObject.VAlign.Center, UIID.ID.Options,
                    "button", "buttonmouseover", "buttonpressed", 
                    new List<UIObject>()
                    {
                    new Label( Vector2.Zero, UIObject.HAlign.Center, UIObject.VAlign.Center, "Options")
                    }),
                     new Button( new Vector2(550, 0), new Vector2(200, 65), UIObject.HAlign.Center, UIObject.VAlign.Center, UIID.ID.Exit,
                    "button", "buttonmouseover", "buttonpressed", 
                    new List<UIObject>()
                    {
                     new Label( Vector2.Zero, UIObject.HAlign.Center, UIObject.VAlign.Center, "Exit")
                    }) 
                    } ),
                    new Button( new Vector2(0, 0), new Vector2(150, 40), UIObject.HAlign.Right, UIObject.VAlign.Bottom, UIID.ID.Credits, "thumbnailbox", 
                    "thumbnailboxmouseover", "thumbnailbox", 
                    new List<UIObject>()
                    {
                     new Label( Vector2.Zero, UIObject.HAlign.Center, UIObject.VAlign.Center, "Credits", Label.Style.HUD)
                    }),
                            new Label( Vector2.Zero, UIObject.HAlign.Left, UIObject.VAlign.Bottom, "Demo - v1.1.0", Label.Style.HUD),
                            new FadeOverlay( FadeOverlay.FadeType.FadeOutOnce, 1.0f)
                });
            #endregion

            #region Options

            // Options: an OptionsBox above a darkener band, with Accept and Cancel at ±233. The
            // buttons are 250 wide, which leaves a 216-unit gap between them (466 − 250). They use
            // their own OptionsAcceptButton and OptionsCancelButton ids rather than the shared
            // BackButton.
            Options = new Screen(
                new List<UIObject>()
                {
                    new OptionsBox(),
                    new UIObject( new Vector2(0, 450), new Vector2(1000, 200), UIObject.HAlign.Center, UIObject.VAlign.Center, 
                    false, UIObject.ContentType.Rectangle, "darkener", 
                    new List<UIObject>()
                    {
                        new Button( new Vector2(-233, 0), new Vector2(250, 65), UIObject.HAlign.Center, UIObject.VAlign.Center, 
                        UIID.ID.OptionsAcceptButton, "button", "buttonmouseover", "buttonpressed", 
                    new List<UIObject>()
                    {
                    new Label( Vector2.Zero, UIObject.HAlign.Center, UIObject.VAlign.Center, "Accept")
                    }),
                        new Button( new Vector2(233, 0), new Vector2(250, 65), UIObject.HAlign.Center, UIObject.VAlign.Center, 
                        UIID.ID.OptionsCancelButton, "button", "buttonmouseover", "buttonpressed", 
                    new List<UIObject>()
                    {
                    new Label( Vector2.Zero, UIObject.HAlign.Center, UIObject.VAlign.Center, "Cancel")
                    })
                    })
                });

            #endregion

            #region Credits

            // Credits: an image nested inside a squaredarkener box, with a single Back button
            // below it. That button uses the BackButton id, which SkirmishMenu and CampaignMenu
            // also use, so all three screens share whatever handles that id.
            Credits = new Screen(
                new List<UIObject>()
                {
                    new UIObject( new Vector2(0, 0), new Vector2(1400, 460), UIObject.HAlign.Center, UIObject.VAlign.Center, 
                    false, UIObject.ContentType.Rectangle, "squaredarkener", 
                    new List<UIObject>()
                    {
                        new UIObject(Vector2.Zero, new Vector2(1920, 817), UIObject.HAlign.Center, UIObject.VAlign.Center, false, UIObject.ContentType.Image, "Cinematics//endcin8")
                    }),
                        new UIObject( new Vector2(0, 250), new Vector2(300, 200), UIObject.HAlign.Center, UIObject.VAlign.Center, 
                    false, UIObject.ContentType.Rectangle, "darkener", 
                    new List<UIObject>()
                    {
                     new Button( new Vector2(0, 0), new Vector2(250, 65), UIObject.HAlign.Center, UIObject.VAlign.Center, 
                     UIID.ID.BackButton, "button", "buttonmouseover", "buttonpressed", 
                    new List<UIObject>()
                    {
                    new Label( Vector2.Zero, UIObject.HAlign.Center, UIObject.VAlign.Center, "Back")
                    })
                    })
                });

            #endregion

            #region Skirmish

            // Skirmish: a boxmedium panel holding a title tab, a description and a difficulty row;
            // the tab sits 40 units above the panel's top edge (y = -40 with Top alignment). Play
            // and Back sit below it at ±186. The difficulty entries are copied from
            // HeuristicAIplayer.DifficultyNames into a new List, so the switcher receives a
            // separate list object, not the source collection.
            SkirmishMenu = new Screen(
                new List<UIObject>()
                {
                    new UIObject( new Vector2(0, -30), new Vector2(820, 310), UIObject.HAlign.Center, UIObject.VAlign.Center, 
                    false, UIObject.ContentType.Rectangle, "boxmedium", 
                    new List<UIObject>()
                    {
                     new UIObject( new Vector2(0, -40), new Vector2(300, 40), UIObject.HAlign.Left, UIObject.VAlign.Top, false, UIObject.ContentType.Rectangle, "titlebox",
                     new List<UIObject>()
                    {
                     new Label( new Vector2(10, 0), UIObject.HAlign.Left, UIObject.VAlign.Center, "Skirmish")
                    }),
                     new Label(new Vector2(0,60), UIObject.HAlign.Center, UIObject.VAlign.Top, "Battle the enemy on randomly generated levels.\nDestroy all of the enemy's energy nodes before\nthey destroy yours.", Label.Style.body),
                     new Label(new Vector2(-525,217.5f), UIObject.HAlign.Right, UIObject.VAlign.Top, "Difficulty:", Label.Style.body),
                     new Switcher(new Vector2(375,212.5f), new Vector2(300,50), UIObject.HAlign.Left, UIObject.VAlign.Top, UIID.ID.DifficultySwitcher, new List<string>(HeuristicAIplayer.DifficultyNames), false),
                    }),
                     new UIObject( new Vector2(0, 217.5f), new Vector2(1000, 200), UIObject.HAlign.Center, UIObject.VAlign.Center, false, UIObject.ContentType.Rectangle, "darkener",
                     new List<UIObject>()
                    {
                        new Button( new Vector2(-186, 0), new Vector2(250, 65), UIObject.HAlign.Center, UIObject.VAlign.Center, UIID.ID.SkirmishPlayButton, "button", "buttonmouseover", "buttonpressed", 
                     new List<UIObject>()
                    {
                    new Label( Vector2.Zero, UIObject.HAlign.Center, UIObject.VAlign.Center, "Play")
                    }), 
                        new Button( new Vector2(186, 0), new Vector2(250, 65), UIObject.HAlign.Center, UIObject.VAlign.Center, 
                        UIID.ID.BackButton, "button", "buttonmouseover", "buttonpressed", 
                    new List<UIObject>()
                    {
                    new Label( Vector2.Zero, UIObject.HAlign.Center, UIObject.VAlign.Center, "Back")
                    })
                    })
                });

            #endregion

            #region Campaign

            // The level switcher starts with an empty list, so it shows no entries until something
            // adds them. Play uses CampaignPlayButton rather than SkirmishPlayButton, which keeps the
            // campaign and skirmish actions separate.
            CampaignMenu = new Screen(
                new List<UIObject>()
                {
                    new UIObject( new Vector2(0, -25), new Vector2(820, 335), UIObject.HAlign.Center, UIObject.VAlign.Center, 
                    false, UIObject.ContentType.Rectangle, "boxmedium", 
                    new List<UIObject>()
                    {
                     new UIObject( new Vector2(0, -40), new Vector2(300, 40), UIObject.HAlign.Left, UIObject.VAlign.Top, false, UIObject.ContentType.Rectangle, "titlebox",
                     new List<UIObject>()
                    {
                     new Label( new Vector2(10, 0), UIObject.HAlign.Left, UIObject.VAlign.Center, "Campaign")
                    }),
                     new Label(new Vector2(0,60), UIObject.HAlign.Center, UIObject.VAlign.Top, "Play through the single-player story mode,\nlearning the basics and improving your\nskills as you progress.", Label.Style.body),
                     new Switcher(new Vector2(0,220), new Vector2(600,50), UIObject.HAlign.Center, UIObject.VAlign.Top, UIID.ID.CampaignLevelSwitcher,
                    new List<string>(), false),
                    }),
                     new UIObject( new Vector2(0, 217.5f), new Vector2(1000, 200), UIObject.HAlign.Center, UIObject.VAlign.Center, false, UIObject.ContentType.Rectangle, "darkener",
                     new List<UIObject>()
                    {
                        new Button( new Vector2(-186, 0), new Vector2(250, 65), UIObject.HAlign.Center, UIObject.VAlign.Center, UIID.ID.CampaignPlayButton, "button", "buttonmouseover", "buttonpressed", 
                     new List<UIObject>()
                    {
                    new Label( Vector2.Zero, UIObject.HAlign.Center, UIObject.VAlign.Center, "Play")
                    }), 
                        new Button( new Vector2(186, 0), new Vector2(250, 65), UIObject.HAlign.Center, UIObject.VAlign.Center, 
                        UIID.ID.BackButton, "button", "buttonmouseover", "buttonpressed", 
                    new List<UIObject>()
                    {
                    new Label( Vector2.Zero, UIObject.HAlign.Center, UIObject.VAlign.Center, "Back")
                    })
                    })
                });

            #endregion

            #region Pause

            // PauseScreen is built with no arguments, so no element list is supplied here.
            pauseScreen = new PauseScreen();
            #endregion

            #region Multiplayer

            // Multiplayer: three form rows (nickname, game type, level) whose y offsets step by 66
            // (212.5, 278.5, 344.5). Each label sits 5 units below its control, the same spacing
            // as the skirmish difficulty row. The three buttons sit at -300, 0 and 300. Back uses
            // MultiplayerBackButton rather than the shared BackButton, and the shared popup is the
            // last entry in the list.
            MultiplayerMenu = new Screen(
                new List<UIObject>()
                {
                    new UIObject( new Vector2(0, -50), new Vector2(860, 445), UIObject.HAlign.Center, UIObject.VAlign.Center, 
                    false, UIObject.ContentType.Rectangle, "boxmedium", 
                    new List<UIObject>()
                    {
                     new UIObject( new Vector2(0, -40), new Vector2(300, 40), UIObject.HAlign.Left, UIObject.VAlign.Top, false, UIObject.ContentType.Rectangle, "titlebox",
                     new List<UIObject>()
                    {
                     new Label( new Vector2(10, 0), UIObject.HAlign.Left, UIObject.VAlign.Center, "Multiplayer")
                    }),
                     new Label(new Vector2(0,60), UIObject.HAlign.Center, UIObject.VAlign.Top, "Battle other players on randomly generated levels.\nDestroy all of the enemy's energy nodes before\nthey destroy yours.", Label.Style.body),
                     new Label(new Vector2(-525,217.5f), UIObject.HAlign.Right, UIObject.VAlign.Top, "Nickname:", Label.Style.body),
                     new Textbox( new Vector2(375,212.5f), new Vector2(300,50), UIObject.HAlign.Left, UIObject.VAlign.Top, 0, UIObject.HAlign.Center, false, true, false, 16, UIID.ID.NicknameTextbox ),
                     new Label(new Vector2(-525,283.5f), UIObject.HAlign.Right, UIObject.VAlign.Top, "Game type:", Label.Style.body),
                     new Switcher(new Vector2(375,278.5f), new Vector2(300,50), UIObject.HAlign.Left, UIObject.VAlign.Top, UIID.ID.SearchTypeSwitcher,
                    new List<string>()
                    {
                        "Matchmaking",
                        "Direct IP",
                        "LAN"
                    }, true),
                    new Label(new Vector2(-525,349.5f), UIObject.HAlign.Right, UIObject.VAlign.Top, "Level:", Label.Style.body),
                     new Switcher(new Vector2(375,344.5f), new Vector2(300,50), UIObject.HAlign.Left, UIObject.VAlign.Top, UIID.ID.MultiplayerLevelSwitcher,
                    new List<string>()
                    {
                        "Any",
                        "Random",
                        "Choose"
                    },true)
                    }),
                     new UIObject( new Vector2(0, 241.5f), new Vector2(1000, 200), UIObject.HAlign.Center, UIObject.VAlign.Center, false, UIObject.ContentType.Rectangle, "darkener",
                     new List<UIObject>()
                    {
                        new Button( new Vector2(-300, 0), new Vector2(250, 65), UIObject.HAlign.Center, UIObject.VAlign.Center, UIID.ID.MultiplayerSearchButton, "button", "buttonmouseover", "buttonpressed", 
                     new List<UIObject>()
                    {
                    new Label( Vector2.Zero, UIObject.HAlign.Center, UIObject.VAlign.Center, "Find Game")
                    }),
                        new Button( new Vector2(0, 0), new Vector2(250, 65), UIObject.HAlign.Center, UIObject.VAlign.Center, UIID.ID.MultiplayerHostButton, "button", "buttonmouseover", "buttonpressed", 
                        new List<UIObject>()
                    {
                    new Label( Vector2.Zero, UIObject.HAlign.Center, UIObject.VAlign.Center, "Host Game")
                    }),
                    new Button( new Vector2(300, 0), new Vector2(250, 65), UIObject.HAlign.Center, UIObject.VAlign.Center, 
                        UIID.ID.MultiplayerBackButton, "button", "buttonmouseover", "buttonpressed", 
                    new List<UIObject>()
                    {
                    new Label( Vector2.Zero, UIObject.HAlign.Center, UIObject.VAlign.Center, "Back")
                    })
                    }),
                    popup
                });

            #endregion

            #region Multiplayer Status

            // The Cancel button here shares MultiplayerCancelButton with EnterIPScreen, so both
            // screens trigger the same handling.
            MultiplayerStatusScreen = new Screen(
                new List<UIObject>()
                {
                    new UIObject( Vector2.Zero, new Vector2(1000, 200), UIObject.HAlign.Center, UIObject.VAlign.Center, 
                    false, UIObject.ContentType.Rectangle, "darkener",
                    new List<UIObject>()
                    {
                     new NetworkStatus()
                    }),
                    new UIObject( new Vector2(0, 100), new Vector2(250, 80), UIObject.HAlign.Center, UIObject.VAlign.Center, 
                    false, UIObject.ContentType.Rectangle, "darkener", 
                    new List<UIObject>()
                    {
                    new Button(new Vector2(0,0), new Vector2(250,65), UIObject.HAlign.Center, UIObject.VAlign.Center, UIID.ID.MultiplayerCancelButton, "button",
                    "buttonmouseover", "buttonpressed", 
                    new List<UIObject>()
                    {
                    new Label( new Vector2(0,0), UIObject.HAlign.Center, UIObject.VAlign.Center, "Cancel")
                    })
                    })
                });

            #endregion

            #region Enter IP

            // Find Game sits on the left (-175) and Cancel on the right (+175), reversing the
            // order used on MultiplayerMenu. The buttons reuse MultiplayerSearchButton and
            // MultiplayerCancelButton, so their click handling is shared with those screens.
            EnterIPScreen = new Screen(
                new List<UIObject>()
                {
                    new UIObject( new Vector2(0, -30), new Vector2(1000, 200), UIObject.HAlign.Center, UIObject.VAlign.Center, 
                    false, UIObject.ContentType.Rectangle, "darkener",
                    new List<UIObject>()
                    {
                        new Label( new Vector2(0, -30), UIObject.HAlign.Center, UIObject.VAlign.Center, "Enter host's IP Address:"),
                        new Textbox( new Vector2(0, 30), new Vector2(250,50), UIObject.HAlign.Center, UIObject.VAlign.Center, 0, UIObject.HAlign.Left, false, true, false, 15, UIID.ID.IPTextBox)
                    }),
                    new UIObject( new Vector2(0, 100), new Vector2(500, 80), UIObject.HAlign.Center, UIObject.VAlign.Center, 
                    false, UIObject.ContentType.Rectangle, "darkener", 
                    new List<UIObject>()
                    {
                        new Button(new Vector2(175,0), new Vector2(250,65), UIObject.HAlign.Center, UIObject.VAlign.Center, UIID.ID.MultiplayerCancelButton, "button",
                    "buttonmouseover", "buttonpressed", 
                    new List<UIObject>()
                    {
                    new Label( new Vector2(0,0), UIObject.HAlign.Center, UIObject.VAlign.Center, "Cancel")
                    }),
                    new Button(new Vector2(-175,0), new Vector2(250,65), UIObject.HAlign.Center, UIObject.VAlign.Center, UIID.ID.MultiplayerSearchButton, "button",
                    "buttonmouseover", "buttonpressed", 
                    new List<UIObject>()
                    {
                    new Label( new Vector2(0,0), UIObject.HAlign.Center, UIObject.VAlign.Center, "Find Game")
                    })
                    })
                });

            #endregion

            #region Game Over

            // Here the name means the GameOverScreen type, not the field of the same name: where
            // new expects a type, C# looks up only types.
            GameOverScreen = new GameOverScreen();

            #endregion

            #region Nag Screen

            // Three header lines sit at y offsets -100, 0 and 40, and the two buttons at (-200,
            // 200) and (200, 200). DemoBuyButton and DemoExitButton are ids separate from the main
            // menu's Exit button.
            NagScreen = new Screen(
               new List<UIObject>()
               {
                   new UIObject(Vector2.Zero,Vector2.Zero, UIObject.HAlign.Full, UIObject.VAlign.Full, false, UIObject.ContentType.Rectangle, "squaredarkener",
                   new List<UIObject>()
                   {
                       new Label(new Vector2(0,-100), UIObject.HAlign.Center, UIObject.VAlign.Center, "You have reached the end of the Star-Twine Demo.", Label.Style.header),
                       new Label(new Vector2(0,0), UIObject.HAlign.Center, UIObject.VAlign.Center, "To continue playing the campaign and to gain access to skirmish", Label.Style.header),
                       new Label(new Vector2(0,40), UIObject.HAlign.Center, UIObject.VAlign.Center, "and multiplayer modes please purchase the full version.", Label.Style.header),
                       new Button(new Vector2(-200,200), new Vector2(250,65), UIObject.HAlign.Center, UIObject.VAlign.Center, UIID.ID.DemoBuyButton,
                       "button", "buttonmouseover", "buttonpressed", 
                    new List<UIObject>()
                    {
                     new Label(Vector2.Zero, UIObject.HAlign.Center, UIObject.VAlign.Center, "Buy Online", Label.Style.header)
                    }),
                       new Button(new Vector2(200,200), new Vector2(250,65), UIObject.HAlign.Center, UIObject.VAlign.Center, UIID.ID.DemoExitButton,
                       "button", "buttonmouseover", "buttonpressed", 
                    new List<UIObject>()
                    {
                     new Label(Vector2.Zero, UIObject.HAlign.Center, UIObject.VAlign.Center, "Exit", Label.Style.header)
                    })
                   })
               });

            #endregion

            #region HUD

            // The shared chatArea, log and popup are the same objects used on other screens, so
            // their state persists across screen changes.
            HUD = new Screen(
               new List<UIObject>()
                {
                    new InfoBar(),
                    new InfoBox(),
                    chatArea,
                    log,
                    new RadialMenu(),
                    new OnScreenIndicatorManager(),
                    popup,
                    new OnScreenPrompt()
                });

            #endregion

            #region Countdown

            // Holds the shared chatArea plus a CountdownTimer. The popup and log are not in this
            // screen's list.
            CountdownScreen = new Screen(
                new List<UIObject>()
                {
                    chatArea,
                    new CountdownTimer()
                });

            #endregion

            #region LevelIntro

            // Holds a single LevelTitle element.
            LevelIntroScreen = new Screen(
                new List<UIObject>()
                {
                    new LevelTitle()
                });

            #endregion

            #region Level Select Screen

            // Holds a LevelBrowser plus the shared popup, the same object placed on
            // MultiplayerMenu and HUD.
            LevelSelectScreen = new Screen(
                new List<UIObject>()
                {
                    new LevelBrowser(),
                    popup
                });

            #endregion

            // Assigned directly instead of through SetScreen, so MainMenu.Init is not called here
            // and lastScreen stays null. The screens built after this line are not needed for the
            // starting screen.
            currentScreen = MainMenu;

            #region Cutscene

            // Holds only the shared chatArea. CinematicScreen below starts with an empty element
            // list.
            CutsceneScreen = new Screen(
                new List<UIObject>()
                {
                    chatArea
                });

            CinematicScreen = new Screen(
                new List<UIObject>());


            #endregion

            #region Black

            // Holds only a FadeOverlay. Its fade type and float argument both differ from the
            // overlay at the end of the main menu's list.
            BlackScreen = new Screen(
                new List<UIObject>()
                {
                    new FadeOverlay( FadeOverlay.FadeType.FadeIn, 0.0f)
                });

            #endregion
        }
    }
}
