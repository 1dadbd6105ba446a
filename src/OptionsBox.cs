/*
 * Builds the options dialog: a title box, three tabs (Graphics, Audio, Controls), and one content
 * pane per tab. Each pane is a structural container filling the box. All panes overlap, and
 * switchPane decides which one is shown by toggling the hidden flags. Rows pair a right-aligned
 * label at x -600 with a left-aligned control at x 550. The controls are sliders, on/off switchers
 * and key boxes, each tagged with a UIID. The constructor also publishes the box through the
 * static Instance.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace LSystemSpace
{
    public class OptionsBox:UIObject
    {
        /// <summary>
        /// Set by the constructor, so it refers to the most recently built box.
        /// </summary>
        public static OptionsBox Instance;

        /// <summary>
        /// The index in tabPanes of the visible pane, kept in step by switchPane.
        /// </summary>
        public int selectedIndex = 0;

        /// <summary>
        /// Order matters: position 0 is Graphics, 1 is Audio and 2 is Controls. These match the
        /// indices given to the OptionsTab constructors.
        /// </summary>
        public List<UIObject> tabPanes;

        public OptionsBox()
            : base(new Vector2(0,0), new Vector2(1000,735), HAlign.Center, VAlign.Center, false, ContentType.Image, "box")
        {
            Instance = this;

            InnerElements = new List<UIObject>();

            List<UIObject> titleContents = new List<UIObject>();
            titleContents.Add(new Label(new Vector2(30, 5), HAlign.Left, VAlign.Top, "Options", Label.Style.big));

            // -720 / 6 is integer division, giving -120. This places the 120-high title box
            // directly above the top edge.
            InnerElements.Add(new UIObject(new Vector2(0, -720 / 6), new Vector2(800, 120), HAlign.Left, VAlign.Top, false, ContentType.Image, "browsertitlebox", titleContents));

            // The tabs sit 50 above the top edge at x 0, 200 and 400. Each tab is 200 wide, so
            // they touch. The last argument is the pane index in tabPanes.
            InnerElements.Add(new OptionsTab(new Vector2(0, -50), new Vector2(200, 50), HAlign.Left, VAlign.Top, "Graphics", 0));
            InnerElements.Add(new OptionsTab(new Vector2(200, -50), new Vector2(200, 50), HAlign.Left, VAlign.Top, "Audio", 1));
            InnerElements.Add(new OptionsTab(new Vector2(400, -50), new Vector2(200, 50), HAlign.Left, VAlign.Top, "Controls", 2));

            tabPanes = new List<UIObject>();

            List<UIObject> graphicsContents = new List<UIObject>();
            // The graphics rows run from y -280 to 280 in steps of 70, which gives nine rows, one
            // per setting.
            graphicsContents.Add(new Label(new Vector2(-600, -280), HAlign.Right, VAlign.Center, "Resolution:", Label.Style.body));
            // Unlike the on/off switchers, this one starts with an empty option list and passes
            // false as its last argument.
            graphicsContents.Add(new Switcher(new Vector2(550, -280), new Vector2(300, 50), HAlign.Left, VAlign.Center, UIID.ID.ResolutionSwitcher, new List<string>(), false));
            graphicsContents.Add(new Label(new Vector2(-600, -210), HAlign.Right, VAlign.Center, "Gamma Correction:", Label.Style.body));
            graphicsContents.Add(new Slider(new Vector2(550, -210), new Vector2(300, 50), HAlign.Left, VAlign.Center, UIID.ID.GammaSlider));
            graphicsContents.Add(new Label(new Vector2(-600, -140), HAlign.Right, VAlign.Center, "Field of View:", Label.Style.body));
            graphicsContents.Add(new Slider(new Vector2(550, -140), new Vector2(300, 50), HAlign.Left, VAlign.Center, UIID.ID.FovSlider));
            graphicsContents.Add(new Label(new Vector2(-600, -70), HAlign.Right, VAlign.Center, "Refraction:", Label.Style.body));
            // Each on/off switcher lists "On" before "Off".
            List<string> refractionStrings = new List<string>();
            refractionStrings.Add("On");
            refractionStrings.Add("Off");
            graphicsContents.Add(new Switcher(new Vector2(550, -70), new Vector2(300, 50), HAlign.Left, VAlign.Center, UIID.ID.RefractionSwitcher, refractionStrings, true));
            graphicsContents.Add(new Label(new Vector2(-600, 0), HAlign.Right, VAlign.Center, "Post-Processing:", Label.Style.body));
            List<string> postProcessStrings = new List<string>();
            postProcessStrings.Add("On");
            postProcessStrings.Add("Off");
            graphicsContents.Add(new Switcher(new Vector2(550, 0), new Vector2(300, 50), HAlign.Left, VAlign.Center, UIID.ID.PostProcessSwitcher, postProcessStrings, true));
            graphicsContents.Add(new Label(new Vector2(-600, 70), HAlign.Right, VAlign.Center, "Soft Particles:", Label.Style.body));
            List<string> softParticleStrings = new List<string>();
            softParticleStrings.Add("On");
            softParticleStrings.Add("Off");
            graphicsContents.Add(new Switcher(new Vector2(550, 70), new Vector2(300, 50), HAlign.Left, VAlign.Center, UIID.ID.SoftParticleSwitcher, softParticleStrings, true));
            graphicsContents.Add(new Label(new Vector2(-600, 140), HAlign.Right, VAlign.Center, "VSync:", Label.Style.body));
            List<string> VSyncStrings = new List<string>();
            VSyncStrings.Add("On");
            VSyncStrings.Add("Off");
            graphicsContents.Add(new Switcher(new Vector2(550, 140), new Vector2(300, 50), HAlign.Left, VAlign.Center, UIID.ID.VSyncSwitcher, VSyncStrings, true));
            graphicsContents.Add(new Label(new Vector2(-600, 210), HAlign.Right, VAlign.Center, "Full-Screen:", Label.Style.body));
            List<string> fsStrings = new List<string>();
            fsStrings.Add("On");
            fsStrings.Add("Off");
            graphicsContents.Add(new Switcher(new Vector2(550, 210), new Vector2(300, 50), HAlign.Left, VAlign.Center, UIID.ID.FullScreenSwitcher, fsStrings, true));
            graphicsContents.Add(new Label(new Vector2(-600, 280), HAlign.Right, VAlign.Center, "Colour-Blind Mode:", Label.Style.body));
            List<string> colourBlindStrings = new List<string>();
            colourBlindStrings.Add("On");
            colourBlindStrings.Add("Off");
            graphicsContents.Add(new Switcher(new Vector2(550, 280), new Vector2(300, 50), HAlign.Left, VAlign.Center, UIID.ID.ColourBlindSwitcher, colourBlindStrings, true));

            // Zero offset and size, with Fill alignment, make every pane cover the same area as
            // its siblings.
            tabPanes.Add(new UIObject(Vector2.Zero, Vector2.Zero, HAlign.Fill, VAlign.Fill, false, ContentType.Structural, "", graphicsContents));

            List<UIObject> audioContents = new List<UIObject>();
            // The two audio rows at -35 and 35 keep the 70 spacing, centred vertically.
            audioContents.Add(new Label(new Vector2(-600, -35), HAlign.Right, VAlign.Center, "Sound Volume:", Label.Style.body));
            audioContents.Add(new Slider(new Vector2(550, -35), new Vector2(300, 50), HAlign.Left, VAlign.Center, UIID.ID.SoundSlider));
            audioContents.Add(new Label(new Vector2(-600, 35), HAlign.Right, VAlign.Center, "Music Volume:", Label.Style.body));
            audioContents.Add(new Slider(new Vector2(550, 35), new Vector2(300, 50), HAlign.Left, VAlign.Center, UIID.ID.MusicSlider));

            tabPanes.Add(new UIObject(Vector2.Zero, Vector2.Zero, HAlign.Fill, VAlign.Fill, false, ContentType.Structural, "", audioContents));

            List<UIObject> controlsContents = new List<UIObject>();
            // The controls pane reuses the nine-row grid from -280 to 280.
            controlsContents.Add(new Label(new Vector2(-600, -280), HAlign.Right, VAlign.Center, "Mouse Sensitivity:", Label.Style.body));
            controlsContents.Add(new Slider(new Vector2(550, -280), new Vector2(300, 50), HAlign.Left, VAlign.Center, UIID.ID.MouseSensitivitySlider));
            controlsContents.Add(new Label(new Vector2(-600, -210), HAlign.Right, VAlign.Center, "Move Forward:", Label.Style.body));
            controlsContents.Add(new KeyBox(new Vector2(550, -210), new Vector2(300, 50), HAlign.Left, VAlign.Center, 0, HAlign.Center, false, true, UIID.ID.ForwardKeyBox));
            controlsContents.Add(new Label(new Vector2(-600, -140), HAlign.Right, VAlign.Center, "Move Left:", Label.Style.body));
            controlsContents.Add(new KeyBox(new Vector2(550, -140), new Vector2(300, 50), HAlign.Left, VAlign.Center, 0, HAlign.Center, false, true, UIID.ID.LeftKeyBox));
            controlsContents.Add(new Label(new Vector2(-600, -70), HAlign.Right, VAlign.Center, "Move Backward:", Label.Style.body));
            controlsContents.Add(new KeyBox(new Vector2(550, -70), new Vector2(300, 50), HAlign.Left, VAlign.Center, 0, HAlign.Center, false, true, UIID.ID.BackwardKeyBox));
            controlsContents.Add(new Label(new Vector2(-600, 0), HAlign.Right, VAlign.Center, "Move Right:", Label.Style.body));
            controlsContents.Add(new KeyBox(new Vector2(550, 0), new Vector2(300, 50), HAlign.Left, VAlign.Center, 0, HAlign.Center, false, true, UIID.ID.RightKeyBox));
            controlsContents.Add(new Label(new Vector2(-600, 70), HAlign.Right, VAlign.Center, "Roll Left:", Label.Style.body));
            controlsContents.Add(new KeyBox(new Vector2(550, 70), new Vector2(300, 50), HAlign.Left, VAlign.Center, 0, HAlign.Center, false, true, UIID.ID.RollLeftKeyBox));
            controlsContents.Add(new Label(new Vector2(-600, 140), HAlign.Right, VAlign.Center, "Roll Right:", Label.Style.body));
            controlsContents.Add(new KeyBox(new Vector2(550, 140), new Vector2(300, 50), HAlign.Left, VAlign.Center, 0, HAlign.Center, false, true, UIID.ID.RollRightKeyBox));
            controlsContents.Add(new Label(new Vector2(-600, 210), HAlign.Right, VAlign.Center, "Speed Boost:", Label.Style.body));
            controlsContents.Add(new KeyBox(new Vector2(550, 210), new Vector2(300, 50), HAlign.Left, VAlign.Center, 0, HAlign.Center, false, true, UIID.ID.BoostKeyBox));
            controlsContents.Add(new Label(new Vector2(-600, 280), HAlign.Right, VAlign.Center, "Chat:", Label.Style.body));
            controlsContents.Add(new KeyBox(new Vector2(550, 280), new Vector2(300, 50), HAlign.Left, VAlign.Center, 0, HAlign.Center, false, true, UIID.ID.ChatKeyBox));

            tabPanes.Add(new UIObject(Vector2.Zero, Vector2.Zero, HAlign.Fill, VAlign.Fill, false, ContentType.Structural, "", controlsContents));

            // The panes are added after the title and the tabs. InnerElements therefore holds the
            // title at 0, the tabs at 1–3 and the panes at 4–6.
            InnerElements.AddRange(tabPanes);

            // Only the Graphics pane is visible when the box first appears.
            switchPane(0);
        }

        /// <summary>
        /// The loop is fixed at three panes. An index outside 0–2, such as -1, hides every pane
        /// without throwing, because only indices 0–2 are read.
        /// </summary>
        public void switchPane(int paneIndex)
        {
            selectedIndex = paneIndex;
            for (int i = 0; i < 3; i++)
            {
                if (i != selectedIndex)
                {
                    tabPanes[i].hidden = true;
                }
                else
                {
                    tabPanes[i].hidden = false;
                }
            }
        }
    }
}
