/*
 * A left/right option picker whose choices, starting selection and effect are all chosen by its ID
 * and tied to fields of Settings.Instance. The constructor builds two arrow buttons and a centred
 * label as inner elements, and the rest of the class reaches them by position: 0 is left, 1 is
 * right, 2 is the label. Init fills the option list and picks the starting index from Settings.
 * Increment and Decrement move the index, show the new text and call DoAction, which writes the
 * choice back to Settings and updates the arrows. When wrap is off, stepping stops at either end
 * instead of cycling.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using LSystemSpace;
using Microsoft.Xna.Framework.Graphics;

namespace LSystemSpace
{
    public class Switcher : UIObject
    {
        private const string LEFT_BUTTON_TEX1 = "switcherleft";
        private const string LEFT_BUTTON_TEX2 = "switcherleftmouseover";
        private const string LEFT_BUTTON_TEX3 = "switcherleftpressed";

        private const string RIGHT_BUTTON_TEX1 = "switcherright";
        private const string RIGHT_BUTTON_TEX2 = "switcherrightmouseover";
        private const string RIGHT_BUTTON_TEX3 = "switcherrightpressed";

        /// <summary>
        /// Selects which setting Init reads and DoAction writes. IDs with no case leave the index
        /// at 0 and change no setting.
        /// </summary>
        public UIID.ID ID;

        /// <summary>
        /// Display text for each choice. Init replaces this list for the resolution and
        /// campaign-level IDs. For every other ID the caller's list is used as given, so its order
        /// must match the index mapping in Init and DoAction.
        /// </summary>
        public List<string> options;
        /// <summary>
        /// Index into options. For the on/off switchers, 0 means enabled and 1 means disabled.
        /// </summary>
        public int selectedIndex;

        /// <summary>
        /// Holds one width/height pair per entry in options, at the same index. It is only filled
        /// for ResolutionSwitcher, where DoAction reads it instead of parsing the label text.
        /// </summary>
        private List<Vector2> resolutions;

        private bool wrap;


        public Switcher(Vector2 pos, Vector2 size, UIObject.HAlign hAlign, UIObject.VAlign vAlign, UIID.ID ID, List<string> options, bool wrap)
            : base(pos, size, hAlign, vAlign, true, UIObject.ContentType.Structural, "")
        {
            this.options = options;
            this.ID = ID;
            this.wrap = wrap;

            // Both arrows are squares with the control's height as their side. The adding order
            // fixes the indices that the casts elsewhere rely on.
            InnerElements.Add(new Button(Vector2.Zero, new Vector2(size.Y, size.Y), UIObject.HAlign.Left, UIObject.VAlign.Top, UIID.ID.SwitcherLeft, LEFT_BUTTON_TEX1, LEFT_BUTTON_TEX2, LEFT_BUTTON_TEX3));
            InnerElements.Add(new Button(Vector2.Zero, new Vector2(size.Y, size.Y), UIObject.HAlign.Right, UIObject.VAlign.Top, UIID.ID.SwitcherRight, RIGHT_BUTTON_TEX1, RIGHT_BUTTON_TEX2, RIGHT_BUTTON_TEX3));
            InnerElements.Add(new Label(Vector2.Zero, UIObject.HAlign.Center, UIObject.VAlign.Center, "", Label.Style.body));

            // Init must run after the three inner elements exist, because it casts and updates
            // them by index.
            Init();
            foreach (UIObject uob in InnerElements)
            {
                uob.parent = this;
            }
        }

        public void Increment()
        {
            // Without wrap, stepping at the last index does nothing. With wrap and 3 options,
            // index 2 goes to (2+1)%3 = 0.
            if (wrap || selectedIndex < options.Count - 1)
            {
                selectedIndex = (selectedIndex + 1) % options.Count;
                ((Label)InnerElements[2]).SetText(options[selectedIndex]);
                DoAction();
            }
        }
        /// <summary>
        /// Decrement mirrors Increment, including the same call to DoAction after the index
        /// changes.
        /// </summary>
        public void Decrement()
        {
            if (wrap || selectedIndex > 0)
            {
                // Adding Count-1 instead of subtracting 1 keeps the left side non-negative,
                // because C# % can return a negative result. With 3 options, index 0 becomes
                // (0+2)%3 = 2.
                selectedIndex = (selectedIndex + options.Count - 1) % options.Count;
                ((Label)InnerElements[2]).SetText(options[selectedIndex]);
                DoAction();
            }
        }


        public override void Init()
        {
            // Resets to the first choice. Cases that don't set an index, and unlisted IDs, keep 0.
            selectedIndex = 0;
            switch (ID)
            {
                case UIID.ID.ResolutionSwitcher:
                    options = new List<string>(); resolutions = new List<Vector2>();
                    Vector2 resolution = new Vector2(Settings.Instance.SCREEN_WIDTH, Settings.Instance.SCREEN_HEIGHT);
                    int i = 0;
                    // An adapter can list the same width and height more than once, for example
                    // with different formats. The Contains check below keeps only the first of
                    // each size.
                    DisplayModeCollection displayModes = GraphicsAdapter.DefaultAdapter.SupportedDisplayModes;
                    foreach (DisplayMode mode in displayModes)
                    {
                        // Modes smaller than 640x480 in either dimension are not offered.
                        if (mode.Width >= 640 && mode.Height >= 480)
                        {
                            Vector2 size = new Vector2(mode.Width, mode.Height);
                            if (!resolutions.Contains(size))
                            {
                                resolutions.Add(size);
                                options.Add(mode.Width + "x" + mode.Height);
                                if (resolution.Equals(size))
                                {
                                    // i only advances when a size is added, so it always equals
                                    // the new entry's index in options. If the current resolution
                                    // isn't listed, the selection stays at 0.
                                    selectedIndex = i;
                                }
                                i++;
                            }
                        }
                    }
                    // Adds the current resolution when no mode qualified, so the
                    // options[selectedIndex] lookup after the switch has an entry to read.
                    if (options.Count == 0)
                    {
                        resolutions.Add(resolution);
                        options.Add(Settings.Instance.SCREEN_WIDTH + "x" + Settings.Instance.SCREEN_HEIGHT);
                    }
                    break;
                case UIID.ID.RefractionSwitcher:
                    // A disabled setting maps to index 1. DoAction reverses this with
                    // selectedIndex == 0.
                    if (!Settings.Instance.REFRACTION_ENABLED) { selectedIndex = 1; }
                    break;
                case UIID.ID.PostProcessSwitcher:
                    if (!Settings.Instance.POST_PROCESS_ENABLED) { selectedIndex = 1; }
                    break;
                case UIID.ID.SoftParticleSwitcher:
                    if (!Settings.Instance.SOFT_PARTICLES_ENABLED) { selectedIndex = 1; }
                    break;
                case UIID.ID.VSyncSwitcher:
                    if (!Settings.Instance.V_SYNC) { selectedIndex = 1; }
                    break;
                case UIID.ID.FullScreenSwitcher:
                    if (!Settings.Instance.FULL_SCREEN) { selectedIndex = 1; }
                    break;
                case UIID.ID.DifficultySwitcher:
                    // Uses the enum's numeric value as the index, so options must be listed in
                    // enum order.
                    selectedIndex = (int)Settings.Instance.DIFFICULTY;
                    break;
                case UIID.ID.CampaignLevelSwitcher:
                    options = new List<string>();
                    // The count is NUM_LEVELS_UNLOCKED clamped between 1 and CampaignLevels.Count.
                    // With 5 campaign levels, 0 unlocked lists 1 entry and 9 unlocked lists 5.
                    for (int x = 0; x < Math.Max(1, Math.Min(Settings.Instance.NUM_LEVELS_UNLOCKED, Level.CampaignLevels.Count)); x++)
                    {
                        options.Add("Level " + Level.CampaignLevels[x].number + ": " + Level.CampaignLevels[x].name);
                    }
                    // The first level is always listed. CURRENT_LEVEL is clamped to the last
                    // listed level and written back to the settings.
                    Settings.Instance.CURRENT_LEVEL = Math.Min(Settings.Instance.CURRENT_LEVEL, options.Count - 1);
                    selectedIndex = Settings.Instance.CURRENT_LEVEL;
                    break;
                case UIID.ID.SearchTypeSwitcher:
                    selectedIndex = (int)Settings.Instance.MULTIPLAYER_SEARCH_TYPE;
                    break;
                case UIID.ID.MultiplayerLevelSwitcher:
                    selectedIndex = (int)Settings.Instance.MULTIPLAYER_LEVEL;
                    break;
                case UIID.ID.ColourBlindSwitcher:
                    if (!Settings.Instance.COLOUR_BLIND_MODE)
                    {
                        selectedIndex = 1;
                    }
                    break;
            }
            ((Label)InnerElements[2]).SetText(options[selectedIndex]);

            // With fewer than two choices both arrows are disabled, even with wrap on. Otherwise
            // an arrow is disabled only at its own end when wrap is off.
            if (options.Count < 2)
            {
                ((Button)InnerElements[0]).disabled = true;
                ((Button)InnerElements[1]).disabled = true;
            }
            else
            {
                ((Button)InnerElements[0]).disabled = !wrap && selectedIndex == 0;
                ((Button)InnerElements[1]).disabled = !wrap && selectedIndex == options.Count - 1;
            }
            // Runs after the label and arrows are updated.
            base.Init();
        }

        /// <summary>
        /// Pushes the current selection into Settings for this switcher's ID, then recomputes which
        /// arrows are disabled.
        /// </summary>
        public void DoAction()
        {
            switch (ID)
            {
                case UIID.ID.ResolutionSwitcher:
                    // The size comes from the parallel resolutions list. needsDisplayRefresh is
                    // set here instead of calling a mode change directly.
                    Settings.Instance.SCREEN_WIDTH = (int)resolutions[selectedIndex].X;
                    Settings.Instance.SCREEN_HEIGHT = (int)resolutions[selectedIndex].Y;
                    Renderer.Instance.needsDisplayRefresh = true;
                    break;
                case UIID.ID.RefractionSwitcher:
                    Settings.Instance.REFRACTION_ENABLED = selectedIndex == 0;
                    break;
                case UIID.ID.PostProcessSwitcher:
                    Settings.Instance.POST_PROCESS_ENABLED = selectedIndex == 0;
                    break;
                case UIID.ID.SoftParticleSwitcher:
                    Settings.Instance.SOFT_PARTICLES_ENABLED = selectedIndex == 0;
                    break;
                case UIID.ID.VSyncSwitcher:
                    Settings.Instance.V_SYNC = selectedIndex == 0;
                    // The vertical-sync setting is copied to the graphics manager property right
                    // away, and a display refresh is flagged as well.
                    Renderer.Instance.graphics.SynchronizeWithVerticalRetrace = Settings.Instance.V_SYNC;
                    Renderer.Instance.needsDisplayRefresh = true;
                    break;
                case UIID.ID.FullScreenSwitcher:
                    Settings.Instance.FULL_SCREEN = selectedIndex == 0;
                    Renderer.Instance.needsDisplayRefresh = true;
                    break;
                case UIID.ID.DifficultySwitcher:
                    Settings.Instance.DIFFICULTY = (HeuristicAIplayer.Difficulty)selectedIndex;
                    break;
                case UIID.ID.CampaignLevelSwitcher:
                    Settings.Instance.CURRENT_LEVEL = selectedIndex;
                    break;
                case UIID.ID.SearchTypeSwitcher:
                    Settings.Instance.MULTIPLAYER_SEARCH_TYPE = (Settings.MultiplayerSearchType)selectedIndex;
                    break;
                case UIID.ID.MultiplayerLevelSwitcher:
                    Settings.Instance.MULTIPLAYER_LEVEL = (NetCommon.MultiplayerLevel)selectedIndex;
                    break;
                case UIID.ID.ColourBlindSwitcher:
                    Settings.Instance.COLOUR_BLIND_MODE = selectedIndex == 0;
                    // Player colours are only swapped when at least two players exist and the game
                    // is not on the main menu.
                    if (LSystemGame.instance.players.Count >= 2 && LSystemGame.instance.uiMode != LSystemGame.UIMode.MainMenu)
                    {
                        if (Settings.Instance.COLOUR_BLIND_MODE)
                        {
                            LSystemGame.instance.UserPlayer.SetColor(LSystemGame.instance.player1ColorB);
                            // (userPlayerIndex + 1) % 2 gives the other player: index 0 gives 1,
                            // and 1 gives 0.
                            LSystemGame.instance.players[(LSystemGame.instance.userPlayerIndex + 1) % 2].SetColor(LSystemGame.instance.player2ColorB);
                        }
                        else
                        {
                            LSystemGame.instance.UserPlayer.SetColor(LSystemGame.instance.player1Color);
                            LSystemGame.instance.players[(LSystemGame.instance.userPlayerIndex + 1) % 2].SetColor(LSystemGame.instance.player2Color);
                        }
                        // Runs after both players have their new colours.
                        LSystemGame.instance.lsystem.ReColor();
                    }
                    break;
            }
            ((Button)InnerElements[0]).disabled = !wrap && selectedIndex == 0;
            ((Button)InnerElements[1]).disabled = !wrap && selectedIndex == options.Count - 1;
        }
    }
}
